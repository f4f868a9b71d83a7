/*
 * Names the five categories that backpack recipes are grouped into.
 */
namespace Extra.Backpack.Enums
{
	public enum RecipeClass
	{
		Common,
		Weapons,
		Instruments,
		Supply,
		Buildings
	}
}
