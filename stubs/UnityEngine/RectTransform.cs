// Stand-in for the Unity engine: RectTransform, the UI layout rectangle (anchors, pivot, size) over a Transform.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        Vector2 anchored, size, aMin = new Vector2(0.5f, 0.5f), aMax = new Vector2(0.5f, 0.5f), piv = new Vector2(0.5f, 0.5f);
        float z;

        Rect ParentRect => parentT is RectTransform p ? p.rect : default;
        Vector2 AnchorRef
        {
            get
            {
                var pr = ParentRect;
                var lo = pr.min + Vector2.Scale(aMin, pr.size);
                var hi = pr.min + Vector2.Scale(aMax, pr.size);
                return lo + Vector2.Scale(hi - lo, piv);
            }
        }
        internal override Vector3 GetLocalPosition() { var p = AnchorRef + anchored; return new Vector3(p.x, p.y, z); }
        internal override void SetLocalPosition(Vector3 v) { anchored = (Vector2)v - AnchorRef; z = v.z; }

        public Vector2 anchoredPosition { get => anchored; set => anchored = value; }
        public Vector3 anchoredPosition3D { get => new Vector3(anchored.x, anchored.y, z); set { anchored = value; z = value.z; } }
        public Vector2 sizeDelta { get => size; set => size = value; }
        public Vector2 anchorMin { get => aMin; set => aMin = value; }
        public Vector2 anchorMax { get => aMax; set => aMax = value; }
        public Vector2 pivot { get => piv; set => piv = value; }
        public Rect rect
        {
            get
            {
                var s = Vector2.Scale(ParentRect.size, aMax - aMin) + size;
                return new Rect(-piv.x * s.x, -piv.y * s.y, s.x, s.y);
            }
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin);
            corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax);
            corners[3] = new Vector3(r.xMax, r.yMin);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }
    }
}
