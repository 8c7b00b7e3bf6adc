// Stand-in for the Unity engine (Renderer, SpriteRenderer, MeshRenderer, MeshFilter, TextMesh, ParticleSystem, AudioSource): hold their values; nothing is drawn or heard.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_Material;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        // the world-space box around the renderer's local box (a point for a renderer with nothing to show)
        internal virtual Rect LocalBox => new Rect(0, 0, 0, 0);
        public Bounds bounds
        {
            get
            {
                Rect r = LocalBox;
                Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
                foreach (Vector3 c in new[] { new Vector3(r.xMin, r.yMin), new Vector3(r.xMin, r.yMax), new Vector3(r.xMax, r.yMin), new Vector3(r.xMax, r.yMax) })
                {
                    Vector3 w = transform.TransformPoint(c);
                    lo = new Vector3(Math.Min(lo.x, w.x), Math.Min(lo.y, w.y), Math.Min(lo.z, w.z));
                    hi = new Vector3(Math.Max(hi.x, w.x), Math.Max(hi.y, w.y), Math.Max(hi.z, w.z));
                }
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }
        public Material material { get => m_Material ??= new Material((Shader)null); set => m_Material = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        // the sprite's rect around its pivot, at 100 pixels a unit
        internal override Rect LocalBox => sprite == null ? base.LocalBox :
            new Rect(-sprite.pivot.x / 100f, -sprite.pivot.y / 100f, sprite.rect.width / 100f, sprite.rect.height / 100f);
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh mesh { get => m_Mesh ??= new Mesh(); set => m_Mesh = value; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class ParticleSystem : Component
    {
        // a system plays on awake until it is stopped
        public bool isPlaying { get; private set; } = true;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Clear() { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }
}
