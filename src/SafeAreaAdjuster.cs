/*
 * Holds fields only, with no methods: side and stretch flags, a reference RectTransform, saved
 * starting anchors and size, a Rect, and a Coroutine handle.
 */
using UnityEngine;
using UnityEngine.UI;

public class SafeAreaAdjuster : MonoBehaviour
{
    public bool adjustRight = true;
    public bool adjustLeft = true;
    public bool backGroundStretch;
    public RectTransform reference;
    RectTransform contentTrans;
    Vector2 startingAnchorMin;
    Vector2 startingAnchorMax;
    Vector2 startingWidthHeight;
    Rect safeArea;
    Coroutine orientationCheckCoroutine;
}
