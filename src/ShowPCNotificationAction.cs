/*
 * Action node whose ExecuteAction does nothing; its key and multi-line description are serialized
 * but not read here.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Messages/(deprecated) Create breaking news")]
[NodeWidth(300)]
public class ShowPCNotificationAction : ActionNode
{
    public string key;

    [TextArea(3, 10)]
    public string description;

    public override void ExecuteAction()
    {
    }
}
