/*
 * Keeps at most one monster at a time. While none is alive, it counts physics time and, after a
 * random 16–22 second delay, spawns a random prefab from spawnableMonsters as a child at a fixed
 * local position. The monster and adventurer fields are how MonsterCharacter and Adventurer find
 * their opponent.
 */
using Character;
using UI;
using UnityEngine;

namespace Monster
{
    public class MonsterSpawner : MonoBehaviour
    {
        public MonsterCharacter monster;

        public Adventurer adventurer;

        [SerializeField] private GameObject[] spawnableMonsters;

        private const float MinSpawnTime = 16;
        private const float MaxSpawnTime = 22;
        
        private float spawnDelta = 0f;

        private float spawnDelay;


        private void Start()
        {
            spawnDelay = Random.Range(MinSpawnTime, MaxSpawnTime);
        }

        public void FixedUpdate()
        {
            // Once a spawned monster is destroyed, this Unity reference compares as null, and the
            // countdown resumes from zero.
            if (monster)
            {
                return;
            }

            spawnDelta += Time.deltaTime;

            if (spawnDelay < spawnDelta)
            {
                spawnDelta = 0f;
                spawnDelay = Random.Range(MinSpawnTime, MaxSpawnTime);
                var monsterNumber = Random.Range(0, spawnableMonsters.Length);
                SpawnMonster(spawnableMonsters[monsterNumber]);
            }
        }

        private void SpawnMonster(GameObject monsterPrefab)
        {
            var spawnLocation = new Vector3(-4.13f, 1.516f, -0.009296716f);
            var monsterObject = Instantiate(monsterPrefab, spawnLocation, Quaternion.identity, gameObject.transform);
            var monster = monsterObject.GetComponent<MonsterCharacter>();

            // Start is called directly so health is set at once; Unity will also call it before
            // the monster's first frame.
            monster.Start();
            // The spawn point is reapplied as a local position relative to this spawner.
            monster.transform.localPosition = spawnLocation;
            this.monster = monster;
        }
    }
}
