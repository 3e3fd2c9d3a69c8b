/*
 * Switches to the scene-change game state bound for destinationScene, clearing the preferred spawn
 * anchor first.
 */
using UnityEngine;

public class SignalReceiverChangeScene : MonoBehaviour
{
    public SceneType destinationScene = SceneType.None;

    public void ChangeScene()
    {
        SpawnerManager.get.PreferredAnchor = "";
        GameStateChangeScene.nextScene = destinationScene;
        GameStateManager.get.ChangeGameState(EGameState.GameStateChangeScene);
    }
}
