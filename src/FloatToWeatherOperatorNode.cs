/*
 * Casts the float input to a Weather value through int, so 1.7 truncates to 1 and picks the
 * Weather member with value 1.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Operators/Convert/Float to Weather")]
public class FloatToWeatherOperatorNode : OperatorNode
{
    public float inputFloat;
    public Weather outputWeather;

    public override object GetValue(NodePort port)
    {
        if (port != null && port.IsOutput)
        {
            if (port.fieldName == "outputWeather")
                
                return (Weather)(int)GetInputValue<float>("inputFloat", inputFloat);
        }

        return null;
    }
}
