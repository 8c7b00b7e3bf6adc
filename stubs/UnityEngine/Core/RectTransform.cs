// Stand-in for the Unity engine (UnityEngine.RectTransform): anchors, pivot, size and the rect they give.
using System;

namespace UnityEngine
{
    public class RectTransform : Transform
    {

        Vector2 anchoredPos = Vector2.zero;
        float z;
        Vector2 aMin = new Vector2(0.5f, 0.5f), aMax = new Vector2(0.5f, 0.5f), piv = new Vector2(0.5f, 0.5f), size = new Vector2(100f, 100f);

        Rect ParentRect => parentTr is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);
        Vector2 AnchorReference
        {
            get
            {
                var pr = ParentRect;
                return new Vector2(pr.x + pr.width * (aMin.x + (aMax.x - aMin.x) * piv.x),
                                   pr.y + pr.height * (aMin.y + (aMax.y - aMin.y) * piv.y));
            }
        }
        internal override Vector3 GetLocalPosition() { var r = AnchorReference; return new Vector3(r.x + anchoredPos.x, r.y + anchoredPos.y, z); }
        internal override void SetLocalPosition(Vector3 v) { var r = AnchorReference; anchoredPos = new Vector2(v.x - r.x, v.y - r.y); z = v.z; }

        // changing anchors or pivot keeps anchoredPosition, as the engine does
        public Vector2 anchoredPosition { get => anchoredPos; set => anchoredPos = value; }
        public Vector3 anchoredPosition3D { get => new Vector3(anchoredPos.x, anchoredPos.y, z); set { anchoredPos = new Vector2(value.x, value.y); z = value.z; } }
        public Vector2 anchorMin { get => aMin; set => aMin = value; }
        public Vector2 anchorMax { get => aMax; set => aMax = value; }
        public Vector2 pivot { get => piv; set => piv = value; }
        public Vector2 sizeDelta { get => size; set => size = value; }

        public Rect rect
        {
            get
            {
                var pr = ParentRect;
                float w = pr.width * (aMax.x - aMin.x) + size.x, h = pr.height * (aMax.y - aMin.y) + size.y;
                return new Rect(-piv.x * w, -piv.y * h, w, h);
            }
        }
        public Vector2 offsetMin
        {
            get => anchoredPos - Vector2.Scale(size, piv);
            set
            {
                var d = value - offsetMin;
                size -= d;
                anchoredPos += Vector2.Scale(d, Vector2.one - piv);
            }
        }
        public Vector2 offsetMax
        {
            get => anchoredPos + Vector2.Scale(size, Vector2.one - piv);
            set
            {
                var d = value - offsetMax;
                size += d;
                anchoredPos += Vector2.Scale(d, piv);
            }
        }

        /// <summary>
        /// The array is written without a check, so a null one throws NullReferenceException and
        /// one of fewer than 4 elements throws IndexOutOfRangeException, here and in
        /// GetWorldCorners; Unity logs an error and returns instead.
        /// </summary>
        public void GetLocalCorners(Vector3[] fourCorners)
        {
            var r = rect;
            fourCorners[0] = new Vector3(r.xMin, r.yMin, 0);
            fourCorners[1] = new Vector3(r.xMin, r.yMax, 0);
            fourCorners[2] = new Vector3(r.xMax, r.yMax, 0);
            fourCorners[3] = new Vector3(r.xMax, r.yMin, 0);
        }
        public void GetWorldCorners(Vector3[] fourCorners)
        {
            GetLocalCorners(fourCorners);
            for (int i = 0; i < 4; i++) fourCorners[i] = TransformPoint(fourCorners[i]);
        }
    }
}
