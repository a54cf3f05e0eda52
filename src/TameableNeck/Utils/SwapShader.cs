using UnityEngine;

namespace TameableNeck.Utils;

public static class SwapShader {
    // The shaders built into an AssetBundle don't render in the game, so each material gets the game's shader of the same name.
    public static void Swap(GameObject gameObject) {
        foreach (Renderer renderer in gameObject.GetComponentsInChildren<Renderer>(true)) {
            foreach (Material material in renderer.sharedMaterials) {
                material.shader = Shader.Find(material.shader.name);
            }
        }
    }
}
