using UnityEngine;

namespace UI
{
    /// <summary>
    /// Sets _Fill on its renderer's material, as BossBarScript does. Reads the renderer on each
    /// call, so it works from another object's Start before its own.
    /// </summary>
    public class HealthBar : MonoBehaviour
    {
        public void SetBar(float perc)
        {
            GetComponent<Renderer>().material.SetFloat("_Fill", perc);
        }
    }
}
