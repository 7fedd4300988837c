/*
 * Shows the boss bar each frame from the boss's percentage, sliding the icon along it and hiding
 * both once the value reaches 0.95.
 */
using UnityEngine;

namespace Boss
{
    public class BossBarScript : MonoBehaviour
    {
        public FireWormScript boss;
        public GameObject icon;

        Material material;
        new Renderer renderer;
        
        public void Start()
        {
            renderer = GetComponent<SpriteRenderer>();
            material = renderer.material;
        }

        public void Update()
        {
            float perc = boss.GetBossPerc();
            renderer.enabled = perc < 0.95f;
            icon.GetComponent<Renderer>().enabled = perc < 0.95f;
            // For perc 0.3, the icon sits at x -0.2 and the material's fill is 0.7.
            icon.transform.localPosition = new Vector3(-0.5f + perc, 0f, 0f);
            material.SetFloat("_Fill", 1f - perc);
        }
    }
}
