/*
 * Outputs the weather stored in the save game for any output port; input ports get null.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/Game/CurrentWeather")]
public class CurrentWeatherValueNode : BaseVariableNode
{

    public Weather weather;

    public override object GetValue(NodePort port)
    {
        if (port.IsOutput)
        {
            return ManagerSingleton<DataManager>.Get.saveGame.weather;            
        }
        else
            return null;
    }
    

}
