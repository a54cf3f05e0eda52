/*
 * Turns the neck prefab into a tameable, breedable creature when Plugin._onZNetSceneAwake is
 * invoked. It sets the group, adds Plugin._foodItem to what MonsterAI eats, copies Tameable and
 * Procreation from the source prefab, points their effects at PrefabSetup's prefabs and sets the
 * egg as offspring.
 */
using TameableNeck.Utils;
using UnityEngine;

namespace TameableNeck.Functions;

public static class NeckSetup {
    public static void Init()
    {
        // A Tameable already on the prefab means setup has run, so a repeat call stops here
        // instead of adding the food item twice.
        if (Plugin._neckPrefab.GetComponent<Tameable>()) return;

        Plugin._neckPrefab.GetComponent<Humanoid>().m_group = "necks";

        MonsterAI monsterAI = Plugin._neckPrefab.GetComponent<MonsterAI>();
        monsterAI.m_consumeItems.Add(Plugin._foodItem);
        monsterAI.m_consumeRange = 1f;
        monsterAI.m_consumeSearchRange = 10f;
        monsterAI.m_consumeSearchInterval = 10f;

        // ApplyCopyOf destroys any existing component of this type, adds a new one and copies the
        // source component's declared fields and properties, so the effect lists set next replace
        // the copied ones.
        Tameable tameable = Plugin._neckPrefab.ApplyCopyOf<Tameable>(Plugin._sourcePrefab);
        tameable.m_tamedEffect.m_effectPrefabs = new[] { new EffectList.EffectData { m_prefab = Functions.PrefabSetup._fxTamed, m_enabled = true, m_variant = -1 } };
        tameable.m_sootheEffect.m_effectPrefabs = new[] { new EffectList.EffectData { m_prefab = Functions.PrefabSetup._vfxSoothed, m_enabled = true, m_variant = -1 } };
        tameable.m_petEffect.m_effectPrefabs = new[] { new EffectList.EffectData { m_prefab = Functions.PrefabSetup._fxPet, m_enabled = true, m_variant = -1 } };
        tameable.m_commandable = true;
        Procreation procreation = Plugin._neckPrefab.ApplyCopyOf<Procreation>(Plugin._sourcePrefab);
        procreation.m_birthEffects.m_effectPrefabs = new[] { new EffectList.EffectData { m_prefab = Functions.PrefabSetup._sfxBirth, m_enabled = true, m_variant = -1 }, new EffectList.EffectData { m_prefab = Functions.PrefabSetup._vfxBirth, m_enabled = true, m_variant = -1 } };
        procreation.m_loveEffects.m_effectPrefabs = new[] { new EffectList.EffectData { m_prefab = Functions.PrefabSetup._sfxLove, m_enabled = true, m_variant = -1 }, new EffectList.EffectData { m_prefab = Functions.PrefabSetup._vfxLove, m_enabled = true, m_variant = -1 } };

        #region Extremity, eggs are child of boars only, it needs the cast just fine, this may change if neck boars are registered
        // this makes the mob able to use points from egg instances
        procreation.m_offspring = PrefabSetup._neckEgg;
        #endregion
    }
}
