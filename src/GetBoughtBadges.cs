/*
 * Outputs the badges owned by the player, as returned by the tickets manager, on the badges port;
 * other ports return null.
 */
using System.Collections.Generic;
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/Badges/Get Bought Badges")]
public class GetBoughtBadges : BaseVariableNode
{
    public List<DB.CurrentBadges> badges;

    public override object GetValue(NodePort port)
    {
        if (port != null && port.IsOutput)
        {
            if ("badges".CompareTo(port.fieldName) == 0)
            {
                return ManagerSingleton<DataManager>.Get.tubiTicketsManager.GetOwnedBadges();
            }
        }

        return null;
    }
}
