/*
 * A fixed-position joystick. A single-finger press starts a drag and registers the type, anchored
 * position, radius and canvas size with the InputManager, and release recenters the handle and
 * clears that registration. While dragging, Update reads the UI TouchDelta value and scales it to
 * canvas units. It gets the movement limited to the radius from the InputManager and moves the
 * handle along the line from the start position to the touch.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StaticJoystick : JoystickBase, IPointerDownHandler, IPointerUpHandler
{
    public JoystickType joystickType;
    public RectTransform rect;

    private bool dragging;
    private Vector2 startPos = Vector2.zero;

    public RectTransform parentCanvas;

    public void OnPointerDown(PointerEventData eventData)
    {
        // A press made while another finger is down starts no drag.
        if (Input.touchCount == 1)
        {
            dragging = true;
            ManagerSingleton<InputManager>.get.SetCurrentStaticJoystick(joystickType, startPos, backgroundSize / 2, parentCanvas.rect.size);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        dragging = false;
        MoveHandle(Vector2.zero, Vector2.zero);
        ManagerSingleton<InputManager>.get.ClearCurrentJoystick();
    }

    private void Start()
    {
        SetBackgroundSize(background.sizeDelta.x);
        startPos = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y);
    }

    private void Update()
    {
        if (dragging)
        {
            if (ManagerSingleton<InputManager>.get != null)
            {
                Vector2 currentPos = GetCurrentPos();
                Vector2 validMovement = ManagerSingleton<InputManager>.get.CalculateTouchScreenMovement(startPos, currentPos, backgroundSize / 2);

                Vector2 directionVector = currentPos - startPos;

                MoveHandle(validMovement, directionVector);
            }
        }
    }

    private Vector2 GetCurrentPos()
    {
        Vector2 pos = InputManager.inputs.UI.TouchDelta.ReadValue<Vector2>();

        //adjust position to the particular screen resolution
        if (parentCanvas != null && parentCanvas != null)
        {
            pos.x *= parentCanvas.rect.width / Screen.currentResolution.width;
            pos.y *= parentCanvas.rect.height / Screen.currentResolution.height;
        }

        return pos;
    }
}
