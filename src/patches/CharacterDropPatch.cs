using HarmonyLib;
using System;
using System.Linq;

namespace TameableNeck.Patches;

[HarmonyPatch(typeof(CharacterDrop), nameof(CharacterDrop.GenerateDropList))]
public class CharacterDropPatch
{

    // Valheim made Neck deaths drop the respective awarding trophy, however it did not stop it from dropping the neck trophy.
    // This patch changes that.
    public static void Postfix(CharacterDrop __instance)
    {
        // Patch if prefab is not null
        if (__instance == null) return;
        if (__instance.m_character == null) return;

        if (__instance.m_character.name.ToLower().Contains("neck"))
        {
            foreach (CharacterDrop.Drop drop in __instance.m_drops.Where(drop => drop.m_prefab.name.StartsWith("Trophy") && drop.m_prefab.name.EndsWith("Neck"))) // there's no universal trophy token, these are all missing separators
            {
                if (__instance.m_character.m_level <= 1) return; // Exceptions start
                if (__instance.m_character.m_level == 2)
                {
                    drop.m_prefab = Functions.PrefabSetup._trophyNeckBlue;
                }
                if (__instance.m_character.m_level >= 3)
                {
                    drop.m_prefab = Functions.PrefabSetup._trophyNeckPurple;
                }
            }
        }
    }
}
