using HarmonyLib;
using UnityEngine.SceneManagement;

namespace TameableNeck.Patches;

[HarmonyPatch(typeof(ItemDrop), nameof(ItemDrop.Awake))]
public class ItemDropPatch
{

    // Patch food stats PostAwake
    public static void Postfix(ItemDrop __instance)
    {
        // Patch if main scene
        if (SceneManager.GetActiveScene().name != "main") return;

        // Patch if prefab is not null
        if (__instance == null) return;

        // Ensure patch value
        if (__instance.m_itemData.m_shared.m_name == "$btn_neckegg_boiled") Functions.FoodStat.Init(__instance);
    }
}
