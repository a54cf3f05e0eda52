using TameableNeck.Utils;
using UnityEngine;

namespace TameableNeck.Functions;

public static class RegisterEffectsToZNetScene {
    private static ZNetScene _zNetScene => ZNetScene.instance;

    // ZNetScene is the network-synchronized instance you can find for the main scene & main menu scene. It's the game instance that stays active all game long, so any prefabs registered here will be, well, registered on client connect.
    public static void Init() {
        // Effect, backstab
        GameObject backstab = PrefabSetup._neckBundle.LoadAsset<GameObject>("btn_fx_backstab");
        _zNetScene.AddClonedObject(backstab);

        // Effect, crit
        GameObject crit = PrefabSetup._neckBundle.LoadAsset<GameObject>("btn_fx_crit");
        _zNetScene.AddClonedObject(crit);

        // Effect, pet
        _zNetScene.AddClonedObject(PrefabSetup._fxPet);

        // Effect, tamed
        _zNetScene.AddClonedObject(PrefabSetup._fxTamed);

        // Item, neck, ragdoll
        GameObject btnNeckletRagdoll = PrefabSetup._neckBundle.LoadAsset<GameObject>("BTN_Necklet_Ragdoll");
        _zNetScene.AddClonedObject(btnNeckletRagdoll);

        // Sfx, default
        GameObject sfx_consume = PrefabSetup._neckBundle.LoadAsset<GameObject>("btn_sfx_creature_consume");
        _zNetScene.AddClonedObject(sfx_consume);

        // Sfx, birth
        _zNetScene.AddClonedObject(PrefabSetup._sfxBirth);

        // Sfx, love
        _zNetScene.AddClonedObject(PrefabSetup._sfxLove);

        // Sfx, alerted
        GameObject sfx_alerted = PrefabSetup._neckBundle.LoadAsset<GameObject>("btn_sfx_neck_alerted");
        _zNetScene.AddClonedObject(sfx_alerted);

        // Sfx, death
        GameObject sfx_death = PrefabSetup._neckBundle.LoadAsset<GameObject>("btn_sfx_neck_death");
        _zNetScene.AddClonedObject(sfx_death);

        // Sfx, hit
        GameObject sfx_hit = PrefabSetup._neckBundle.LoadAsset<GameObject>("btn_sfx_neck_hit");
        _zNetScene.AddClonedObject(sfx_hit);

        // Sfx, idle
        GameObject sfx_idle = PrefabSetup._neckBundle.LoadAsset<GameObject>("btn_sfx_neck_idle");
        _zNetScene.AddClonedObject(sfx_idle);

        // Vfx, corpse destruction small, generic
        GameObject vfx_corpse_destroy = PrefabSetup._neckBundle.LoadAsset<GameObject>("btn_vfx_corpse_destruction_small");
        _zNetScene.AddClonedObject(vfx_corpse_destroy);

        // Vfx, birth
        _zNetScene.AddClonedObject(PrefabSetup._vfxBirth);

        // Vfx, love
        _zNetScene.AddClonedObject(PrefabSetup._vfxLove);

        // Vfx, soothed
        _zNetScene.AddClonedObject(PrefabSetup._vfxSoothed);

        // Vfx, death
        GameObject vfx_death = PrefabSetup._neckBundle.LoadAsset<GameObject>("btn_vfx_neck_death");
        _zNetScene.AddClonedObject(vfx_death);

        // Vfx, hit
        GameObject vfx_hit = PrefabSetup._neckBundle.LoadAsset<GameObject>("btn_vfx_neck_hit");
        _zNetScene.AddClonedObject(vfx_hit);

        GameObject vfx_water_surface = PrefabSetup._neckBundle.LoadAsset<GameObject>("btn_vfx_water_surface");
        _zNetScene.AddClonedObject(vfx_water_surface);
    }
}
