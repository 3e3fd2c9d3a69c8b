/*
 * Outputs the tickets manager's ticket count on the tubiTickets port, cast to int; other ports
 * return null.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/Game/Get Current Tubi Tickets")]
public class GetCurrentTubiTickets : BaseVariableNode
{

    public int tubiTickets;

    public override object GetValue(NodePort port)
    {
        if (port != null && port.IsOutput)
        {
            if( "tubiTickets".CompareTo(port.fieldName) == 0)
            {
                return (int)ManagerSingleton<DataManager>.Get.tubiTicketsManager.GetTubiTickets();
            }

            
        }

        return null;
    }
}
