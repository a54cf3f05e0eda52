using HarmonyLib;
using System;
using System.Linq;

namespace TameableNeck.Patches;

[HarmonyPatch(typeof(Ragdoll), nameof(Ragdoll.Setup))]
public class RagdollPatch
{
    // Valheim made Neck deaths drop the respective awarding trophy, however it does it on the Ragdoll only,
    // this makes the fallen necks drop the right awarding trophy when killed with enough damage to just go straight to the Ragdoll.

    // Must agree with the CharacterDropPatch changes
    public static void Postfix(ref CharacterDrop characterDrop, Ragdoll __instance)
    {
        // Patch if prefab is not null
        if (characterDrop == null) return;
        if (characterDrop.m_character == null) return;

        if (characterDrop.m_character.name.ToLower().Contains("neck"))
        {
            foreach (CharacterDrop.Drop drop in characterDrop.m_drops.Where(drop => drop.m_prefab.name.StartsWith("Trophy") && drop.m_prefab.name.EndsWith("Neck")).ToList()) // there's no universal trophy token, these are all missing separators
            {
                if (characterDrop.m_character.m_level <= 1) return; // Exceptions start here
                if (characterDrop.m_character.m_level == 2)
                {
                    characterDrop.m_drops.Remove(drop);
                    characterDrop.m_drops.AddRange(new[]
                    {
                        new CharacterDrop.Drop
                        {
                            m_prefab = Functions.PrefabSetup._trophyNeckBlue,
                            m_amountMin = 1,
                            m_amountMax = 1,
                            m_chance = 0.05f,
                            m_onePerPlayer = false,
                            m_levelMultiplier = false
                        }
                    });
                }
                if (characterDrop.m_character.m_level >= 3)
                {
                    characterDrop.m_drops.Remove(drop);
                    characterDrop.m_drops.AddRange(new[]
                    {
                        new CharacterDrop.Drop
                        {
                            m_prefab = Functions.PrefabSetup._trophyNeckPurple,
                            m_amountMin = 1,
                            m_amountMax = 1,
                            m_chance = 0.05f,
                            m_onePerPlayer = false,
                            m_levelMultiplier = false
                        }
                    });
                }
            }

            // Overwrite Ragdoll.m_loot, so the animation respawns a full loot Ragdoll with respects to the trophies changes
            __instance.SaveLootList(characterDrop);
        }
    }
}
