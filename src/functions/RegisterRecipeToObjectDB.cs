/*
 * Adds a cauldron recipe to ObjectDB that turns one neck egg into one boiled neck egg. It does
 * nothing until the ObjectDB and ZNetScene awake checks both pass, since the crafting station
 * comes from ZNetScene's piece_cauldron prefab.
 */
using TameableNeck.Utils;
using UnityEngine;

namespace TameableNeck.Functions;

public static class RegisterRecipeToObjectDB {
    private static ObjectDB _objectDB => ObjectDB.instance;
    private static ZNetScene _zNetScene => ZNetScene.instance;

    // Made once, so that a repeated ObjectDB awake or copy finds the same recipe and doesn't add it twice
    private static Recipe _boiledEggRecipe;

    public static void Init() {
        if (!Helper.ObjectDBAwake() || !Helper.ZNetSceneAwake()) return;

        #region Recipes
        if (_boiledEggRecipe == null) {
            // The fields are set only on the first call. Later calls pass this same object again,
            // even if PrefabSetup's prefabs have changed since.
            _boiledEggRecipe = ScriptableObject.CreateInstance<Recipe>();
            _boiledEggRecipe.name = "Recipe_BTN_NeckEgg_Boiled";
            _boiledEggRecipe.m_item = PrefabSetup._neckEggBoiled.GetComponent<ItemDrop>();
            _boiledEggRecipe.m_amount = 1;
            _boiledEggRecipe.m_craftingStation = _zNetScene.GetPrefab("piece_cauldron").GetComponent<CraftingStation>();
            _boiledEggRecipe.m_minStationLevel = 1;
            _boiledEggRecipe.m_resources = new[] { new Piece.Requirement { m_resItem = PrefabSetup._neckEgg.GetComponent<ItemDrop>(), m_amount = 1 } };
        }
        _objectDB.AddRecipe(_boiledEggRecipe);
        #endregion
    }
}
