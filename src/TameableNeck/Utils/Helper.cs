using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HarmonyLib;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TameableNeck.Utils;

public static class Helper {
    public static void RunZNetSceneAwakeInvoker() {
        // This one is for solving issues with DLL-load order/dependancy. 
        // This is needed where you could have multple plugins requiring each other to resolve an action. No more soft-dependancy.
        var invocationList = Plugin._onZNetSceneAwake?.GetInvocationList();
        if (invocationList == null) {
            return;
        }

        var invokedActionOrder = new List<Delegate>();

        while (invokedActionOrder.Count < invocationList.Length) {
            foreach (var action in invocationList) {
                if (!invokedActionOrder.Contains(action)) {
                    action.Method.Invoke(action.Target, null);
                    invokedActionOrder.Add(action);
                }
            }
        }
    }

    public static T ApplyCopyOf<T>(this GameObject target, GameObject source, bool includeBaseFields = false) where T : class {
        return target.ApplyCopyOf(source, typeof(T), includeBaseFields) as T;
    }

    private static UnityEngine.Object ApplyCopyOf(this GameObject target, GameObject source, Type type, bool includeBaseFields = false) {
        Component targetComponent = target.GetComponent(type);
        if (targetComponent != null) {
            UnityEngine.Object.Destroy(targetComponent);
        }
        Component sourceComponent = source.GetComponentInChildren(type);
        targetComponent = target.AddComponent(sourceComponent.GetType());

        BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        if (includeBaseFields) {
            flags &= ~BindingFlags.DeclaredOnly;
        }

        try {
            foreach (PropertyInfo propInfo in sourceComponent.GetType().GetProperties(flags)) {
                if (includeBaseFields) {
                    if (propInfo.DeclaringType != null && propInfo.DeclaringType.ToString().Contains("UnityEngine")) { // skips UnityEngine namespace if true
                        continue;
                    }
                }

                if (!propInfo.CanWrite) {
                    continue;
                }
                try {
                    propInfo.SetValue(targetComponent, propInfo.GetValue(sourceComponent, null), null);
                }
                catch {
                }
            }
            foreach (FieldInfo fieldInfo in sourceComponent.GetType().GetFields(flags)) {
                if (includeBaseFields)
                {
                    if (fieldInfo.DeclaringType != null && fieldInfo.DeclaringType.ToString().Contains("UnityEngine")) { // skips UnityEngine namespace if true
                        continue;
                    }
                }
                fieldInfo.SetValue(targetComponent, fieldInfo.GetValue(sourceComponent));
            }
            return targetComponent;
        } catch {
            return targetComponent;
        }
    }

    public static void AddClonedObject(this ZNetScene zNetScene, GameObject gameObject, bool overWrite = true) {
        // The whole clone process of an Item is the combination of Instantiation and GetComponentInChildren (ItemDrop.GetComponentInChildren)
        // This is the alternative for when you only need GameObject instantiation and nothing else.

        GameObject go;
        if ((go = zNetScene.GetPrefab(gameObject.name)) != null) {
            if (!overWrite) {
                return;
            }
            zNetScene.m_prefabs.Remove(go); // Remove the prefab from the instance
            zNetScene.m_namedPrefabs.Remove(gameObject.name.GetStableHashCode()); // Remove the prefab by its StableHashCode
        }
        zNetScene.m_prefabs.Add(gameObject); // Add the prefab to the instance
        zNetScene.m_namedPrefabs.Add(gameObject.name.GetStableHashCode(), gameObject); // Add the prefab by its StableHashCode
    }

    public static void AddClonedObject(this ObjectDB objectDB, GameObject gameObject, bool overWrite = true) {
        // Same as the ZNetScene one, this is the alternative for when you only need GameObject instantiation and nothing else.

        GameObject go;
        if ((go = objectDB.GetItemPrefab(gameObject.name)) != null) {
            if (!overWrite) {
                return;
            }
            objectDB.m_items.Remove(go); // Remove the prefab from the instance
            objectDB.m_itemByHash.Remove(gameObject.name.GetStableHashCode()); // Remove the prefab by its StableHashCode
        }
        objectDB.m_items.Add(gameObject); // Add the prefab to the instance
        objectDB.m_itemByHash.Add(gameObject.name.GetStableHashCode(), gameObject); // Add the prefab by its StableHashCode
    }

    public static void AddRecipe(this ObjectDB objectDB, Recipe recipe, bool overWrite = true) {
        // Ensure no duplicated registration
        if (objectDB.m_recipes.Contains(recipe)) {
            if (!overWrite) {
                return;
            }

            objectDB.m_recipes.Remove(recipe);
        }
        
        objectDB.m_recipes.Add(recipe);
    }

    public static bool ObjectDBAwake() {
        return ObjectDB.instance != null && ObjectDB.instance.m_items.Count != 0 && ObjectDB.instance.GetItemPrefab("Wood") != null;
    }

    public static bool ZNetSceneAwake() {
        return ZNetScene.instance != null && ZNetScene.instance.m_prefabs.Count != 0 && ZNetScene.instance.GetPrefab("piece_workbench") != null;
    }
}
