/*
 * Outputs the name of the current or previous game state, chosen by gameStateType, on the value
 * port.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/Flow/GameState")]
[NodeWidth(200)]
public class GetGameStateValueText : BaseVariableNode
{

    public string value;
    public enum GameStateType { Current, Previous }
    public GameStateType gameStateType;

    public override object GetValue(NodePort port)
    {
        if (port.IsOutput && port.fieldName == "value")
        {
            // Null is returned when the manager is missing, when the chosen state is null, or when
            // another port asks.
            if (ManagerSingleton<GameStateManager>.Get != null)
            {
                if( gameStateType == GameStateType.Current)
                {
                    if (ManagerSingleton<GameStateManager>.Get.currentState != null)
                        return ManagerSingleton<GameStateManager>.Get.currentState.name;
                }
                else if(gameStateType == GameStateType.Previous)
                {
                    if (ManagerSingleton<GameStateManager>.Get.previousState != null)
                        return ManagerSingleton<GameStateManager>.Get.previousState.name;
                }            
            }
        }

        return null;
    }


}
