/*
 * Shows an image only while a controller is active and the image overlaps the viewport of its
 * parent ScrollRect, rechecking on every scroll change. Controller state is read only in Awake and
 * OnEnable, so the scroll listener is added and removed under the same condition.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UIDisableImgOnKeyboard : MonoBehaviour
{
    private Image _image;
    private bool _enableImage;
    private ScrollRect _scroll;
    private bool CheckRuntimeEnable => _enableImage && _image != null && _scroll != null && _scroll.viewport != null;

    private void Awake()
    {
        _image = GetComponent<Image>();
        _scroll = GetComponentInParent<ScrollRect>();
        CheckDisable();
        // With a keyboard active the image stays hidden, because no later step turns it back on.
        _image.enabled = _enableImage;

    }

    void OnEnable()
    {
        CheckDisable();
        _image.enabled = _enableImage;
        if (CheckRuntimeEnable)
        {
            // Runs the overlap test once so the image is correct before any scrolling happens.
            OnScrollValueChanged(Vector2.zero);
            _scroll.onValueChanged.AddListener(OnScrollValueChanged);
        }
    }

    private void OnDisable()
    {
        if (CheckRuntimeEnable)
        {
            _scroll.onValueChanged.RemoveListener(OnScrollValueChanged);
        }
    }

    private void CheckDisable()
    {
        _enableImage = _image != null && ManagerSingleton<InputManager>.get != null && ManagerSingleton<InputManager>.get.ControllerActive;
    }
   

    private void OnScrollValueChanged(Vector2 pos)
    {
        if (CheckRuntimeEnable)
        {
            Rect viewRect = _scroll.viewport.rect;
            Rect iconRect = RectHelper.RectRelativeTo(_image.rectTransform, _scroll.viewport);
            _image.enabled = iconRect.Overlaps(viewRect);
        }
    }
}
