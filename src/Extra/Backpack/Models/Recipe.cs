/*
 * Lists the ingredient amounts consumed and the result produced per unit, plus a class and a
 * crafting period.
 */
using System;
using System.Linq;
using Extra.Backpack.Enums;

namespace Extra.Backpack.Models
{
    [Serializable]
    public class Recipe
    {
        public Ingredient[] Ingredients;
        public Ingredient Result;
        public RecipeClass Kind;
        /// <summary>
        /// Read by CraftingQueue in 10 ms steps, so 50 is half a second per unit.
        /// </summary>
        public int Rate = 50;

        /// <summary>
        /// True when any ingredient is uid.
        /// </summary>
        public bool Contains(ThingType uid)
        {
            return Ingredients.Any(ingredient => ingredient.Thing == uid);
        }
    }
}
