/*
 * A slot that holds at most one item object and mirrors it visually. The slot's x and y grid
 * coordinates are read by GameController to replace holders with stations.
 */
using System.ComponentModel;
using Character;
using UnityEngine;

namespace Items
{
    public class ItemHolder : MonoBehaviour, PlayerInteractable
    {
        public int x;
        public int y;
        public GameObject curItem;
        public Station station;
        [Description("No item can be placed on this holder object.")]
        public bool isReadOnly;

        private SpriteRenderer spriteRenderer;

        void Start()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
            transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }

        public GameObject Interact(GameObject interactable)
        {
            var previousItem = curItem;
            // Interact swaps items: a null argument empties the slot, and the caller receives
            // whatever was there before, possibly null.
            curItem = interactable;
            if (!interactable)
            {
                spriteRenderer.sprite = null;
                // Clearing restores the half scale set in Start.
                transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            }
            else
            {
                var itemRenderer = interactable.GetComponent<SpriteRenderer>();
                spriteRenderer.sprite = itemRenderer.sprite;
                spriteRenderer.color = itemRenderer.color;
                // The holder copies the item's sprite, colour and scale onto its own renderer
                // instead of showing the item object.
                spriteRenderer.transform.localScale = curItem.transform.localScale;
            }
            return previousItem;
        }
    }
}
