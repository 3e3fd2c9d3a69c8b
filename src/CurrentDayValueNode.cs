/*
 * Outputs the current in-game day as the floored time value, so 3.6 becomes 3, or 0 when the time
 * manager is missing.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/Game/CurrentDay")]
public class CurrentDayValueNode : BaseVariableNode
{

    public float day;

    public override object GetValue(NodePort port)
    {
        if (port.IsOutput)
        {
            if (ManagerSingleton<TimeManager>.Get != null)
            {
                return Mathf.Floor(ManagerSingleton<TimeManager>.Get.Time.Value);
            }

            return 0;
        }
        else
            return null;
    }
    

}
