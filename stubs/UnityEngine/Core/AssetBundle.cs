// Stand-in for the Unity engine (AssetBundle, AssetBundleManifest, AssetBundleCreateRequest): a bundle file is plain text, one asset name a line; its assets are blank objects, a manifest lists the lines as bundle names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly string[] names;
        readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();
        AssetBundle(string[] names) { this.names = names; }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            if (binary == null || binary.Length == 0) return null;
            var lines = Encoding.UTF8.GetString(binary).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
            return new AssetBundle(lines);
        }
        public static AssetBundle LoadFromFile(string path)
        {
            try { return File.Exists(path) ? LoadFromMemory(File.ReadAllBytes(path)) : null; }
            catch (IOException) { return null; }
        }
        /// <summary>
        /// The file is read before the call returns, not in the background as in Unity.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };

        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
        public Object LoadAsset(string name) => LoadAsset(name, typeof(GameObject));
        /// <summary>
        /// Any name gives an object, even one the bundle does not list, unlike Unity, which returns
        /// null for an asset the bundle lacks.
        /// </summary>
        public Object LoadAsset(string name, Type type)
        {
            if (loaded.TryGetValue((name, type), out var o) && o) return o;
            if (type == typeof(AssetBundleManifest)) o = new AssetBundleManifest(names) { name = name };
            else if (type == typeof(GameObject) || type == typeof(Object)) o = new GameObject(name, true) { autoAdd = true };
            else if (typeof(Component).IsAssignableFrom(type)) o = new GameObject(name, true) { autoAdd = true }.GetComponent(type);
            else if ((o = Resources.Blank(type)) != null) o.name = name;
            if (o != null) loaded[(name, type)] = o;
            return o;
        }
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var o in loaded.Values) o.destroyed = true;
            loaded.Clear();
            destroyed = true;
        }
    }

    public class AssetBundleManifest : Object
    {
        readonly string[] bundles;
        internal AssetBundleManifest(string[] bundles) { this.bundles = bundles; }
        public string[] GetAllAssetBundles() => (string[])bundles.Clone();
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }
}
