/*
 * Each LateUpdate, while a pivot world point is set, projects that point through the main camera
 * into the parent canvas and writes the result to this RectTransform's anchoredPosition3D. The
 * camera is found through ReferencesManager by name, and the canvas is the nearest parent canvas
 * other than this object. Both are cached and looked up again once destroyed. Unless
 * CanGoOutOfSceen is set, the position is clamped so the largest child graphic stays inside the
 * canvas rect.
 */
using UnityEngine;

public class UIWorldPosition : MonoBehaviour
{
    const string KEY_MAIN_CAMERA = "Main Camera";

    Camera _mainCamera = null;
    Canvas _canvas = null;

    /// <summary>
    /// Null means nothing to follow: LateUpdate then leaves the RectTransform where it is.
    /// </summary>
    public Vector3? PivotWorldPoint { get; set; }
    public bool CanGoOutOfSceen = false;

    /// <summary>
    /// LateUpdate runs after all Update calls, so a pivot written in Update this frame is already
    /// in place.
    /// </summary>
    private void LateUpdate()
    {
        if (PivotWorldPoint.HasValue == true)
        {
            Reposition();
        }
    }

    /// <summary>
    /// Each failed check logs a warning and leaves the position unchanged, so it is tried again
    /// next frame.
    /// </summary>
    UIWorldPosition Reposition()
    {
        if (CheckMainCamera() == false)
        {
            Debug.LogWarning(string.Format("No \"{0}\" can be found", KEY_MAIN_CAMERA));
            return this;
        }

        if (CheckCanvas() == false)
        {
            Debug.LogWarning("No canvas component can be found in any parent");
            return this;
        }

        if (PivotWorldPoint.HasValue == false)
        {
            Debug.LogWarning("No PivotWorldPoint has been assigned");
            return this;
        }

        Vector3 refViewport = _mainCamera.WorldToViewportPoint(PivotWorldPoint.Value);
        RectTransform rtCanvas = _canvas.GetComponent<RectTransform>();
        // Viewport coordinates run 0..1 from the bottom-left, and subtracting half the canvas size
        // moves the origin to the canvas centre. For example, viewport x 0.75 on a 1920-wide
        // canvas gives 1440 - 960 = 480. Viewport depth is dropped, so anchoredPosition3D gets z
        // 0.
        Vector2 onScreenPosition = new Vector2
        {
            x = refViewport.x * rtCanvas.rect.width - rtCanvas.rect.width * .5f,
            y = refViewport.y * rtCanvas.rect.height - rtCanvas.rect.height * .5f
        };
        RectTransform rtItem = GetComponent<RectTransform>();
        GetPositionInsideScreen(rtCanvas, rtItem, ref onScreenPosition);
        rtItem.anchoredPosition3D = onScreenPosition;
        return this;
    }

    /// <summary>
    /// A destroyed camera compares equal to null under Unity's == operator, so the cache is cleared
    /// and the camera looked up again by name.
    /// </summary>
    bool CheckMainCamera()
    {
        if(_mainCamera != null && _mainCamera.gameObject != null)
        {
            return true;
        }

        _mainCamera = null;
        // A found object without a Camera leaves the cache null, so the method returns false.
        if (ReferencesManager.GetObject(KEY_MAIN_CAMERA) != null)
        {
            Camera auxCam = ReferencesManager.GetObject(KEY_MAIN_CAMERA).GetComponent<Camera>();
            if(auxCam != null)
            {
                _mainCamera = auxCam;
            }
        }

        return _mainCamera != null;
    }

    bool CheckCanvas()
    {
        if (_canvas != null && _canvas.gameObject != null)
        {
            return true;
        }

        // GetComponentsInParent includes this object's own components, so a Canvas on this object
        // is skipped by instance ID and the nearest other canvas is used.
        Canvas[] canvases = GetComponentsInParent<Canvas>();
        for (int i = 0; i < canvases.Length; i++)
        {
            if (canvases[i] != null && canvases[i].gameObject != null && canvases[i].gameObject.GetInstanceID() != gameObject.GetInstanceID())
            {
                _canvas = canvases[i];
                break;
            }
        }

        return _canvas != null;
    }

    void GetPositionInsideScreen(RectTransform rtCanvas, RectTransform rtItem, ref Vector2 screenPosition)
    {
        if (CanGoOutOfSceen == false)
        {
            GetSizeLimits(rtItem, out Vector2 limits, out Vector2 centerOffset);

            // The horizontal margin is half of (limit minus offset). For example, with canvas
            // width 1000, limit 200 and offset 40, x is clamped to [-420, 420].
            if (screenPosition.x < -rtCanvas.rect.width * .5f + (limits.x * .5f - centerOffset.x * .5f))
            {
                screenPosition.x = -rtCanvas.rect.width * .5f + (limits.x * .5f - centerOffset.x * .5f);
            }
            if (screenPosition.x > rtCanvas.rect.width * .5f - (limits.x * .5f - centerOffset.x * .5f))
            {
                screenPosition.x = rtCanvas.rect.width * .5f - (limits.x * .5f - centerOffset.x * .5f);
            }
            // The vertical margin is not halved: with height 600, limit 100 and offset 0, y is
            // clamped to [-200, 200].
            if (screenPosition.y < -rtCanvas.rect.height * .5f + (limits.y - centerOffset.y))
            {
                screenPosition.y = -rtCanvas.rect.height * .5f + (limits.y - centerOffset.y);
            }
            if (screenPosition.y > rtCanvas.rect.height * .5f - (limits.y - centerOffset.y))
            {
                screenPosition.y = rtCanvas.rect.height * .5f - (limits.y - centerOffset.y);
            }
        }
    }

    /// <summary>
    /// Scans every Graphic under the item, inactive ones included, and keeps the largest width and
    /// height. centerOffset is the difference between that child's size and the item's own size. It
    /// is updated only when a child other than the item raises a maximum and the item's size on
    /// that axis is positive; otherwise it stays zero.
    /// </summary>
    void GetSizeLimits(RectTransform rtItem, out Vector2 sizeLimits, out Vector2 centerOffset)
    {
        sizeLimits = Vector2.zero;
        centerOffset = Vector2.zero;
        UnityEngine.UI.Graphic[] graphics = rtItem.GetComponentsInChildren<UnityEngine.UI.Graphic>(true);
        RectTransform[] rts = new RectTransform[graphics.Length];
        for (int i = 0; i < graphics.Length; i++)
        {
            rts[i] = graphics[i].GetComponent<RectTransform>();
        }

        for (int i = 0; i < rts.Length; i++)
        {
            if (sizeLimits.x < rts[i].rect.width)
            {
                sizeLimits.x = rts[i].rect.width;
                if (rtItem.GetInstanceID() != rts[i].GetInstanceID())
                {
                    if(rtItem.rect.width > 0)
                    {
                        centerOffset.x = rts[i].rect.width - rtItem.rect.width;
                    }
                }
            }
            if (sizeLimits.y < rts[i].rect.height)
            {
                sizeLimits.y = rts[i].rect.height;
                if (rtItem.GetInstanceID() != rts[i].GetInstanceID())
                {
                    if (rtItem.rect.height > 0)
                    {
                        centerOffset.y = rts[i].rect.height - rtItem.rect.height;
                    }
                }
            }
        }
    }

}
