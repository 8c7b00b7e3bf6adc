// Stand-in for the wiring that the Unity scene and prefab files did (they are not in the project): which controls a
// screen has and which of the program's methods they call. data/views/<Scene>.txt is applied when the scene's Logic
// has been added (its fields filled); data/views/prefabs/<prefab name>.txt when a copy of that prefab is made.
// One line a control, '#' starts a comment; a path is under the scene's root (or the prefab copy's root):
//   path | Type.Method [| label]          a Button (made if missing) whose onClick calls Method on the nearest Type;
//   path | Type.Method(arg) [| label]     Type.Method(arg) passes that value, as the editor's static argument did;
//                                         to a method taking a component, (N) passes the Nth live one (a place in
//                                         the world that a tap through the button's hole reaches)
//   path | Type.field [| label]           the path's object, or its component of the field's type, put in that field
//                                         of the nearest Type (appended when the field is a list or array; an engine
//                                         part's property, such as Canvas.worldCamera, is set the same way); for
//                                         an asset field (Sprite...), a blank asset named as the path's last part;
//                                         for a prefab kept as an Object, the path's object
//   path | onValueChanged -> Type.Method  the control's event (an InputField unless the object has another control)
//   path | Type [| label]                 the object carries a component of that type (a part the scene placed)
//   path | Type.field = none              that field of the nearest Type stays empty (a runtime slot the scene left
//                                         unset); the object that stood in for it goes
//   path | Type.field = VALUE             that field (a string or a number) of the nearest Type holds VALUE
//   path | hides target [| label]         a Button that turns the target path's object off (GameObject.SetActive)
//   path | hidden                         the object starts inactive
// Several actions for one path may share a line, split by ", ".
// A Button or InputField of a view gets a Text child "Label" holding the label, so that the screen shows it (a Button
// with no label and no Text gets an empty one, for its code to fill).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    static class Views
    {
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<string, string[]> files = new Dictionary<string, string[]>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static void ApplyScene(GameObject root, string scene) => Apply(root, Path.Combine("views", scene + ".txt"), false);
        internal static void ApplyPrefab(GameObject prefab, GameObject copy)
        {
            if (prefab.asset) Apply(copy, Path.Combine("views", "prefabs", prefab.name + ".txt"), true);
        }

        static void Apply(GameObject root, string file, bool prefab)
        {
            if (!files.TryGetValue(file, out var lines))
            {
                var f = Path.Combine(Engine.DataRoot, file);
                files[file] = lines = File.Exists(f) ? File.ReadAllLines(f) : null;
            }
            if (lines == null) return;
            foreach (var raw in lines)
            {
                var line = raw.Split('#')[0];
                if (line.Trim().Length == 0) continue;
                var parts = line.Split('|').Select(p => p.Trim()).ToArray();
                try
                {
                    foreach (var action in (parts.Length > 1 ? parts[1] : "").Split(", "))
                        Wire(root, parts[0], action.Trim(), parts.Length > 2 ? parts[2] : null, prefab);
                }
                catch (Exception e) { Debug.LogError("view " + file + ": " + raw + ": " + e.Message); }
            }
        }

        static void Wire(GameObject root, string path, string action, string label, bool prefab)
        {
            if (action.StartsWith("hides ", StringComparison.Ordinal))
            {
                var target = At(root, action.Substring(6).Trim());
                var b = Add<Button>(At(root, path));
                b.onClick.AddListener(() => target.SetActive(false));
                Label(b.gameObject, label);
                return;
            }
            bool none = action.EndsWith("= none", StringComparison.Ordinal);
            if (none) action = action.Substring(0, action.Length - 6).Trim();
            int eq = action.IndexOf(" = ", StringComparison.Ordinal);
            if (eq > 0)
            {
                var (vt, vname, _) = Member(action.Substring(0, eq).Trim());
                var vf = FindField(vt, vname) ?? throw new ArgumentException("no field " + action);
                var holder = Nearest(At(root, path), vt, root, prefab) ?? throw new ArgumentException("no " + vt.Name);
                vf.SetValue(holder, Convert.ChangeType(action.Substring(eq + 3).Trim(), vf.FieldType, System.Globalization.CultureInfo.InvariantCulture));
                return;
            }
            int arrow = action.IndexOf("->", StringComparison.Ordinal);
            if (action != "hidden" && arrow < 0 && !action.Contains('.'))
            {
                var (part, type) = (At(root, path), TypeNamed(action));
                if (part.GetComponents(type).Length == 0) Engine.AddComponent(part, type, 0);
                if (label != null) Label(part, label);
                return;
            }
            var (t, name, arg) = action == "hidden" ? (null, null, null) : Member(arrow >= 0 ? action.Substring(arrow + 2).Trim() : action);
            if (prefab && t != null) Nearest(root, t, root, true); // the prefab's own components come first, with their fields
            var go = At(root, path);
            if (action == "hidden") { go.SetActive(false); return; }
            if (arrow >= 0)
            {
                string evName = action.Substring(0, arrow).Trim();
                var control = go.GetComponents<Selectable>().FirstOrDefault(s => s.GetType().GetProperty(evName) != null || s.GetType().GetField(evName) != null)
                              ?? Add<InputField>(go);
                var ev = control.GetType().GetProperty(evName)?.GetValue(control) ?? control.GetType().GetField(evName)?.GetValue(control);
                Action<object> call = v => Call(go, t, name, v, root, prefab);
                switch (ev)
                {
                    case UnityEvent<string> s: s.AddListener(v => call(v)); break;
                    case UnityEvent<bool> b: b.AddListener(v => call(v)); break;
                    case UnityEvent<float> n: n.AddListener(v => call(v)); break;
                    default: throw new ArgumentException("no event " + evName);
                }
                Label(go, label);
                return;
            }
            var field = FindField(t, name);
            // the owner of a reference is looked for from the object's parent: a thing seldom holds what points at it
            Component Owner() => Nearest(go == root ? go : go.transform.parent.gameObject, t, root, prefab) ?? throw new ArgumentException("no " + t.Name);
            var property = field == null ? t.GetProperty(name, AnyInstance) : null;
            if (property != null && typeof(Component).IsAssignableFrom(property.PropertyType))
            {   // an engine part's reference kept in a property (Canvas.worldCamera), set as a field is
                property.SetValue(Owner(), go.GetComponent(property.PropertyType) ?? Engine.AddComponent(go, property.PropertyType, 0));
                return;
            }
            if (field == null)
            {
                if (Engine.FindMethod(t, name, 0) == null && Engine.FindMethod(t, name, 1) == null) throw new ArgumentException("no method " + action);
                var button = Add<Button>(go);
                button.onClick.AddListener(() => Call(go, t, name, arg, root, prefab));
                Label(go, label);
                return;
            }
            var owner = Owner();
            var ft = field.FieldType;
            var et = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && typeof(IList).IsAssignableFrom(ft) ? ft.GetGenericArguments()[0] : ft;
            object value = none ? null : et == typeof(GameObject) || et == typeof(Object) ? go : typeof(Transform).IsAssignableFrom(et) ? go.transform
                : !typeof(Component).IsAssignableFrom(et) ? Blank(et, go.name) : go.GetComponent(et) ?? Engine.AddComponent(go, et, 0);
            if (value is Button) Label(go, label);
            var old = field.GetValue(owner);
            if (ft.IsArray)
            {
                var a = (Array)old;
                var na = Array.CreateInstance(et, (a?.Length ?? 0) + 1);
                a?.CopyTo(na, 0);
                na.SetValue(value, na.Length - 1);
                field.SetValue(owner, na);
            }
            else if (ft != et)
            {
                if (old == null) field.SetValue(owner, old = Activator.CreateInstance(ft));
                ((IList)old).Add(value);
            }
            else
            {
                // the object that stood in for this reference (made when the fields were filled) gives way
                var stale = (old as GameObject) ?? (old as Component)?.gameObject;
                if (stale && stale.autoAdd && stale.name == field.Name && stale.transform.parent == owner.transform && stale != go)
                    Object.DestroyImmediate(stale);
                field.SetValue(owner, value);
            }
        }

        // an asset (a sprite, a clip...) that a field holds: a blank one named as the path's last part
        static Object Blank(Type t, string name) { var a = (Object)Activator.CreateInstance(t, true); a.name = name; return a; }

        static T Add<T>(GameObject go) where T : Component => go.TryGetComponent(out T c) ? c : (T)Engine.AddComponent(go, typeof(T), 0);

        // the object at the path, each missing part made as a child
        static GameObject At(GameObject root, string path)
        {
            var go = root;
            foreach (var part in path.Split('/').Where(p => p.Length > 0 && p != "."))
            {
                var next = go.transform.Find(part);
                if (next == null)
                {
                    var child = new GameObject(part);
                    child.transform.SetParent(go.transform, false);
                    next = child.transform;
                }
                go = next.gameObject;
            }
            return go;
        }

        static void Label(GameObject go, string label)
        {
            if (string.IsNullOrEmpty(label) && go.GetComponentsInChildren<Text>(true).Length > 0) return;
            var text = Add<Text>(At(go, "Label"));
            if (text.text.Length == 0) text.text = label ?? "";
        }

        static (Type, string, string) Member(string s)
        {
            string arg = null;
            int paren = s.IndexOf('(');
            if (paren > 0 && s.EndsWith(")")) { arg = s.Substring(paren + 1, s.Length - paren - 2).Trim(); s = s.Substring(0, paren).Trim(); }
            int dot = s.LastIndexOf('.');
            if (dot <= 0) throw new ArgumentException("expected Type.Member: " + s);
            return (TypeNamed(s.Substring(0, dot)), s.Substring(dot + 1), arg);
        }

        static Type TypeNamed(string tn)
        {
            if (!types.TryGetValue(tn, out var t))
                types[tn] = t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } })
                    .FirstOrDefault(x => typeof(Component).IsAssignableFrom(x) && (x.Name == tn || x.FullName == tn));
            return t ?? throw new ArgumentException("no type " + tn);
        }

        static FieldInfo FindField(Type t, string name)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var f = t.GetField(name, AnyInstance | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            return null;
        }

        // the component of the type nearest the object: in it or under it, then under each parent in turn (the shallowest
        // first), then in the scene; a prefab copy that has none gets one on its root, as the prefab carried it
        static Component Nearest(GameObject go, Type type, GameObject root, bool prefab)
        {
            for (var t = go.transform; t != null; t = t == root.transform ? null : t.parent)
            {
                var queue = new Queue<Transform>(new[] { t });  // the shallowest under t
                while (queue.Count > 0)
                {
                    var q = queue.Dequeue();
                    var c = q.gameObject.GetComponents(type).FirstOrDefault();
                    if (c != null) return c;
                    foreach (Transform child in q) queue.Enqueue(child);
                }
            }
            return prefab ? root.GetComponent(type) ?? Engine.AddComponent(root, type, 0) : (Component)Object.FindObjectOfType(type);
        }

        static void Call(GameObject go, Type type, string method, object arg, GameObject root, bool prefab)
        {
            var target = Nearest(go, type, root, prefab);
            var p = target == null || arg is not string s ? null : Engine.FindMethod(target.GetType(), method, 1)?.GetParameters()[0].ParameterType;
            if (p != null && typeof(Component).IsAssignableFrom(p))
                arg = Object.FindObjectsOfType(p).ElementAtOrDefault(int.Parse((string)arg) - 1);
            else if (p != null && p != typeof(string) && p != typeof(object))
                arg = p.IsEnum ? Enum.Parse(p, (string)arg) : Convert.ChangeType(arg, p, System.Globalization.CultureInfo.InvariantCulture);
            if (target == null || !Engine.CallByName(target, method, arg))
                Debug.LogError("view: no " + type.Name + "." + method + " for " + Engine.PathOf(go));
        }
    }
}
