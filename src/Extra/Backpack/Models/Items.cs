/*
 * ScriptableObject database of every item and recipe. Get and GetRecipesFor scan the arrays
 * linearly. After Unity deserializes the asset, the callback groups recipes by class and links
 * each ingredient and result to its Item through Get.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extra.Backpack.Enums;
using UnityEngine;
using UnityEngine.Serialization;

namespace Extra.Backpack.Models
{
    [CreateAssetMenu(menuName = "Survival/Items", fileName = "Items")]
    public class Items : ScriptableObject, ISerializationCallbackReceiver
    {
        [FormerlySerializedAs("list")]
        public Item[] List;
        public Recipe[] Recipes;
        [NonSerialized]
        public Dictionary<RecipeClass, List<Recipe>> RecipesByClass;

        /// <summary>
        /// Returns null for Item.None or an unknown uid.
        /// </summary>
        public Item Get(ThingType uid)
        {
            if (uid == Item.None) return null;

            for (int i = 0, n = List.Length; i < n; i++)
            {
                if (List[i].Uid.Equals(uid))
                {
                    return List[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns recipes that use uid as an ingredient, not those producing it; empty for
        /// Item.None.
        /// </summary>
        public Recipe[] GetRecipesFor(ThingType uid)
        {
            var list = new List<Recipe>();

            if (uid == Item.None) return list.ToArray();

            for (int i = 0, n = Recipes.Length; i < n; i++)
                if (Recipes[i].Contains(uid))
                {
                    list.Add(Recipes[i]);
                }

            return list.ToArray();
        }

        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            // Rebuilt from scratch on every deserialization.
            RecipesByClass = new Dictionary<RecipeClass, List<Recipe>>();

            foreach (var recipe in Recipes)
            {
                if (!RecipesByClass.ContainsKey(recipe.Kind))
                    RecipesByClass[recipe.Kind] = new List<Recipe>();

                RecipesByClass[recipe.Kind].Add(recipe);

                // Get returns null for uids missing from List, so Item may be null.
                recipe.Result.Item = Get(recipe.Result.Thing);

                foreach (var ingredient in recipe.Ingredients)
                {
                    ingredient.Item = Get(ingredient.Thing);
                }
            }
        }
    }
}
