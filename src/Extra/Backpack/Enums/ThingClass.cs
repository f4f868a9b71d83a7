/*
 * Names the five classes that a backpack item can belong to.
 */
namespace Extra.Backpack.Enums
{
	public enum ThingClass
	{
		Trash,
		Food,
		Weapon,
		Fuel,
		Ammo		
	}
}
