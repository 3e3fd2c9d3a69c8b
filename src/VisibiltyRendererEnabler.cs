/*
 * Turns the renderer on this object on and off from Unity's visibility callbacks, and removes
 * itself in Start when there is no renderer.
 */
using UnityEngine;

public class VisibiltyRendererEnabler : MonoBehaviour
{
	private Renderer currentRenderer;

	private void Start()
	{
		currentRenderer = GetComponent<Renderer>();
		if (currentRenderer == null)
		{
			Object.Destroy(this);
		}
	}

	private void OnBecameVisible()
	{
		if (currentRenderer != null)
		{
			currentRenderer.enabled = true;
		}
	}

	private void OnBecameInvisible()
	{
		if (currentRenderer != null)
		{
			currentRenderer.enabled = false;
		}
	}
}
