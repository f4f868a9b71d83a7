/*
 * Names three button behaviours: click, toggle and push.
 */
namespace Extra.Cola.Enums
{
	public enum ButtonType
	{
		Click,		
		Toggle,
		Push
	}
}
