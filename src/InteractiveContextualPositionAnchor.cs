/*
 * Runs a timed activity while the player occupies a position anchor. Executing fires
 * OnExecuteEvent, then either rejects the player for lack of energy or spends energyCost, binds
 * the cancel input and starts a timer. A rejected player gets a notification and is returned to
 * walking. Update compares elapsed time with timeStreamingBonusForAction, advances the progress
 * slider and ends the activity when time is up. The cancel input can end it earlier, and
 * ExitPositionAnchor undoes the input changes and restores walking.
 */
using DB;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

public class InteractiveContextualPositionAnchor : InteractiveContextual
{
    public int timeStreamingBonusForAction;

    public int energyCost;

    private InputAction currentCancelAction;

    /// <summary>
    /// Time.time in seconds when the activity started; Update measures elapsed time from it.
    /// </summary>
    private float startTime;

    private bool is_using;

    private float _currentTime;

    private UIWorldTooltipsSlider slider;

    public UnityEvent OnExecuteEvent;

    public bool ShowTrendOnActivate;


    private InputAction GetCancelAction()
    {
        return InputManager.inputs.Walking.Cancel;
    }

    /// <summary>
    /// Example: with a limit of 10 and startTime 5, at Time.time 15 the elapsed time is 10, so the
    /// slider hides and the player leaves the anchor. With a limit of 0 the timer stops on the
    /// first frame but the exit is skipped, leaving the player until cancel is pressed.
    /// </summary>
    private void Update()
    {
        if (is_using)
        {
            _currentTime = Time.time - startTime;
            if (_currentTime >= timeStreamingBonusForAction)
            {
                if (slider != null)
                {
                    slider.Hide();
                    slider = null;
                }
                is_using = false;
                if (timeStreamingBonusForAction > 0)
                {
                    ExitPositionAnchor();
                }
            }
            if (slider != null)
            {
                slider.UpdateProgress(_currentTime);
            }
        }
    }

    protected override void ExecuteAction()
    {
        if (OnExecuteEvent != null)
            OnExecuteEvent.Invoke();

        // OnExecuteEvent has already fired at this point, so it runs even when the player is
        // turned away for lack of energy.
        if (ManagerSingleton<DataManager>.get.energy.CurrentEnergy < energyCost)
        {
            ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
            {
                expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1f,
                extra_data = "",
                text = "_error_message_not_enough_energy",
                notification_queue = NotificationQueueType.GameError
            });
            ManagerSingleton<PlayerManager>.get.RestoreFromPosAnchorToWalking();
        }
        else
        {
            ManagerSingleton<DataManager>.get.energy.ModifyEnergy(-energyCost);
            currentCancelAction = GetCancelAction();
            InputManager.inputs.Walking.ShowInventory.Disable();
            // The cancel binding stays registered until ExitPositionAnchor removes it.
            ManagerSingleton<InputManager>.get.RegisterInputAction(currentCancelAction, OnExitPositionAnchor);
            startTime = Time.time;
            is_using = true;
            if (ShowTrendOnActivate &&
                positionAnchor.trend != TrendName.None)
            {
                ManagerSingleton<DataManager>.get.trends.ShowTrendActivePoint(positionAnchor.trend, false);
            }
        }
    }

    private void OnExitPositionAnchor(InputAction.CallbackContext context)
    {
        // Callbacks whose value is zero are ignored, so only a press with a non-zero value exits.
        if (!(Mathf.Abs(context.ReadValue<float>()) <= Mathf.Epsilon))
        {
            ExitPositionAnchor();
        }
    }

    /// <summary>
    /// Clears the timer flag first so Update stops, then returns the player to walking and removes
    /// the cancel binding. Inventory input is re-enabled and the slider hidden before the base exit
    /// and camera cleanup.
    /// </summary>
    private void ExitPositionAnchor()
    {
        is_using = false;
        ManagerSingleton<PlayerManager>.get.RestoreFromPosAnchorToWalking();
        ManagerSingleton<InputManager>.get.RemoveInputAction(currentCancelAction, OnExitPositionAnchor);
        InputManager.inputs.Walking.ShowInventory.Enable();
        if (slider != null)
        {
            slider.Hide();
        }
        OnExit();
        CameraManager.get.ClearTempCameras();

        if (OnExitEvent != null)
            OnExitEvent.Invoke();
    }
}
