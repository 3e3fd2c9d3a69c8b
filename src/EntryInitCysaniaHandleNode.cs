/*
 * Entry node whose Execute runs the sentence nodes connected to its next port.
 */
using XNode;

[Node.NodeTint("#cc0000")]
[Node.CreateNodeMenu("Entry/Init cysaniaHandle logic")]
public class EntryInitCysaniaHandleNode : VisualLogicNode
{
    public SentencePort next;

    public void Execute()
    {
        ExecutePort(GetOutputPort("next"));
    }
}
