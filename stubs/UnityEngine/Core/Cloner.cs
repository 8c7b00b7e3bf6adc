// Stand-in for the Unity engine (Object.Instantiate): copies a hierarchy and its serialized fields, pointing references inside it at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly object Skip = new object();
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var root = CopyObjects(src, map);
            root.name = src.name + "(Clone)";
            var visited = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, visited);

            var rt = root.transform;
            if (parent != null && !parent.go.destroyed)
            {
                rt.parentTr = parent;
                parent.children.Add(rt);
                root.asset = parent.go.asset;
            }
            if (position.HasValue) { rt.position = position.Value; rt.rotation = rotation.Value; }
            else if (parent == null || worldStays) { rt.position = src.transform.position; rt.rotation = src.transform.rotation; }
            Engine.Adopt(root);
            Views.ApplyPrefab(src, root);
            return map[original];
        }

        static GameObject CopyObjects(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name, false) { autoAdd = src.autoAdd, layer = src.layer, tag = src.tag };
            dst.SetActiveQuiet(src.activeSelf);
            map[src] = dst;
            var st = src.transform; var dt = dst.transform;
            map[st] = dt;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            if (st is RectTransform sr && dt is RectTransform dr)
            {
                dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.pivot = sr.pivot;
                dr.sizeDelta = sr.sizeDelta; dr.anchoredPosition3D = sr.anchoredPosition3D;
            }
            else dt.localPosition = st.localPosition;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy;
                try { copy = (Component)Activator.CreateInstance(c.GetType(), true); }
                catch (Exception e) { Engine.ReportException(e); continue; }
                copy.go = dst;
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledQuiet(b.enabled);
                dst.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in st.children)
            {
                var cc = CopyObjects(child.go, map);
                cc.transform.parentTr = dt;
                dt.children.Add(cc.transform);
            }
            return dst;
        }

        // Fields the engine would serialize: of the game's classes, public or [SerializeField] ones;
        // of the stand-in's own classes, all but readonly ones. Delegates are never copied.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, Dictionary<object, object> visited)
        {
            for (var t = src.GetType(); t != null && !Engine.IsCoreType(t); t = t.BaseType)
                foreach (var f in t.GetFields(AnyInstance))
                {
                    if (f.IsInitOnly || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (t.Assembly != engine && !Engine.IsSerialized(f)) continue;
                    var v = CopyValue(f.GetValue(src), map, visited);
                    if (v != Skip) f.SetValue(dst, v);
                }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, Dictionary<object, object> visited)
        {
            switch (v)
            {
                // A null reference stays null in the copy, while Unity's serializer gives a null
                // field of a serializable class type a fresh instance.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Delegate _: return Skip;
            }
            var type = v.GetType();
            if (type.IsValueType) return v;
            // Shared objects and cycles keep their sharing in the copy, unlike Unity, which
            // serializes plain classes inline so that two fields pointing at one object end up
            // with separate copies.
            if (visited.TryGetValue(v, out var seen)) return seen;
            if (v is Array a)
            {
                var na = Array.CreateInstance(type.GetElementType(), a.Length);
                visited[v] = na;
                for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i), map, visited); if (e != Skip) na.SetValue(e, i); }
                return na;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                visited[v] = nl;
                foreach (var e in (IList)v) { var c = CopyValue(e, map, visited); if (c != Skip) nl.Add(c); }
                return nl;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != engine || type.Namespace?.StartsWith("System") == true) return Skip;
            object n;
            try { n = Activator.CreateInstance(type, true); }
            catch (Exception) { n = RuntimeHelpers.GetUninitializedObject(type); }
            visited[v] = n;
            CopyFields(v, n, map, visited);
            return n;
        }
    }
}
