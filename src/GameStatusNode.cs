/*
 * Reports one piece of game status as a string, chosen by status: the current game state's name,
 * the current scene's name or the raw time value as text.
 */
using UnityEngine;
using XNode;
using MelroTia;

[CreateNodeMenu("Variables/Game/Get Game Status")]
[NodeWidth(250)]
public class GameStatusNode : BaseVariableNode
{

    public string value;

    [NodeEnum]
    public GameStatus status;

    public override object GetValue(NodePort port)
    {
        if (port.IsOutput)
        {
            // Without the controller instance nothing is read, and status values with no case also
            // give null.
            if (NorsatixController.Instance != null)
            {
                switch (status)
                {
                    case GameStatus.CurrentGameState:
                        return ManagerSingleton<GameStateManager>.Get.currentState.name;

                    case GameStatus.CurrentScene:

                        return ManagerSingleton<MelroTia.Manager.SceneManager>.Get.currentScene.ToString();

                    case GameStatus.CurrentTime:
                        return ManagerSingleton<TimeManager>.Get.Time.Value.ToString();


                }
            }


        }

        return null;
    }


}
