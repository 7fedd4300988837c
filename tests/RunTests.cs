/*
 * Checks the run's time-driven behaviour on a fresh scene: scene speed and distance, the boss
 * closing in once lanes are held, the boss bar and music pitch that follow it, item and monster
 * spawning, drift, animation speed, camera walls and the demo bar. Frames last 0.02 s, so waits
 * are bounded as seconds times 50. HoldAllLanes from SceneTest stops the scene so the boss tests
 * can reach their thresholds.
 */
using System.Collections.Generic;
using System.Linq;
using Boss;
using Items;
using UnityEngine;
using Xunit;

/// <summary>
/// The run itself: scene speed, the boss chase, spawning, drift and what follows the scene speed.
/// </summary>
public class RunTests : SceneTest
{
    [Fact]
    public void SceneSpeedDropsByOneForEachLaneHeldByAMonster()
    {
        Host.Run(1f);
        // With no lane held the speed is 3, which covers 15 units in the first second.
        Assert.Equal(3f, scene.game.GetSceneSpeed());
        Assert.Equal(15f, scene.game.GetDistance(), 3);

        for (var i = 0; i < 23 * 50 && !scene.lanes.All(l => l.monster); i++)
        {
            Host.RunFrame();
            // Each frame the speed is 3 minus the lanes holding a monster, down to 0 once all
            // three are held.
            Assert.Equal(3 - scene.lanes.Count(l => l.monster), scene.game.GetSceneSpeed());
        }

        var distance = scene.game.GetDistance();
        Host.Run(1f);
        Assert.Equal(0f, scene.game.GetSceneSpeed());
        Assert.Equal(distance, scene.game.GetDistance());
    }

    [Fact]
    public void BossClosesInOnAStoppedSceneAndItsFireballEndsTheGame()
    {
        Host.Run(1f);
        Assert.Equal(507.5f, scene.game.GetBossDistance(), 2);

        HoldAllLanes();
        var bossDistance = scene.game.GetBossDistance();
        Host.Run(1f);
        // With the scene stopped the boss gains 7.5 units per second.
        Assert.Equal(bossDistance - 7.5f, scene.game.GetBossDistance(), 2);

        RunUntil(() => scene.game.gameEnded, 120f);
        Assert.Single(Object.FindObjectsOfType<FireBallScript>());
        // The game ends with one fireball out, the boss at x 5.5, timeScale 0 and the death screen
        // showing the distance cut to a whole number.
        Assert.Equal(5.5f, scene.boss.transform.position.x, 2);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(scene.deathUi.gameObject.activeSelf);
        Assert.Equal("Distance: " + (int)scene.game.GetDistance(), scene.deathUi.distanceText.text);
    }

    [Fact]
    public void BossBarFillsWithTheGapAndHidesFromNinetyFivePercent()
    {
        var bar = scene.bossBar.GetComponent<Renderer>();
        Host.Run(1f);
        Assert.Equal(0.49f, scene.game.GetBossPerc(), 3);
        // The bar fills with 1 minus the boss percentage: 1 − 0.49 = 0.51.
        Assert.Equal(0.51f, bar.material.GetFloat("_Fill"), 3);
        Assert.Equal(-0.01f, scene.bossBar.icon.transform.localPosition.x, 3);

        HoldAllLanes();
        RunUntil(() => scene.game.GetBossPerc() >= 0.94f, 90f);
        // Still drawn at 0.94; by 0.95 the bar and its icon are hidden.
        Assert.True(bar.enabled);
        RunUntil(() => scene.game.GetBossPerc() >= 0.95f, 2f);
        Assert.False(bar.enabled);
        Assert.False(scene.bossBar.icon.GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void MusicPitchRisesWithTheBossOnlyAboveThreeQuarters()
    {
        var audio = scene.music.GetComponent<AudioSource>();
        // The pitch starts at 0.5 so any write shows: it is untouched up to 0.75 and reads 1.2 by
        // 0.9.
        audio.pitch = 0.5f;
        HoldAllLanes();
        RunUntil(() => scene.game.GetBossPerc() >= 0.75f, 90f);
        Assert.Equal(0.5f, audio.pitch);
        RunUntil(() => scene.game.GetBossPerc() >= 0.9f, 30f);
        Assert.Equal(1.2f, audio.pitch, 3);
    }

    [Fact]
    public void ItemsSpawnEveryFiveToTenUnitsOfTravel()
    {
        Host.Run(83 * 0.02f);
        Assert.Empty(Object.FindObjectsOfType<ItemScript>());
        Host.RunFrame();
        var first = Assert.Single(Object.FindObjectsOfType<ItemScript>());
        // At speed 3 the cart travels 0.06 per frame, so the first item comes on frame 84, after
        // 5.04 units, at x −8.
        Assert.Equal(-8f, first.transform.position.x);

        var frames = 0;
        for (; Object.FindObjectsOfType<ItemScript>().Length < 2; frames++) Host.RunFrame();
        // Five to ten units take 83.3 to 166.7 frames; one frame of slack is allowed each side.
        Assert.InRange(frames, 5 / 0.06f - 1, 10 / 0.06f + 1);

        foreach (var item in Spawned(30f))
        {
            if (item.name.StartsWith("Tendrils")) Assert.Equal(2.65f, item.transform.position.y);
            else Assert.InRange(item.transform.position.y, -2.5f, 2f);
        }
    }

    [Fact]
    public void AnItemJustSpawnedIsPickedLessOftenNext()
    {
        // Weights 1/(1+count): after one spawn the same item is drawn 1 time in 5, not 1 in 3.
        var repeats = 0;
        // At 1 in 5, about 60 of 300 seeds repeat; 1 in 3 would give about 100, outside 40 to 80.
        for (var seed = 0; seed < 300; seed++)
        {
            // Each seed gets its own cleared, reseeded scene; speed 100 brings both spawns within
            // a few frames.
            Host.Clear();
            Random.InitState(seed);
            var run = RunScene.Build();
            Host.SetField(run.game, "sceneSpeed", 100f);
            var items = new List<ItemScript>();
            while (items.Count < 2)
            {
                Host.RunFrame();
                items.AddRange(Object.FindObjectsOfType<ItemScript>().Except(items));
            }

            if (items[0].name == items[1].name) repeats++;
        }

        Assert.InRange(repeats, 40, 80);
    }

    [Fact]
    public void NoItemsSpawnWhileTheSceneStands()
    {
        HoldAllLanes();
        Host.RunFrame();
        var before = Object.FindObjectsOfType<ItemScript>().Length;
        // Over 20 s with the lanes held no item is added to those already there.
        Assert.Equal(before, Spawned(20f).Count);
    }

    [Fact]
    public void ItemsDriftWithTheSceneAndAreGonePastTen()
    {
        var item = Object.Instantiate(scene.herb.prefab, new Vector3(9.5f, 0f, 0f), Quaternion.identity);
        Host.Run(0.2f);
        // Items drift 1.5 units per second at speed 3: 9.5 becomes 9.8 after 0.2 s, and past 10
        // the item is gone.
        Assert.Equal(9.8f, item.transform.position.x, 3);
        Host.Run(0.2f);
        Assert.True(item == null);
    }

    [Fact]
    public void MonstersSpawnAfterSixteenToTwentyTwoSecondsWithTheLaneEmpty()
    {
        Host.Run(15.9f);
        Assert.DoesNotContain(scene.lanes, l => l.monster);
        Host.Run(6.2f);
        // By 22.1 s each lane has a monster, parented to the lane at local x −4.13.
        Assert.All(scene.lanes, l => Assert.Same(l.transform, l.monster.transform.parent));
        Assert.Equal(-4.13f, scene.lanes[0].monster.transform.localPosition.x);

        scene.lanes[0].monster.TakeDamage(1000f);
        Host.Run(1.5f);
        Assert.False(scene.lanes[0].monster);
        // Killing the monster restarts the lane's wait: none for 15.9 s, one again by 22.1 s.
        Host.Run(15.9f);
        Assert.False(scene.lanes[0].monster);
        Host.Run(6.2f);
        Assert.True(scene.lanes[0].monster);
    }

    [Fact]
    public void CartAndDonkeyAnimateWithTheSceneSpeed()
    {
        var donkey = scene.donkey.GetComponent<Animator>();
        Host.RunFrame();
        // At scene speed 3 the donkey's Speed is 1.5 and the cart animator's speed 0.03; both fall
        // to 0 when the scene stops.
        Assert.Equal(1.5f, donkey.GetFloat("Speed"));
        Assert.Equal(0.03f, scene.cart.animator.speed, 4);
        HoldAllLanes();
        Host.RunFrame();
        Assert.Equal(0f, donkey.GetFloat("Speed"));
        Assert.Equal(0f, scene.cart.animator.speed);
    }

    [Fact]
    public void CameraBoundsSurroundTheView()
    {
        var bounds = scene.cam.GetComponent<Systems.DynamicBounds>();
        bounds.offsetLeft = 1f;
        bounds.offsetRight = 1f;
        Host.RunFrame();
        var walls = Object.FindObjectsOfType<BoxCollider2D>()
            .Where(c => c.transform.parent?.parent == scene.cam.transform).ToDictionary(c => c.name);
        // The view is 17.778 wide and 10 high; both offsets move their walls 1 to the right.
        Assert.Equal(4, walls.Count);
        Assert.Equal(5f, walls["TopBoundary"].transform.position.y, 3);
        Assert.Equal(-5f, walls["BottomBoundary"].transform.position.y, 3);
        Assert.Equal(-8.889f + 1f, walls["LeftBoundary"].transform.position.x, 3);
        Assert.Equal(8.889f + 1f, walls["RightBoundary"].transform.position.x, 3);
        Assert.Equal(17.778f, walls["TopBoundary"].size.x, 3);
        Assert.Equal(10f, walls["LeftBoundary"].size.y, 3);
    }

    [Fact]
    public void DemoBarPicksNewFillTargetsAndLetsTheJumpDecay()
    {
        var material = scene.demoBar.GetComponent<Renderer>().material;
        Host.Run(1f);
        Assert.Equal(0.5f, material.GetFloat("_Fill"));
        Assert.Equal(0f, material.GetFloat("_Delta"));

        Host.Run(1.1f);
        var fill = material.GetFloat("_Fill");
        var delta = material.GetFloat("_Delta");
        Assert.NotEqual(0.5f, fill);
        // By 2.1 s a new target is set; the delta is nonzero, no larger than the jump from 0.5,
        // and shrinks within 0.5 s.
        Assert.InRange(System.Math.Abs(delta), 0.0001f, System.Math.Abs(fill - 0.5f));
        Host.Run(0.5f);
        Assert.True(System.Math.Abs(material.GetFloat("_Delta")) < System.Math.Abs(delta));
    }

    /// <summary>Runs the scene and collects every item that appears in it.</summary>
    private static List<ItemScript> Spawned(float seconds)
    {
        // A set, so an item seen on several frames counts once and one destroyed later still
        // counts.
        var seen = new HashSet<ItemScript>();
        for (var i = 0; i < seconds * 50; i++)
        {
            Host.RunFrame();
            seen.UnionWith(Object.FindObjectsOfType<ItemScript>());
        }

        return seen.ToList();
    }
}
