/*
 * Action node that configures the photo-taking game state with the capture mode and a one-element
 * array holding the chosen YouTuber.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Social/Take photo")]
public class TakePhotoAction : ActionNode
{
    [SerializeField]
    private PhotoMode _mode = PhotoMode.ControlledCapture;

    [SerializeField]
    private YoutuberID _youtuber;

    public override void ExecuteAction()
    {
        // The state is initialized before the switch below, so it already holds these settings
        // when it becomes current.
        ManagerSingleton<GameStateManager>.get.GetGameState<GameStateTakePhoto>("GameStateTakePhoto").Initialize(_mode, new YoutuberID[] { GetInputValue("_youtuber", _youtuber) });
        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateTakePhoto");
    }
}
