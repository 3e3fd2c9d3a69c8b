/*
 * For any output port, turns the float input into a YoutuberID by truncating it and logging the
 * integer, and returns YoutuberID.None when no enum member has that value.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Operators/Convert/Float to youtuber")]
public class FloatToYoutuberOperatorNode : OperatorNode
{
    public float inputFloat;
    public YoutuberID outputYoutuber;

    public override object GetValue(NodePort port)
    {
        if (port != null && port.IsOutput)
        {
            int conv = (int)GetInputValue<float>("inputFloat", inputFloat);
            Debug.Log("conv=" + conv);
            if (System.Enum.IsDefined(typeof(YoutuberID), conv))
                return (YoutuberID)conv;
            else
                return YoutuberID.None;
        }

        return null;
    }
}
