/*
 * A floating joystick shown where a touch begins. On the first frame of a primary touch, it allows
 * dragging only if the touch did not start over a UI element. An allowed drag places the
 * background at the touch start and moves the handle by the movement the InputManager computes,
 * with a range argument of -1. When the touch ends, the flag resets and the background hides.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class VirtualJoystick : JoystickBase
{
	public bool isWalkingInput = true;

	private bool beginDrag;
	private bool canDrag;
	private Vector2 screenRes;

	private void Start()
	{
		Destroy(gameObject);

		// Width is twice the InputManager's maximum touch range, so the radius equals that range.
		SetBackgroundSize(ManagerSingleton<InputManager>.get.GetMaxTouchInputRangeMovement() * 2f);

		var tempScreenRes = Screen.currentResolution;
		screenRes = new Vector2(tempScreenRes.width, tempScreenRes.height);
	}

	private void Update()
	{
		if (ManagerSingleton<InputManager>.get.IsPrimaryTouchActive())
		{
			// beginDrag locks the over-UI check to the touch's first frame, so moving onto or off
			// a UI element later does not change canDrag.
			if (!beginDrag)
			{
				if (!EventSystem.current.IsPointerOverGameObject())
				{
					canDrag = true;
					beginDrag = true;
				}
				else
				{
					beginDrag = true;
					canDrag = false;
				}
			}

			if (canDrag)
			{
				Vector2 startPos = GetStartPos();
				// JULIA MOVEMENT
				background.gameObject.SetActive(true);
				Vector3 posCoords = Vector3.zero;
				posCoords.x = startPos.x;
				posCoords.y = startPos.y;
				background.transform.localPosition = posCoords;

				Vector2 currentPos = GetTouchPos();
				Vector2 validMovement = ManagerSingleton<InputManager>.get.CalculateTouchScreenMovement(startPos, currentPos, -1);

				Vector2 directionVector = currentPos - startPos;

				MoveHandle(validMovement, directionVector);
			}
		}
		else
		{
			beginDrag = false;
			background.gameObject.SetActive(false);
		}

		Vector2 GetStartPos()
		{
			Vector2 pos;
			if (isWalkingInput)
			{
				pos = InputManager.inputs.Walking.TouchStart.ReadValue<Vector2>();
			}
			else
			{
				pos = InputManager.inputs.UI.TouchStart.ReadValue<Vector2>();
			}

			//adjust position to the particular screen resolution
			if (transform.parent != null)
			{
				RectTransform parentCanvas = transform.parent.GetComponent<RectTransform>();
				if (parentCanvas != null)
				{
					// Converts screen pixels to parent units; a 1920-wide parent on a 3840-pixel
					// screen gives xFactor 0.5, so a touch at x 1000 becomes 500.
					float xFactor = parentCanvas.rect.width / screenRes.x;
					float yFactor = parentCanvas.rect.height / screenRes.y;

					pos.x *= xFactor;
					pos.y *= yFactor;
				}
			}

			return pos;
		}

		Vector2 GetTouchPos()
		{
			Vector2 pos;
			if (isWalkingInput)
			{
				pos = InputManager.inputs.Walking.TouchDelta.ReadValue<Vector2>();
			}
			else
			{
				pos = InputManager.inputs.UI.TouchDelta.ReadValue<Vector2>();
			}

			//adjust position to the particular screen resolution
			if (transform.parent != null)
			{
				RectTransform parentCanvas = transform.parent.GetComponent<RectTransform>();
				if (parentCanvas != null)
				{
					float xFactor = parentCanvas.rect.width / screenRes.x;
					float yFactor = parentCanvas.rect.height / screenRes.y;

					pos.x *= xFactor;
					pos.y *= yFactor;
				}
			}

			return pos;
		}
	}
}
