/*
 * Runs the cheat menu screen. It holds a list of panels, shows only one at a time, and returns
 * selection to the right control after text editing. On enable it records whether a controller was
 * active and passes the other scheme's device (the mouse under a controller, the gamepad
 * otherwise) to InputManager.EnableDevice with false; on disable it passes that same device to
 * DisableDevice. Child rows send input fields to SelectInputField, which saves the current
 * selection and restores it when the edit ends or Cancel is pressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using MelroTia.UI;
using UnityEngine.InputSystem;
using UnityEngine.UI;

using CustomAction = System.Action;

public class UICheats : UIScreen
{
    public GameObject firstSelected;
    public List<GameObject> cheatPanels;

    /// <summary>
    /// Records the mode at enable time, so OnDisable addresses the same device even if the mode has
    /// changed since.
    /// </summary>
    private bool wasUsingController = false;

    /// <summary>
    /// While set, it also acts as a lock that makes SelectInputField ignore further requests.
    /// </summary>
    [HideInInspector]
    public GameObject lastSelected; //stores the selected object before the virtual keyboard is opened via a custom input action, in order to ensure we return to selection after keyboard closes

    protected override void OnEnable()
    {
        if (ManagerSingleton<InputManager>.get != null && ManagerSingleton<InputManager>.get.ControllerActive)
        {
            wasUsingController = true;
            if (Mouse.current != null)
                ManagerSingleton<InputManager>.get.EnableDevice(Mouse.current.deviceId, false);
        }
        else
        {
            wasUsingController = false;
            if (Gamepad.current != null && ManagerSingleton<InputManager>.get != null)
                ManagerSingleton<InputManager>.get.EnableDevice(Gamepad.current.deviceId, false);
        }

        // The device handling runs before the base OnEnable.
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (wasUsingController)
        {
            if (Mouse.current != null)
                ManagerSingleton<InputManager>.get.DisableDevice(Mouse.current.deviceId);
        }
        else
        {
            if (Gamepad.current != null && ManagerSingleton<InputManager>.get != null)
                ManagerSingleton<InputManager>.get.DisableDevice(Gamepad.current.deviceId);
        }
    }

    /// <summary>
    /// Cancel does nothing while a handle is in use or a toggle is selected. An input field with a
    /// saved selection gets its focus restored instead of the screen being cancelled, and every
    /// other case goes to the base handling.
    /// </summary>
    protected override void OnCancel(InputAction.CallbackContext context)
    {
        GameObject current = EventSystem.current.currentSelectedGameObject;
        if (current != null)
        {
            UIInputHandle uiInputHandle;
            if (current.TryGetComponent(out uiInputHandle) && uiInputHandle.IsUsing)
                return;

            if (current.GetComponent<Toggle>() != null)
                return;

            if (current.GetComponent<TMP_InputField>() != null && lastSelected != null)
            {
                SetFirstSelected(lastSelected, true);
                lastSelected = null;
                return;
            }
            else
                base.OnCancel(context);
        }
        else
            base.OnCancel(context);
    }

    /// <summary>
    /// Saves the current selection, points the field's handle at a callback, then clicks the field.
    /// The callback writes non-blank text and restores the saved selection.
    /// </summary>
    public void SelectInputField(TMP_InputField field)
    {
        if (lastSelected != null)//focus locked
            return;

        lastSelected = EventSystem.current.currentSelectedGameObject;

        if (field.TryGetComponent(out UIInputHandle uiInputHandle))
        {
            uiInputHandle.Init(text => {
                if (!string.IsNullOrEmpty(text) && !string.IsNullOrWhiteSpace(text))
                {
                    field.text = text;
                }
                // The check is needed because OnCancel may already have restored and cleared the
                // selection.
                if (lastSelected != null)
                {
                    SetFirstSelected(lastSelected, true);
                    lastSelected = null;
                }
                    
            });

        }

        Utils.ItemClick(field.gameObject);
    }

    private void Start()
    {
        // All panels start hidden, and ActivatePanel shows one of them later.
        for (int i = 0; i < cheatPanels.Count; i++)
        {
            cheatPanels[i].SetActive(false);
        }
        SetFirstSelected(firstSelected, true);
    }

    /// <summary>
    /// Shows only the panel at panelIndex. With three panels, index 1 shows the middle one, and an
    /// index outside the list hides them all.
    /// </summary>
    public void ActivatePanel(int panelIndex)
    {
        for (int i = 0; i < cheatPanels.Count; i++)
        {
            cheatPanels[i].SetActive(i == panelIndex);
        }
    }
}
