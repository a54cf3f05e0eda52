// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): plain objects and components,
// Awake/OnDestroy called as Unity calls them, Instantiate copying as Unity serializes, and an AssetBundle
// that reads the placeholder bundle (JSON: asset name -> { component type name -> { field values } }).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private bool _destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object exists) => exists != null && !exists._destroyed;

        public static void Destroy(Object obj)
        {
            // Destruction takes effect at once here, unlike Unity, which defers it to the end of
            // the frame.
            obj._destroyed = true;
            if (obj is GameObject gameObject)
            {
                foreach (Component component in gameObject._components.ToList()) Destroy(component);
                return;
            }
            ((Component)obj).gameObject._components.Remove((Component)obj);
            obj.GetType().GetMethod("OnDestroy", AllInstance)?.Invoke(obj, null);
        }

        public static GameObject Instantiate(GameObject original)
        {
            var copy = new GameObject(original.name + "(Clone)");
            copy.SetActive(false);
            foreach (Component component in original._components)
            {
                var componentCopy = (Component)Activator.CreateInstance(component.GetType(), true);
                CopyFields(component, componentCopy, typeof(Component));
                componentCopy.gameObject = copy;
                copy._components.Add(componentCopy);
            }
            copy.SetActive(original.activeSelf);
            return copy;
        }

        // Value fields as they are, lists and [Serializable] classes member by member, other Objects by reference.
        private static object CopyValue(object value)
        {
            if (value is IList list && value.GetType().IsGenericType)
            {
                var listCopy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) listCopy.Add(CopyValue(item));
                return listCopy;
            }
            if (value is Array array)
            {
                var arrayCopy = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i)), i);
                return arrayCopy;
            }
            // Object references are copied as they are, so a copied component still points at the
            // original's components, unlike Unity, whose Instantiate remaps references inside the
            // cloned object to the clone.
            if (value == null || value is Object || value is string || !value.GetType().IsSerializable || value.GetType().IsValueType) return value;
            object copy = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, copy, typeof(object));
            return copy;
        }

        private static void CopyFields(object from, object to, Type stopAt)
        {
            for (Type type = from.GetType(); type != stopAt; type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(AllInstance | BindingFlags.DeclaredOnly))
                    field.SetValue(to, CopyValue(field.GetValue(from)));
        }
    }

    public class GameObject : Object
    {
        private static readonly List<GameObject> _gameObjects = new();
        internal readonly List<Component> _components = new();

        public bool activeSelf { get; private set; } = true;

        public GameObject(string name) { this.name = name; _gameObjects.Add(this); }

        public static GameObject Find(string name) => _gameObjects.LastOrDefault(gameObject => gameObject && gameObject.activeSelf && gameObject.name == name);

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value) foreach (Component component in _components.ToList()) component.WakeUp();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject = this;
            _components.Add(component);
            if (activeSelf) component.WakeUp();
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);

        // No child objects here: the object's own components.
        public Component GetComponentInChildren(Type type) => GetComponent(type);

        /// <summary>
        /// includeInactive is ignored and only the object's own components are searched, unlike
        /// Unity, which also searches child objects and skips inactive ones unless asked.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _components.OfType<T>().ToArray();
    }

    public class Component : Object
    {
        private bool _awake;

        public GameObject gameObject { get; internal set; }

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal void WakeUp()
        {
            if (_awake) return;
            _awake = true;
            GetType().GetMethod("Awake", AllInstance)?.Invoke(this, null);
        }
    }

    public class MonoBehaviour : Component { }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
    }

    public class Material : Object
    {
        public Shader shader;
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _gameShaders = new();

        // The game's own shader of that name, one instance a name.
        public static Shader Find(string name)
        {
            // An unknown name gives a new shader here, unlike Unity, where Shader.Find returns
            // null for a shader it does not have.
            if (!_gameShaders.TryGetValue(name, out Shader shader)) _gameShaders[name] = shader = new Shader { name = name };
            return shader;
        }
    }

    public class AssetBundle : Object
    {
        private JObject _assets;

        public static AssetBundle LoadFromStream(Stream stream) =>
            new() { _assets = JObject.Parse(new StreamReader(stream).ReadToEnd()) };

        public T LoadAsset<T>(string name) where T : Object
        {
            if (_assets[name] is not JObject asset) return null;
            var gameObject = new GameObject(name);
            gameObject.SetActive(false);
            foreach (JProperty component in asset.Properties())
                JsonConvert.PopulateObject(component.Value.ToString(), gameObject.AddComponent(typeof(AssetBundle).Assembly.GetType(component.Name)));
            gameObject.SetActive(true);
            return gameObject as T;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        private static string _activeScene = "";

        /// <summary>
        /// Only the name is set, at once, and no objects are loaded or unloaded, unlike Unity,
        /// whose LoadScene completes on the next frame and replaces the scene's objects.
        /// </summary>
        public static void LoadScene(string sceneName) => _activeScene = sceneName;

        public static Scene GetActiveScene() => new() { name = _activeScene };
    }
}
