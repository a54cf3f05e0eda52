/*
 * Copies the five boiled-egg food settings onto the given item's shared data and keeps them
 * current: each setting gets a SettingChanged handler that rewrites its stat, then the current
 * value is written at once.
 */
using BepInEx.Configuration;
using UnityEngine;

namespace TameableNeck.Functions;

public static class FoodStat {
    public static void Init(ItemDrop item) {
        // The lambda captures this item, so a later change to the setting, such as a config reload
        // or server sync, writes to the same shared data.
        Plugin._boiledFood.SettingChanged += (_, _) => item.m_itemData.m_shared.m_food = Plugin._boiledFood.Value;
        item.m_itemData.m_shared.m_food = Plugin._boiledFood.Value;
        Plugin._boiledFoodStamina.SettingChanged += (_, _) => item.m_itemData.m_shared.m_foodStamina = Plugin._boiledFoodStamina.Value;
        item.m_itemData.m_shared.m_foodStamina = Plugin._boiledFoodStamina.Value;
        Plugin._boiledFoodEitr.SettingChanged += (_, _) => item.m_itemData.m_shared.m_foodEitr = Plugin._boiledFoodEitr.Value;
        item.m_itemData.m_shared.m_foodEitr = Plugin._boiledFoodEitr.Value;
        Plugin._boiledFoodBurnTime.SettingChanged += (_, _) => item.m_itemData.m_shared.m_foodBurnTime = Plugin._boiledFoodBurnTime.Value;
        item.m_itemData.m_shared.m_foodBurnTime = Plugin._boiledFoodBurnTime.Value;
        Plugin._boiledFoodRegen.SettingChanged += (_, _) => item.m_itemData.m_shared.m_foodRegen = Plugin._boiledFoodRegen.Value;
        item.m_itemData.m_shared.m_foodRegen = Plugin._boiledFoodRegen.Value;
    }
}
