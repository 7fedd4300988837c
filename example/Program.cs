// The start: does the engine's part. Builds the run scene and runs the frame loop until the game
// is over, printing a line every 10 s of game time.
using System.Collections.Generic;
using System.Linq;
using Items;
using UnityEngine;

var scene = RunScene.Build();
var items = new HashSet<ItemScript>();
for (var frame = 1; !scene.game.gameEnded; frame++)
{
    Host.RunFrame();
    items.UnionWith(Object.FindObjectsOfType<ItemScript>());
    if (frame % 500 == 0)
    {
        var health = scene.lanes.Select(l => l.adventurer ? l.adventurer.health.ToString("0") : "gone");
        System.Console.WriteLine(
            $"{frame / 50,4} s  distance {scene.game.GetDistance(),6:0}  speed {scene.game.GetSceneSpeed():0}" +
            $"  boss {scene.game.GetBossPerc():0.00}  monsters {scene.lanes.Count(l => l.monster)}" +
            $"  adventurers {string.Join(" ", health)}  items spawned {items.Count}");
    }
}

System.Console.WriteLine("Game over. Death screen: " + scene.deathUi.distanceText.text);
