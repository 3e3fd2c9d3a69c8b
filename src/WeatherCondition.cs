/*
 * Fires truePort when the saved game's current weather equals the weather field; the value comes
 * only from the field, without an input port lookup.
 */
using UnityEngine;
using UnityEngine.Events;
using XNode;

[Node.CreateNodeMenu("Condition/Gameplay/Weather")]
public class WeatherCondition : SentenceNode
{
    public Weather weather;

    public SentencePort truePort;
    public SentencePort falsePort;

    protected override void Execute()
    {
        if(weather == ManagerSingleton<DataManager>.get.saveGame.weather)
        {
            ExecutePort(GetOutputPort(nameof(truePort)));
        }
        else
        {
            ExecutePort(GetOutputPort(nameof(falsePort)));
        }
    }
}
