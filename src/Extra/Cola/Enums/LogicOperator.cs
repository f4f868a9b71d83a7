/*
 * Names the three boolean operators And, Or and Xor for combining values.
 */
namespace Extra.Cola.Enums
{
	public enum LogicOperator
	{
		And,
		Or,
		Xor
	}
}
