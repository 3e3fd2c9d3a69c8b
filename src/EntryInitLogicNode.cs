/*
 * Starting point run at the end of the graph's Run, triggering the nodes linked to next.
 */
using XNode;

[Node.NodeTint("#cc0000")]
[Node.CreateNodeMenu("Entry/Init logic")]
public class EntryInitLogicNode : VisualLogicNode
{
    public SentencePort next;

    public void Execute()
    {
        ExecutePort(GetOutputPort("next"));
    }
}
