/*
 * Checks the plugin end to end against the stubs. It reads the config file it writes, the prefabs
 * and recipe it adds to ZNetScene and ObjectDB, the trophy a neck drops by level, the quality of a
 * laid egg, and the food a boiled egg wakes with. Config tests edit the file on disk and poll
 * until the change shows up on the boiled egg prefab. Tests that change shared values, such as the
 * Food entry, the file or the scene, set them back afterwards so that the other tests still see
 * the defaults.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;
using ServerSync;
using TameableNeck.Example;
using TameableNeck.Functions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace TameableNeck.Tests;

// The plugin, its Harmony patches and its statics are process-wide: one world, started as the example starts it,
// serves every test, and xunit runs the tests of one class one after another.
public class JobTests
{
    /// <summary>
    /// A new Guid per run keeps this config folder apart from other runs and from any real
    /// BepInEx/config.
    /// </summary>
    private static readonly string _configPath = Path.Combine(Path.GetTempPath(), "TameableNeck.Tests-" + Guid.NewGuid());
    private static readonly string _cfg = Path.Combine(_configPath, "seltetor.TameableNeck.cfg");

    /// <summary>
    /// Runs once, before the first test, so every test finds the plugin loaded and the config file
    /// written.
    /// </summary>
    static JobTests() => World.Start(_configPath);

    #region Load and config

    [Fact]
    public void LoadingWritesTheSyncedConfigAndLoadsTheBundle()
    {
        string cfg = File.ReadAllText(_cfg);
        // These are the default values that the other tests expect to find, for example Food = 35.
        foreach (string line in new[] { "[1- ServerSync]", "Lock Configuration = On", "[Boiled Neck Egg]", "Food = 35", "Food Stamina = 16", "Food Eitr = 32", "Food Burn Time = 1800", "Food Regen = 2" })
            Assert.Contains(line, cfg);
        // Each description line, which BepInEx writes after "## ", must carry the synced marker.
        Assert.All(cfg.Split('\n').Where(line => line.StartsWith("## ")), line => Assert.EndsWith("[Synced with Server]", line.TrimEnd()));

        // Reads the private static field by reflection, so renaming _configSync breaks this test.
        var configSync = (ConfigSync)typeof(Plugin).GetField("_configSync", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        // Six, as many as the keys whose lines are checked in the file above.
        Assert.Equal(6, configSync.ConfigEntries.Count);
        Assert.Equal("Lock Configuration", configSync.LockingConfigEntry.Key);
        Assert.All(new[] { PrefabSetup._neckEgg, PrefabSetup._neckEggBoiled, PrefabSetup._necklet, PrefabSetup._trophyNeckBlue, PrefabSetup._trophyNeckPurple }, asset => Assert.NotNull(asset));
    }

    [Fact]
    public void EditingTheConfigAfterAGarbageCollectionChangesTheBoiledEggs()
    {
        ItemDrop spawned = UnityEngine.Object.Instantiate(BoiledEgg.gameObject).GetComponent<ItemDrop>();
        // Two collections with finalizers run in between leave nothing that is reachable only
        // weakly, so the edit below must still reach both the prefab and the clone spawned before
        // it.
        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();

        Edit(("Food", "50"));
        Until(() => BoiledEgg.m_itemData.m_shared.m_food == 50 && spawned.m_itemData.m_shared.m_food == 50);
        // Food is set back to 35 for the tests that expect the default.
        Edit(("Food", "35"));
        Until(() => BoiledEgg.m_itemData.m_shared.m_food == 35);
    }

    [Fact]
    public void AValueThatCantBeReadKeepsTheOldOne()
    {
        // "lots" does not parse as a number. Waiting for Food Stamina to become 20 shows that the
        // file was read again before Food is checked to still be 35.
        Edit(("Food", "lots"), ("Food Stamina", "20"));
        Until(() => BoiledEgg.m_itemData.m_shared.m_foodStamina == 20);
        Assert.Equal(35, BoiledEgg.m_itemData.m_shared.m_food);
        Edit(("Food", "35"), ("Food Stamina", "16"));
        Until(() => BoiledEgg.m_itemData.m_shared.m_foodStamina == 16);
    }

    [Fact]
    public void ADeletedConfigIsSkipped()
    {
        // The file and console are saved first, and the finally block puts them back even if the
        // handler throws.
        string saved = File.ReadAllText(_cfg);
        TextWriter console = Console.Out;
        var log = new StringWriter();
        File.Delete(_cfg);
        Console.SetOut(log);
        try
        {
            // Calls the change handler with a null sender and null event args, as if the watcher
            // had fired on a missing file. An exception here comes back wrapped by Invoke and
            // fails the test.
            typeof(Plugin).GetMethod("OnConfigChanged", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(World.Plugin, new object[] { null, null });
        }
        finally
        {
            Console.SetOut(console);
            File.WriteAllText(_cfg, saved);
        }
        Assert.DoesNotContain("There was an issue loading", log.ToString());
    }

    [Fact]
    public void DestroyingThePluginSavesTheConfig()
    {
        // Deleting the file first means the assertion only passes if destroying the plugin writes
        // the file anew.
        File.Delete(_cfg);
        UnityEngine.Object.Destroy(World.Plugin);
        Assert.Contains("Food Regen = 2", File.ReadAllText(_cfg));
    }

    #endregion

    #region ZNetScene and ObjectDB

    [Fact]
    public void ZNetSceneAwakeRegistersTheBundleAndMakesTheNeckTameable()
    {
        // Every asset named in the embedded JSON bundle must be registered as a prefab under that
        // same name.
        using (var bundle = new StreamReader(typeof(Plugin).Assembly.GetManifestResourceStream("TameableNeck.assets.neckbundle")))
            Assert.All(JObject.Parse(bundle.ReadToEnd()).Properties(), asset => Assert.NotNull(ZNetScene.instance.GetPrefab(asset.Name)));

        GameObject neck = ZNetScene.instance.GetPrefab("Neck");
        Assert.Equal("necks", neck.GetComponent<Humanoid>().m_group);
        MonsterAI monsterAI = neck.GetComponent<MonsterAI>();
        Assert.Equal("FishRaw", Assert.Single(monsterAI.m_consumeItems).name);
        Assert.Equal((1f, 10f, 10f), (monsterAI.m_consumeRange, monsterAI.m_consumeSearchRange, monsterAI.m_consumeSearchInterval));

        Tameable tameable = neck.GetComponent<Tameable>();
        Assert.True(tameable.m_commandable);
        // Each of the three effect lists must hold exactly one effect, carrying the plugin's
        // prefab, in this order.
        Assert.Equal(new[] { PrefabSetup._fxTamed, PrefabSetup._vfxSoothed, PrefabSetup._fxPet },
            new[] { tameable.m_tamedEffect, tameable.m_sootheEffect, tameable.m_petEffect }.Select(effect => effect.m_effectPrefabs.Single().m_prefab));
        Procreation procreation = neck.GetComponent<Procreation>();
        Assert.Same(PrefabSetup._neckEgg, procreation.m_offspring);
        // Birth effects come before love effects, with sound before visual in each.
        Assert.Equal(new[] { PrefabSetup._sfxBirth, PrefabSetup._vfxBirth, PrefabSetup._sfxLove, PrefabSetup._vfxLove },
            procreation.m_birthEffects.m_effectPrefabs.Concat(procreation.m_loveEffects.m_effectPrefabs).Select(effect => effect.m_prefab));
    }

    [Fact]
    public void ASecondZNetSceneAwakeDoesNotSetTheNeckUpTwice()
    {
        GameObject neck = ZNetScene.instance.GetPrefab("Neck");
        Tameable tameable = neck.GetComponent<Tameable>();
        World.WakeZNetScene();
        // A second wake must neither replace the Tameable nor add FishRaw to the consume list
        // again.
        Assert.Same(tameable, neck.GetComponent<Tameable>());
        Assert.Single(neck.GetComponent<MonsterAI>().m_consumeItems);
    }

    [Fact]
    public void ObjectDBAwakeAddsTheItemsAndTheBoiledEggRecipe()
    {
        ObjectDB objectDB = World.ObjectDB;
        Assert.All(new[] { "BTN_NeckEgg", "BTN_TrophyNeck_Blue", "BTN_TrophyNeck_Purple" }, item => Assert.NotNull(objectDB.GetItemPrefab(item)));
        ItemDrop.ItemData.SharedData food = objectDB.GetItemPrefab("BTN_NeckEgg_Boiled").GetComponent<ItemDrop>().m_itemData.m_shared;
        Assert.Equal((35f, 16f, 32f, 1800f, 2f), (food.m_food, food.m_foodStamina, food.m_foodEitr, food.m_foodBurnTime, food.m_foodRegen));

        // Assert.Single also returns the one recipe, so the checks below read it.
        Recipe recipe = Assert.Single(objectDB.m_recipes);
        Assert.Equal("Recipe_BTN_NeckEgg_Boiled", recipe.name);
        // One boiled egg is made per craft, at a station of level 1 or higher.
        Assert.Equal((BoiledEgg, 1, 1), (recipe.m_item, recipe.m_amount, recipe.m_minStationLevel));
        Assert.Same(ZNetScene.instance.GetPrefab("piece_cauldron").GetComponent<CraftingStation>(), recipe.m_craftingStation);
        Piece.Requirement egg = Assert.Single(recipe.m_resources);
        // One neck egg is used per boiled egg.
        Assert.Equal(("BTN_NeckEgg", 1), (egg.m_resItem.name, egg.m_amount));
    }

    [Fact]
    public void AnObjectDBThatIsNotReadyIsLeftAloneUntilItCopiesAnother()
    {
        // A newly woken ObjectDB has empty lists, and the plugin must add nothing to it yet.
        ObjectDB objectDB = World.WakeObjectDB();
        Assert.Empty(objectDB.m_items);
        Assert.Empty(objectDB.m_recipes);

        var gameObjectDB = new GameObject("ObjectDB");
        // The object is made inactive before AddComponent, so the stub does not run this
        // ObjectDB's Awake, which would make it ObjectDB.instance.
        gameObjectDB.SetActive(false);
        ObjectDB vanilla = gameObjectDB.AddComponent<ObjectDB>();
        vanilla.m_items.Add(ZNetScene.instance.GetPrefab("Wood"));
        objectDB.CopyOtherDB(vanilla);
        // Copying from a database that holds items makes the plugin add its own items, using the
        // very prefab objects that ZNetScene holds.
        Assert.Same(BoiledEgg.gameObject, objectDB.GetItemPrefab("BTN_NeckEgg_Boiled"));
        objectDB.CopyOtherDB(World.ObjectDB);
        // Copying a database that already has the boiled egg recipe must not add it a second time.
        Assert.Single(objectDB.m_recipes);
    }

    #endregion

    #region Necks

    // Level 1 and other creatures keep the neck trophy
    public static TheoryData<string, int, string> Trophies => new()
    {
        { "Neck", 1, "TrophyNeck" },
        { "Neck", 2, "BTN_TrophyNeck_Blue" },
        { "Neck", 3, "BTN_TrophyNeck_Purple" },
        { "Greydwarf", 3, "TrophyNeck" }
    };

    /// <summary>
    /// Runs once per row of Trophies, four times in all.
    /// </summary>
    [Theory]
    [MemberData(nameof(Trophies))]
    public void ADyingNeckDropsTheTrophyOfItsLevel(string creature, int level, string trophy)
    {
        // Creature renames an untamed spawned neck, so the Greydwarf row checks that the name, not
        // the body, decides the trophy.
        CharacterDrop characterDrop = Creature(creature, level);
        characterDrop.GenerateDropList();
        // Single also fails if the original trophy is kept alongside the new one.
        Assert.Equal(trophy, characterDrop.m_drops.Single().m_prefab.name);
    }

    [Theory]
    [MemberData(nameof(Trophies))]
    public void ANecksRagdollKeepsTheTrophyOfItsLevel(string creature, int level, string trophy)
    {
        // The ragdoll takes its loot from GenerateDropList, so it must get the same trophy as the
        // drop list.
        Assert.Equal(trophy, World.Ragdoll(Creature(creature, level)).m_loot.Single().Key.name);
    }

    [Fact]
    public void ATamedNecksEggGetsItsLevel()
    {
        Procreation high = World.SpawnNeck(3, tamed: true).GetComponent<Procreation>(), low = World.SpawnNeck(2, tamed: true).GetComponent<Procreation>();
        // Each call makes a neck pregnant or lets it lay, and the two necks take turns
        high.Procreate();
        low.Procreate();
        high.Procreate();
        // LaidEgg finds the newest active clone, which after high's second call is high's egg, so
        // its quality is 3. Low's second call then lays a newer egg with quality 2.
        Assert.Equal(3, LaidEgg.m_itemData.m_quality);
        low.Procreate();
        Assert.Equal(2, LaidEgg.m_itemData.m_quality);
    }

    [Fact]
    public void AWildNecksEggIsLeftAlone()
    {
        // This is the egg prefab, not a clone, so any write to it would show below.
        ItemDrop egg = ZNetScene.instance.GetPrefab("BTN_NeckEgg").GetComponent<ItemDrop>();
        Procreation neck = World.SpawnNeck(3, tamed: true).GetComponent<Procreation>();
        neck.Procreate();
        neck.m_character.SetTamed(false);
        // The quality is set to 1 right before the second call, so any change after it comes from
        // that call.
        egg.m_itemData.m_quality = 1;
        neck.Procreate();
        Assert.Equal(1, egg.m_itemData.m_quality);
    }

    [Theory]
    [InlineData("main", 35)]
    [InlineData("start", 0)]
    public void ABoiledEggWakingInMainGetsTheConfiguredFood(string scene, float food)
    {
        // The prefab's food is set to 0, so the clone's food shows whether waking set it: 35 in
        // "main", and the copied 0 in "start".
        BoiledEgg.m_itemData.m_shared.m_food = 0;
        SceneManager.LoadScene(scene);
        ItemDrop spawned = UnityEngine.Object.Instantiate(BoiledEgg.gameObject).GetComponent<ItemDrop>();
        // The scene and the prefab's food are put back to the configured state for the other
        // tests.
        SceneManager.LoadScene("main");
        BoiledEgg.m_itemData.m_shared.m_food = Plugin._boiledFood.Value;
        Assert.Equal(food, spawned.m_itemData.m_shared.m_food);
    }

    #endregion

    /// <summary>
    /// Finds the newest active clone of the egg, so it is always the last egg laid.
    /// </summary>
    private static ItemDrop LaidEgg => GameObject.Find("BTN_NeckEgg(Clone)").GetComponent<ItemDrop>();

    private static ItemDrop BoiledEgg => ZNetScene.instance.GetPrefab("BTN_NeckEgg_Boiled").GetComponent<ItemDrop>();

    private static CharacterDrop Creature(string name, int level)
    {
        GameObject creature = World.SpawnNeck(level, tamed: false);
        creature.name = name;
        return creature.GetComponent<CharacterDrop>();
    }

    /// <summary>
    /// Replaces each key's whole line. For example, ("Food", "50") turns "Food = 35" into "Food =
    /// 50" and leaves "Food Stamina = 16" alone, because the pattern needs " = " right after the
    /// key.
    /// </summary>
    private static void Edit(params (string key, string value)[] entries) =>
        File.WriteAllText(_cfg, entries.Aggregate(File.ReadAllText(_cfg), (text, entry) => Regex.Replace(text, $"(?m)^{entry.key} = .*$", $"{entry.key} = {entry.value}")));

    // Watcher events arrive on another thread
    private static void Until(Func<bool> condition)
    {
        // Polls every 20 ms for up to 10 seconds. The assertion then checks the condition once
        // more, so a timeout fails the test.
        for (var watch = Stopwatch.StartNew(); !condition() && watch.Elapsed < TimeSpan.FromSeconds(10);) Thread.Sleep(20);
        Assert.True(condition());
    }
}
