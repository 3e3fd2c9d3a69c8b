/*
 * Keeps a scroll list following the UI selection. Each LateUpdate it reads the selected object
 * from UIManager's EventSystem. When that object is new and lies under this list, it tweens the
 * content toward that entry, or toward the entry's parent. _lastSelected keeps the same entry from
 * restarting the tween every frame.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class UICommonScrollSnap : MonoBehaviour
{
    private ScrollRect _scrollRect;
    /// <summary>
    /// When true, the parent of the selected object is used as the item to align, for entries
    /// nested inside a wrapper.
    /// </summary>
    [SerializeField] private bool useParent=true;
    [SerializeField] private float _scrollingSpeed = 0.5f;
    [SerializeField] private GameObject arrowLeft;
    [SerializeField] private GameObject arrowRight;
    public ScrollRect ThisScrollRect =>
        _scrollRect != null
            ? _scrollRect
            : _scrollRect = GetComponent<ScrollRect>();


    private GameObject _lastSelected;

    public void ShowArrows(bool show)
    {
        arrowLeft.gameObject.SetActive(show);
        arrowRight.gameObject.SetActive(show);
    }
    public void moveScroll(ScrollRect scroll, Transform selected)
    {
        Vector2 oldPos = scroll.content.anchoredPosition;
        // The target x is the negated x of the item, so an item at x=300 moves the content to
        // x=-300.
        oldPos.x = -((RectTransform) selected).anchoredPosition.x;
        DOTween.To(() => scroll.content.anchoredPosition, x => scroll.content.anchoredPosition = x, oldPos,
            _scrollingSpeed).SetEase(Ease.OutQuad);
    }
    
   
    void LateUpdate()
    {
        GameObject CurrentSelectdGO = ManagerSingleton<UIManager>.get.EventSystem.currentSelectedGameObject;

        if (CurrentSelectdGO == null || (_lastSelected != null && CurrentSelectdGO.GetInstanceID() == _lastSelected.GetInstanceID()))
            return; 
        
        if (!CurrentSelectdGO.transform.IsChildOf(this.transform)) return;
     
        if(useParent)
            moveScroll(ThisScrollRect, CurrentSelectdGO.transform.parent);
        else  moveScroll(ThisScrollRect, CurrentSelectdGO.transform);
        _lastSelected = CurrentSelectdGO;
    }
    
    
}
