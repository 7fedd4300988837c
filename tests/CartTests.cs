/*
 * Drives the cart scene through the player's presses and checks what changes hands: items between
 * floor, tables and hand, the two-input brewing station, the cooking pot, and potions given to
 * lane adventurers with their timed effects on the fight. Each test starts from the fresh scene
 * SceneTest builds and moves it with ActionAt, Hold and Host's frame calls. The helpers at the end
 * pick a bat-only lane, wait for its first hit and read health bar fills from the bars' materials.
 */
using System.IO;
using System.Linq;
using Cart;
using Items;
using UI;
using UnityEngine;
using Xunit;

/// <summary>
/// What the player does on the cart: carrying, brewing, the cooking pot and potions, the lane
/// fights the potions serve, and the station layout.
/// </summary>
public class CartTests : SceneTest
{
    [Fact]
    public void PlayerPicksUpAnItemPutsItOnATableAndTakesItBack()
    {
        // The entry at index 13 of the player's item list is checked to take the held item's
        // sprite and to clear when the item is put down.
        var hand = scene.playerSprites._itemList[13];
        var audio = scene.player.GetComponent<AudioSource>();
        var spot = new Vector3(6f, -4f, 0f);
        var herb = Object.Instantiate(scene.herb.prefab, spot, Quaternion.identity);
        ActionAt(spot);
        Assert.Same(herb, scene.player.holdingItem);
        Assert.False(herb.activeSelf);
        Assert.Same(herb.GetComponent<SpriteRenderer>().sprite, hand.sprite);
        Assert.True(audio.isPlaying);
        Assert.Same(scene.player.plop_sound, audio.clip);

        var table = scene.tables[4];
        ActionAt(table.transform.position);
        Assert.Same(herb, table.curItem);
        Assert.Null(scene.player.holdingItem);
        Assert.Null(hand.sprite);

        ActionAt(table.transform.position);
        Assert.Same(herb, scene.player.holdingItem);
        Assert.Null(table.curItem);
    }

    [Fact]
    public void FocusGoesToTheNearestUsableObjectAndFullHandsTakeNothingMore()
    {
        var table = scene.tables[0];
        table.isReadOnly = true;
        Host.RunFrame();
        var herb = Object.Instantiate(scene.herb.prefab);
        herb.SetActive(false);
        table.Interact(herb);
        // The table is 0.6 from the player and the mushroom 0.3, so the mushroom takes the focus.
        var spot = table.transform.position + new Vector3(0.6f, 0f, 0f);
        var mushroom = Object.Instantiate(scene.mushroom.prefab, spot + new Vector3(0.3f, 0f, 0f), Quaternion.identity);
        scene.player.transform.position = spot;
        Host.RunFrame();
        Assert.Same(mushroom, scene.player.focusItem);

        ActionAt(spot);
        // With the mushroom held, the second press focuses the table, yet nothing changes hands:
        // the herb stays on the read-only table.
        ActionAt(spot);
        Assert.Same(table.gameObject, scene.player.focusItem);
        Assert.Same(mushroom, scene.player.holdingItem);
        Assert.Same(herb, table.curItem);

        // With full hands a third item is only listed as a secondary interactable and stays active
        // on the floor.
        var another = Object.Instantiate(scene.tendrils.prefab, spot, Quaternion.identity);
        ActionAt(spot);
        Assert.Contains(another, scene.player.secondaryInteractablesList);
        Assert.Same(mushroom, scene.player.holdingItem);
        Assert.True(another.activeSelf);
    }

    [Fact]
    public void BrewingStationTurnsMatchingInputsIntoItsOutput()
    {
        var (in1, in2, output) = (scene.brewing.inputHolder1, scene.brewing.inputHolder2, scene.brewing.outputHolder);
        Hold(scene.herb.prefab);
        // Two herbs fit no recipe, so after a frame both inputs stay filled and the output stays
        // empty.
        ActionAt(in1.transform.position);
        var herb2 = Hold(scene.herb.prefab);
        ActionAt(in2.transform.position);
        Host.RunFrame();
        Assert.Same(herb2, in2.curItem);
        Assert.Null(output.curItem);

        ActionAt(in2.transform.position);
        ActionAt(scene.tables[4].transform.position);
        var mushroom = Hold(scene.mushroom.prefab);
        ActionAt(in2.transform.position);
        // Herb plus mushroom brews a healing potion within one frame; both inputs empty and the
        // destroyed mushroom compares equal to null.
        Host.RunFrame();
        Assert.Equal("HealingPotion(Clone)", output.curItem.name);
        Assert.Null(in1.curItem);
        Assert.Null(in2.curItem);
        Assert.True(mushroom == null);

        // The same pair in the other order also brews, but the output is still occupied, so the
        // inputs are kept.
        Hold(scene.mushroom.prefab);
        ActionAt(in1.transform.position);
        Hold(scene.herb.prefab);
        ActionAt(in2.transform.position);
        Host.RunFrame();
        Assert.NotNull(in1.curItem);

        var first = output.curItem;
        // Taking the first potion frees the output; the next frame brews the waiting pair and
        // empties the inputs.
        ActionAt(output.transform.position);
        Assert.Same(first, scene.player.holdingItem);
        Host.RunFrame();
        Assert.Equal("HealingPotion(Clone)", output.curItem.name);
        Assert.Null(in1.curItem);
    }

    [Fact]
    public void CookingPotBrewsTwoIngredientsAndHandsBackOnesThatFitNoRecipe()
    {
        var pot = scene.pot.transform.position;
        var herb = Hold(scene.herb.prefab);
        ActionAt(pot);
        Assert.Null(scene.player.holdingItem);

        var herb2 = Hold(scene.herb.prefab);
        // A second herb fits no recipe with the first, so the pot hands it back and it is parked
        // on table 4.
        ActionAt(pot);
        Assert.Same(herb2, scene.player.holdingItem);
        ActionAt(scene.tables[4].transform.position);

        var tendrils = Hold(scene.tendrils.prefab);
        // Herb plus tendrils brews a strength potion that waits in the pot, and both ingredients
        // are destroyed.
        ActionAt(pot);
        Assert.Null(scene.player.holdingItem);
        Assert.Equal("StrengthPotion(Clone)", scene.pot.brewedPotion.name);
        Assert.True(herb == null && tendrils == null);

        ActionAt(pot);
        Assert.Equal("StrengthPotion(Clone)", scene.player.holdingItem.name);
        Assert.Null(scene.pot.brewedPotion);
    }

    [Fact]
    public void PotionHandedToAnAdventurerIsAppliedWithItsIconAndHealIsCapped()
    {
        var adventurer = scene.lanes[0].adventurer;
        // At 80 health the healing potion brings the adventurer to exactly 100, so the heal is
        // capped there.
        adventurer.TakeDamage(20f);
        var potion = Hold(scene.healingPotion);
        ActionAt(adventurer.transform.position);
        Assert.Null(scene.player.holdingItem);
        Assert.Equal(100f, adventurer.health);
        // The potion's effect icon is moved under the adventurer's effects object, shown with the
        // potion's sprite, and destroyed within 0.1 s.
        var icon = potion.GetComponent<PotionStats>().effectElement;
        Assert.True(icon.activeSelf);
        Assert.Same(adventurer.effects.transform, icon.transform.parent);
        Assert.Same(potion.GetComponent<SpriteRenderer>().sprite, icon.GetComponent<SpriteRenderer>().sprite);
        Host.Run(0.1f);
        Assert.True(icon == null);

        // After 200 damage the adventurer has no health left; the potion is refused and stays in
        // the hand.
        adventurer.TakeDamage(200f);
        var refused = Hold(scene.healingPotion);
        ActionAt(adventurer.transform.position);
        Assert.Same(refused, scene.player.holdingItem);
    }

    [Fact]
    public void PotionEffectsMultiplyTheAttackUntilTheyExpire()
    {
        var lane = BatLane();
        var fill = FirstHit(lane);
        var potion = Hold(RunScene.Potion("Fury", 7, p =>
        {
            p.attackSpeed = 2f;
            p.attackMultiplier = 2f;
            p.critChanceMultiplier = 20f;
            p.duration = 3f;
        }));
        ActionAt(lane.adventurer.transform.position);
        // The plain first hit took the bar from 1 to 0.92; with Fury the bar holds at 0.92 for 1.1
        // s, then falls by 0.40 within the next 0.2 s, five times that plain hit.
        Host.Run(1.1f);
        Assert.Equal(0.92f, fill(), 3);
        Host.Run(0.2f);
        Assert.Equal(0.52f, fill(), 3);

        // Fury lasts 3 s: its icon is still there at 1.3 s and destroyed by 3.1 s.
        Assert.True(potion.GetComponent<PotionStats>().effectElement);
        Host.Run(1.8f);
        Assert.True(potion.GetComponent<PotionStats>().effectElement == null);
    }

    [Fact]
    public void ParalysisStopsTheAttacksUnlessAntiParalyzeIsActive()
    {
        var lane = BatLane();
        var fill = FirstHit(lane);
        var stun = Child<SpriteRenderer>(lane.adventurer, "StunEffect");
        Hold(RunScene.Potion("Web", 8, p =>
        {
            p.paralyze = true;
            p.duration = 10f;
        }));
        ActionAt(lane.adventurer.transform.position);
        // Web paralyzes for 10 s: after 3 s the stun sprite shows and the bar has not moved from
        // 0.92, so no attack landed.
        Host.Run(3f);
        Assert.True(stun.enabled);
        Assert.Equal(0.92f, fill(), 3);

        // Clear Mind ends the paralysis early: within 2.6 s the stun sprite hides and a new hit
        // lowers the bar.
        Hold(scene.clearMindPotion);
        ActionAt(lane.adventurer.transform.position);
        Host.Run(2.6f);
        Assert.False(stun.enabled);
        Assert.True(fill() < 0.92f);
    }

    [Fact]
    public void AdventurerAndMonsterFightUntilTheMonsterDropsItsItem()
    {
        var lane = BatLane();
        var monster = lane.monster;
        // The monster's first hit costs 3 of 100 health, which the health bar shows as a fill of
        // 0.97.
        RunUntil(() => lane.adventurer.health < 100f, 3f);
        Host.RunFrame();
        Assert.Equal(97f, lane.adventurer.health);
        Assert.Equal(0.97f, HealthBar(lane.adventurer).GetFloat("_Fill"), 3);

        float speed = 0f;
        var position = new Vector3();
        // At most 2000 frames; speed and position are recorded before each frame, so afterwards
        // they hold the values from the frame in which the monster went away.
        for (var i = 0; i < 2000 && lane.monster; i++)
        {
            speed = scene.game.GetSceneSpeed();
            position = monster.transform.position;
            Host.RunFrame();
        }

        Assert.False(lane.monster);
        // Freeing the lane raises the scene speed, and the monster's tendrils lie within 0.1 of
        // where it last stood.
        Assert.True(scene.game.GetSceneSpeed() > speed);
        Assert.Contains(Object.FindObjectsOfType<ItemScript>(),
            i => i.name == "Tendrils(Clone)" && (i.transform.position - position).magnitude < 0.1f);
    }

    [Fact]
    public void ParalyzingHitStunsTheAdventurerWhoDiesDriftsAndDespawns()
    {
        var lane = scene.lanes[0];
        Host.SetField(lane, "spawnableMonsters", new[] { scene.spider });
        RunUntil(() => lane.monster, 23f);
        RunUntil(() => lane.adventurer.health < 100f, 3f);
        Host.RunFrame();
        Assert.True(Child<SpriteRenderer>(lane.adventurer, "StunEffect").enabled);
        var monsterBar = HealthBar(lane.monster);
        var fill = monsterBar.GetFloat("_Fill");

        var adventurer = lane.adventurer;
        RunUntil(() => adventurer.health <= 0f, 90f);
        // The stunned adventurer never lowers the spider's bar before dying.
        Assert.Equal(fill, monsterBar.GetFloat("_Fill"));
        var x = adventurer.transform.position.x;
        // The dead adventurer drifts right for 19.9 s and is gone by 20.1 s.
        Host.Run(19.9f);
        Assert.True(adventurer.transform.position.x > x);
        Assert.True(lane.adventurer);
        Host.Run(0.2f);
        Assert.False(lane.adventurer);
    }

    [Fact]
    public void SavedLayoutPutsStationsWhereItsHoldersStood()
    {
        // Read as rows of three holders: 1 at row 0, column 1 puts the brewing station at
        // tables[1], and 2 at row 1, column 2 puts the pot at tables[5].
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "layout.txt"), "0 1 0\n0 0 2\n");
        var (brewingAt, potAt) = (scene.tables[1].transform.position, scene.tables[5].transform.position);
        Host.RunFrame();
        Assert.True(scene.tables[1].gameObject == null);
        Assert.True(scene.tables[5].gameObject == null);
        // The two replaced holders are destroyed, leaving four live tables, and each station
        // stands where its holder stood.
        Assert.Equal(4, scene.tables.Count(t => t));
        Assert.Contains(Object.FindObjectsOfType<BrewingStation>(), s => (s.transform.position - brewingAt).magnitude < 0.001f);
        Assert.Contains(Object.FindObjectsOfType<CookingPot>(), p => (p.transform.position - potAt).magnitude < 0.001f);
        Assert.All(GameObject.FindGameObjectsWithTag("ItemHolder"), h => Assert.NotNull(h.GetComponent<ItemHolder>()));
    }

    [Fact]
    public void WithoutASavedLayoutTheHoldersStay()
    {
        Host.RunFrame();
        Assert.All(scene.tables, t => Assert.True(t));
        Assert.Single(Object.FindObjectsOfType<BrewingStation>());
    }

    /// <summary>The first lane, with only bats, once its monster is there.</summary>
    private Monster.MonsterSpawner BatLane()
    {
        var lane = scene.lanes[0];
        // SetField replaces the lane's private monster list with bats only; 23 s covers the 16 to
        // 22 s spawn wait.
        Host.SetField(lane, "spawnableMonsters", new[] { scene.bat });
        RunUntil(() => lane.monster, 23f);
        return lane;
    }

    /// <summary>Waits for the adventurer's first plain hit; gives the monster's health bar fill.</summary>
    private static System.Func<float> FirstHit(Monster.MonsterSpawner lane)
    {
        var bar = HealthBar(lane.monster);
        // The returned function reads the same material on each call, so later calls see the
        // current fill.
        RunUntil(() => bar.GetFloat("_Fill") < 1f, 3f);
        Assert.Equal(0.92f, bar.GetFloat("_Fill"), 3);
        return () => bar.GetFloat("_Fill");
    }

    /// <summary>The material whose _Fill the owner's HealthBar sets.</summary>
    private static Material HealthBar(Component owner) =>
        Child<HealthBar>(owner, "HealthBar").GetComponent<Renderer>().material;

    private static T Child<T>(Component owner, string name) where T : Component =>
        Object.FindObjectsOfType<T>().Single(c => c.transform.parent == owner.transform && c.name == name);
}
