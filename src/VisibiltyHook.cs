/*
 * Passes Unity's visibility callbacks for the renderer on this object to the actions given in
 * Init, and unregisters from its InterestObject when destroyed. UnSetup drops both actions and the
 * owner.
 */
using System;
using UnityEngine;

public class VisibiltyHook : MonoBehaviour
{
	private Action OnBecameVisibleAction;

	private Action OnBecameInvisibleAction;

	private InterestObject interestObject;

	public void Init(Action _OnBecameVisibleAction, Action _OnBecameInvisibleAction, InterestObject _interestObject, Renderer renderer)
	{
		interestObject = _interestObject;
		OnBecameVisibleAction = _OnBecameVisibleAction;
		OnBecameInvisibleAction = _OnBecameInvisibleAction;
		// Fires at once if the renderer is already visible, because Unity only calls
		// OnBecameVisible on a change.
		if (renderer.isVisible && OnBecameVisibleAction != null)
		{
			OnBecameVisibleAction();
		}
	}

	public void UnSetup()
	{
		OnBecameInvisibleAction = (OnBecameVisibleAction = null);
		interestObject = null;
	}

	private void OnDestroy()
	{
		if (interestObject != null)
		{
			interestObject.UnRegisterHook(this);
		}
	}

	private void OnBecameVisible()
	{
		if (OnBecameVisibleAction != null)
		{
			OnBecameVisibleAction();
		}
	}

	private void OnBecameInvisible()
	{
		if (OnBecameInvisibleAction != null)
		{
			OnBecameInvisibleAction();
		}
	}
}
