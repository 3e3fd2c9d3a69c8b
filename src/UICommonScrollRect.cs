/*
 * Keeps the object selected in the event system scrolled into view inside this ScrollRect. Each
 * LateUpdate reads the current selection from the UIManager's EventSystem. When that selection
 * changed and lies under this object, one of two things happens. If it is the highest selectable
 * of a vertical list, the content is tweened back to its start. Otherwise it is measured against
 * the viewport and the content is tweened by the overshoot plus layout padding.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(ScrollRect))]
public class UICommonScrollRect : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance. EnableAutoMove_keyboard raises it, and LateUpdate lowers it when a
    /// new selection is already fully inside the viewport.
    /// </summary>
    public static bool enableAutoMove_keyboard;

    private ScrollRect _scrollRect;

    public ScrollRect ThisScrollRect
    {
        get
        {
            if (_scrollRect != null) return _scrollRect;
            return _scrollRect = GetComponent<ScrollRect>();
        }
    }

    /// <summary>
    /// Only its padding is read, as the extra margin added when scrolling. OnEnable fills it from
    /// the content when unset; if it is still missing, fixed margins of 60 or 10 units are used.
    /// </summary>
    [SerializeField]
    private LayoutGroup _horizontalLayout;

    [SerializeField] 
    private float _scrollingSpeed = 0.5f;

    public static void EnableAutoMove_keyboard(MelroTia.UI.UIScreen screen, GameObject go)
    {
        if (screen && go)
        {
            screen.SetFirstSelected(go, true);
            enableAutoMove_keyboard = true;
        }
    }

    private void OnEnable()
    {
        if (_horizontalLayout == null)
        {
            _horizontalLayout = ThisScrollRect.content.GetComponent<LayoutGroup>();
        }
    }

    /// <summary>
    /// True only when both the min and max corners of the inner rect fall inside the outer rect, so
    /// a partly clipped item counts as outside.
    /// </summary>
    private bool RectContains(Rect outr, Rect inr)
    {
        var outrMax = new Vector2(inr.xMax, inr.yMax);
        var outrMin = new Vector2(inr.xMin, inr.yMin);

        return outr.Contains(outrMin) && outr.Contains(outrMax);
    }

    /// <summary>
    /// Vertically, an item that fits and sticks out above lowers end.y by the overshoot plus bottom
    /// padding, and one sticking out below raises it by the overshoot plus top padding. An item
    /// taller than the viewport is aligned by its bottom edge. For example, yMax 120 against a
    /// viewport yMax of 100 with bottom padding 10 lowers end.y by 30. y is then kept at 0 or more
    /// and x at 0 or less before the tween runs.
    /// </summary>
    private void moveScroll(ScrollRect scroll, Rect inr, Rect outr)
    {
        Vector2 end = scroll.content.anchoredPosition;

        //垂直地移动
        if (scroll.vertical)
        {
            if (outr.height >= inr.height)
            {
                if (inr.yMax > outr.yMax)
                {
                    var diff = inr.yMax - outr.yMax;
                    end.y -= diff + (_horizontalLayout != null ? _horizontalLayout.padding.bottom : 60);
                }
                else if (inr.yMin < outr.yMin)
                {
                    var diff = outr.yMin - inr.yMin;
                    end.y += diff + (_horizontalLayout != null ? _horizontalLayout.padding.top : 10);
                }

                if (end.y < 0f)
                {
                    end.y = 0f;
                }
            }
            else
            {
                var diff = outr.yMin - inr.yMin;
                end.y += diff + (_horizontalLayout != null ? _horizontalLayout.padding.top : 10);
                if (end.y < 0f)
                {
                    end.y = 0f;
                }
            }
        }

        //水平滚动视图
        if (scroll.horizontal)
        {
            if (inr.xMax > outr.xMax)
            {
                var diff = inr.xMax - outr.xMax;
                end.x -= diff + (_horizontalLayout != null ? _horizontalLayout.padding.left : 10);
            }
            else if (inr.xMin < outr.xMin)
            {
                var diff = outr.xMin - inr.xMin;
                end.x += diff + (_horizontalLayout != null ? _horizontalLayout.padding.right : 10);
            }

            if (end.x > 0f)
            {
                end.x = 0f;
            }
        }

        DOTween.To(() => scroll.content.anchoredPosition, x => scroll.content.anchoredPosition = x, end, _scrollingSpeed).SetEase(Ease.OutQuint);
    }
    
    //滚动回到起始位置
    private void MoveScrollFirst(ScrollRect scroll)
    {
        Vector2 end = scroll.content.anchoredPosition;

        //垂直地移动
        if (scroll.vertical)
        {
            // When the view scrolls both ways only the vertical axis is reset. The exact zero
            // check avoids starting a tween when the content is already at its start.
            if (scroll.content.anchoredPosition.y == 0)
                return;

            end.y = 0f;
        }
        else if (scroll.horizontal)
        {
            if (scroll.content.anchoredPosition.x == 0)
                return;

            end.x = 0f;
        }

        DOTween.To(() => scroll.content.anchoredPosition, x => scroll.content.anchoredPosition = x, end, _scrollingSpeed).SetEase(Ease.OutQuint);
    }

    /// <summary>
    /// Compared by instance id, so the work runs once per selection change instead of every frame.
    /// </summary>
    private GameObject _lastSelected;
    //每帧检查当前选中的物体并让其保持在视野内
    private void LateUpdate()
    {
        GameObject _currentObj = ManagerSingleton<UIManager>.get.EventSystem.currentSelectedGameObject;

        if (_currentObj == null ||
            (_lastSelected != null && _currentObj.GetInstanceID() == _lastSelected.GetInstanceID()))
            return;

        // Check if gameObject is inside the scroll view
        if (!_currentObj.transform.IsChildOf(transform))
        {
            return;
        }

        // This early return leaves _lastSelected unchanged, so while the first item stays selected
        // this check and MoveScrollFirst repeat each frame.
        if (isFirstItem(_currentObj))
        {
            MoveScrollFirst(ThisScrollRect);
            return;
        }
        //内部物体
        var viewport = ThisScrollRect.viewport;
        var inner = (RectTransform)_currentObj.transform;
        Rect outr = viewport.rect, inr = RectHelper.RectRelativeTo(inner, viewport);
        
        if (!RectContains(outr, inr))
        {
            moveScroll(ThisScrollRect, inr, outr);
        }
        else
        {
            enableAutoMove_keyboard = false;
        }

        _lastSelected = _currentObj;
    }

    /// <summary>
    /// Cache of the Selectables under the viewport. It is refilled only when null or empty, and
    /// destroyed entries are dropped on each call.
    /// </summary>
    List<Selectable> childs;
    private bool isFirstItem(GameObject current)
    {
        RectTransform IN = (RectTransform)(current.transform);
        var rect = ThisScrollRect.viewport.rect;
        Rect inr = RectHelper.RectRelativeTo(IN, ThisScrollRect.viewport);//当前选中物体位置

        float thisY = inr.y;

        // Rect y is the bottom edge, so items are ranked by their lower edge. The current item is
        // in the list but never beats itself, so true means nothing sits higher.
        if (ThisScrollRect.vertical)
        {
            if(childs == null || childs.Count == 0)
                childs = ThisScrollRect.viewport.GetComponentsInChildren<Selectable>().ToList();
            //给childs去掉是null的UI物体
            childs.RemoveAll(x => x == null);
            for (int i = 0; i < childs.Count; i++)
            {
                //childs[i]的y大于thisY,说明当前物体不是第一个物体
                if (RectHelper.RectRelativeTo((RectTransform)(childs[i].transform), ThisScrollRect.viewport).y > thisY)
                {
                    return false;
                }
            }
        }
        else 
        {
            return false;
        }

        return true;
    }
}
