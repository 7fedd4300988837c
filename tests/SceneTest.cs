using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh run scene, built as the start builds it, and drives it frame by frame.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly RunScene scene;

    protected SceneTest()
    {
        Host.Clear();
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        UnityEngine.Random.InitState(7);
        scene = RunScene.Build();
    }

    public void Dispose() => Directory.Delete(Application.persistentDataPath, true);

    protected static void RunUntil(Func<bool> done, float maxSeconds)
    {
        for (var i = 0; i < maxSeconds * 50 && !done(); i++) Host.RunFrame();
        Assert.True(done(), "not reached in " + maxSeconds + " s");
    }

    /// <summary>Waits for a monster in every lane, then lets the adventurers fall, so the lanes stay held.</summary>
    protected void HoldAllLanes()
    {
        RunUntil(() => scene.lanes.All(l => l.monster), 23f);
        foreach (var lane in scene.lanes) lane.adventurer.TakeDamage(100f);
    }

    /// <summary>The player steps to (x, y) and presses Action.</summary>
    protected void ActionAt(Vector3 position)
    {
        scene.player.transform.position = position;
        Host.Press("Action");
        Host.RunFrame();
    }

    /// <summary>A hidden instance of the prefab is set on a table and the player takes it.</summary>
    protected GameObject Hold(GameObject prefab)
    {
        Host.RunFrame();
        var item = UnityEngine.Object.Instantiate(prefab);
        item.SetActive(false);
        scene.tables[0].Interact(item);
        ActionAt(scene.tables[0].transform.position);
        Assert.Same(item, scene.player.holdingItem);
        return item;
    }
}
