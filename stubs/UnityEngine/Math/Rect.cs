// Stand-in for the Unity engine (UnityEngine.Rect, Bounds, Matrix4x4, LayerMask): plain values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public float xMin { get => x; set { float m = xMax; x = value; width = m - x; } }
        public float yMin { get => y; set { float m = yMax; y = value; height = m - y; } }
        public float xMax { get => x + width; set => width = value - x; }
        public float yMax { get => y + height; set => height = value - y; }
        /// <summary>
        /// Min and Max make a rect with negative width or height contain points here. Unity's
        /// Contains(Vector2) treats such rects as empty unless the overload with allowInverse is
        /// used.
        /// </summary>
        public bool Contains(Vector2 p) =>
            p.x >= Math.Min(x, xMax) && p.x < Math.Max(x, xMax) && p.y >= Math.Min(y, yMax) && p.y < Math.Max(y, yMax);
        public bool Contains(Vector3 p) => Contains((Vector2)p);
        public override string ToString() => $"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})";
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 size => extents * 2f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    public struct Matrix4x4
    {
        public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;
        public static Matrix4x4 identity => new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1 };
    }

    public struct LayerMask
    {
        // Unity's built-in layers; the project's own layer names take the next free slots (8..31) as they are asked.
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        /// <summary>
        /// Any new name is given a layer, so -1 comes only for null, empty, or once 32 names exist.
        /// Unity gives -1 for any name not defined in the project.
        /// </summary>
        public static int NameToLayer(string name)
        {
            if (string.IsNullOrEmpty(name)) return -1;
            int i = names.IndexOf(name);
            if (i >= 0) return i;
            if (names.Count >= 32) return -1;
            names.Add(name);
            return names.Count - 1;
        }
        public static string LayerToName(int layer) => layer >= 0 && layer < names.Count ? names[layer] : "";
    }
}
