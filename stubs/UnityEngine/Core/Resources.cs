// Stand-in for the Unity engine (UnityEngine.Resources, TextAsset): text assets read from data/, everything else a blank object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public byte[] bytes => data;
        public string text
        {
            get
            {
                bool bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF;
                return bom ? Encoding.UTF8.GetString(data, 3, data.Length - 3) : Encoding.UTF8.GetString(data);
            }
        }
        public override string ToString() => text;
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly string[] textExtensions = { "", ".txt", ".json", ".csv", ".bytes", ".xml", ".html", ".htm", ".yaml" };
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        internal static void Reset() => cache.Clear();

        internal static string FindDataFile(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            foreach (var ext in textExtensions)
            {
                var f = Path.Combine(Engine.DataRoot, path + ext);
                if (File.Exists(f)) return f;
            }
            return null;
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            var type = systemTypeInstance ?? typeof(Object);
            if (cache.TryGetValue((path, type), out var hit) && hit) return hit;
            Object o = Make(path, type);
            if (o != null) cache[(path, type)] = o;
            return o;
        }

        static Object Make(string path, Type type)
        {
            string last = path.Replace('\\', '/').Split('/').Last();
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                var file = FindDataFile(path);
                if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
                if (type == typeof(TextAsset)) return null;
            }
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                // Any path yields an object here, even one with no file behind it: the prefab is a
                // new empty GameObject, and other types get a blank instance below. Unity returns
                // null for a path with no asset.
                var prefab = Prefab(path, last);
                return type == typeof(Object) || type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
            }
            var blank = typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract ? ScriptableObject.CreateInstance(type) : Blank(type);
            if (blank != null) blank.name = last;
            return blank;
        }

        static GameObject Prefab(string path, string name)
        {
            if (cache.TryGetValue((path, typeof(GameObject)), out var g) && g) return (GameObject)g;
            var go = new GameObject(name, true) { autoAdd = true };
            cache[(path, typeof(GameObject))] = go;
            return go;
        }

        /// A blank asset of the type, made by its simplest constructor that runs with default arguments.
        internal static Object Blank(Type type)
        {
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            foreach (var c in type.GetConstructors(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                                  .OrderBy(c => c.GetParameters().Length))
            {
                try
                {
                    var args = c.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
                    return (Object)c.Invoke(args);
                }
                catch (Exception) { }
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(Engine.DataRoot, path ?? "");
            if (!Directory.Exists(dir) || !(type == typeof(TextAsset) || type == typeof(Object))) return new Object[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'), typeof(TextAsset)))
                .Where(o => o != null).ToArray();
        }
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        /// <summary>
        /// The asset is already loaded when the request is returned, whereas Unity loads it over
        /// later frames.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest { asset = Load(path, type) };
        /// <summary>
        /// Nothing is unloaded here, unlike in Unity.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }
}
