/*
 * Shows and hides a shortcuts panel through animator triggers. Show does nothing while any popup
 * is active. Hide sends the hide trigger from a delayed coroutine, and a Show call made while the
 * panel is showing stops that coroutine.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MelroTia;
using MelroTia.UI;

public class UIHUDShortcutsPanel : MonoBehaviour
{
	public Animator animator;
	public bool isShowing;

	public void Show()
	{
		if (isShowing)
		{
			StopAllCoroutines();
			return;
		}

		if (ManagerSingleton<UIManager>.get.popups.IsAnyPopupActive())
		{
			return;
		}

		isShowing = true;

		if(animator != null)
		{
			animator.SetTrigger("show");
		}
	}

	public void Hide()
	{
		if (!isShowing)
		{
			return;
		}

		if (animator != null)
		{
			StartCoroutine(Utils.DelayedFunction(()=> {
				animator.SetTrigger("hide");
				isShowing = false; 
			}, 1f));
		}
	}
}
