// Stand-in for Unity UI: layout groups, their RectOffset padding, LayoutElement and LayoutRebuilder; a group under a canvas lays its children
// out each frame (a vertical group in a column; the others place nothing).
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [System.Serializable]
    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }
}

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public abstract void CalculateLayoutInputHorizontal();
        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        // The canvas's layout pass before the frame is drawn.
        void LateUpdate()
        {
            if (GetComponentInParent<Canvas>() == null) return;
            CalculateLayoutInputHorizontal();
            SetLayoutHorizontal();
            CalculateLayoutInputVertical();
            SetLayoutVertical();
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public override void CalculateLayoutInputHorizontal() { }
        public override void CalculateLayoutInputVertical() { }
        public override void SetLayoutHorizontal() { }
        public override void SetLayoutVertical() { }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    // Its active children in a column down from its top, each as tall as its rect, spacing between them.
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void SetLayoutVertical()
        {
            float y = (transform is RectTransform r ? r.rect.yMax : 0f) - padding.top;
            foreach (Transform child in transform)
                if (child.gameObject.activeSelf && child is RectTransform rect)
                {
                    float height = rect.rect.height;
                    rect.localPosition = new Vector3(rect.localPosition.x, y - height * (1f - rect.pivot.y), rect.localPosition.z);
                    y -= height + spacing;
                }
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        int m_ConstraintCount = 2;
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get => m_ConstraintCount; set => m_ConstraintCount = Mathf.Max(1, value); }
        public override void CalculateLayoutInputHorizontal() { }
        public override void CalculateLayoutInputVertical() { }
        public override void SetLayoutHorizontal() { }
        public override void SetLayoutVertical() { }
    }

    public class LayoutElement : UIBehaviour
    {
        public virtual float minHeight { get; set; } = -1;
    }

    public static class LayoutRebuilder
    {
        // The groups lay out at each frame's layout pass.
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}
