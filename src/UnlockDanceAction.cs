/*
 * Action node that hands the dance ID and the giving YouTuber to the unlock-dance game state,
 * setting both before switching to that state.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Player/Unlock dance")]
public class UnlockDanceAction : ActionNode
{
    public DanceID danceID;
    public YoutuberID youtuberGiver;

    public override void ExecuteAction()
    {
        var state = ManagerSingleton<GameStateManager>.get.GetGameState<GameStateUnlockDance>("GameStateUnlockDance");
        state.danceID = danceID;
        state.youtuberGiver = youtuberGiver;
        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUnlockDance");

    }
}
