// Stand-in for the Unity engine (Collider2D, PolygonCollider2D, Physics2D, RaycastHit2D; Collider, Rigidbody, Joint):
// 2D queries computed against the polygon colliders of active objects; no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> s_All = new List<Collider2D>();
        public Collider2D() { s_All.Add(this); }
        internal virtual List<Vector2[]> WorldPaths() => new List<Vector2[]>();

        public bool OverlapPoint(Vector2 p)
        {
            foreach (Vector2[] poly in WorldPaths())
            {
                bool inside = false;
                for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                    if ((poly[i].y > p.y) != (poly[j].y > p.y) &&
                        p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                        inside = !inside;
                if (inside) return true;
            }
            return false;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> m_Paths = new List<Vector2[]> { new Vector2[0] };
        public int pathCount
        {
            get => m_Paths.Count;
            set { while (m_Paths.Count < value) m_Paths.Add(new Vector2[0]); if (value >= 0 && m_Paths.Count > value) m_Paths.RemoveRange(value, m_Paths.Count - value); }
        }
        public Vector2[] points { get => pathCount > 0 ? m_Paths[0] : new Vector2[0]; set { if (pathCount == 0) pathCount = 1; m_Paths[0] = value ?? new Vector2[0]; } }
        internal override List<Vector2[]> WorldPaths() =>
            m_Paths.ConvertAll(p => Array.ConvertAll(p, v => (Vector2)transform.TransformPoint(v)));
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            RaycastHit2D[] all = RaycastAll(origin, direction, distance);
            return all.Length > 0 ? all[0] : default;
        }

        // Hits ordered by distance; a collider that holds the origin is hit there (as with a zero direction).
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            var hits = new List<RaycastHit2D>();
            Vector2 d = direction.normalized;
            Collider2D.s_All.RemoveAll(c => c == null);
            foreach (Collider2D c in Collider2D.s_All.ToArray())
            {
                if (!c.isActiveAndEnabled || c.gameObject.asset) continue;
                if (c.OverlapPoint(origin)) { hits.Add(new RaycastHit2D { collider = c, point = origin, distance = 0 }); continue; }
                if (d == Vector2.zero) continue;
                float best = float.PositiveInfinity;
                foreach (Vector2[] poly in c.WorldPaths())
                    for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                    {
                        Vector2 e = poly[i] - poly[j], w = poly[j] - origin;
                        float den = d.x * e.y - d.y * e.x;
                        if (Math.Abs(den) < 1e-9f) continue;
                        float t = (w.x * e.y - w.y * e.x) / den, s = (w.x * d.y - w.y * d.x) / den;
                        if (t >= 0 && s >= 0 && s <= 1 && t < best) best = t;
                    }
                if (best <= distance) hits.Add(new RaycastHit2D { collider = c, point = origin + d * best, distance = best });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }

    public class Collider : Component { }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Sets the transform at once, unlike Unity, which applies the move in the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rotation) { transform.rotation = rotation; }
    }

    public class Joint : Component
    {
        public Vector3 connectedAnchor { get; set; }
    }
}
