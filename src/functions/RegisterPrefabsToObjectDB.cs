using TameableNeck.Utils;
using UnityEngine;

namespace TameableNeck.Functions;

public static class RegisterPrefabsToObjectDB {
    private static ObjectDB _objectDB => ObjectDB.instance;

    // The ObjectDB is the instance that holds the items that go in the game.
    public static void Init() {
        if (!Helper.ObjectDBAwake()) return;

        #region Objects
        _objectDB.AddClonedObject(PrefabSetup._neckEgg);
        _objectDB.AddClonedObject(PrefabSetup._trophyNeckBlue);
        _objectDB.AddClonedObject(PrefabSetup._trophyNeckPurple);
        _objectDB.AddClonedObject(PrefabSetup._neckEggBoiled);
        FoodStat.Init(PrefabSetup._neckEggBoiled.GetComponent<ItemDrop>());
        #endregion
    }
}
