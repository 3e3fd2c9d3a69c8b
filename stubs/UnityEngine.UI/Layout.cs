// Stand-in for Unity UI: layout groups, their RectOffset padding, LayoutElement and LayoutRebuilder; a group under a canvas lays its children
// out each frame (a vertical group in a column, a grid group in rows of cells; the horizontal group places nothing).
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

        // Its active children in rows of cells from its top left, left to right: the constraint's columns, else as many as its width holds.
        public override void SetLayoutVertical()
        {
            Rect r = transform is RectTransform t ? t.rect : default;
            var cells = new System.Collections.Generic.List<RectTransform>();
            foreach (Transform child in transform)
                if (child.gameObject.activeSelf && child is RectTransform rect) cells.Add(rect);
            int columns = constraint == Constraint.FixedColumnCount ? constraintCount : constraint == Constraint.FixedRowCount ? Mathf.Max(1, (cells.Count + constraintCount - 1) / constraintCount)
                : Mathf.Max(1, Mathf.FloorToInt((r.width - padding.left - padding.right + spacing.x) / (cellSize.x + spacing.x)));
            for (int i = 0; i < cells.Count; i++)
            {
                cells[i].sizeDelta = cellSize;
                cells[i].localPosition = new Vector3(r.xMin + padding.left + (i % columns) * (cellSize.x + spacing.x) + cellSize.x * cells[i].pivot.x,
                    r.yMax - padding.top - (i / columns) * (cellSize.y + spacing.y) - cellSize.y * (1f - cells[i].pivot.y), cells[i].localPosition.z);
            }
        }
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
