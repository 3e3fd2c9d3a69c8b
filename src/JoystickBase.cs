/*
 * Places a joystick handle inside a square background. MoveHandle scales a force vector by the
 * radius, half the background size, then caps each axis at the rim point in the given direction.
 * SetBackgroundSize keeps the background rect and the stored size in step.
 */
using UnityEngine;

public class JoystickBase : MonoBehaviour
{
    public RectTransform background;
    public GameObject handle;
    protected float backgroundSize = 400f;

    public void MoveHandle(Vector2 forceVector, Vector2 directionVector)
    {
        float angleInRads = Mathf.Atan2(directionVector.y, directionVector.x);
        float maxradius = backgroundSize / 2;

        Vector3 posCoords = Vector3.zero;
        posCoords.x = forceVector.x * maxradius;
        posCoords.y = forceVector.y * maxradius;

        posCoords.x = ProcessHandlePosition(posCoords.x, maxradius, angleInRads, true);
        posCoords.y = ProcessHandlePosition(posCoords.y, maxradius, angleInRads, false);

        handle.transform.localPosition = posCoords;
    }

    /// <summary>
    /// The background stays square, and the width becomes backgroundSize, so later MoveHandle calls
    /// use the new radius.
    /// </summary>
    public void SetBackgroundSize(float _width)
    {
        background.sizeDelta = new Vector2(_width, _width);
        backgroundSize = _width;
    }

    /// <summary>
    /// Caps one axis at the rim point for the angle: x at radius times cos, y at radius times sin,
    /// checked from above for positive values and from below for negative ones; zero passes
    /// unchanged. With radius 200, a direction straight right (angle 0) and force (1.5, 0.3), x is
    /// 300 and is capped to 200, and y is 60 and is capped to 200 times sin 0, which is 0.
    /// </summary>
    private float ProcessHandlePosition(float tempPosition, float maxradius, float angleInRads, bool isHorizontal)
    {
        if (tempPosition > 0)
        {
            if (isHorizontal)
            {
                if (tempPosition > maxradius * Mathf.Cos(angleInRads))
                {
                    tempPosition = maxradius * Mathf.Cos(angleInRads);
                }
            }
            else
            {
                if (tempPosition > maxradius * Mathf.Sin(angleInRads))
                {
                    tempPosition = maxradius * Mathf.Sin(angleInRads);
                }
            }
        }
        else if (tempPosition < 0)
        {
            if (isHorizontal)
            {
                if (tempPosition < maxradius * Mathf.Cos(angleInRads))
                {
                    tempPosition = maxradius * Mathf.Cos(angleInRads);
                }
            }
            else
            {
                if (tempPosition < maxradius * Mathf.Sin(angleInRads))
                {
                    tempPosition = maxradius * Mathf.Sin(angleInRads);
                }
            }
        }

        return tempPosition;
    }
}
