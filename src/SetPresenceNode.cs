/*
 * Action node that activates a platform presence entry, taking the ID from the connected port when
 * present, else from the field.
 */
using XNode;

[CreateNodeMenu("Actions/Platform Features/Activate Presence")]
[NodeWidth(300)]
public class SetPresenceNode : ActionNode
{
    public PresenceID id;
    public override void ExecuteAction()
    {
        PresenceID _id = GetInputValue("id", id);

        PresenceManagerBase<PresenceManagerStandalone>.Get.ActivatePresence(_id);
    }
}
