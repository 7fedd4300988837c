/*
 * Each frame, checks whether both input holders carry items that match a recipe in either order.
 * When one matches and the output holder is empty, it places a fresh, hidden copy of the recipe's
 * output there, clears both inputs and destroys the consumed items. Matching compares the itemID
 * of each item's ItemScript with those on the recipe's ingredient prefabs.
 */
using System.Collections.Generic;
using Items;
using UnityEngine;

namespace Cart
{
    public class BrewingStation : Station
    {
        public ItemHolder inputHolder1;
        public ItemHolder inputHolder2;
        public ItemHolder outputHolder;

        public List<Recipe> recipes = new List<Recipe>();

        private void Update()
        {
            var cur1 = inputHolder1.curItem;
            var cur2 = inputHolder2.curItem;
            if (!cur1 || !cur2)
            {
                return;
            }

            var recipe = FindRecipe(cur1, cur2, recipes);
            if (!recipe || outputHolder.curItem)
            {
                return;
            }

            outputHolder.Interact(Instantiate(recipe.output));
            outputHolder.curItem.SetActive(false);
            inputHolder1.Interact(null);
            inputHolder2.Interact(null);
            Destroy(cur1);
            Destroy(cur2);
        }

        internal static Recipe FindRecipe(GameObject i1, GameObject i2, List<Recipe> list)
        {
            foreach (var recipe in list)
            {
                if (CheckRecipe(i1, i2, recipe))
                {
                    // The first matching recipe in list order wins.
                    return recipe;
                }
            }

            return null;
        }

        private static bool CheckRecipe(GameObject i1, GameObject i2, Recipe recipe)
        {
            var id1 = i1.GetComponent<ItemScript>().itemID;
            var id2 = i2.GetComponent<ItemScript>().itemID;

            var rId1 = recipe.ingredient1.GetComponent<ItemScript>().itemID;
            var rId2 = recipe.ingredient2.GetComponent<ItemScript>().itemID;
            // The match does not depend on order: items with IDs 3 and 7 match a recipe listing 7
            // then 3.
            return id1.Equals(rId1) && id2.Equals(rId2) || id1.Equals(rId2) && id2.Equals(rId1);
        }
    }
}
