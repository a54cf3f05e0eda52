/*
 * Registers the mod's items and recipes after both ObjectDB.Awake and ObjectDB.CopyOtherDB, ahead
 * of lower-priority postfixes, then rebuilds the item hashes.
 */
using HarmonyLib;

namespace TameableNeck.Patches;

[HarmonyPatch]
public class ObjectDBPatch
{

    [HarmonyPostfix]
    [HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.Awake))]
    [HarmonyPriority(Priority.VeryHigh)]
    public static void Awake_Postfix(ObjectDB __instance)
    {
        // Item registration returns early until ObjectDB holds items, including Wood.
        Functions.RegisterPrefabsToObjectDB.Init();
        Functions.RegisterRecipeToObjectDB.Init();
        __instance.UpdateItemHashes();
    }

    [HarmonyPostfix]
    [HarmonyPriority(Priority.VeryHigh)]
    [HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.CopyOtherDB))]
    public static void CopyOtherDB_Postfix(ObjectDB __instance)
    {
        Functions.RegisterPrefabsToObjectDB.Init();
        Functions.RegisterRecipeToObjectDB.Init();
        __instance.UpdateItemHashes();
    }
}
