/*
 * Runs a timed work task as a game state. On entry it checks energy and an optional inventory
 * selection, then switches input to UI, stops walking, shows a world progress slider and listens
 * for cancel. Each update adds the frame delta to elapsed time, capped at TimeTask, and reports
 * the fraction to subclasses and an optional work event. The task finishes when time is up or
 * energy reaches zero; finishing deducts EnergyCost and returns to idle unless OnProgressCompleted
 * returns false. Subclasses hook in through the three virtual methods.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using MelroTia.UI;

[CreateAssetMenu(menuName = "Game States/Work Progress Generic")]
public class GameStateWorkProgress : GameStateBase
{
    [SerializeField]
    private float EnergyCost;
    [SerializeField]
    private float TimeTask;
    [SerializeField]
    private WorkEvent _workEvent;
    [SerializeField]
    private TrendName trend;
    [SerializeField]
    [GameStateName("GameStateUIInventory")]
    public string gameStateStorage;

    [SerializeField]
    private bool showProgress = true;
    private UIWorldTooltipsSlider _tooltip = null;
    private float _progress = 0.0f;

    /// <summary>
    /// Clears the storage screen's current selection when that state and its inventory screen both
    /// exist.
    /// </summary>
    public void ResetSelection()
    {
        if (!string.IsNullOrEmpty(gameStateStorage) && gameStateStorage != "None")
        {
            GameStateUIStorage storageGameState = ManagerSingleton<GameStateManager>.get.GetGameState<GameStateUIStorage>(gameStateStorage);
            if (storageGameState != null && storageGameState.LaunchScreen != null)
            {
                UIInventory storageScreen = storageGameState.LaunchScreen as UIInventory;
                if (storageScreen != null && storageScreen.Seldata != null)
                {
                    storageScreen.Seldata.ResetSelectedAndEvents();
                }
            }
        }
    }

    /// <summary>
    /// Returns false only when a storage inventory screen exists but has no selected items. It
    /// returns true when no storage state is configured or no screen is found. When items are
    /// selected, it marks them as used as a side effect, so calling it consumes the selection.
    /// </summary>
    private bool HasItemSelected()
    {
        if (!string.IsNullOrEmpty(gameStateStorage) && gameStateStorage != "None")
        {
            GameStateUIStorage storageGameState = ManagerSingleton<GameStateManager>.get.GetGameState<GameStateUIStorage>(gameStateStorage);
            if (storageGameState != null && storageGameState.LaunchScreen != null)
            {
                UIInventory storageScreen = storageGameState.LaunchScreen as UIInventory;
                if (storageScreen != null)
                {
                    if (storageScreen.Seldata != null && storageScreen.Seldata.HasItems())
                    { 
                        storageScreen.Seldata.SetItemsAsUsed();
                    }
                    else
                    {
                        return false;
                    }
                }
                   
            }
        }
        return true;
    }

    /// <summary>
    /// Receives elapsed time as a fraction of TimeTask, from 0 to 1.
    /// </summary>
    protected virtual void OnProgressChanged(float currentProgressPercent)
    { }

    /// <summary>
    /// Returning false keeps the state active after completion, so the subclass must change state
    /// itself.
    /// </summary>
    protected virtual bool OnProgressCompleted()
    {
        return true;
    }

    protected virtual void OnCancelProgress() 
    { }

    public override void OnUpdateImpl()
    {
        // Clamping stops progress at TimeTask. For example, with TimeTask 5, progress 4.98 and a
        // delta of 0.05, the result is 5 rather than 5.03.
        float progress = Mathf.Clamp(_progress + Time.deltaTime, 0.0f, TimeTask);
        _progress = progress;

        if (showProgress)
        {
            // _tooltip is created in ReadyToStart only when showProgress is true.
            _tooltip.UpdateProgress(progress);
        }

        float progressPercent = progress / TimeTask;
        OnProgressChanged(progressPercent);

        if (_workEvent != null)
        {
            ((WorkEventData)_workEvent.data).Progress = progress / TimeTask;
            _workEvent.Broadcast();
        }

        // Running out of energy ends the task early, but the full EnergyCost is still charged and
        // OnProgressCompleted is still called.
        if (progress >= TimeTask || ManagerSingleton<DataManager>.get.energy.CurrentEnergy <= 0f)
        {
            ManagerSingleton<DataManager>.get.energy.ModifyEnergy(-EnergyCost, false);

         
            if (OnProgressCompleted())
            { 
                ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
            }
        }
    }

    public override void OnEnterImpl()
    {
        // Energy is compared with the raw EnergyCost; when it falls short, an error notification
        // is shown and the game returns to idle.
        if (EnergyCost > ManagerSingleton<DataManager>.get.energy.CurrentEnergy)
        {
            ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
            {
                expiry_date = ManagerSingleton<TimeManager>.get.Time.Value
                    + 1f,
                extra_data = "",
                notification_queue = NotificationQueueType.GameError,
                text = "_error_message_not_enough_energy"
            }, true);
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
            return;
        }
        else if (!HasItemSelected())
        {
            // With nothing selected, the game switches to the storage state so the player can
            // choose items first.
            ManagerSingleton<GameStateManager>.get.ChangeGameState(gameStateStorage);
            return;
        }

        ReadyToStart();
    }

    /// <summary>
    /// Switches input to the UI map, stops walking, shows world tooltips and resets progress to
    /// zero. It also registers the cancel action, which OnExitImpl removes again.
    /// </summary>
    private void ReadyToStart()
    {      
        ManagerSingleton<InputManager>.get.EnableActionMap(InputManager.inputs.UI);
        ManagerSingleton<PlayerManager>.get.DisableWalking();

        ManagerSingleton<UIManager>.get.ShowWorldTooltips();
        _progress = 0.0f;

        if (showProgress)
        {
            // The slider is keyed by this asset's instance ID and placed at the player's current
            // position.
            _tooltip = ManagerSingleton<UIManager>.get.WorldTooltips.GetWorldSlider(GetInstanceID(), ManagerSingleton<PlayerManager>.get.Player.transform.position);
            _tooltip.ShowProgress(0.0f, TimeTask);
        }

        ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.UI.Cancel, OnCancel, true);
    }

    public override void OnExitImpl()
    {
        if (showProgress)
        {
            // The null-conditional covers exits after an early return from OnEnterImpl, when no
            // slider was created.
            _tooltip?.Hide();
        }

        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.Cancel, OnCancel, true);
        ManagerSingleton<UIManager>.get.HideWorldTooltips();
    }

    /// <summary>
    /// Cancelling notifies subclasses and then goes to idle without deducting energy.
    /// </summary>
    private void OnCancel(InputAction.CallbackContext context)
    {
        OnCancelProgress();
        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
    }
}
