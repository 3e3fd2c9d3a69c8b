/*
 * Outputs the Weather input's underlying enum value as an int on outputInt.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Operators/Convert/Weather To Int")]
public class WeatherToIntNode : OperatorNode
{
    public Weather inputWeather;
    public int outputInt;

    public override object GetValue(NodePort port)
    {
        if (port != null && port.IsOutput)
        {
            if (port.fieldName == "outputInt")
                return (int)GetInputValue<Weather>("inputWeather", inputWeather);
            
        }

        return null;
    }
}
