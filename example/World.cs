/*
 * Builds a minimal Valheim world for the example and the tests. It points BepInEx's config folder
 * at the given path, creates the plugin, and makes bare prefabs that carry only the components the
 * mod reads. It registers every prefab with a freshly woken ZNetScene and the three items with a
 * woken ObjectDB, then loads the "main" scene. SpawnNeck and Ragdoll then work against that scene
 * and its prefabs.
 */
using System;
using System.Linq;
using BepInEx;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TameableNeck.Example;

// The host's part, shared by the example and the tests: BepInEx loads the plugin, then Valheim starts a world.
public static class World
{
    public static Plugin Plugin;
    public static ObjectDB ObjectDB;
    private static GameObject[] _gamePrefabs;

    public static void Start(string configPath)
    {
        // This must come before the Plugin component is added, because the BepInEx base
        // constructor builds the cfg path from ConfigPath.
        Paths.ConfigPath = configPath;
        Plugin = new GameObject("BepInEx_Manager").AddComponent<Plugin>();

        // The game's prefabs that the mod looks up
        GameObject trophyNeck = Prefab("TrophyNeck", typeof(ItemDrop));
        GameObject neck = Prefab("Neck", typeof(ZNetView), typeof(Humanoid), typeof(MonsterAI), typeof(CharacterDrop));
        // The Neck's drop list holds the TrophyNeck prefab, so a Neck's loot contains its trophy.
        neck.GetComponent<CharacterDrop>().m_drops.Add(new CharacterDrop.Drop { m_prefab = trophyNeck });
        // Only these three items go to ObjectDB, while ZNetScene gets them together with the
        // creatures and pieces below.
        GameObject[] items = { Prefab("FishRaw", typeof(ItemDrop)), Prefab("Wood", typeof(ItemDrop)), trophyNeck };
        _gamePrefabs = items.Concat(new[] {
            neck,
            Prefab("Boar", typeof(ZNetView), typeof(Humanoid), typeof(MonsterAI), typeof(Tameable), typeof(Procreation)),
            Prefab("piece_workbench"),
            Prefab("piece_cauldron", typeof(CraftingStation))
        }).ToArray();

        WakeZNetScene();
        ObjectDB = WakeObjectDB(items);
        SceneManager.LoadScene("main");
    }

    public static ZNetScene WakeZNetScene() => Wake<ZNetScene>(zNetScene => zNetScene.m_prefabs.AddRange(_gamePrefabs));

    public static ObjectDB WakeObjectDB(params GameObject[] items) => Wake<ObjectDB>(objectDB => objectDB.m_items.AddRange(items));

    public static GameObject SpawnNeck(int level, bool tamed)
    {
        // Start must run first, because the Neck prefab is looked up through the ZNetScene it
        // woke.
        GameObject neck = UnityEngine.Object.Instantiate(ZNetScene.instance.GetPrefab("Neck"));
        neck.GetComponent<Character>().m_level = level;
        neck.GetComponent<Character>().SetTamed(tamed);
        return neck;
    }

    // The ragdoll that a dying creature leaves, holding its loot
    public static Ragdoll Ragdoll(CharacterDrop characterDrop)
    {
        Ragdoll ragdoll = new GameObject(characterDrop.name + "_ragdoll").AddComponent<Ragdoll>();
        ragdoll.Setup(characterDrop);
        return ragdoll;
    }

    private static GameObject Prefab(string name, params Type[] components)
    {
        var prefab = new GameObject(name);
        foreach (Type component in components) prefab.AddComponent(component);
        return prefab;
    }

    // Unity fills an object's serialized fields before its Awake
    private static T Wake<T>(Action<T> fill) where T : Component
    {
        var gameObject = new GameObject(typeof(T).Name);
        // The object is deactivated before AddComponent, so the component's Awake waits until fill
        // has added the prefabs or items. SetActive(true) then runs Awake with the lists already
        // full.
        gameObject.SetActive(false);
        T component = gameObject.AddComponent<T>();
        fill(component);
        gameObject.SetActive(true);
        return component;
    }
}
