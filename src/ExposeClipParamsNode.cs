/*
 * Breaks a video clip record into outputs. Querying the score port returns the score of the
 * connected clip, or of the node's own clip field when nothing is connected.
 */
using UnityEngine;
using XNode;
using MelroTia;

[XNode.Node.CreateNodeMenu("Operators/Expose/Clip params")]
public class ExposeClipParamsNode : OperatorNode
{
    public DB.VideoClip clip;

    public int score;

    // Return the correct value of an output port when requested
    public override object GetValue(NodePort port)
    {
        if (port != null && port.IsOutput)
        {
            var InputItem = this.GetInputValue<DB.VideoClip>("clip", this.clip);

            // A null clip, or any other port name, yields null.
            if (InputItem != null && port.fieldName == nameof(this.score))
            {
                return InputItem.score;
            } 
        }

        return null;
    }
}
