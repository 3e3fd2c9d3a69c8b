/*
 * Graph variable node that outputs the current game time, or its year plus one, from the
 * TimeManager.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/Game/Time")]
public class TimeValueNode : BaseVariableNode
{
    public GameDateTime time;
    public int year;

    public override object GetValue(NodePort port)
    {
        if (port.IsOutput)
        {
            if (port.fieldName == "time")
            {
                // Without a TimeManager, both outputs fall back to the integer 0 instead of a time
                // value.
                if(ManagerSingleton<TimeManager>.get!=null) return ManagerSingleton<TimeManager>.get.Time;

                return 0;
                
            }
            else if (port.fieldName == "year")
            {
                // The year output adds one to the time's Year before returning it.
                if (ManagerSingleton<TimeManager>.get != null) return ManagerSingleton<TimeManager>.get.Time.Year+1;

                
                return 0;
            }
            
        }
        // Input ports and unknown output names give null.
        return null;
    }
}
