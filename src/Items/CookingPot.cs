using System.Collections.Generic;
using Cart;
using Character;
using UnityEngine;

namespace Items
{
    /// <summary>
    /// An "ItemConsumer" that brews: takes two ingredients from the player, one at a time, and
    /// holds the output of the recipe they match until the player takes it with empty hands.
    /// </summary>
    public class CookingPot : MonoBehaviour, PlayerInteractable
    {
        public GameObject brewedPotion;
        public List<Recipe> recipes = new List<Recipe>();

        private GameObject ingredient;

        /// <summary>
        /// Returns what the player holds afterwards: the potion, a refused item, or null.
        /// </summary>
        public GameObject Interact(GameObject interactable)
        {
            if (brewedPotion)
            {
                if (interactable)
                {
                    return interactable;
                }

                var potion = brewedPotion;
                brewedPotion = null;
                return potion;
            }

            if (!interactable)
            {
                return null;
            }

            if (!ingredient)
            {
                ingredient = interactable;
                return null;
            }

            // Matched as BrewingStation matches: by itemID, in either order.
            var recipe = BrewingStation.FindRecipe(ingredient, interactable, recipes);
            if (!recipe)
            {
                return interactable;
            }

            Destroy(ingredient);
            Destroy(interactable);
            ingredient = null;
            brewedPotion = Instantiate(recipe.output);
            brewedPotion.SetActive(false);
            return null;
        }
    }
}
