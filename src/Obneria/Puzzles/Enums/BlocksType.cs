/*
 * Names block shapes: vertical and horizontal blocks of length two or three, plus Key2 and Key3.
 */
namespace Obneria.Puzzles.Enums
{
	public enum BlocksType
	{
		Vertical2,
		Horizontal2,
		Vertical3,
		Horizontal3,
		Key2,
		Key3
	}
}
