using Cart;
using Systems;
using UnityEngine;

namespace Boss
{
    /// <summary>
    /// The fireball FireWormScript casts: flies left toward the cart and ends the game when its
    /// trigger meets it.
    /// </summary>
    public class FireBallScript : MonoBehaviour
    {
        public float speed = 5f;

        private void Update()
        {
            transform.position += new Vector3(-speed * Time.deltaTime, 0f, 0f);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.GetComponent<CartScript>())
            {
                GameController.Instance.EndGame();
            }
        }
    }
}
