/*
 * After ZNetScene.Awake, keeps the source prefabs on the plugin, registers the mod's prefabs and
 * effects, then runs the queued scene-awake callbacks.
 */
using HarmonyLib;

namespace TameableNeck.Patches;

[HarmonyPatch(typeof(ZNetScene), nameof(ZNetScene.Awake))]
public class ZNetScenePatch
{
    public static void Postfix(ZNetScene __instance)
    {
        // Patch must happen after ZNetScene Awake
        if (__instance == null) return;
        if (__instance.m_prefabs == null || __instance.m_prefabs.Count <= 0) return;
        Plugin._neckPrefab = __instance.GetPrefab("Neck");
        Plugin._sourcePrefab = __instance.GetPrefab("Boar");

        Plugin._foodItem = __instance.GetPrefab("FishRaw").GetComponent<ItemDrop>();

        Functions.RegisterPrefabsToZNetScene.Init();
        Functions.RegisterEffectsToZNetScene.Init();
        // Called after both registrations, so each queued callback runs with the mod's prefabs
        // already in the scene.
        Utils.Helper.RunZNetSceneAwakeInvoker();
    }
}
