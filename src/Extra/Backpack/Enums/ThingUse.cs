/*
 * Names the nine actions that can be applied to a backpack item.
 */
namespace Extra.Backpack.Enums
{
	public enum ThingUse
	{
		Drop,
		Use,
		Build,
		Wear,
		Eat,
		Drink,
		Pour,
		Break,
		Dismantle
	}
}
