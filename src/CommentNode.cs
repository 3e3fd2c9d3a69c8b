/*
 * Note node holding free text plus a stored width and height, which are hidden from the inspector.
 */
using UnityEngine;
using XNode;

[Node.NodeTint("#666666AA")]
[Node.NodeWidth(400)]
[Node.CreateNodeMenu("Comment")]
public class CommentNode : Node
{
    public string comment;
    [HideInInspector] public int w = 400;
    [HideInInspector] public int h = 200;
}
