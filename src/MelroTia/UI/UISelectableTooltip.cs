/*
 * Shows an item tooltip while its selectable is hovered or selected, and hides it on exit,
 * deselect, click, submit or disable. When the tooltip object has an Animator, WaitingForAnimation
 * first activates the object and waits for any running animation. It then drives the Animator's
 * first parameter as a bool, waits again, and deactivates the object after closing. Without an
 * Animator the object is simply toggled. isShownTooltip tracks visibility, and
 * isBusyWaitingAnimation marks a sequence in progress.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

namespace MelroTia.UI
{
[RequireComponent(typeof(Selectable))]
public class UISelectableTooltip : MonoBehaviour,
	IPointerClickHandler, IEventSystemHandler, ISubmitHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
{
	[SerializeField]
	private UICommonItemTooltip tooltip;

	/// <summary>
	/// Invoked with the new visibility once a show or hide completes.
	/// </summary>
	private System.Action<bool> OnShownTooltip;

    private bool isShownTooltip;

    private GameObject TooltipGO;

	private Item item;

	private bool _waitForAnimation = true;
    private Animator _animator;

    private bool isBusyWaitingAnimation;
    private int animatorParameterHash;

    private void Awake()
    {
        if (tooltip != null)
        {
            TooltipGO = tooltip.gameObject;
            _animator = TooltipGO.GetComponent<Animator>();
        }

        // Caches the hash of whichever parameter sits at index 0, so the animator controller must
        // list the show/hide bool first.
        if (_animator != null && _animator.parameterCount > 0)
        {
            animatorParameterHash = _animator.parameters[0].nameHash;
        }

        ShowTooltip(false);
    }

    public void SetItem(Item item)
	{
		this.item = item;
	}
	
	private void ActiveTooltip(bool active)
    {
        if (TooltipGO == null)
        {
            return;
        }

        // A request matching the current state is ignored unless a sequence is running. In that
        // case the running sequence is stopped and restarted toward the new state, so the latest
        // request wins.
        if (active != isShownTooltip || isBusyWaitingAnimation)
        {
            if (_waitForAnimation && _animator != null)
            {
                StopAllCoroutines();
                StartCoroutine(WaitingForAnimation(active));
            }
            else
            {
                ShowTooltip(active);
                OnShownTooltip?.Invoke(active);
            }
        }
    }

	/// <summary>
	/// Repeats the Awake caching for a tooltip swapped in later; it doesn't change the current
	/// visibility.
	/// </summary>
	public void OverrideToltip(UICommonItemTooltip itemsTooltip)
	{
		tooltip = itemsTooltip;
        TooltipGO = itemsTooltip.gameObject;
        _animator = TooltipGO.GetComponent<Animator>();
        if (_animator != null && _animator.parameterCount > 0)
        {
            animatorParameterHash = _animator.parameters[0].nameHash;
        }
	}

	private void ShowTooltip(bool show)
	{
        isShownTooltip = show;
		if (TooltipGO != null)
			TooltipGO.SetActive(show);

		// Passes the current item, which stays null until SetItem is called.
		if (show)
		{
			if(tooltip)
				tooltip.SetItem(item, false);
		}
	}
	
	/// <summary>
	/// Skips the animation and deactivates at once. OnDisable relies on this because coroutines
	/// stop when the object is disabled.
	/// </summary>
	public void HideTooltip()
	{
		if (isShownTooltip)
		{
			ShowTooltip(false);
		}
	}

	private IEnumerator WaitingForAnimation(bool active)
    {
        isBusyWaitingAnimation = true;

        // we need to wait the preview use it
        if (!isShownTooltip)
        {
            ShowTooltip(true);
        }
        else
        {
            // if it's already opening wait to finish
            while (_animator.IsInTransition(0) || _animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
            {
                // wait opening/closing finish
                yield return Yielder.EndOfFrame;
            }
        }
        // Set transition
        _animator.SetBool(animatorParameterHash, active);
        // Pauses one frame so the Animator starts the transition before the loop checks it. A
        // normalizedTime below 1 keeps the loop waiting until the current state has played through
        // once.
        yield return Yielder.EndOfFrame;
        while (_animator.IsInTransition(0) || _animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
        {
            // wait animation finish to show/hide the tooltip
            yield return Yielder.EndOfFrame;
        }

        // if we play the closing animation, we hide the preview on finish
        if (!active)
        {
            ShowTooltip(false);
        }

        OnShownTooltip?.Invoke(active);
        isBusyWaitingAnimation = false;
    }

	private void OnDisable()
	{
		HideTooltip();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		ActiveTooltip(false);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		ActiveTooltip(true);
	}

	public void OnPointerExit(PointerEventData eventData)
    {
        ActiveTooltip(false);
    }

	public void OnDeselect(BaseEventData eventData)
	{
		ActiveTooltip(false);
	}

	public void OnSelect(BaseEventData eventData)
	{
		ActiveTooltip(true);
	}

	public void OnSubmit(BaseEventData eventData)
	{
		ActiveTooltip(false);
	}
}
}
