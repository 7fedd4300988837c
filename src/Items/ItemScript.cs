/*
 * Moves an item right each physics step at scene speed / 100, and destroys it once it passes x =
 * 10.
 */
using Character;
using Systems;
using UnityEngine;

namespace Items
{
    public class ItemScript : MonoBehaviour, PlayerInteractable
    {
        public int itemID;

        public void FixedUpdate()
        {
            transform.position += new Vector3(1, 0, 0) * GameController.Instance.GetSceneSpeed() / 100;

            if (transform.position.x > 10)
            {
                Destroy(gameObject);
            }
        }

        public GameObject Interact(GameObject interactable)
        {
            var interactedObject = gameObject;
            // Only this component is removed, so the handed-over object stops moving and can no
            // longer be picked up again through this script.
            Destroy(this);
            return interactedObject;
        }
    }
}
