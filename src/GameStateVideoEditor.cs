/*
 * Game state for the video editor. On entry it can mark the editing intro as seen, checks energy
 * unless it is returning from the publish state, listens for the day-end event and may freeze
 * time. On exit it charges energy if ConsumeEnergy is true, stops listening and re-checks item
 * obsolescence. The energy cost is EditorEnergyCost reduced by a badge value, and a day-end
 * broadcast while the editor is open moves the game to the day-ends state.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Game States/Video editor")]
public class GameStateVideoEditor : GameStateUIGeneric, IGameEventListener
{
    public float EditorEnergyCost;
    public bool ConsumeEnergy;

    private string GameStatePublishVideo = "GameStatePublishVideo";

    public string GetObjectName()
    {
        return name;
    }

    public void OnBroadcast(GameEventData data)
    {

        // Only the streaming day-end event is handled; other broadcasts are ignored.
        if (data.GetEvent() == ManagerSingleton<DataManager>.get.streaming.dayEndsEvent)
        {
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateDayEnds");
        }
    }

    public override void OnEnterImpl()
    {
        base.OnEnterImpl();

        // The intro flag is set only once at least one video effect purchase exists, so until then
        // it stays 0 on every entry.
        if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable("intro_entered_clip_edition", 0) == 0)
        {
            List<DB.VideoEffectPurchase> effects = ManagerSingleton<DataManager>.get.db.VideoEffectPurchase.Fill();
            if (effects != null && effects.Count > 0)
            {
                ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_entered_clip_edition", 1);
            }
        }

        // ConsumeEnergy is cleared on each entry; OnExitImpl charges energy only if it is true by
        // the time the state exits.
        ConsumeEnergy = false;

        // Coming back from the publish state skips the energy check and goes straight to listening
        // for day end.
        if (ManagerSingleton<GameStateManager>.get.previousState.name != GameStatePublishVideo)
        {
            if (ManagerSingleton<DataManager>.get.energy.HasEnergy(GetModifiedEnergyCost()))
            {
                ManagerSingleton<DataManager>.get.streaming.dayEndsEvent.AddListener(this);

                if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable("intro_energy_consume_enabled", 0) == 0
                    && ManagerSingleton<TimeManager>.get != null)
                {
                    // While the energy-consume intro variable is still 0, the game clock is set to
                    // scale X0.
                    ManagerSingleton<TimeManager>.get.TimeScale = ETimeScale.X0;
                }
            }
            else
            {
                OnNotEnoughtEnergy();
            }
        }
        else
        {
            ManagerSingleton<DataManager>.get.streaming.dayEndsEvent.AddListener(this);

            if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable("intro_energy_consume_enabled", 0) == 0
                    && ManagerSingleton<TimeManager>.get != null)
            {
                ManagerSingleton<TimeManager>.get.TimeScale = ETimeScale.X0;
            }
        }

        AnalyticsTracker.TrackEvent(AnalyticsCategoty.Features, "Youtuber", "Edition", 1);

    }

    /// <summary>
    /// The badge value is taken as the fraction removed from the cost. For example,
    /// EditorEnergyCost 10 with a badge value of 0.25 gives 10 × 0.75 = 7.5.
    /// </summary>
    private float GetModifiedEnergyCost()
    {
        float reducedEnergyCost = ManagerSingleton<DataManager>.get.db.Badges.GetBadgeValueAsDecimal(BadgeType.Unstoppable);
        return EditorEnergyCost * (1 - reducedEnergyCost);
    }

    private void OnNotEnoughtEnergy()
    {
        // The error notification expires one time unit after the current game time.
        ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
        {
            expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1f,
            extra_data = "",
            notification_queue = NotificationQueueType.GameError,
            text = "_error_message_not_enough_energy"
        }, true);

        // Leaves the editor immediately; on this path the day-end listener was never added.
        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
    }

    public override void OnExitImpl()
    {
        if (ConsumeEnergy)
        {
            // Deducts the same badge-reduced cost that was checked on entry, passed as a negative
            // change.
            ManagerSingleton<DataManager>.get.energy.ModifyEnergy(-GetModifiedEnergyCost(), false);
        }
        base.OnExitImpl();

        ManagerSingleton<DataManager>.get.streaming.dayEndsEvent.RemoveListener(this);

        if (ManagerSingleton<DataManager>.get != null)
        {
            ManagerSingleton<DataManager>.get.inventory.CheckingAllObsolescenceItems();
        }
    }
}
