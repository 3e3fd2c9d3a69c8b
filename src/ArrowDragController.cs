/*
 * Records whether a pointer is currently held down on this element through event-system handlers,
 * derives minimum arrow distances from the screen height at start, and keeps a single callback
 * slot that each new registration replaces.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

public class ArrowDragController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	[SerializeField] public float arrowDistance = 0.25f;
	private float minHorizontalArrowDistance;
	private float minVerticalArrowDistance;
	private Vector2 arrowStartPosition = Vector2.zero;
	private Vector2 arrowEndPosition = Vector2.zero;
	private bool dragging = false;
	private bool drawingArrow = false;
	private UnityAction<InputAction> sendArrowCallback;

	public void OnPointerDown(PointerEventData eventData){
		dragging = true;
	}

	public void OnPointerUp(PointerEventData eventData){
		dragging = false;
	}
	

	void OnDisable(){
		dragging = false;
	}
	
	private void Start()
	{
		// Both minimums scale the current resolution's height by arrowDistance, so a 1080-pixel
		// height with 0.25 gives 270 for each.
		minHorizontalArrowDistance = Screen.currentResolution.height * arrowDistance;
		minVerticalArrowDistance = Screen.currentResolution.height * arrowDistance;
	}
	
	public void AddArrowDrawnCallback(UnityAction<InputAction> callback)
	{
		sendArrowCallback = callback;
	}

}
