/*
 * Starts the exercise minigame for the configured trend, charging the exercise energy cost before
 * the switch.
 */
using UnityEngine;
using MelroTia.UI;

public class InteractiveExercise : MonoBehaviour
{
    [SerializeField]
    TrendName ExerciseTrend;

    /// <summary>
    /// When energy is below the cost, a notification is shown, and the player is moved back to
    /// walking only in the idle state. Otherwise the cost is deducted, the trend is passed to
    /// UIExercise through a static field and the minigame state starts.
    /// </summary>
    public void StartExerciseMinigame()
    {
        if(ManagerSingleton<DataManager>.get.energy.CurrentEnergy < ManagerSingleton<DataManager>.get.energy.GetEnergyToExercise())
        {
            ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
            {
                expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1f,
                extra_data = "",
                text = "_error_message_not_enough_energy",
                notification_queue = NotificationQueueType.GameError
            });

            if (ManagerSingleton<GameStateManager>.get.IsInIdleState)
            {
                ManagerSingleton<PlayerManager>.get.RestoreFromPosAnchorToWalking();
            }
        }
        else
        {
            ManagerSingleton<DataManager>.get.energy.ModifyEnergy(-ManagerSingleton<DataManager>.get.energy.GetEnergyToExercise());
            UIExercise.currentTrend = ExerciseTrend;
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateExerciseMinigame");
        }
    }
}
