// Stand-in for the Unity engine (UnityEngine.Camera): holds its settings and maps points as an orthographic camera does.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> s_All = new List<Camera>();
        public Camera() { s_All.Add(this); }

        // The first enabled camera tagged "MainCamera"; a scene always has one, so one is made when none is left.
        public static Camera main
        {
            get
            {
                s_All.RemoveAll(c => c == null);
                foreach (Camera c in s_All)
                    if (c.isActiveAndEnabled && !c.gameObject.asset && c.gameObject.tag == "MainCamera") return c;
                GameObject go = new GameObject("Main Camera");
                go.tag = "MainCamera";
                return go.AddComponent<Camera>();
            }
        }

        float? m_Aspect;
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public RenderTexture targetTexture { get; set; }
        public Matrix4x4 worldToCameraMatrix { get; set; } = Matrix4x4.identity;
        public float pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public float pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect { get => m_Aspect ?? (pixelHeight > 0 ? pixelWidth / pixelHeight : 1f); set => m_Aspect = value; }

        // Viewport (0..1 across the view, z = distance in front of the camera) to and from world space.
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = orthographicSize;
            Vector3 local = new Vector3((v.x * 2f - 1f) * h * aspect, (v.y * 2f - 1f) * h, v.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            float h = orthographicSize;
            return new Vector3(local.x / (h * aspect) * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z));
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 v = WorldToViewportPoint(w);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
    }
}
