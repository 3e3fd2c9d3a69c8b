/*
 * Moves a HorizontalScrollSnap one page at a time, through on-screen arrow buttons or through
 * input-system actions. After each move it selects the page's Selectable and raises UnityEvents
 * with the page index or the page object. SetActiveCarousel is the single switch: OnEnable turns
 * it on when _activeAtStart is set, OnDisable turns it off if it is on, and turning it on wires
 * input and selects the current page. InputManager.ControllerActive at that moment picks the input
 * path. Removal passes the same handler methods as registration so the input manager can match
 * them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using TMPro;
using System;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;
using UnityEngine.UI.Extensions;
using MelroTia.UI;

public class UICommonHorizontalCarousel : MonoBehaviour
{
    [SerializeField]
    private HorizontalScrollSnap scrollSnap;

    /// <summary>
    /// When true, the carousel activates itself on every enable; when false, a caller must invoke
    /// SetActiveCarousel(true).
    /// </summary>
    [SerializeField] private bool _activeAtStart = true;

    [SerializeField]
    private bool CustomKeys = false;

    [SerializeField]
    private InputActionKey m_keyLeft;

    [SerializeField]
    private InputActionKey m_keyRight;

    [SerializeField] private Button buttonLeft_keyboard;
    [SerializeField] private Button ButtonRight_keyboard;

    [SerializeField] private ScrollRect scrollRect_keyboard;

    [SerializeField] private Image IconLeftToHide_keyboard;
    [SerializeField] private Image IconRightToHide_keyboard;

    [System.Serializable]
    private class UnityEventInt : UnityEvent<int> { }
    [SerializeField] private UnityEventInt m_eventLeft;
    [SerializeField] private UnityEventInt m_eventRight;

    [System.Serializable]
    private class UnityEventGameObject : UnityEvent<GameObject> { }
    [SerializeField] private UnityEventGameObject m_eventSelected;


    #region Private Variables
    /// <summary>
    /// Mirrors the last SetActiveCarousel argument, so OnDisable skips removal when the carousel
    /// was never activated or was already deactivated.
    /// </summary>
    private bool _isActiveCarousel = false;
    #endregion

    private void OnEnable()
    {
        if (_activeAtStart)
        {
            SetActiveCarousel(true);
        }
    }

    private void OnDisable()
    {
        if (_isActiveCarousel)
        {
            SetActiveCarousel(false);
        }
    }

    public void SetActiveCarousel(bool active)
    {
        _isActiveCarousel = active;

        if (_isActiveCarousel)
        {
            RegisterInputActions();
            SelectCurrentPage();
        }
        else
        {
            RemoveInputActions();
        }
    }

    void RemoveInputActions()
    {
        // Without a controller the arrow buttons are cleared and hidden; the input-action removal
        // below runs in either mode.
        if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
        {
            buttonLeft_keyboard.onClick.RemoveAllListeners();
            buttonLeft_keyboard.gameObject.SetActive(false);

            ButtonRight_keyboard.onClick.RemoveAllListeners();
            ButtonRight_keyboard.gameObject.SetActive(false);
        }
        if (ManagerSingleton<InputManager>.get != null)
        {
            if (CustomKeys)
            {
                var inputAction = InputManager.GetInputAction(m_keyLeft);
                ManagerSingleton<InputManager>.get.RemoveInputAction(inputAction, OnMoveLeft);

                inputAction = InputManager.GetInputAction(m_keyRight);
                ManagerSingleton<InputManager>.get.RemoveInputAction(inputAction, OnMoveRight);
            }
            else
            {
                ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.NavigateAsButton, OnNavigate);
            }
        }
    }

    void RegisterInputActions()
    {
        // Keyboard mode turns off horizontal scrolling on the scroll rect so pages change only
        // through the arrow buttons. Listeners are replaced, so repeated activation does not stack
        // clicks. No input actions are registered on this path.
        if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
        {
            scrollRect_keyboard.horizontal = false;
            buttonLeft_keyboard.gameObject.SetActive(true);
            buttonLeft_keyboard.onClick.RemoveAllListeners();
            buttonLeft_keyboard.onClick.AddListener(MoveLeft);

            ButtonRight_keyboard.gameObject.SetActive(true);
            ButtonRight_keyboard.onClick.RemoveAllListeners();
            ButtonRight_keyboard.onClick.AddListener(MoveRight);
            IconLeftToHide_keyboard?.gameObject.SetActive(false);
            IconRightToHide_keyboard?.gameObject.SetActive(false);

        }
        else
        {
            buttonLeft_keyboard?.gameObject.SetActive(false);
            ButtonRight_keyboard?.gameObject.SetActive(false);
            if (ManagerSingleton<InputManager>.get != null)
            {
                if (CustomKeys)
                {
                    var inputAction = InputManager.GetInputAction(m_keyLeft);
                    ManagerSingleton<InputManager>.get.RegisterInputAction(inputAction, OnMoveLeft);

                    inputAction = InputManager.GetInputAction(m_keyRight);
                    ManagerSingleton<InputManager>.get.RegisterInputAction(inputAction, OnMoveRight);
                }
                else
                {
                    ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.UI.NavigateAsButton, OnNavigate);
                }
            }
        }
    }

    void MoveLeft()
    {
        if (scrollSnap.ChildObjects != null)
        {
            if (scrollSnap.ChildObjects.Length > 0)
            {
                // Steps back one page, then keeps stepping while the page's first UIButtonBase is
                // not interactable and page 0 is not reached. Example with pages 0 to 4 at page 3:
                // if page 2 is locked and page 1 is not, it lands on 1; if pages 0 to 2 are all
                // locked, it stops on page 0. A page with no UIButtonBase ends the search at once.
                scrollSnap.PreviousScreen();

                UIButtonBase buttonbase = scrollSnap.CurrentPageObject().GetComponentInChildren<UIButtonBase>();
                if (buttonbase != null)
                {
                    while (buttonbase != null && !buttonbase.interactable && scrollSnap.CurrentPage > 0)
                    {
                        scrollSnap.PreviousScreen();
                        buttonbase = scrollSnap.CurrentPageObject().GetComponentInChildren<UIButtonBase>();
                    }
                }
            }
        }

        SelectCurrentPage();

        if (m_eventLeft != null)
        {
            try
            {
                // Listener exceptions are logged rather than thrown, so they do not propagate into
                // the input callback; listeners receive the page index after skipping.
                m_eventLeft.Invoke(scrollSnap.CurrentPage);
            }
            catch (System.Exception ex)
            {
                Debug.LogError("MoveLeft :: " + ex);
            }
        }
    }

    void MoveRight()
    {
        if (scrollSnap.ChildObjects != null)
        {
            if (scrollSnap.ChildObjects.Length > 0)
            {
                // Mirror of MoveLeft, but the skip loop stops at ChildObjects.Length - 1, so with
                // five pages it never passes index 4, even when that page is locked.
                scrollSnap.NextScreen();
                UIButtonBase buttonbase = scrollSnap.CurrentPageObject().GetComponentInChildren<UIButtonBase>();
                if (buttonbase != null)
                {
                    while (buttonbase != null && !buttonbase.interactable && scrollSnap.CurrentPage < scrollSnap.ChildObjects.Length - 1)
                    {
                        scrollSnap.NextScreen();
                        buttonbase = scrollSnap.CurrentPageObject().GetComponentInChildren<UIButtonBase>();
                    }
                }
            }
        }

        SelectCurrentPage();

        if (m_eventRight != null)
        {
            try
            {
                m_eventRight.Invoke(scrollSnap.CurrentPage);
            }
            catch (System.Exception ex)
            {
                Debug.LogError("MoveRight :: " + ex);
            }
        }
    }

    private void SelectCurrentPage()
    {
        if (scrollSnap.ChildObjects != null)
        {
            if (scrollSnap.ChildObjects.Length > 0)
            {
                // CurrentPage is clamped to the last index, e.g. a CurrentPage of 5 with four
                // children selects index 3. OnSelect is called directly with null event data,
                // which applies the selected state without going through the EventSystem.
                GameObject selObject = scrollSnap.ChildObjects[Mathf.Min(scrollSnap.CurrentPage, scrollSnap.ChildObjects.Length - 1)];
                if (selObject != null)
                {
                    Selectable sel = selObject.GetComponent<Selectable>();
                    if (sel != null)
                    {
                        sel.OnSelect(null);
                    }
                }

                // Raised even when the child entry is null, in which case listeners receive null.
                if (m_eventSelected != null)
                {
                    try
                    {
                        m_eventSelected.Invoke(selObject);
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogError("SelectCurrentPage :: " + ex);
                    }
                }
            }
        }
    }

    private void OnNavigate(InputAction.CallbackContext obj)
    {
        // Values within Mathf.Epsilon of zero, such as the release callback, cause no move;
        // negative moves left and positive moves right.
        float value = obj.ReadValue<float>();
        if (value < -Mathf.Epsilon)
        {
            MoveLeft();
        }
        else if (value > Mathf.Epsilon)
        {
            MoveRight();
        }
    }

    private void OnMoveLeft(InputAction.CallbackContext context)
    {
        // ReadValueAsButton is false on release, so each press moves exactly once.
        if (context.ReadValueAsButton())
        {
            MoveLeft();
        }
    }

    private void OnMoveRight(InputAction.CallbackContext context)
    {
        if (context.ReadValueAsButton())
        {
            MoveRight();
        }
    }

    public void AddChild(GameObject go)
    {
        scrollSnap.AddChild(go);
    }

    public void ClearAllChildren()
    {
        if (scrollSnap.ChildObjects != null)
        {
            if (scrollSnap.ChildObjects.Length > 0)
            {
                // The removed children array is not used here; an empty snap skips the call.
                scrollSnap.RemoveAllChildren(out GameObject[] children);
            }
        }
    }
}
