/*
 * Outputs the id of the player's equipped item on the value port, or null when the player manager
 * or the equipped item is absent.
 */
using XNode;

[CreateNodeMenu("Variables/Items/Equipped Item")]
public class EquippedItemValueNode : BaseVariableNode
{

    public ItemID value;

    public override object GetValue(NodePort port)
    {
        if (port.IsOutput && port.fieldName == "value")
        {
            if (ManagerSingleton<PlayerManager>.Get != null && ManagerSingleton<PlayerManager>.Get.EquippedItem != null)
            {
                return ManagerSingleton<PlayerManager>.Get.EquippedItem.id;
            }
        }

        return null;
    }


}
