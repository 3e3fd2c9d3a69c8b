/*
 * A graph node that holds a target position and Y rotation for characters, handed to other nodes
 * through its output port. It also carries an optional rule for a character's walking agent.
 */
using XNode;
using UnityEngine;

namespace MelroTia.HeartScenes
{
    [Node.CreateNodeMenu("Heart Scene/Position")]
    [Node.NodeWidth(250)]
    [Node.NodeTint("#88cc88")]
    public class HeartSceneNodePosition : HeartSceneNode
    {
        [Output(ShowBackingValue.Never)]
        public HeartSceneNodePosition output;

        public Vector3 charPosition;
        public float charRotation;

        public bool enableAgent;
        public bool disableAgent;

        public void CheckAgent(CharacterBase characterBase)
        {
            if (characterBase != null)
            {
                // enableAgent wins when both flags are set; with neither set, the character is
                // left unchanged.
                if (enableAgent)
                {
                    characterBase.EnableWalking(false);
                }
                else if (disableAgent)
                {
                    characterBase.DisableWalking(true);
                }
            }
        }

        // Return the correct value of an output port when requested
        public override object GetValue(NodePort port)
        {
            // The output port yields this node itself, so inputs wired to it receive the whole
            // position object.
            return port.IsOutput && port.fieldName.CompareTo("output") == 0 ? this : base.GetValue(port);
        }
    }
}
