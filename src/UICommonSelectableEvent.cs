/*
 * Forwards both pointer hover and selection events to one focus callback set by Init; before Init,
 * or with null, both events do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class UICommonSelectableEvent : MonoBehaviour, IPointerEnterHandler, ISelectHandler
{
    private Action onFocus;
    public void Init(Action _onFocus)
    {
        onFocus = _onFocus;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (onFocus != null)
        {
            onFocus();
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        if (onFocus != null)
        {
            onFocus();
        }
    }
}
