/*
 * Lays out child RectTransforms in rows from left to right. A new row starts when the next child
 * would cross the right padding, and the group then sets its own height to fit all rows. All
 * placement happens in CalculateLayoutInputHorizontal, and the other layout passes are empty.
 * Recalc reruns that pass at the end of the frame, and only while the object is active in the
 * hierarchy.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HorizontalWrapLayoutGroup : LayoutGroup
{
    public Vector2 spacing;
    public override void CalculateLayoutInputHorizontal()
    {
        if(transform.childCount == 0)
        {
            return;
        }
        // This is the limit a child's right edge is checked against. Example: width 300 with
        // paddings of 10 gives 290. Children 100 wide with spacing.x 10 land at x 10, 120 and 230,
        // and the next one wraps because 230 + 100 > 290.
        float width = ((RectTransform)this.transform).rect.width - padding.right;
        float startX = padding.left;
        float startY = -padding.top;
        float heightRow = 0;
        float totalH = 0;

        foreach (RectTransform child in transform)
        {
            if(startX + child.rect.width > width)
            {
                startY -=( heightRow + spacing.y);
                startX = padding.left;
                heightRow = 0;
            }
            child.anchoredPosition = new Vector2(startX, startY);
            startX += child.rect.width + spacing.x;
            if(child.rect.height > heightRow)
            {
                heightRow = child.rect.height;
            }
            // The height is the top padding plus every row and the spacing between rows; bottom
            // padding is not added.
            totalH = Mathf.Abs(startY) + heightRow;
            LayoutRebuilder.MarkLayoutForRebuild(child);
        }

        RectTransform rectTransform = transform as RectTransform;
        Vector2 size = rectTransform.sizeDelta;
        size.y = totalH;
        rectTransform.sizeDelta = size;


        var layout = GetComponent<LayoutElement>();
        if (layout != null)
        {
            layout.minHeight = totalH;
        }
    }

    public void Recalc()
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(cRecalc());
        }        
    }

    private IEnumerator cRecalc()
    {
        yield return MelroTia.Yielder.EndOfFrame;

        CalculateLayoutInputHorizontal();
    }

    public override void CalculateLayoutInputVertical()
    {
    }

    public override void SetLayoutHorizontal()
    {
    }

    public override void SetLayoutVertical()
    {
    }
}
