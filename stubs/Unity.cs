// Stand-in for the Unity engine (UnityEngine, UnityEngine.Rendering, UnityEngine.AddressableAssets,
// UnityEngine.ResourceManagement.AsyncOperations). It is not the engine: it keeps a hierarchy of
// game objects and components in memory, renders nothing and has no frames. Only the members that
// the plug-in, the example and the tests call are here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661 // == compares references, as Equals and GetHashCode already do
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>False for null, as Unity's check of an object is.</summary>
        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null);

        // Declared so that two objects are compared by reference, and not through the bool conversion.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !ReferenceEquals(a, b);
    }
#pragma warning restore CS0660, CS0661

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Shader : Object { }

    public class Material : Object
    {
        public Shader shader;
    }

    public class Mesh : Object { }

    public class Sprite : Object { }

    public sealed class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
        }

        public Transform transform { get; }

        private bool active = true;

        public void SetActive(bool value) => active = value;

        /// <summary>
        /// Adds a new component. Unity calls a component's Start before its first frame; the
        /// stand-in has no frames, so it calls Start here.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = Attach(new T());
            typeof(T).GetMethod("Start", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(component, null);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        /// <summary>This object's components of type T and its children's, depth first.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        /// <summary>The first component of type T on this object or its active children, depth first.</summary>
        public T GetComponentInChildren<T>() where T : Component => GetComponentsInChildren<T>(false).FirstOrDefault();

        private void Collect<T>(List<T> found, bool includeInactive) where T : Component
        {
            if (!includeInactive && !active)
            {
                return;
            }
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children)
            {
                child.gameObject.Collect(found, includeInactive);
            }
        }

        private T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        /// <summary>A component is named as its game object is.</summary>
        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parent;

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        /// <summary>
        /// Follows a path such as "a/b/c" down the hierarchy, matching each segment exactly among
        /// the direct children. Null when a segment is not found.
        /// </summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string segment in path.Split('/'))
            {
                current = current.children.FirstOrDefault(child => child.name == segment);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }
    }

    public class MonoBehaviour : Component { }

    public class Renderer : Component { }

    public class Light : Component { }

    /// <summary>
    /// A bundle of assets. The stand-in reads a plain text bundle: one asset a line, its type and
    /// its stored name, separated by the first space. Each asset is blank, named as Unity names an
    /// asset, after its file without the extension.
    /// </summary>
    public sealed class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static AssetBundle LoadFromStream(Stream stream)
        {
            var bundle = new AssetBundle();
            using var reader = new StreamReader(stream);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string[] typeAndName = line.Split(new[] { ' ' }, 2);
                var asset = (Object)Activator.CreateInstance(typeof(Object).Assembly.GetType("UnityEngine." + typeAndName[0], true));
                asset.name = Path.GetFileNameWithoutExtension(typeAndName[1].Replace('\\', '/'));
                bundle.assets.Add(typeAndName[1], asset);
            }
            return bundle;
        }

        /// <summary>The asset stored under this exact name, the same instance each time; null when none is, or when it is of another type.</summary>
        public T LoadAsset<T>(string name) where T : Object => assets.TryGetValue(name, out Object asset) ? asset as T : null;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        private static readonly Dictionary<object, Object> registered = new Dictionary<object, Object>();

        /// <summary>How the stand-in game makes one of its assets loadable under a key.</summary>
        internal static void Register(object key, Object asset) => registered[key] = asset;

        /// <summary>
        /// Loads the asset registered under key. An unknown key, or an asset of another type, gives
        /// a failed operation whose result is null.
        /// </summary>
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key) where TObject : Object
        {
            if (registered.TryGetValue(key, out Object asset) && asset is TObject result)
            {
                return new AsyncOperationHandle<TObject>(result, null);
            }
            return new AsyncOperationHandle<TObject>(null, new KeyNotFoundException($"No {typeof(TObject).Name} is registered under the key \"{key}\""));
        }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle<TObject>
    {
        private readonly TObject result;
        private readonly Exception failure;

        internal AsyncOperationHandle(TObject result, Exception failure)
        {
            this.result = result;
            this.failure = failure;
        }

        /// <summary>The loaded asset. A failed load logs its exception and gives null.</summary>
        public TObject WaitForCompletion()
        {
            if (failure != null)
            {
                Console.WriteLine(failure);
            }
            return result;
        }
    }
}
