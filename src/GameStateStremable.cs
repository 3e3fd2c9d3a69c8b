/*
 * Entry state for a recording spot that prepares a stream or aborts to idle. On entry it overrides
 * the player's animations, optionally marks its screenplays as discovered, unequips the held item
 * and sends the drone off screen. If the drone cannot record it returns to idle. If the drone has
 * no free memory it returns to idle and posts an error notification. Otherwise it plays passive
 * poses, resets and fills the videoData held by GameStatePrepareStream with this spot's
 * screenplays, poses, pose targets and trends. It then moves to the configured storage state or to
 * GameStatePrepareStream, which reads that shared videoData.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Game States/Stremable")]
public class GameStateStremable : GameStateBase
{
    /// <summary>
    /// Screenplays offered at this spot; copied into videoData on entry.
    /// </summary>
    [SerializeField] private List<Screenplay> screenplays;
    /// <summary>
    /// When true, entering this state marks every configured screenplay as discovered by asset
    /// name.
    /// </summary>
    [SerializeField] private bool unlockScreenplays = false;
    /// <summary>
    /// Name of a storage UI state to open before preparing the stream; empty or "None" goes
    /// directly to GameStatePrepareStream.
    /// </summary>
    [SerializeField] [GameStateName("GameStateUIInventory")]private string gameStateStorage = null;

    public AnimationDefinition poseStreaming;
    public AnimationDefinition poseHappy, poseAngry;

    [SerializeField] AnimationDefinition pPosePasive;
    public AnimationDefinition poseExhausted;
    public AnimationDefinition poseByeExhausted;
    public AnimationDefinition poseExtra1, poseExtra2, poseExtra3;

    // Player Pose targets
    [SerializeField] AnimationDefinition pPoseTargetIdle;
    [SerializeField] AnimationDefinition pPoseTargetThink;
    [SerializeField] AnimationDefinition pPoseTargetByeGood;
    [SerializeField] AnimationDefinition pPoseTargetByeBad;
    [SerializeField] AnimationDefinition pPoseTargetExtra1;
    [SerializeField] AnimationDefinition pPoseTargetExtra2;
    [SerializeField] AnimationDefinition pPoseTargetExtra3;
    [SerializeField] AnimationDefinition pPoseTargetByeExhaust;

    [SerializeField] PlayerAnimOverrider playerAnimOverrider;

    /// <summary>
    /// Performs no filtering and returns the same copy as GetScreenplays.
    /// </summary>
    public List<Screenplay> GetActiveScreenplays()
    {
        return GetScreenplays();
    }
    public List<Screenplay> GetScreenplays()
    {
        // Builds a new list, so callers can change it without touching the serialized list; the
        // Screenplay objects themselves are shared.
        List<Screenplay> items = new List<Screenplay>();

        foreach (var sp in screenplays)
        {
            items.Add(sp);
        }

        return items;
    }

    public override void OnEnterImpl()
    {
        playerAnimOverrider.Override();

        if (unlockScreenplays)
        {
            for (int i = 0; i < this.screenplays.Count; ++i)
            {
                ManagerSingleton<DataManager>.get.db.ScreenplayDiscovery.Discover(this.screenplays[i].name);
            }
        }

        ManagerSingleton<PlayerManager>.get.UnEquipItem();



        Dron drone = ManagerSingleton<DataManager>.get.drone.GetDrone();
        if (drone)
        {
            drone.MoveOutScreen();
        }

        var gsPrepareStream = ManagerSingleton<GameStateManager>.get.GetGameState<GameStatePrepareStream>("GameStatePrepareStream");
        // Recording capability is checked only when the video data does not ask to ignore drone
        // features.
        if (!gsPrepareStream.videoData.ignoreDroneFeatures && !ManagerSingleton<DataManager>.get.drone.CanRecord())
        {
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
            return;
        }

        // Zero free memory takes the error branch below.
        if (ManagerSingleton<DataManager>.get.drone.DroneFreeMemory > 0)
        {
            // Poses are started before any state change so the player and target are already
            // posing when the next state opens.
            PlayPasivePose();

            // Reset clears the shared video data before it is filled, so values from an earlier
            // stream do not carry over.
            gsPrepareStream.videoData.Reset();

            // Lets the prepare state know which spot started the stream.
            gsPrepareStream.videoData.entryGameState = this;

            gsPrepareStream.videoData.screenplays = GetActiveScreenplays();

            // Some videoData fields are fed from another pose: poseByeExhausted goes to
            // pPoseByeExhaust, poseStreaming also fills pPosePlaying, and pPoseTargetByeGood goes
            // to pPoseTargetBye.
            gsPrepareStream.videoData.poseStreaming = poseStreaming;
            gsPrepareStream.videoData.poseExhausted = poseExhausted;
            gsPrepareStream.videoData.pPoseByeExhaust = poseByeExhausted;

            gsPrepareStream.videoData.poseHappy = poseHappy;
            gsPrepareStream.videoData.poseAngry = poseAngry;
            gsPrepareStream.videoData.pPosePlaying = poseStreaming;

            // Player Pose Targets
            gsPrepareStream.videoData.pPoseTargetIdle = pPoseTargetIdle;
            gsPrepareStream.videoData.pPoseTargetThink = pPoseTargetThink;
            gsPrepareStream.videoData.pPoseTargetBye = pPoseTargetByeGood;
            gsPrepareStream.videoData.pPoseTargetByeBad = pPoseTargetByeBad;
            gsPrepareStream.videoData.pPoseExtra1 = poseExtra1;
            gsPrepareStream.videoData.pPoseExtra2 = poseExtra2;
            gsPrepareStream.videoData.pPoseExtra3 = poseExtra3;
            gsPrepareStream.videoData.pPoseTargetExtra1 = pPoseTargetExtra1;
            gsPrepareStream.videoData.pPoseTargetExtra2 = pPoseTargetExtra2;
            gsPrepareStream.videoData.pPoseTargetExtra3 = pPoseTargetExtra3;
            gsPrepareStream.videoData.pPoseTargetByeExhaust = pPoseTargetByeExhaust;

            // Forced trends are applied first, then the trends found around the player's current
            // position are added to the streaming data.
            gsPrepareStream.videoData.ApplyForcedTrends();
            var sceneTrends = ManagerSingleton<DataManager>.get.trends.GetSceneTrends(ManagerSingleton<PlayerManager>.get.Player.transform.position);
            ManagerSingleton<DataManager>.get.streaming.AddTrends(sceneTrends);


            if (!string.IsNullOrEmpty(gameStateStorage) && gameStateStorage != "None")
            {
                var storage = ManagerSingleton<GameStateManager>.get.GetGameState<GameStateUIStorage>(gameStateStorage);
                if (storage != null)
                {
                    // The channel type is set on the storage state before switching to it, so it
                    // is in place when that state opens.
                    storage.channelType = ChannelType.ulive;
                }
                ManagerSingleton<GameStateManager>.get.ChangeGameState(gameStateStorage);
            }
            else
            {
                ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStatePrepareStream");
            }
        }
        else
        {
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
            // The notification expires one TimeManager time unit after now and goes to the
            // GameError queue.
            ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
            {
                expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1,
                extra_data = "",
                notification_queue = NotificationQueueType.GameError,
                text = "_error_message_drone_full"
            });
        }
    }

    void PlayPasivePose()
    {
        // Each pose is skipped if its definition is missing or has no animation name.
        if (pPosePasive != null && !string.IsNullOrEmpty(pPosePasive.animation))
        {
            ManagerSingleton<PlayerManager>.get.CharacterBase.animator.CrossFadeInFixedTime(pPosePasive.animation, 0.5f, -1, pPosePasive.startTime);
        }

        if (pPoseTargetIdle != null && !string.IsNullOrEmpty(pPoseTargetIdle.animation))
        {
            // The idle target pose is applied to the channel stream state's target character,
            // using that character's own sex.
            var gs = ManagerSingleton<GameStateManager>.get.GetGameState<GameStateChannelStream>("GameStateChannelStream");
            if (gs != null && gs.targetCharacterBase != null)
            {
                pPoseTargetIdle.ReplaceAnimatorAndPlay(gs.targetCharacterBase.animator, gs.targetCharacterBase.characterSex);
            }
        }
    }

    public override void OnUpdateImpl()
    {

    }

    public override void OnExitImpl()
    {

    }
}
