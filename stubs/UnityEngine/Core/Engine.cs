// Stand-in for the Unity engine (the player loop): the host's hook that runs frames, callbacks, coroutines and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;
        internal const int FillDepth = 3;
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> timedDestroys = new List<KeyValuePair<Object, float>>();
        static readonly List<string> sceneNames = new List<string>();
        static readonly Dictionary<string, Type> sceneTypes = new Dictionary<string, Type>(StringComparer.Ordinal);
        static readonly List<AsyncOperation> sceneOps = new List<AsyncOperation>();
        static string dataRoot;

        class InvokeEntry { public MonoBehaviour mb; public string method; public float due, rate; public int frame; public bool dead; }

        public static bool InFrame { get; private set; }
        public static int ExceptionCount { get; private set; }
        public static Exception LastException { get; private set; }
        public static string CurrentSceneName { get; private set; }
        internal static int CurrentSceneIndex => CurrentSceneName == null ? -1 : sceneNames.IndexOf(CurrentSceneName);
        internal static List<string> SceneNames => sceneNames;

        public static IEnumerable<GameObject> AllGameObjects => objects.Where(g => !g.destroyed).ToArray();

        public static string DataRoot
        {
            get => dataRoot ??= FindDataRoot();
            set => dataRoot = value;
        }
        static string FindDataRoot()
        {
            var env = Environment.GetEnvironmentVariable("GAME_DATA");
            if (!string.IsNullOrEmpty(env)) return env;
            foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "data")) && File.Exists(Path.Combine(d.FullName, "Game.sln")))
                        return Path.Combine(d.FullName, "data");
            return Path.Combine(Directory.GetCurrentDirectory(), "data");
        }

        public static void RegisterScene(string name, Type logicType)
        {
            if (!sceneTypes.ContainsKey(name)) sceneNames.Add(name);
            sceneTypes[name] = logicType;
        }

        public static string PathOf(GameObject go)
        {
            var parts = new List<string>();
            for (var t = go.transform; t != null; t = t.parentTr) parts.Add(t.go.name);
            parts.Reverse();
            return string.Join("/", parts);
        }

        // ---------------- frames ----------------
        // The player ends at Application.Quit: no frame runs after it.
        public static void Run(int frames) { for (int i = 0; i < frames && !Application.QuitRequested; i++) Step(); }
        public static bool RunUntil(Func<bool> cond, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (cond()) return true;
                Step();
            }
            return cond();
        }

        /// Real milliseconds each frame waits at its end, so that answers of other threads (HTTP) can come
        /// in between frames: env GAME_FRAME_MS, else 1. 33 plays in real time; 0 runs flat out.
        public static int FrameDelayMs { get; set; } =
            int.TryParse(Environment.GetEnvironmentVariable("GAME_FRAME_MS"), out var ms) ? ms : 1;

        public static void Step()
        {
            if (InFrame) return;
            InFrame = true;
            try
            {
                Time.Advance();
                Input.BeginFrame();
                int f = Time.frameCount;
                foreach (var mb in behaviours.ToArray())
                    if (Live(mb) && mb.awoken && !mb.started && mb.enabled)
                    {
                        mb.started = true;
                        if (Call(mb, "Start") is IEnumerator e) StartCoroutine(mb, e, null);
                    }
                // FixedUpdate runs exactly once per frame, before Update, while Unity runs it zero
                // or more times per frame on its own fixed timestep.
                Pass("FixedUpdate");
                Pass("Update");
                foreach (var inv in invokes.ToArray())
                {
                    if (inv.dead || inv.frame >= f || Time.time < inv.due) continue;
                    if (inv.mb.destroyed) { inv.dead = true; continue; }
                    if (inv.rate >= 0) inv.due += Math.Max(inv.rate, FrameTime * 0.5f); else inv.dead = true;
                    CallByName(inv.mb, inv.method, null);
                }
                invokes.RemoveAll(i => i.dead);
                foreach (var c in coroutines.ToArray())
                    if (!c.done && !c.endOfFrame && c.waitFrame <= f && Time.time + 1e-4f >= c.waitTime &&
                        (c.waitObj == null || c.waitObj is AsyncOperation op && op.isDone)) Advance(c);
                Pass("LateUpdate");
                foreach (var c in coroutines.ToArray())
                    if (!c.done && c.endOfFrame && c.waitFrame <= f) { c.endOfFrame = false; Advance(c); }
                EndOfFrame();
            }
            finally
            {
                InFrame = false;
                Input.EndFrame();
                coroutines.RemoveAll(c => c.done);
                objects.RemoveAll(g => g.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
            }
            if (FrameDelayMs > 0) System.Threading.Thread.Sleep(FrameDelayMs);
        }

        static void Pass(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && mb.enabled && Live(mb) && Method(mb.GetType(), message) != null) Call(mb, message);
        }
        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.go != null && !mb.go.asset && mb.go.activeInHierarchy;

        static void EndOfFrame()
        {
            for (int i = 0; i < timedDestroys.Count; i++)
                if (Time.time + 1e-4f >= timedDestroys[i].Value) { destroyQueue.Add(timedDestroys[i].Key); timedDestroys.RemoveAt(i--); }
            while (destroyQueue.Count > 0)
            {
                var o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
            foreach (var op in sceneOps.ToArray())
            {
                if (!op.allowSceneActivation) { op.progress = 0.9f; continue; }
                sceneOps.Remove(op);
                // An asynchronous load finishes at the end of the frame it was queued in, with no
                // progress shown in between, while Unity spreads the load over later frames.
                DoLoad(op.sceneName, op.mode);
                op.done = true;
            }
        }

        // ---------------- objects and components ----------------
        internal static void Register(GameObject go) => objects.Add(go);

        /// A copied hierarchy joins the scene: its scripts are registered, then woken if it is active.
        internal static void Adopt(GameObject root)
        {
            if (root.asset) return;
            foreach (var g in root.Descendants(true))
                foreach (var c in g.components) if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (root.activeInHierarchy) ActivationChanged(root, true);
        }

        /// fill: the component is one that a scene or a prefab placed, so its empty serialized references are filled.
        internal static Component AddComponent(GameObject go, Type type, int depth, bool fill = true)
        {
            // A null or destroyed object quietly gets null back here, while Unity throws when a
            // destroyed GameObject is used.
            if (go == null || go.destroyed) return null;
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && go.GetComponents(t).Length == 0 && GameObject.CanAutoAdd(t)) AddComponent(go, t, depth, fill);
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (Exception e) { ReportException(e); return null; }
            c.go = go;
            go.components.Add(c);
            // Filling recurses through the components it creates, one level deeper each time, so
            // components at depths 0, 1 and 2 are filled and one at depth 3 keeps its null
            // references.
            if (fill && depth < FillDepth) Fill(c, depth);
            if (c is MonoBehaviour mb && !go.asset)
            {
                behaviours.Add(mb);
                if (go.activeInHierarchy)
                {
                    Awake(mb);
                    if (mb.enabled && Live(mb)) Enable(mb);
                }
            }
            return c;
        }

        // fields a scene would wire: public or [SerializeField], not static/readonly/[NonSerialized]
#pragma warning disable SYSLIB0050
        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && (f.Attributes & FieldAttributes.NotSerialized) == 0 &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        static readonly Dictionary<Type, FieldInfo[]> fillFields = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] FillFields(Type type)
        {
            if (fillFields.TryGetValue(type, out var r)) return r;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && !IsCoreType(t); t = t.BaseType)
                list.AddRange(t.GetFields(AnyInstance).Where(IsSerialized));
            return fillFields[type] = list.ToArray();
        }
        internal static bool IsCoreType(Type t) =>
            t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) ||
            t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform);

        static void Fill(Component c, int depth)
        {
            foreach (var f in FillFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                var ft = f.FieldType;
                object v = null;
                // Unity leaves empty object references null, but this stub fills them. A
                // GameObject field gets a new child object, and a component field gets a new child
                // carrying that component. Array and List fields get empty instances.
                if (ft == typeof(GameObject)) v = NewChild(c, f.Name);
                else if (GameObject.CanAutoAdd(ft)) v = AddComponent(NewChild(c, f.Name), ft, depth + 1);
                else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                if (v != null) f.SetValue(c, v);
            }
        }
        static GameObject NewChild(Component owner, string name)
        {
            var child = new GameObject(name, owner.go.asset) { autoAdd = true };
            child.transform.parentTr = owner.transform;
            owner.transform.children.Add(child.transform);
            return child;
        }

        // ---------------- callbacks ----------------
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(AnyInstance).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == paramCount && !x.ContainsGenericParameters);
            return methods[key] = m;
        }
        static MethodInfo Method(Type type, string name) => FindMethod(type, name, 0);

        static object Call(object target, string name)
        {
            var m = Method(target.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(target, null); }
            catch (Exception e) { ReportException(e); return null; }
        }
        /// Calls a method by name with no argument or with one; false when there is no such method.
        internal static bool CallByName(object target, string name, object arg)
        {
            var m = (arg != null ? FindMethod(target.GetType(), name, 1) : null) ?? FindMethod(target.GetType(), name, 0)
                    ?? FindMethod(target.GetType(), name, 1);
            if (m == null) return false;
            try
            {
                object[] args = null;
                if (m.GetParameters().Length == 1)
                {
                    var p = m.GetParameters()[0];
                    args = new[] { arg ?? (p.HasDefaultValue ? p.DefaultValue : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null) };
                }
                if (m.Invoke(target, args) is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e, name);
            }
            catch (Exception e) { ReportException(e); }
            return true;
        }

        internal static void ReportException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            ExceptionCount++;
            LastException = e;
            Debug.LogException(e);
        }

        static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake");
        }
        static void Enable(MonoBehaviour mb)
        {
            if (mb.enableSent) return;
            mb.enableSent = true;
            Call(mb, "OnEnable");
        }
        static void Disable(MonoBehaviour mb)
        {
            if (!mb.enableSent) return;
            mb.enableSent = false;
            Call(mb, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (!(b is MonoBehaviour mb)) return;
            if (value) { Awake(mb); if (mb.enabled && Live(mb)) Enable(mb); }
            else Disable(mb);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (go.asset || go.activeInHierarchy != active) return;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed || go.activeInHierarchy != active) continue;
                if (active) { Awake(mb); if (mb.enabled && Live(mb)) Enable(mb); }
                else { Disable(mb); StopCoroutines(mb, _ => true); }
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.go.activeSelf && !child.go.destroyed) ActivationChanged(child.go, active);
        }

        // ---------------- destroy ----------------
        internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }
        internal static void DestroyLater(Object o, float t) => timedDestroys.Add(new KeyValuePair<Object, float>(o, Time.time + t));

        internal static void DestroyNow(Object o)
        {
            if (o == null || o.destroyed) return;
            if (o is GameObject go) DestroyObject(go);
            else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (o is Component c) DestroyComponent(c);
            else o.destroyed = true;
        }
        static void DestroyObject(GameObject go)
        {
            if (go.activeInHierarchy && !go.asset)
            {
                foreach (var g in go.Descendants(false).ToArray())
                    foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray()) Disable(mb);
            }
            var all = go.Descendants(true).ToArray();
            go.transform.parentTr?.children.Remove(go.transform);
            go.transform.parentTr = null;
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                    if (!(c is Transform)) DestroyComponent(c);
            foreach (var g in all) { g.transform.destroyed = true; g.destroyed = true; }
        }
        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Disable(mb);
                StopCoroutines(mb, _ => true);
                CancelInvoke(mb, null);
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.go?.components.Remove(c);
            c.destroyed = true;
        }

        // ---------------- coroutines ----------------
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (mb.destroyed || mb.go == null || !mb.go.activeInHierarchy || mb.go.asset)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, root = routine, methodName = name };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.waitObj = null;
            while (!c.done)
            {
                var e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { ReportException(ex); Finish(c); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                var y = e.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waitFrame = Time.frameCount + 1;
                c.waitTime = 0f;
                switch (y)
                {
                    case WaitForSeconds w: c.waitTime = Time.time + w.seconds; break;
                    case WaitForEndOfFrame _: c.endOfFrame = true; c.waitFrame = InFrame ? Time.frameCount : Time.frameCount + 1; break;
                    case Coroutine other when !other.done: c.waitObj = other; other.waiters.Add(c); break;
                    case AsyncOperation op when !op.isDone: c.waitObj = op; break;
                }
                return;
            }
        }
        internal static void Resume(List<Coroutine> waiters)
        {
            foreach (var w in waiters.ToArray()) if (!w.done && w.waitObj != null) Advance(w);
            waiters.Clear();
        }
        static void Finish(Coroutine c)
        {
            if (c.done) return;
            c.done = true;
            c.stack.Clear();
            Resume(c.waiters);
        }
        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.ToArray())
                if (ReferenceEquals(c.owner, mb) && !c.done && which(c)) Finish(c);
        }
        // ---------------- Invoke ----------------
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate) =>
            invokes.Add(new InvokeEntry { mb = mb, method = method, due = Time.time + time, rate = rate, frame = Time.frameCount - (InFrame ? 0 : 1) });
        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            foreach (var i in invokes) if (ReferenceEquals(i.mb, mb) && (method == null || i.method == method)) i.dead = true;
        }
        internal static bool IsInvoking(MonoBehaviour mb, string method) =>
            invokes.Any(i => !i.dead && ReferenceEquals(i.mb, mb) && (method == null || i.method == method));

        // ---------------- scenes ----------------
        internal static void LoadScene(string name, LoadSceneMode mode)
        {
            if (name == null || !sceneTypes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            // Outside a frame the load happens at once, and inside a frame it waits for the
            // frame's end, while Unity finishes LoadScene only in the following frame.
            if (InFrame) sceneOps.Add(new AsyncOperation { sceneName = name, mode = mode });
            else DoLoad(name, mode);
        }
        internal static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            var op = new AsyncOperation { sceneName = name, mode = mode };
            if (name == null || !sceneTypes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            sceneOps.Add(op);
            return op;
        }
        static void DoLoad(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in objects.ToArray())
                    if (!go.destroyed && go.transform.parentTr == null && !go.dontDestroy && !go.asset) DestroyObject(go);
                CurrentSceneName = name;
            }
            // Unity scenes have no root object, but here each loaded scene is one root GameObject
            // named after the scene, carrying the registered logic type as a component.
            var root = new GameObject(name);
            root.SetActive(false); // as in Unity, the scene's objects wake once the whole scene is wired
            AddComponent(root, sceneTypes[name], 0);
            Views.ApplyScene(root, name);
            root.SetActive(true);
            SceneManager.RaiseSceneLoaded(new Scene(name, sceneNames.IndexOf(name)), mode);
        }

        // ---------------- reset ----------------
        public static void Reset()
        {
            InFrame = true; // scene loads asked for while tearing down are dropped below
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parentTr == null)
                {
                    try { DestroyObject(go); } catch (Exception e) { ReportException(e); }
                }
            InFrame = false;
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear();
            destroyQueue.Clear(); timedDestroys.Clear(); sceneOps.Clear();
            CurrentSceneName = null;
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            SceneManager.Reset();
            Application.Reset();
            Debug.Reset();
            ExceptionCount = 0;
            LastException = null;
        }
    }
}
