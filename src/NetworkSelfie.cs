/*
 * Starts a selfie when the upgrade item is used. If the drone recording check passes, the player
 * is warped to the walk point named in the prefab. Only when that warp completes is the photo game
 * state set up and entered.
 */
using UnityEngine;

/// <summary>
/// Triggers behaviour to take a selfie
/// </summary>
public class NetworkSelfie : NetworkUpgradeItem
{
    // =========================================================================================================================
    
    //To edit in prefab
    [SerializeField] WalkPointName _walkPointSelfie;

    // =========================================================================================================================

    public override void ApplyInteraction()
    {
        base.ApplyInteraction();

        // Returns before any warp if the drone cannot record, so the player is never moved for a
        // photo that cannot be taken.
        if (!ManagerSingleton<DataManager>.get.drone.CanRecord(true))
        {
            return;
        }
        WalkPoint walkpoint = _walkPointSelfie.FindWalkPoint();

        if (walkpoint == null)
        {
            Debug.LogError("No found WalkPoint for \"" + _walkPointSelfie.ToString() + "\"");
            return;
        }

        ManagerSingleton<PlayerManager>.get.WarpToWalkpoint(walkpoint, true, StartPhotoMode, true);
    }

    void StartPhotoMode()
    {
        // The photo state is configured before the switch, so it is entered already in
        // controlled-capture mode.
        ManagerSingleton<GameStateManager>.get.GetGameState<GameStateTakePhoto>("GameStateTakePhoto").Initialize(PhotoMode.ControlledCapture);
        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateTakePhoto");
    }
}
