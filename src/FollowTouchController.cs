/*
 * Each frame, moves this object to the value read from the UI TouchDelta action, scaled from
 * screen pixels to the parent canvas size when a canvas was found, and fires the drop callback
 * when the first touch ends or is cancelled.
 */
using UnityEngine;
using UnityEngine.Events;

public class FollowTouchController : MonoBehaviour
{
	public RectTransform parentCanvas;
	[HideInInspector] public ReactionState cardState;
	UnityAction onDropObject;

	private void Start()
	{
		var tempCanvas = transform.parent.GetComponentInParent<Canvas>();

		if (tempCanvas != null)
		{
			parentCanvas = tempCanvas.GetComponent<RectTransform>();
		}
	}

	// Update is called once per frame
	void Update()
	{
		Vector2 pos = InputManager.inputs.UI.TouchDelta.ReadValue<Vector2>();

		if (parentCanvas != null)
		{
			// A canvas 1080 units wide on a 2160-pixel-wide screen halves x.
			pos.x *= parentCanvas.rect.width / Screen.currentResolution.width;
			pos.y *= parentCanvas.rect.height / Screen.currentResolution.height;
		}

		gameObject.transform.localPosition = new Vector3(pos.x, pos.y, 0);

		if (Input.touchCount > 0)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
			{
				onDropObject?.Invoke();
			}
		}
	}

	public void SetDropCallback(UnityAction callback)
	{
		onDropObject = callback;
	}
}
