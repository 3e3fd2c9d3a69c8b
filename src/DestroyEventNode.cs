/*
 * Entry node for destroy logic: when Execute is called, it runs whatever is connected to its next
 * output.
 */
using UnityEngine;
using UnityEngine.Events;
using XNode;

[Node.NodeTint("#cc0000")]
[Node.CreateNodeMenu("Entry/Destroy logic")]
[Node.NodeWidth(300)]
public class DestroyEventNode : VisualLogicNode
{

    public SentencePort next;

    public void Execute()
    {
        ExecutePort(GetOutputPort(nameof(next)));
    }
}
