/*
 * Spawns items at the left edge as the scene moves. Scene speed times the fixed step adds to a
 * distance, and each time that distance passes a random interval of 5–10, one item is spawned at a
 * random height. Items that have spawned less often are more likely to be picked, through weights
 * based on per-name spawn counts.
 */
using System.Collections.Generic;
using Items;
using UnityEngine;
using System.Linq;

namespace Systems
{
    public class ItemSpawner : MonoBehaviour
    {

        public float spawnX = -8f;
        public float spawnYTop = 2f;
        public float spawnYBottom = -2.5f;

        [Space] public ItemData[] items;

        private float spawnDistanceInterval = 5f;

        private float distanceTracker;

        private readonly Dictionary<string, int> spawnCounts = new Dictionary<string, int>();

        public void Start()
        {
            distanceTracker = 0f;
            foreach (var item in items)
            {
                // Dictionary.Add throws if two items share the same itemName.
                spawnCounts.Add(item.itemName, 0);
            }
        }


        public void FixedUpdate()
        {
            var sceneSpeed = GameController.Instance.GetSceneSpeed();
            var distanceMoved = sceneSpeed * Time.fixedDeltaTime;

            distanceTracker += distanceMoved;

            if (distanceTracker >= spawnDistanceInterval)
            {
                // Subtracting the interval keeps the overshoot for the next interval instead of
                // discarding it.
                distanceTracker -= spawnDistanceInterval;
                SpawnRandomItem();
                spawnDistanceInterval = Random.Range(5f, 10f);
            }
        }

        private void SpawnRandomItem()
        {
            if (items.Length == 0)
            {
                return;
            }

            var spawnPosition = new Vector3(spawnX, Random.Range(spawnYBottom, spawnYTop), 0);

            // Create an array of weights for each item,
            // inversely proportional to the item's spawn count.
            var weights = items.Select(item => 1.0f / (1 +
                spawnCounts[item.itemName])).ToList();

            // Weights are 1/(1+count); counts 0, 1 and 3 give 1, 0.5 and 0.25, so the unspawned
            // item is picked with chance 1/1.75 ≈ 57%.
            var selectedIndex = WeightedRandomIndex(weights);

            //For Tendrils only the spawn location is at the top not the bottom
            if (items[selectedIndex].itemName.Equals("Tendrils"))
            {
                spawnPosition.y = 2.65f;
            }

            Instantiate(items[selectedIndex].prefab, spawnPosition, Quaternion.identity);
            // The count is raised after spawning, so the next pick already sees the lower weight.
            spawnCounts[items[selectedIndex].itemName]++;
        }

        // Helper method to select an index based on weighted probabilities
        int WeightedRandomIndex(List<float> weights)
        {
            var total = weights.Sum();
            // randomValue falls in [0, total], and walking the cumulative sums finds the first
            // item whose range contains it; weights 1 and 0.5 with randomValue 1.2 pick index 1.
            var randomValue = Random.value * total;
            var cumulativeWeight = 0f;

            for (var i = 0; i < weights.Count; i++)
            {
                cumulativeWeight += weights[i];
                if (randomValue < cumulativeWeight)
                {
                    return i;
                }
            }

            return weights.Count - 1; // Return the last index if none selected due to rounding
        }
    }
}
