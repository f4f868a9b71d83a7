/*
 * Pairs a thing with an amount; Item is linked at load by Items and isn't serialized.
 */
using System;

namespace Extra.Backpack.Models
{
    [Serializable]
    public class Ingredient
    {
        public ThingType Thing;
        [NonSerialized]
        public Item Item;
        public int Amount;
    }
}
