/*
 * Base for logic nodes. ExecutePort runs every SentenceNode connected to the given port, in
 * connection order, and skips null ports, missing nodes and nodes of other kinds.
 */
using System.Collections.Generic;
using XNode;
using UnityEngine;

public abstract class VisualLogicNode : Node
{
    protected void ExecutePort(NodePort port)
    {
        if (port == null)
        {
            return;
        }

        List<NodePort> connections = port.GetConnections();
        for (int i = 0; i < connections.Count; i++)
        {
            if (connections[i].node != null)
            {
                SentenceNode s = connections[i].node as SentenceNode;
                if (s != null)
                {
                    s.ExecuteNode();
                }
            }
        }
    }
}
