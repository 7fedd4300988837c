/*
 * A singleton that owns the scene speed, the distance travelled and the boss distance, and ends
 * the game. At start, it replaces each item holder whose layout cell is nonzero with the station
 * prefab at that index. Scene speed drops as spawners fill: each of the three spawners holding a
 * monster removes one unit of the base speed.
 */
using System.Collections.Generic;
using Items;
using Monster;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Systems
{
    public class GameController : MonoBehaviour
    {
        [SerializeField]
        private float sceneSpeed = 1f;
        private float distance = 0f;

        private float bossDistance = 500f;

        public MonsterSpawner monsterSpawner1;
        public MonsterSpawner monsterSpawner2;
        public MonsterSpawner monsterSpawner3;

        public DeathUiScript deathUi;

        public bool gameEnded = false;

        public List<GameObject> stations = new List<GameObject>();
        public static GameController Instance { get; private set; }

        private void Awake()
        {
            // Ensure there's only one instance
            if (Instance != null && Instance != this)
            {
                // A second instance destroys its own object, keeping the first one as Instance.
                Destroy(gameObject);
                return;
            }

            Instance = this; // Set the instance reference
        }

        private void Start()
        {
            var layout = Layout.LoadLayout();
            // destroy all item holders and place new stations
            var holders = FindObjectsOfType<ItemHolder>();
            foreach (var holder in holders)
            {
                // A layout value of 0 leaves the holder in place, and any other value indexes into
                // stations.
                if (layout != null && layout.Get(holder.x, holder.y) != 0)
                {
                    var station = Instantiate(stations[layout.Get(holder.x, holder.y)]);
                    station.transform.position = holder.transform.position;
                    Destroy(holder.gameObject);
                }
            }
        }

        void FixedUpdate()
        {
            distance += GetSceneSpeed();
            // Boss distance grows when speed exceeds 1.5 and shrinks below it; for example, speed
            // 3 adds 0.15 per step and speed 0 removes 0.15.
            bossDistance += (GetSceneSpeed() - 1.5f) * 0.1f;
        }

        public float GetSceneSpeed()
        {
            var monsters = 0;
            if (monsterSpawner1.monster != null)
            {
                monsters++;
            }

            if (monsterSpawner2.monster != null)
            {
                monsters++;
            }

            if (monsterSpawner3.monster != null)
            {
                monsters++;
            }

            // For example, sceneSpeed 1 with two monsters present gives 1, while three monsters
            // stop the scene.
            return sceneSpeed * (3 - monsters);
        }

        public float GetDistance()
        {
            return distance / 10f;
        }

        public float GetBossDistance()
        {
            return bossDistance;
        }

        public float GetBossPerc()
        {
            // Boss distance 500 gives 1 − 0.5 = 0.5; the value is rounded to two decimals and
            // reaches 0 at 1000 or more.
            return 1f - Mathf.Round(Mathf.Min(GetBossDistance() / 1000f, 1f) * 100f) / 100f;
        }

        public void EndGame()
        {
            gameEnded = true;
            deathUi.show((int)GetDistance());
            // A timeScale of zero stops FixedUpdate, and with it all movement, spawning and
            // attacks.
            Time.timeScale = 0f;
        }
    }
}
