/*
 * A data asset describing one spawnable item: its name, description, the prefab to instantiate,
 * and a pickup time of at least 1.
 */
using UnityEngine;

namespace Items
{
    [CreateAssetMenu(fileName = "New Item", menuName = "Item")]
    public class ItemData : ScriptableObject
    {
        public string itemName;
        [TextArea]
        public string description;
        public GameObject prefab;
        
        [Space] 
        [Tooltip("Defines the time it takes to pick the item up")] 
        [Min(1)] 
        public int pickupTime = 1;
    }
}
