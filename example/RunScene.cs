/*
 * Builds the run scene in code. Each object is made by Obj, given blank sprites by Art and 2D
 * boxes by Box, then handed its components and the references a scene file would hold. Shared data
 * comes first (item assets, potion prefabs, the recipe list) because the lanes, the item spawner
 * and both station kinds are wired to those same instances. Templates made with Host.Prefab stay
 * out of the scene; only what Object.Instantiate returns becomes live. Private serialized fields
 * are filled through Host.SetField, which throws ArgumentException if no field of that name
 * exists. The returned object keeps handles to the built objects so a caller can watch the run.
 */
using System.Collections.Generic;
using System.Linq;
using Boss;
using Cart;
using Character;
using Items;
using Monster;
using SimpleBarExample;
using Systems;
using UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the run scene in code, as the scene file would, with blank placeholder art.
/// </summary>
public class RunScene
{
    /// <summary>
    /// spider, bat and the potion fields hold out-of-scene prefabs, and herb, mushroom and tendrils
    /// hold ItemData assets, not live scene objects.
    /// </summary>
    public GameController game;
    public MonsterSpawner[] lanes;
    public ItemSpawner itemSpawner;
    public CartScript cart;
    public Donkey donkey;
    public BrewingStation brewing;
    public CookingPot pot;
    public ItemHolder[] tables;
    public PlayerInteractions player;
    public SPUM_SpriteList playerSprites;
    public FireWormScript boss;
    public BossBarScript bossBar;
    public MusicPlayerScript music;
    public DeathUiScript deathUi;
    public DemoBarAnimator demoBar;
    public Camera cam;
    public ItemData herb, mushroom, tendrils;
    public GameObject healingPotion, strengthPotion, clearMindPotion;
    public GameObject spider, bat;

    public static RunScene Build()
    {
        var s = new RunScene();

        var camera = Obj("Main Camera", 0f, 0f);
        s.cam = camera.AddComponent<Camera>();
        camera.AddComponent<DynamicBounds>().cam = s.cam;

        // Ids 1 to 6 are distinct across the three ingredients and the three potions.
        s.herb = Item("Herb", 1);
        s.mushroom = Item("Mushroom", 2);
        s.tendrils = Item("Tendrils", 3);
        s.healingPotion = Potion("HealingPotion", 4, p => p.heal = 30f);
        s.strengthPotion = Potion("StrengthPotion", 5, p =>
        {
            p.attackMultiplier = 2f;
            p.attackSpeed = 1.5f;
            p.critChanceMultiplier = 2f;
            p.duration = 20f;
        });
        s.clearMindPotion = Potion("ClearMindPotion", 6, p =>
        {
            p.antiParalyze = true;
            p.duration = 20f;
        });
        // Both station kinds get this same list.
        var recipes = new List<Recipe>
        {
            Recipe(s.herb.prefab, s.mushroom.prefab, s.healingPotion),
            Recipe(s.tendrils.prefab, s.herb.prefab, s.strengthPotion),
            Recipe(s.tendrils.prefab, s.mushroom.prefab, s.clearMindPotion)
        };

        var gameObject = Obj("GameController", 0f, 0f);
        s.game = gameObject.AddComponent<GameController>();
        s.spider = MonsterPrefab("Spider", true, false, s.mushroom.prefab);
        s.bat = MonsterPrefab("Bat", false, true, s.tendrils.prefab);
        var effectIcon = Host.Prefab("EffectIcon");
        effectIcon.AddComponent<SpriteRenderer>();
        // Every lane gets the same two monster prefabs and effect icon. Its adventurer sits 2 left
        // of and 1.5 above its spawner.
        s.lanes = new[] { 2f, 3.5f, 5f }.Select(y => Lane(y, new[] { s.spider, s.bat }, effectIcon)).ToArray();
        s.game.monsterSpawner1 = s.lanes[0];
        s.game.monsterSpawner2 = s.lanes[1];
        s.game.monsterSpawner3 = s.lanes[2];

        s.itemSpawner = Obj("ItemSpawner", 0f, 0f).AddComponent<ItemSpawner>();
        s.itemSpawner.items = new[] { s.herb, s.mushroom, s.tendrils };

        // The cart's 8 by 3 box is not a trigger. It still meets trigger boxes such as the
        // fireball's, because Host pairs two boxes when either one is a trigger.
        var cart = Obj("Cart", 0f, -1.5f);
        cart.AddComponent<Animator>();
        Box(cart, 8f, 3f);
        s.cart = cart.AddComponent<CartScript>();
        var donkey = Obj("Donkey", -5.5f, -1.5f);
        donkey.AddComponent<Animator>();
        s.donkey = donkey.AddComponent<Donkey>();

        // Six tables in two rows of three. Index i gives grid cell (i % 3, i / 3) and position x =
        // -3 + 1.5 × column, y = -0.5 - row, with integer division. For example, i = 4 gives cell
        // (1, 1) at (-1.5, -1.5).
        s.tables = Enumerable.Range(0, 6)
            .Select(i => Holder("Table", -3f + i % 3 * 1.5f, -0.5f - i / 3, null, i % 3, i / 3)).ToArray();
        // The station's three holders use grid row 2, columns 0, 1 and 2, a row the tables do not
        // use.
        var brewingPrefab = BrewingStationPrefab(recipes);
        var potPrefab = Host.Prefab("CookingPot");
        potPrefab.tag = "ItemConsumer";
        Art(potPrefab);
        Box(potPrefab, 1f, 1f);
        potPrefab.AddComponent<CookingPot>().recipes = recipes;
        // A layout value indexes these; 0 keeps the holder.
        s.game.stations = new List<GameObject> { null, brewingPrefab, potPrefab };
        // Instantiate gives a live copy. Its holder fields point at the copied holders, and its
        // recipes field is a new list of the same Recipe assets.
        s.brewing = Object.Instantiate(brewingPrefab, new Vector3(2.5f, -1.5f, 0f), Quaternion.identity)
            .GetComponent<BrewingStation>();
        s.pot = Object.Instantiate(potPrefab, new Vector3(-3f, -2.5f, 0f), Quaternion.identity)
            .GetComponent<CookingPot>();

        var player = Obj("Player", 1f, -2.5f);
        player.AddComponent<AudioSource>();
        Box(player, 1.5f, 1.5f, true);
        s.player = player.AddComponent<PlayerInteractions>();
        s.player.plop_sound = new AudioClip { name = "plop" };
        var spriteRoot = Obj("PlayerSpriteRoot", 0f, 0f, player.transform, "PlayerSpriteRoot");
        s.playerSprites = spriteRoot.AddComponent<SPUM_SpriteList>();
        for (var i = 0; i < 14; i++)
        {
            s.playerSprites._itemList.Add(Obj("Part" + i, 0f, 0f, spriteRoot.transform).AddComponent<SpriteRenderer>());
        }

        var deathUi = Obj("DeathUi", 0f, 0f);
        s.deathUi = deathUi.AddComponent<DeathUiScript>();
        s.deathUi.distanceText = deathUi.AddComponent<Text>();
        // The Text is on this same object, so activating it also shows the distance text.
        deathUi.SetActive(false);
        s.game.deathUi = s.deathUi;

        // The fireball's trigger box is what lets it meet the cart's solid box. They overlap when
        // the distance between x values is under (8 + 0.5) / 2 = 4.25, so a ball starting at x
        // 45.5 with the default speed of 5 would need 41.25 / 5 = 8.25 s to reach a cart that
        // stays at x 0.
        var fireBall = Host.Prefab("FireBall");
        Art(fireBall);
        Box(fireBall, 0.5f, 0.5f, true);
        fireBall.AddComponent<FireBallScript>();
        var boss = Obj("FireWorm", 45.5f, -1.5f);
        Art(boss);
        s.boss = boss.AddComponent<FireWormScript>();
        s.boss.fireBall = fireBall;
        s.boss.deathMenuUI = deathUi;

        var bossBar = Obj("BossBar", 0f, 4.5f);
        Art(bossBar);
        s.bossBar = bossBar.AddComponent<BossBarScript>();
        s.bossBar.boss = s.boss;
        s.bossBar.icon = Obj("BossIcon", 0f, 0f, bossBar.transform);
        Art(s.bossBar.icon);

        var music = Obj("Music", 0f, 0f);
        music.AddComponent<AudioSource>().clip = new AudioClip { name = "theme" };
        s.music = music.AddComponent<MusicPlayerScript>();

        var demoBar = Obj("DemoBar", 6f, 4.5f);
        Art(demoBar);
        s.demoBar = demoBar.AddComponent<DemoBarAnimator>();
        return s;
    }

    /// <summary>
    /// Builds one lane: a spawner at height y with its adventurer body as a child, tagged
    /// ItemConsumer and given a solid 1 by 1 box. healthBar and stunEffect are private serialized
    /// fields, so they are set through Host.SetField.
    /// </summary>
    private static MonsterSpawner Lane(float y, GameObject[] monsters, GameObject effectIcon)
    {
        var lane = Obj("MonsterSpawner", 0f, y);
        var spawner = lane.AddComponent<MonsterSpawner>();
        Host.SetField(spawner, "spawnableMonsters", monsters);

        var body = Obj("Adventurer", -2f, 1.5f, lane.transform, "ItemConsumer");
        Box(body, 1f, 1f);
        var prefabs = body.AddComponent<SPUM_Prefabs>();
        var stun = Obj("StunEffect", 0f, 1f, body.transform);
        Art(stun);
        var effects = Obj("Effects", 0f, 1.5f, body.transform);
        var adventurer = body.AddComponent<Adventurer>();
        adventurer.prefabs = prefabs;
        adventurer.effects = effects;
        adventurer.effectElement = effectIcon;
        Host.SetField(adventurer, "healthBar", HealthBar(body.transform));
        Host.SetField(adventurer, "stunEffect", stun);
        spawner.adventurer = adventurer;
        return spawner;
    }

    /// <summary>
    /// Returns an out-of-scene template. Its health bar is a child, so each Instantiate gives a
    /// monster its own bar, and the copy's healthBar field points at that copied bar.
    /// </summary>
    private static GameObject MonsterPrefab(string name, bool paralyzes, bool flies, GameObject drop)
    {
        var prefab = Host.Prefab(name);
        Art(prefab);
        prefab.AddComponent<Animator>();
        var monster = prefab.AddComponent<MonsterCharacter>();
        monster.canParalyze = paralyzes;
        monster.isFlying = flies;
        monster.drop = drop;
        Host.SetField(monster, "healthBar", HealthBar(prefab.transform));
        return prefab;
    }

    private static GameObject BrewingStationPrefab(List<Recipe> recipes)
    {
        var prefab = Host.Prefab("BrewingStation");
        var station = prefab.AddComponent<BrewingStation>();
        station.inputHolder1 = Holder("Input1", -0.5f, 0.5f, prefab.transform, 0, 2);
        station.inputHolder2 = Holder("Input2", 0.5f, 0.5f, prefab.transform, 1, 2);
        station.outputHolder = Holder("Output", 0f, -0.5f, prefab.transform, 2, 2);
        station.outputHolder.isReadOnly = true;
        foreach (var holder in new[] { station.inputHolder1, station.inputHolder2, station.outputHolder })
        {
            holder.station = station;
        }

        station.recipes = recipes;
        return prefab;
    }

    /// <summary>
    /// Art is needed here. HealthBar.SetBar reads the Renderer component, which is the sprite
    /// renderer that Art adds.
    /// </summary>
    private static HealthBar HealthBar(Transform owner)
    {
        var bar = Obj("HealthBar", 0f, 1.2f, owner);
        Art(bar);
        return bar.AddComponent<HealthBar>();
    }

    /// <summary>
    /// Unlike Art, this gives the renderer no sprite. gridX and gridY set the holder's grid cell,
    /// separate from its x, y position.
    /// </summary>
    private static ItemHolder Holder(string name, float x, float y, Transform parent, int gridX, int gridY)
    {
        var o = Obj(name, x, y, parent, "ItemHolder");
        o.AddComponent<SpriteRenderer>();
        Box(o, 1f, 1f);
        var holder = o.AddComponent<ItemHolder>();
        holder.x = gridX;
        holder.y = gridY;
        return holder;
    }

    /// <summary>
    /// Only ingredients get the Item tag and a collider; Potion adds neither.
    /// </summary>
    private static ItemData Item(string name, int id)
    {
        var prefab = Host.Prefab(name);
        prefab.tag = "Item";
        Art(prefab);
        Box(prefab, 0.5f, 0.5f);
        prefab.AddComponent<ItemScript>().itemID = id;
        var data = ScriptableObject.CreateInstance<ItemData>();
        data.name = data.itemName = name;
        data.prefab = prefab;
        return data;
    }

    /// <summary>
    /// The callback fills the new PotionStats before the prefab is returned. For example, the
    /// healing potion sets only heal = 30.
    /// </summary>
    public static GameObject Potion(string name, int id, System.Action<PotionStats> stats)
    {
        var prefab = Host.Prefab(name);
        Art(prefab);
        prefab.AddComponent<ItemScript>().itemID = id;
        stats(prefab.AddComponent<PotionStats>());
        return prefab;
    }

    private static Recipe Recipe(GameObject ingredient1, GameObject ingredient2, GameObject output)
    {
        var recipe = ScriptableObject.CreateInstance<Recipe>();
        recipe.ingredient1 = ingredient1;
        recipe.ingredient2 = ingredient2;
        recipe.output = output;
        return recipe;
    }

    /// <summary>
    /// The parent is set before localPosition, so x and y are relative to the parent when one is
    /// given.
    /// </summary>
    private static GameObject Obj(string name, float x, float y, Transform parent = null, string tag = "Untagged")
    {
        var o = new GameObject(name) { tag = tag, transform = { parent = parent } };
        o.transform.localPosition = new Vector3(x, y, 0f);
        return o;
    }

    /// <summary>A blank placeholder sprite.</summary>
    private static void Art(GameObject o)
    {
        o.AddComponent<SpriteRenderer>().sprite = new Sprite { name = o.name };
    }

    private static void Box(GameObject o, float width, float height, bool trigger = false)
    {
        var box = o.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
    }
}
