/*
 * Base for action nodes, which are run through ExecuteNode when an upstream port executes them.
 */
using XNode;
using UnityEngine;

[Node.NodeTint("#0066aa")]
public abstract class SentenceNode : VisualLogicNode
{
    public SentencePort Previous;

    protected abstract void Execute();

    public void ExecuteNode()
    {
        Execute();
    }
}
