/*
 * Outputs on badgePrice whatever the tickets manager's GetCheapestBadge returns; other ports and
 * input ports return null.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/Badges/Get Cheapest Badge")]
public class GetCheapestBadge : BaseVariableNode
{

    public int badgePrice;

    public override object GetValue(NodePort port)
    {
        if (port != null && port.IsOutput)
        {
            if ("badgePrice".CompareTo(port.fieldName) == 0)
            {
                return ManagerSingleton<DataManager>.Get.tubiTicketsManager.GetCheapestBadge();
            }


        }

        return null;
    }
}
