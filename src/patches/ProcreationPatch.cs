using HarmonyLib;
using System;
using System.Linq;
using UnityEngine;

namespace TameableNeck.Patches;

[HarmonyPatch(typeof(Procreation), nameof(Procreation.Procreate))]
public class ProcreationPatch {
    /// <summary>
    /// Runs before Procreate so the egg prefab carries the parent's level when the game spawns it.
    /// </summary>
    public static void Prefix(Procreation __instance) {
        // Patch if prefab is not null
        if (__instance == null) return;
        if (__instance.m_character == null) return;

        // Proceed if prefab is named with the neck token
        if (!__instance.m_character.name.ToLower().Contains("neck")) return;

        // Patch only if valid and tamed
        if (!__instance.m_nview.IsValid() || !__instance.m_nview.IsOwner() || !__instance.m_character.IsTamed()) return;

        // Paranoid patch if prefab name is a egg and if egg prefab is a neckegg (the game finds the egg prefab on a first call, which lays no egg)
        if (__instance.m_offspringPrefab == null || !__instance.m_offspring.name.ToLower().Contains("neckegg") ||
            !__instance.m_offspringPrefab.name.ToLower().Contains("neckegg")) return;

        // Any character with the neck token will transfer their level to the prefab before the game spawns the egg from it
        ItemDrop itemDrop = __instance.m_offspringPrefab.GetComponent<ItemDrop>();
        // The shared prefab is changed, so a level 2 neck lays a quality 2 egg, and each egg takes
        // the level of whichever neck procreated last.
        if (itemDrop != null) itemDrop.SetQuality(__instance.m_character.m_level);
    }
}
