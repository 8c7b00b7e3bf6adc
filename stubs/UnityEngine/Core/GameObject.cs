// Stand-in for the Unity engine (UnityEngine.GameObject): components, activation, tags, Find.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        bool selfActive = true;
        internal bool dontDestroy;
        internal bool asset;     // a loaded prefab: not in the scene, no callbacks
        internal bool autoAdd;   // a blank prefab or wired-in object: GetComponent<T> adds T when it is missing
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asAsset)
        {
            this.name = name;
            asset = asAsset;
            // Every object gets a RectTransform here, while Unity gives a plain Transform to
            // objects that are not UI.
            tr = new RectTransform();
            tr.go = this;
            this.components.Add(tr);
            if (!asset) Engine.Register(this);
        }

        public GameObject gameObject => this;
        public Transform transform => tr;
        public int layer { get; set; }
        /// <summary>
        /// Any tag string is accepted here, and CompareTag and FindGameObjectWithTag compare plain
        /// strings, while Unity reports an error for a tag missing from its tag list.
        /// </summary>
        public string tag { get => tagName; set => tagName = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        public bool CompareTag(string t) => tagName == t;

        public bool activeSelf => selfActive;
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (var t = tr; t != null; t = t.parentTr)
                    if (!t.go.selfActive) return false;
                return true;
            }
        }
        internal void SetActiveQuiet(bool value) => selfActive = value;
        public void SetActive(bool value)
        {
            // SetActive on a destroyed object is ignored here, while Unity throws.
            if (selfActive == value || destroyed) return;
            bool was = activeInHierarchy;
            selfActive = value;
            bool now = activeInHierarchy;
            if (was != now) Engine.ActivationChanged(this, now);
        }

        // ---- components ----
        // A component that code adds gets no serialized references, as in the engine.
        public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType, 0, false);
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal static bool CanAutoAdd(Type t) =>
            typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters;

        Component Find(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(Type type)
        {
            var c = Find(type);
            if (c == null && autoAdd && CanAutoAdd(type)) c = Engine.AddComponent(this, type, 0);
            return c;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type));

        /// The component if present; never adds one to a blank object.
        public bool TryGetComponent<T>(out T component) { component = (T)(object)Find(typeof(T)); return component != null; }
        public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in tr.children.ToArray())
                foreach (var d in child.go.Descendants(includeInactive)) yield return d;
        }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (var g in Descendants(includeInactive)) { var c = g.Find(type); if (c != null) return c; }
            return autoAdd && CanAutoAdd(type) ? Engine.AddComponent(this, type, 0) : null;
        }
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
            Descendants(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Descendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);

        public Component GetComponentInParent(Type type)
        {
            for (var t = tr; t != null; t = t.parentTr) { var c = t.go.Find(type); if (c != null) return c; }
            return null;
        }
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

        // ---- find ----
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains('/'))
            {
                // "/A/B" names a path from a root; "A/B" any object whose path ends so
                string path = name.TrimStart('/');
                bool fromRoot = name.StartsWith("/");
                return Engine.AllGameObjects.FirstOrDefault(g =>
                {
                    if (!g.activeInHierarchy) return false;
                    string p = Engine.PathOf(g);
                    return p == path || !fromRoot && p.EndsWith("/" + path);
                });
            }
            // The scene files' root object, which CameraDirectionManager hides as "Scene", is the root that the
            // stand-in names after its scene.
            return Engine.AllGameObjects.FirstOrDefault(g => (g.name == name || name == "Scene" && g.transform.parentTr == null
                && g.name == Engine.CurrentSceneName) && g.activeInHierarchy);
        }
        public static GameObject FindGameObjectWithTag(string tag) => Engine.AllGameObjects.FirstOrDefault(g => g.tagName == tag && g.activeInHierarchy);
    }
}
