/*
 * Action node that writes the chosen weather, from the port or the field, into the save game; it
 * does nothing without a DataManager.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Gameplay/Weather")]
public class SetWeatherNode : ActionNode
{
    public Weather weather;
    public override void ExecuteAction()
    {
        if (ManagerSingleton<DataManager>.get != null)
        {
            Weather _weather = GetInputValue("weather", weather);
            ManagerSingleton<DataManager>.get.saveGame.weather = _weather;
        }
    }
}
