/*
 * Base behaviour for a UI screen: while enabled it hooks seven UI input actions to overridable
 * handlers, moves EventSystem focus to a chosen object, and can hold back UI input for a delay
 * after opening. DisableStartInput turns off the UI action map and the CanvasGroup and schedules
 * EnableStartInput. EnableStartInput restores them, applies any selection requested in the
 * meantime through toSelect, and then raises onInputEnabled and OnStartingInputEnabled. A Cancel
 * press can switch the game state to the one given to SetPlayerStateOnClose. Subclasses override
 * the empty hooks to react to submit, navigation, shoulder and trigger input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.InputSystem;

namespace MelroTia.UI
{
public class UIScreen : MonoBehaviour
{
    /// <summary>
    /// False from a DisableStartInput call until the scheduled EnableStartInput runs. While false,
    /// SetFirstSelected only records its target in toSelect instead of starting the selection
    /// coroutine.
    /// </summary>
    protected bool isStartInputEnabled { get; private set; } = true;

    public bool IsActiveCancelCallback { get; set; } = true;

    /// <summary>
    /// Selection waiting to be applied. UpdatingSelected clears it at once, so it stays set only
    /// when SetFirstSelected ran while start input was disabled.
    /// </summary>
    private GameObject toSelect;

    /// <summary>
    /// Handle of the running UpdatingSelected coroutine. It is stopped before a new one starts, so
    /// two selection sequences never interleave.
    /// </summary>
    private Coroutine _routineSelected;

    protected string prevPlayerStateName = string.Empty;

    /// <summary>
    /// Raised by EnableStartInput once the delayed input is back, just before
    /// OnStartingInputEnabled.
    /// </summary>
    [HideInInspector]
    public Action onInputEnabled;

    /// <summary>
    /// Set by SetPlayerStateOnClose. OnDoCancelAction changes game state only when both this and
    /// IsActiveCancelCallback are true.
    /// </summary>
    private bool _enabledOnCancel;

    public virtual void SetExtraID(int extraID)
    {
    }

    public virtual void SetFirstSelected(GameObject goFirstSelected)
    {
        SetFirstSelected(goFirstSelected, false);
    }

    public void SetFirstSelected(GameObject goFirstSelected, bool forceSelection_keyboard)
    {
        // Unless the second argument is true, the target is dropped when an InputManager exists
        // and no controller is active, so mouse and keyboard users get no automatic selection. The
        // null target is still stored and the current selection is still cleared.
        if (!forceSelection_keyboard && ManagerSingleton<InputManager>.get != null &&
            !ManagerSingleton<InputManager>.get.ControllerActive && goFirstSelected != null)
        {
            goFirstSelected = null;
        }

        toSelect = goFirstSelected;

        if (isStartInputEnabled)
        {
            if (_routineSelected != null)
                StopCoroutine(_routineSelected);

            if (gameObject.activeInHierarchy)
            {
                // StartCoroutine runs UpdatingSelected up to its first yield immediately, so
                // toSelect is already null when this returns.
                _routineSelected = StartCoroutine(UpdatingSelected(goFirstSelected));
            }
            else
            {
                Debug.LogError("SetFirstSelected :: " + gameObject.name +
                               " is inactive so no coroutine can be started");
            }
        }
    }

    /// <summary>
    /// Spreads the change over two frames. The first frame clears firstSelectedGameObject. The next
    /// clears the current selection and sets the new first-selected object, and the one after
    /// selects the target. Clearing to null first means the target gets a fresh select event even
    /// if it was already selected, because EventSystem ignores a request to select the object that
    /// is already selected.
    /// </summary>
    private IEnumerator UpdatingSelected(GameObject goFirstSelected)
    {
        toSelect = null;
        ManagerSingleton<UIManager>.get.EventSystem.firstSelectedGameObject = null;
        yield return null;
        ManagerSingleton<UIManager>.get.EventSystem.SetSelectedGameObject(null);
        ManagerSingleton<UIManager>.get.EventSystem.firstSelectedGameObject = goFirstSelected;
        yield return null;
        ManagerSingleton<UIManager>.get.EventSystem.SetSelectedGameObject(goFirstSelected);
        _routineSelected = null;
    }

    public virtual void SetStartingParam(int param)
    {
    }

    public virtual void SetPlayerStateOnClose(bool enablePlayerStateOnClose, string playerStateName)
    {
        _enabledOnCancel = enablePlayerStateOnClose;
        prevPlayerStateName = playerStateName;
    }

    public void EnableScreenInteractive(bool enable)
    {
        if (TryGetComponent(out CanvasGroup canvasGroup))
        {
            canvasGroup.interactable = enable;
        }
    }

    /// <summary>
    /// A time of zero or less does nothing. The callback is named by string, so renaming
    /// EnableStartInput would stop the scheduled call.
    /// </summary>
    public void DisableStartInput(float time)
    {
        if (time > 0.0f)
        {
            isStartInputEnabled = false;
            InputManager.inputs.UI.Disable();
            EnableScreenInteractive(false);


            Invoke("EnableStartInput", time);
        }
    }

    private void EnableStartInput()
    {
        isStartInputEnabled = true;
        // Input and interactivity are restored before the pending selection and the callbacks run.
        ManagerSingleton<InputManager>.get.EnableActionMap(InputManager.inputs.UI);
        InputManager.inputs.UI.Enable();
        EnableScreenInteractive(true);

        if (toSelect != null)
        {
            FocusToSelect();
        }

        onInputEnabled?.Invoke();
        OnStartingInputEnabled();
    }

    /// <summary>
    /// With no controller active, the pending target is left unapplied. Otherwise it goes through
    /// the virtual one-argument SetFirstSelected, so a subclass override applies here too.
    /// </summary>
    private void FocusToSelect()
    {
        if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
        {
            return;
        }

        SetFirstSelected(toSelect);
    }

    protected virtual void OnEnable()
    {
        RegisterInputsActions();
    }

    protected virtual void OnDisable()
    {
        RemoveInputActions();
    }

    protected void RegisterInputsActions()
    {
        StartCoroutine(cRegisterInputs());
    }

    /// <summary>
    /// Handlers are registered one frame after enabling. If the object is disabled within that
    /// frame, the coroutine stops with it and nothing is registered, while OnDisable still calls
    /// RemoveInputActions.
    /// </summary>
    private IEnumerator cRegisterInputs()
    {
        yield return null;

        ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.UI.Cancel, OnCancel);
        ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.UI.Submit, OnSubmit);
        ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.UI.Navigate, OnNavigate);
        ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.UI.LeftShoulder, OnLeftShoulder);
        ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.UI.RightShoulder, OnRightShoulder);
        ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.UI.LeftTrigger, OnLeftTrigger);
        ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.UI.RightTrigger, OnRightTrigger);
    }

    protected void RemoveInputActions()
    {
        // Lets teardown run when no InputManager instance is available.
        if (ManagerSingleton<InputManager>.get == null)
        {
            return;
        }

        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.Cancel, OnCancel);
        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.Submit, OnSubmit);
        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.Navigate, OnNavigate);
        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.LeftShoulder, OnLeftShoulder);
        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.RightShoulder, OnRightShoulder);
        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.LeftTrigger, OnLeftTrigger);
        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.RightTrigger, OnRightTrigger);
    }

    /// <summary>
    /// Runs the same removals as RemoveInputActions when the object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (ManagerSingleton<InputManager>.get == null)
        {
            return;
        }

        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.Cancel, OnCancel);
        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.Submit, OnSubmit);
        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.Navigate, OnNavigate);
        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.LeftShoulder, OnLeftShoulder);
        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.RightShoulder, OnRightShoulder);
        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.LeftTrigger, OnLeftTrigger);
        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.RightTrigger, OnRightTrigger);
    }

    /// <summary>
    /// Only the press (value true) continues; a release returns early. If reading the value throws,
    /// the error is logged and the cancel action still runs.
    /// </summary>
    protected virtual void OnCancel(InputAction.CallbackContext context)
    {
        try
        {
            bool value = context.ReadValueAsButton();
            if (!value)
            {
                return;
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("OnCancel Exception " + ex.Message);
        }
        OnDoCancelAction();
    }

    /// <summary>
    /// Example: an empty prevPlayerStateName goes to GameStateIdle. The name "back" returns to the
    /// previous state only when that state was GameStateUIMobile; otherwise it goes to
    /// GameStateIdle.
    /// </summary>
    protected void OnDoCancelAction()
    {
        if (_enabledOnCancel && IsActiveCancelCallback)
        {
            if (prevPlayerStateName == "back")
            {
                if (ManagerSingleton<GameStateManager>.get.previousState.name == "GameStateUIMobile")
                {
                    ManagerSingleton<GameStateManager>.get.ChangeGameState(ManagerSingleton<GameStateManager>.get
                        .previousState.name);
                }
                else
                {
                    ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
                }
            }
            else
            {
                string nextStateName = (string.IsNullOrEmpty(prevPlayerStateName) ? "GameStateIdle" : prevPlayerStateName);

                // A request for GameStateUIMobile falls back to GameStateIdle while the stored
                // variable "intro_phone_app_newtube_installed" reads 0.
                if (nextStateName == "GameStateUIMobile" && ManagerSingleton<DataManager>.get.db.Variable.GetVariable("intro_phone_app_newtube_installed", 0) == 0)
                {
                    ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
                }
                else
                {
                    ManagerSingleton<GameStateManager>.get.ChangeGameState(nextStateName);
                }
            }
        }
    }

    protected bool ThisIsInPrefabMode()
    {
        return false;
    }

    /// <summary>
    /// Called last by EnableStartInput, after onInputEnabled.
    /// </summary>
    protected virtual void OnStartingInputEnabled()
    {
    }

    /// <summary>
    /// These empty handlers receive the actions registered in cRegisterInputs; subclasses override
    /// the ones they need.
    /// </summary>
    protected virtual void OnSubmit(InputAction.CallbackContext context)
    {
    }

    protected virtual void OnNavigate(InputAction.CallbackContext context)
    {
    }

    protected virtual void OnLeftShoulder(InputAction.CallbackContext context)
    {
    }

    protected virtual void OnRightShoulder(InputAction.CallbackContext context)
    {
    }

    protected virtual void OnLeftTrigger(InputAction.CallbackContext context)
    {
    }

    protected virtual void OnRightTrigger(InputAction.CallbackContext context)
    {
    }
}
}
