/*
 * Checks whether the NPC that owns this graph stands at a named walk point. It fires itIs or
 * itIsNot based on the distance from the NPC object to that anchor.
 */
using Cinemachine;
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("Condition/NPC/Is in WalkPoint")]
[Node.NodeWidth(300)]
public class ObjectInAnchorCondition : SentenceNode
{
    public SentencePort itIs;
    public SentencePort itIsNot;

    [SerializeField] private WalkPointName anchorName;

    protected override void Execute()
    {
        // This local hides the field, so the rest of the method uses the port value when the port
        // is connected.
        WalkPointName anchorName = GetInputValue("anchorName", this.anchorName);
        NPCLogic npc = graph as NPCLogic;
        // When the graph is not an NPCLogic, the NPC object is missing, or no anchor is found,
        // neither port fires and the flow stops at this node.
        if (npc != null)
        {
            // The anchor is requested by the enum member's name as text.
            Transform anchor = npc.GetAnchor(anchorName.ToString());

            if (npc.NPCGo == null)
            {
                return;
            }

            if (anchor != null)
            {
                // The test is strictly less than 0.2 units: at exactly 0.2 apart, the flow goes to
                // itIsNot.
                if (Vector3.Distance(anchor.position, npc.NPCGo.transform.position) < 0.2f)
                {
                    ExecutePort(GetOutputPort(nameof(itIs)));
                    return;
                }
                else
                {
                    ExecutePort(GetOutputPort(nameof(itIsNot)));
                }
            }
        }
    }
}
