/*
 * Ties the cart's animation playback rate to the game controller's scene speed on each physics
 * step.
 */
using UnityEngine;

namespace Cart
{
    public class CartScript : MonoBehaviour
    {
        public Animator animator;
        public float speedMod = 0.01f;
        // Start is called before the first frame update
        void Start()
        {
            animator = GetComponent<Animator>();
        }

        void FixedUpdate()
        {
            float speed = Systems.GameController.Instance.GetSceneSpeed();
            // A scene speed of 200 with the default speedMod of 0.01 gives an animator speed of 2.
            animator.speed = speed*speedMod;
        }
    }
}
