/*
 * Tracks whether a pointer is held on this UI element and keeps the state a circle-gesture check
 * would use: a point list, per-sample angle and direction arrays, two thresholds and one callback
 * slot. Pointer down sets the drag flag. Pointer up clears dragging and drawing and marks the
 * gesture ended. Disabling resets every flag and the frame counter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.InputSystem;

public class CircleDrawer : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public float percentageOfSameDirectionToBeCircle = 0.6f;
    public float minimumAngleToConsiderACircle = 270f;

    private Vector2 currentTouchPosition = Vector2.zero;
    private Vector2 circleCenter = Vector2.zero;
    private bool dragging;
    private bool drawingCircle;
    private bool endedDrawingcircle;

    private readonly List<Vector2> pointsList = new List<Vector2>();

    private float[] anglesList = new float[30];
    private bool[] directionList = new bool[30];
    private float frameSkip = 1f;

    private UnityAction<InputAction> circleDrawnCallback;

    private float currentFrame;

    public void OnPointerDown(PointerEventData eventData)
    {
        dragging = true;
        endedDrawingcircle = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        dragging = false;
        drawingCircle = false;
        endedDrawingcircle = true;
    }

    private void OnDisable()
    {
        dragging = false;
        drawingCircle = false;
        endedDrawingcircle = false;
        currentFrame = 0;
    }
    
    private Vector2 GetCenter()
    {
        // The first point seeds a zero-size box, so an empty list throws here.
        var bounds = new Bounds(pointsList[0], Vector3.zero);

        for (int i = 0; i < pointsList.Count; i++)
            bounds.Encapsulate(pointsList[i]);

        return bounds.center;
    }

    private static void Cross(Vector2 a, Vector2 b, ref float direction)
    {
        // This is the z part of the 2D cross product, whose sign gives the turn direction;
        // a=(1,0), b=(0,1) gives 1 (counterclockwise), and swapping them gives -1.
        direction = a.x * b.y - a.y * b.x;
    }

    public void AddCircleDrawnCallback(UnityAction<InputAction> callback)
    {
        circleDrawnCallback = callback;
    }
}
