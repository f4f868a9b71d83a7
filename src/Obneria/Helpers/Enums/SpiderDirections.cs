/*
 * Names the four diagonal directions, each pairing up or down with left or right.
 */
namespace Obneria.Helpers.Enums
{
	public enum SpiderDirections
	{
		UpRight,
		UpLeft,
		DownRight,
		DownLeft,
	}
}
