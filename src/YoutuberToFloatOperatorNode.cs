/*
 * For any output port, converts the youtuber input to its enum value as a float, logging the
 * number first.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Operators/Convert/youtuber to float")]
public class YoutuberToFloatOperatorNode : OperatorNode
{
    public YoutuberID inputYoutuber;
    public float outputFloat;

    public override object GetValue(NodePort port)
    {
        if (port != null && port.IsOutput)
        {
            // The cast goes through int, so the float always holds a whole number.
            float conv = (int)GetInputValue<YoutuberID>("inputYoutuber", inputYoutuber);
            Debug.Log("conv=" + conv);
            
                return conv;
        }

        return null;
    }
}
