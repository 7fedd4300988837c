/*
 * A data asset naming two ingredient prefabs and the output prefab that BrewingStation creates.
 */
using UnityEngine;

namespace Items
{
    [CreateAssetMenu(fileName = "New Item", menuName = "Recipe")]
    public class Recipe : ScriptableObject
    {
        public GameObject ingredient1;
        public GameObject ingredient2;
        public GameObject output;
    }
}
