using System.Collections.Generic;
using System.Linq;
using Items;
using UnityEngine;

namespace Character
{
    public class PlayerInteractions : MonoBehaviour
    {
        // This is meant to be a powerful "grab" interaction
        // it tracks the interactable items near the player
        // and communicates with said items
        // on the clicks of a button
        public GameObject focusItem;
        public GameObject holdingItem;
        /// <summary>
        /// Focus is picked only from the near list, which holds in-range objects that can act on
        /// what is currently held; in-range objects that can't act sit in the secondary list.
        /// </summary>
        public List<GameObject> nearInteractablesList = new List<GameObject>();
        public List<GameObject> secondaryInteractablesList = new List<GameObject>();

        public AudioClip plop_sound;
        private AudioSource audioSource;

        /// <summary>
        /// Slot in the SPUM _itemList whose sprite shows the held item.
        /// </summary>
        private const int LEFT_HAND_ITEM_INDEX = 13;
        private const int RIGHT_HAND_ITEM_INDEX = 11;

        private void Awake()
        {
            audioSource = GetComponent<AudioSource>();
        }

        void Update()
        {
            // Constantly recalculate whether or not each nearby item
            // is interactable and whether it should stay in the
            // nearInteractablesList or go in the secondaryInteractablesList
            recalculateInteractablesLists();
            focusItem = GetNearestInteractable();
            if (focusItem)
            {
                // focus on nearestInteractableItem
                if (Input.GetButtonDown("Action"))
                {
                    // Check the item type first to give it precedence
                    switch (focusItem.tag)
                    {
                        case "Item":
                            if (!holdingItem) {
                                holdingItem = focusItem;
                                // The picked-up object is deactivated and kept by reference; only
                                // its sprite is shown in the hand.
                                focusItem.SetActive(false);
                                ChangeHoldingItem(holdingItem);
                            }
                            break;
                        case "ItemHolder":
                            // Should be a table type for Drop off / Pickup
                            var itemHolder = focusItem.GetComponent<ItemHolder>();
                            if (itemHolder.isReadOnly)
                            {
                                // Read-only holders are used only with empty hands, so Interact
                                // always receives null here.
                                if (!holdingItem)
                                {
                                    holdingItem = itemHolder.Interact(holdingItem);
                                    ChangeHoldingItem(holdingItem);
                                }
                            }
                            else
                            {
                                // The returned object replaces the held one; null means the hands
                                // are now empty.
                                holdingItem = itemHolder.Interact(holdingItem);
                                ChangeHoldingItem(holdingItem);
                            }
                            break;
                        case "ItemConsumer":
                            // Consume the held item
                            var consumable = focusItem.GetComponent<PlayerInteractable>();
                            holdingItem = consumable.Interact(holdingItem);
                            ChangeHoldingItem(holdingItem);
                            break;
                    }
                }
            }
        }

        // Adds an interactable to the correct interactable list
        private void OnTriggerEnter2D(Collider2D col)
        {
            if (col.CompareTag("Item") || col.CompareTag("ItemConsumer") || col.CompareTag("ItemHolder"))
            {
                List<GameObject> correctList = getCorrectList(col.gameObject);
                // Other tags are ignored. Add allows duplicates, and each Remove on exit takes out
                // one copy.
                correctList.Add(col.gameObject);
            }
        }

        // Removes an interacable from an interable list
        private void OnTriggerExit2D(Collider2D col)
        {
            if (nearInteractablesList.Contains(col.gameObject)) {
                nearInteractablesList.Remove(col.gameObject);
            }
            if (secondaryInteractablesList.Contains(col.gameObject)) {
                secondaryInteractablesList.Remove(col.gameObject);
            }
        }

        // Determines which interactable list an item should be in
        // based on the item type and its status
        private List<GameObject> getCorrectList(GameObject interactable)
        {
            // Anything not ruled out below counts as usable.
            List<GameObject> correctList = nearInteractablesList;
            switch (interactable.tag)
            {
                case "ItemHolder":
                    // An empty table with empty hands gives nothing to do.
                    if (interactable.GetComponent<ItemHolder>().curItem == null && holdingItem == null)
                    {
                        correctList = secondaryInteractablesList;
                    }
                    break;
                case "ItemConsumer":
                    var pot = interactable.GetComponent<CookingPot>();
                    if (pot != null && pot.brewedPotion == null && holdingItem == null)
                    {
                        correctList = secondaryInteractablesList;
                        // Breaks early so a pot is never also checked as an adventurer.
                        break;
                    }

                    var adv = interactable.GetComponent<Adventurer>();
                    if (adv != null)
                    {
                        // Adventurers can act only when a held item carries PotionStats.
                        if (holdingItem == null 
                            || (holdingItem != null && holdingItem.GetComponent<PotionStats>() == null))
                        {
                            correctList = secondaryInteractablesList;
                        }
                    }

                    break;
                case "Item":
                    // Nothing can be picked up while something is already held.
                    if (holdingItem != null)
                    {
                        correctList = secondaryInteractablesList;
                    }
                    break;
            }
            return correctList;
        }

        // Moves items from near vs. other lists if they need to be
        // This is confusing, because a "secondary" interactable is
        // part of the nearIteractables list.
        private void recalculateInteractablesLists()
        {
            // Iterates over a copy because the list is changed inside the loop.
            foreach (GameObject interactable in nearInteractablesList.ToList())
            {
                if (getCorrectList(interactable) != nearInteractablesList)
                {
                    nearInteractablesList.Remove(interactable);
                    secondaryInteractablesList.Add(interactable);
                }
            }
            foreach (GameObject interactable in secondaryInteractablesList.ToList())
            {
                if (getCorrectList(interactable) != secondaryInteractablesList)
                {
                    secondaryInteractablesList.Remove(interactable);
                    nearInteractablesList.Add(interactable);
                }
            }
        }

        // to be used on the nearList
        GameObject GetNearestInteractable() 
        {
            GameObject retObj = null;
            // An empty list returns null, which leaves nothing in focus.
            foreach (GameObject interactable in nearInteractablesList)
            {
                if (!retObj) {
                    retObj = interactable;
                }
                else
                {
                    float dInteractable = (interactable.transform.position - transform.position).magnitude; 
                    float dRetObj = 
                        (retObj.transform.position - transform.position).magnitude;
                    // Ties keep the earlier entry in the list.
                    if (dInteractable < dRetObj) {
                        retObj = interactable;
                    }
                }
            }
            return retObj;
        }

        void PlaySound(AudioClip clip)
        {
            audioSource.clip = clip;
            audioSource.Play();
        }

        // Changes the active holding item
        // If the item is not null, it appends the 
        // SPUM parent GameObject with an item
        void ChangeHoldingItem(GameObject item)
        {
            // Uses the first object tagged PlayerSpriteRoot; if none exists, indexing [0] throws.
            var spum = GameObject.FindGameObjectsWithTag("PlayerSpriteRoot")[0].GetComponent<SPUM_SpriteList>();
            // The sound plays when an item is shown or an existing hand sprite is cleared, and not
            // when empty hands stay empty.
            if (item || spum._itemList[LEFT_HAND_ITEM_INDEX].sprite)
            {
                PlaySound(plop_sound);
            }

            if (!item)
            {
                spum._itemList[LEFT_HAND_ITEM_INDEX].sprite = null;
            }
            else
            {
                // Copies scale, sprite and color so the hand matches the item's look in the world.
                spum._itemList[LEFT_HAND_ITEM_INDEX].transform.localScale = item.transform.localScale;
                spum._itemList[LEFT_HAND_ITEM_INDEX].sprite = item.GetComponent<SpriteRenderer>().sprite;
                spum._itemList[LEFT_HAND_ITEM_INDEX].color = item.GetComponent<SpriteRenderer>().color;
            }
        }
    }
}
