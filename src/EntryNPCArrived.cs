/*
 * Entry node tied to an NPC walk point; Execute runs the nodes linked to next.
 */
using XNode;
using UnityEngine;

[Node.NodeTint("#cc0000")]
[Node.CreateNodeMenu("Entry/NPC/Arrived")]
public class EntryNPCArrived : VisualLogicNode
{
    public SentencePort next;
    [SerializeField] private WalkPointName anchorName;

    public string GetAnchorName()
    {
        // Returns the connected anchorName input if there is one, otherwise the name of the
        // selected walk point.
        return GetInputValue("anchorName", anchorName.ToString());
    }

    public void Execute()
    {
        ExecutePort(GetOutputPort("next"));
    }
}
