/*
 * Culls the children of a ScrollRect's content. After the content's layout group has placed the
 * children, the group is turned off, and each LateUpdate activates the children whose rects
 * overlap the scroll view and deactivates the rest. Because the disabled group no longer sizes the
 * content, the content's sizeDelta is recomputed every frame from child sizes and spacing, or from
 * grid cell size and constraint. Pre re-enables the layout and pauses culling, and Post resumes
 * culling after the layout has run, so dynamic content must be added between these two calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollOptimizer : MonoBehaviour
{
    public enum ContentType
    {
        VERTICAL_LAYOUT,
        HORIZONTAL_LAYOUT,
        GRID_LAYOUT,
    }

    ScrollRect scrollRect;
    RectTransform scrollRectTransform;
    int lastContentSize;
    List<RectTransform> childs;
    RectTransform rectTransformContent;
    VerticalLayoutGroup contentLayoutGroup;
    HorizontalLayoutGroup horizontalLayout;
    GridLayoutGroup gridLayout;
    public ContentType type;
    [HideInInspector] public bool run;
    [Tooltip("If this value is true, you must call Pre before Instantcing objects and Post After! Otherwise nothing needs to be done")]
    public bool isDynamic = true;

    void Start () {
        scrollRect = GetComponent<ScrollRect>();
        scrollRectTransform = GetComponent<RectTransform>();
        childs = new List<RectTransform>();
        lastContentSize = 0;
        rectTransformContent = scrollRect.content.GetComponent<RectTransform>();
        contentLayoutGroup = scrollRect.content.gameObject.GetComponent<VerticalLayoutGroup>();
        horizontalLayout = scrollRect.content.gameObject.GetComponent<HorizontalLayoutGroup>();
        gridLayout = scrollRect.content.gameObject.GetComponent<GridLayoutGroup>();

        if (!isDynamic) {
            Pre();
            Post();
        }
    }

    public void Pre() {
        run = false;
        // GetComponent with the base LayoutGroup type finds whichever vertical, horizontal or grid
        // group is on the content.
        scrollRect.content.GetComponent<LayoutGroup>().enabled = true;
    }

    public void Post() {
         StartCoroutine(cOptimize());
    }

    IEnumerator cOptimize() {
        // Waiting one frame and then for the end of frame lets the re-enabled group position any
        // newly added children before it is turned off.
        yield return null;
        yield return MelroTia.Yielder.EndOfFrame;

        // Layout groups ignore inactive children, so leaving the group on would re-pack the
        // visible children each time culling deactivated others.
        scrollRect.content.GetComponent<LayoutGroup>().enabled = false;
        run = true;
    }

    void LateUpdate () {
        if(!run) {
            return;
        }

        // The child list is rebuilt only when the child count changes, so swapping in different
        // children while keeping the same count leaves the old references in the list.
        if(scrollRect.content.childCount != lastContentSize) {
            childs.Clear();
            lastContentSize = scrollRect.content.childCount;
            for (int i = 0; i < scrollRect.content.childCount; i++) {
                childs.Add(scrollRect.content.GetChild(i).gameObject.GetComponent<RectTransform>());
            }
        }

        if(childs.Count > 0) {
            float Size = 0;
            float horizontalSize = 0;
            for (int i = 0; i < childs.Count; i++) {
                if(childs[i] != null) {

                    if (type == ContentType.VERTICAL_LAYOUT) {
                        // Spacing is added only between children, so three 100-high children with
                        // spacing 10 give a height of 320.
                        Size += childs[i].rect.height + (i == 0 ? 0 : contentLayoutGroup.spacing);
                    } else if (type == ContentType.HORIZONTAL_LAYOUT) {
                        horizontalSize += childs[i].rect.width + (i == 0 ? 0 : horizontalLayout.spacing);
                    }

                    // Both rects are expressed in the scroll view's local space, so Overlaps tests
                    // each child against the visible area.
                    Rect RectParent = scrollRectTransform.RectRelativeTo(scrollRectTransform);
                    Rect RectChild = childs[i].RectRelativeTo(scrollRectTransform);

                    if (RectParent.Overlaps(RectChild)) {
                        if (!childs[i].gameObject.activeSelf) {
                            childs[i].gameObject.SetActive(true);
                        }
                    } else {
                        if (childs[i].gameObject.activeSelf) {
                            childs[i].gameObject.SetActive(false);
                        }
                    }

                }
            }

            if (type == ContentType.VERTICAL_LAYOUT) {
                Vector2 delta = rectTransformContent.sizeDelta;
                delta.y = Size;
                rectTransformContent.sizeDelta = delta;
                return;
            } else if (type == ContentType.HORIZONTAL_LAYOUT) {
                Vector2 delta = rectTransformContent.sizeDelta;
                delta.x = horizontalSize;
                rectTransformContent.sizeDelta = delta;
                return;
            } else if (type == ContentType.GRID_LAYOUT) {
                float xSize;
                float ySize;

                if (gridLayout.constraint == GridLayoutGroup.Constraint.FixedColumnCount) {
                    // With 7 children, 3 fixed columns, a 100 by 50 cell and 10 by 5 spacing, the
                    // width is 3*100+3*10 = 330. There are ceil(7/3) = 3 rows, so the height is
                    // 3*50+3*5 = 165.
                    xSize = gridLayout.cellSize.x * gridLayout.constraintCount + gridLayout.spacing.x * gridLayout.constraintCount;
                    ySize = gridLayout.cellSize.y * Mathf.Ceil((childs.Count + 0f) / (gridLayout.constraintCount + 0f)) + gridLayout.spacing.y * Mathf.Ceil((childs.Count + 0f) / (gridLayout.constraintCount + 0f));
                } else if (gridLayout.constraint == GridLayoutGroup.Constraint.FixedRowCount) {
                    xSize = gridLayout.cellSize.x * Mathf.Ceil((childs.Count + 0f) / (gridLayout.constraintCount + 0f)) + gridLayout.spacing.x * Mathf.Ceil((childs.Count + 0f) / (gridLayout.constraintCount + 0f));
                    ySize = gridLayout.cellSize.y * gridLayout.constraintCount + gridLayout.spacing.y * gridLayout.constraintCount;
                } else {
                    // A flexible grid constraint logs this error every frame and leaves the
                    // content size unchanged.
                    Debug.LogError("Scroll Optimizer Error! -> Grid Layout flexible not yet supoorted, please set to fixed column or fixed row constraint.");
                    return;
                }

                Vector2 delta = rectTransformContent.sizeDelta;
                delta.y = ySize;
                delta.x = xSize;
                rectTransformContent.sizeDelta = delta;
            }

        }
    }
}
