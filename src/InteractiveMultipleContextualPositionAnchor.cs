/*
 * Extends the contextual interaction for actions that keep the player at a position anchor.
 * ShowMobile and ShowInventory are disabled while the popup is shown and after an action runs.
 * After an action, Walking.Cancel is bound to send the player back to walking. Exit or cancel
 * re-enables the other inputs and removes the cancel binding.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class InteractiveMultipleContextualPositionAnchor : InteractiveMultipleContextual
{
    InputAction _currentCancelAction;
    bool _cancelActionEnabled;
    /// <summary>
    /// _cancelWasDisabled records that Cancel was off before, so it is turned off again rather than
    /// left on.
    /// </summary>
    bool _cancelWasDisabled;

    public int StreamingBonusForAction = 0;
    protected override void ExecuteEnter()
    {
        base.ExecuteEnter();
        DisableOtherActions();
    }
    protected override void ExecuteAction(ActionData action)
    {
        base.ExecuteAction(action);

        _currentCancelAction = GetCancelAction();
        EnableCancelAction();
        DisableOtherActions();
    }
    protected override void ExecuteExit()
    {
        base.ExecuteExit();
        DisableCancelAction();
        EnableOtherActions();
    }
    private InputAction GetCancelAction()
    {
        return InputManager.inputs.Walking.Cancel;         
    }

    private void OnExitPositionAnchor(InputAction.CallbackContext context)
    {
        // Ignores callbacks reading a zero value.
        if (Mathf.Abs(context.ReadValue<float>()) <= Mathf.Epsilon)
            return;

        ManagerSingleton<PlayerManager>.get.RestoreFromPosAnchorToWalking();
        DisableCancelAction();
        EnableOtherActions();
    }

    void EnableCancelAction()
    {
        // The flag makes enabling idempotent, so repeated actions register the handler only once.
        if (_cancelActionEnabled)
            return;

        if (!_currentCancelAction.enabled)
        {
            _cancelWasDisabled = true;
            _currentCancelAction.Enable();
        }
            
        ManagerSingleton<InputManager>.get.RegisterInputAction(_currentCancelAction, OnExitPositionAnchor);
        _cancelActionEnabled = true;
    }

    void DisableCancelAction()
    {
        // Only undoes what EnableCancelAction did.
        if (!_cancelActionEnabled)
            return;

        if (_cancelWasDisabled)
        {
            _cancelWasDisabled = false;
            _currentCancelAction.Disable();
        }

        ManagerSingleton<InputManager>.get.RemoveInputAction(_currentCancelAction, OnExitPositionAnchor);
        _cancelActionEnabled = false;
    }

    private void EnableOtherActions()
    {
        InputManager.inputs.Walking.ShowMobile.Enable();
        InputManager.inputs.Walking.ShowInventory.Enable();
    }

    private void DisableOtherActions()
    {
        InputManager.inputs.Walking.ShowMobile.Disable();
        InputManager.inputs.Walking.ShowInventory.Disable();

    }
}
