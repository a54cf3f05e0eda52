// Stand-in for Valheim's game assembly (assembly_valheim, publicized as mods build against it): the game's
// prefab registries, items, creatures and their drops, taming and breeding, recipes and localization, with
// plain bodies for the methods that the mod's Harmony patches follow. One player here: a ZNetView is valid and owned.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class StringExtensionMethods
{
    public static int GetStableHashCode(this string str)
    {
        int hash = 5381;
        foreach (char c in str) hash = hash * 33 ^ c;
        return hash;
    }
}

public class ZNetScene : MonoBehaviour
{
    public static ZNetScene instance;
    public List<GameObject> m_prefabs = new();
    public Dictionary<int, GameObject> m_namedPrefabs = new();

    public void Awake()
    {
        instance = this;
        foreach (GameObject prefab in m_prefabs) m_namedPrefabs[prefab.name.GetStableHashCode()] = prefab;
    }

    public GameObject GetPrefab(string name) => m_namedPrefabs.TryGetValue(name.GetStableHashCode(), out GameObject prefab) ? prefab : null;
}

public class ObjectDB : MonoBehaviour
{
    public static ObjectDB instance;
    public List<GameObject> m_items = new();
    public List<Recipe> m_recipes = new();
    public Dictionary<int, GameObject> m_itemByHash = new();

    public void Awake()
    {
        instance = this;
        UpdateItemHashes();
    }

    public void CopyOtherDB(ObjectDB other)
    {
        m_items = new List<GameObject>(other.m_items);
        m_recipes = new List<Recipe>(other.m_recipes);
        UpdateItemHashes();
    }

    public void UpdateItemHashes()
    {
        m_itemByHash.Clear();
        foreach (GameObject item in m_items) m_itemByHash[item.name.GetStableHashCode()] = item;
    }

    public GameObject GetItemPrefab(string name) => m_itemByHash.TryGetValue(name.GetStableHashCode(), out GameObject item) ? item : null;
}

public class ItemDrop : MonoBehaviour
{
    public ItemData m_itemData = new();

    public void Awake() { }

    public void SetQuality(int quality) => m_itemData.m_quality = quality;

    [Serializable]
    public class ItemData
    {
        public int m_quality = 1;
        public SharedData m_shared = new();

        [Serializable]
        public class SharedData
        {
            public string m_name = "";
            public float m_food, m_foodStamina, m_foodEitr, m_foodBurnTime, m_foodRegen;
        }
    }
}

public class Character : MonoBehaviour
{
    public int m_level = 1;
    public string m_group = "";
    public bool m_tamed;

    public bool IsTamed() => m_tamed;

    public void SetTamed(bool tamed) => m_tamed = tamed;
}

public class Humanoid : Character { }

public class MonsterAI : MonoBehaviour
{
    public List<ItemDrop> m_consumeItems = new();
    public float m_consumeRange, m_consumeSearchRange, m_consumeSearchInterval;
}

[Serializable]
public class EffectList
{
    public EffectData[] m_effectPrefabs = new EffectData[0];

    [Serializable]
    public class EffectData
    {
        public GameObject m_prefab;
        public bool m_enabled = true;
        public int m_variant = -1;
    }
}

public class Tameable : MonoBehaviour
{
    public EffectList m_tamedEffect = new(), m_sootheEffect = new(), m_petEffect = new();
    public bool m_commandable;
}

public class ZNetView : MonoBehaviour
{
    public bool IsValid() => true;

    public bool IsOwner() => true;
}

public class Procreation : MonoBehaviour
{
    public GameObject m_offspring;
    public GameObject m_offspringPrefab;
    public EffectList m_birthEffects = new(), m_loveEffects = new();
    public ZNetView m_nview;
    public Character m_character;
    private bool _pregnant;

    public void Awake()
    {
        m_nview = GetComponent<ZNetView>();
        m_character = GetComponent<Character>();
    }

    public void Procreate()
    {
        if (!m_nview.IsValid() || !m_nview.IsOwner() || !m_character.IsTamed()) return;
        if (m_offspringPrefab == null) m_offspringPrefab = ZNetScene.instance.GetPrefab(m_offspring.name);
        // One call makes it pregnant, the next lays the offspring
        if (_pregnant) Instantiate(m_offspringPrefab);
        _pregnant = !_pregnant;
    }
}

public class CharacterDrop : MonoBehaviour
{
    public List<Drop> m_drops = new();
    public Character m_character;

    public void Awake() => m_character = GetComponent<Character>();

    /// <summary>
    /// Every drop is kept here, with m_amountMin as its amount. The game's method rolls m_chance,
    /// picks an amount from m_amountMin to m_amountMax, and scales it by level when
    /// m_levelMultiplier is set.
    /// </summary>
    public List<KeyValuePair<GameObject, int>> GenerateDropList() =>
        m_drops.Select(drop => new KeyValuePair<GameObject, int>(drop.m_prefab, drop.m_amountMin)).ToList();

    [Serializable]
    public class Drop
    {
        public GameObject m_prefab;
        public int m_amountMin = 1, m_amountMax = 1;
        public float m_chance = 1f;
        public bool m_onePerPlayer, m_levelMultiplier = true;
    }
}

public class Ragdoll : MonoBehaviour
{
    public List<KeyValuePair<GameObject, int>> m_loot;

    public void Setup(CharacterDrop characterDrop) => SaveLootList(characterDrop);

    public void SaveLootList(CharacterDrop characterDrop) => m_loot = characterDrop.GenerateDropList();
}

public class CraftingStation : MonoBehaviour { }

public class Piece : MonoBehaviour
{
    [Serializable]
    public class Requirement
    {
        public ItemDrop m_resItem;
        public int m_amount;
    }
}

public class Recipe : ScriptableObject
{
    public ItemDrop m_item;
    public int m_amount;
    public CraftingStation m_craftingStation;
    public int m_minStationLevel;
    public Piece.Requirement[] m_resources = new Piece.Requirement[0];
}

public class Localization
{
    private readonly Dictionary<string, string> _words = new();

    public static Localization instance { get; } = new();

    public void AddWord(string key, string word) => _words[key] = word;

    public string Localize(string text) => _words.TryGetValue(text.TrimStart('$'), out string word) ? word : $"[{text.TrimStart('$')}]";
}
