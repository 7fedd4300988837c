using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// The death screen, hidden during the run; GameController.EndGame shows it with the distance.
    /// </summary>
    public class DeathUiScript : MonoBehaviour
    {
        public Text distanceText;

        public void show(int distance)
        {
            gameObject.SetActive(true);
            distanceText.text = "Distance: " + distance;
        }
    }
}
