/*
 * Entry node run by the graph's Interaction call when its interactionType matches; it triggers the
 * nodes linked to next.
 */
using XNode;

[Node.NodeTint("#cc0000")]
[Node.CreateNodeMenu("Entry/Interaction")]
public class EntryInteractionNode : VisualLogicNode
{
    public SentencePort next;

    public InteractionType interactionType;

    public void Execute()
    {
        ExecutePort(GetOutputPort("next"));
    }
}
