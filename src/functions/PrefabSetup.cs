/*
 * Loads one asset bundle embedded in the plugin assembly and keeps its item and effect prefabs in
 * public static fields. The registration classes and drop patches read these fields directly, so
 * Init must run before them; until it does, every field stays null. The necklet and both trophy
 * prefabs are also passed through SwapShader.Swap right after they load.
 */
using System.Linq;
using System.Reflection;
using TameableNeck.Utils;
using UnityEngine;

namespace TameableNeck.Functions;

public static class PrefabSetup {
    // Prepare global AssetsBundle
    public static AssetBundle _neckBundle;

    // Prepare global Egg
    public static GameObject _neckEgg;

    // Prepare global BoiledEgg
    public static GameObject _neckEggBoiled;

    // Prepare global Necklet
    public static GameObject _necklet;

    // Prepare global Trophies
    public static GameObject _trophyNeckBlue;
    public static GameObject _trophyNeckPurple;

    // Prepare global VFX
    public static GameObject _fxTamed;
    public static GameObject _fxPet;
    public static GameObject _sfxBirth;
    public static GameObject _sfxLove;
    public static GameObject _vfxBirth;
    public static GameObject _vfxLove;
    public static GameObject _vfxSoothed;
    
    /// <summary>
    /// Assigns every field above. LoadAsset returns null for a name the bundle lacks, and that null
    /// is then handed to SwapShader or to later registration.
    /// </summary>
    public static void Init() {
        // Load AssetBundle from the embedded resources
        _neckBundle = GetAssetBundleFromResources("neckbundle");

        #region Load assets from AssetBundle
        // Load Item
        _neckEgg = _neckBundle.LoadAsset<GameObject>("BTN_NeckEgg");
        _neckEggBoiled = _neckBundle.LoadAsset<GameObject>("BTN_NeckEgg_Boiled");
        _necklet = _neckBundle.LoadAsset<GameObject>("BTN_Necklet");
        SwapShader.Swap(_necklet);
        _trophyNeckBlue = _neckBundle.LoadAsset<GameObject>("BTN_TrophyNeck_Blue");
        SwapShader.Swap(_trophyNeckBlue);
        _trophyNeckPurple = _neckBundle.LoadAsset<GameObject>("BTN_TrophyNeck_Purple");
        SwapShader.Swap(_trophyNeckPurple);

        // Load VFX
        _fxTamed = _neckBundle.LoadAsset<GameObject>("btn_fx_neck_tamed");
        _fxPet = _neckBundle.LoadAsset<GameObject>("btn_fx_neck_pet");
        _sfxBirth = _neckBundle.LoadAsset<GameObject>("btn_sfx_neck_birth");
        _sfxLove = _neckBundle.LoadAsset<GameObject>("btn_sfx_neck_love");
        _vfxBirth = _neckBundle.LoadAsset<GameObject>("btn_vfx_hare_birth");
        _vfxLove = _neckBundle.LoadAsset<GameObject>("btn_vfx_hare_love");
        _vfxSoothed = _neckBundle.LoadAsset<GameObject>("btn_vfx_hare_soothed");
        #endregion
    }

    private static AssetBundle GetAssetBundleFromResources(string filename) {
        var execAssembly = Assembly.GetExecutingAssembly();

        // Single throws if no resource name, or more than one, ends with filename. For example,
        // resources named "a.neckbundle" and "b.neckbundle" would both match "neckbundle" and
        // fail.
        var resourceName = execAssembly.GetManifestResourceNames()
            .Single(str => str.EndsWith(filename));

        using (var stream = execAssembly.GetManifestResourceStream(resourceName)) {
            return AssetBundle.LoadFromStream(stream);
        }
    }
}
