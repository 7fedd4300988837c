/*
 * Moves the boss toward a fixed x as GetBossPerc rises and spawns a single child fireball once the
 * value reaches 1.
 */
using Systems;
using UnityEngine;

namespace Boss
{
    public class FireWormScript : MonoBehaviour
    {
        private readonly float targetX = 5.5f;
        public GameObject deathMenuUI;
        public GameObject fireBall;

        /// <summary>
        /// Set on the first cast so that FixedUpdate spawns no more fireballs.
        /// </summary>
        private bool casted = false;

        private void Update()
        {
            // For perc 0.5, x = 5.5 + 0.5 * 40 = 25.5.
            transform.position = new Vector3(targetX + (1 - GetBossPerc()) * 40f, transform.position.y, transform.position.z);
        }

        public void FixedUpdate()
        {
            if (GetBossPerc() >= 1f)
            {
                if (!casted)
                {
                    casted = true;
                    CastFireball();
                }
            }
        }

        private void CastFireball()
        {
            var fireball = Instantiate(fireBall, transform);
            fireball.transform.localPosition = new Vector3(0, 0, 0);
        }

        public float GetBossPerc()
        {
            // The distance is capped at 1000 and rounded to two decimals, so a distance of 250
            // gives 0.75.
            return 1f - Mathf.Round(Mathf.Min(GameController.Instance.GetBossDistance() / 1000f, 1f) * 100f) / 100f;
        }
    }
}
