/*
 * Holds per-potion effect values read by Adventurer. A float of -1 means the effect is absent, and
 * duration counts down while the potion is active.
 */
using UnityEngine;

namespace Items
{
    public class PotionStats : MonoBehaviour
    {
        public float heal = -1f;
        public float duration = 0f;
        public float attackSpeed = -1f;
        public float attackMultiplier = -1f;
        public bool paralyze = false;
        public bool antiParalyze = false;
        public float critChanceMultiplier = -1f;
        public GameObject effectElement = null;

        public Sprite GetImage()
        {
            return GetComponent<SpriteRenderer>().sprite;
        }
    }
}
