using TameableNeck.Utils;

namespace TameableNeck.Functions;

public static class RegisterPrefabsToZNetScene {
    private static ZNetScene _zNetScene => ZNetScene.instance;

    // The ZNetScene holds the prefabs that the game can spawn, the Procreation's offspring included.
    public static void Init() {
        if (!Helper.ZNetSceneAwake()) return;

        #region Objects
        _zNetScene.AddClonedObject(PrefabSetup._neckEgg);
        _zNetScene.AddClonedObject(PrefabSetup._neckEggBoiled);
        _zNetScene.AddClonedObject(PrefabSetup._necklet);
        _zNetScene.AddClonedObject(PrefabSetup._trophyNeckBlue);
        _zNetScene.AddClonedObject(PrefabSetup._trophyNeckPurple);
        #endregion
    }
}
