/*
 * Graph variable node that outputs the progress counter of an open mission. It uses the assigned
 * mission, or else the mission graph it belongs to, and also exposes the assigned mission on its
 * input port.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/Missions/Mission progress")]
public class MissionProgressValueNode : BaseVariableNode
{
    public MissionLogic mission;
    public int progressValue;

    public override object GetValue(NodePort port)
    {
        if (port.IsOutput && "progressValue".CompareTo(port.fieldName) == 0)
        {
            if(mission!=null)
            {
                // Progress is taken from the opened instance with the same type and asset name,
                // not from the assigned asset itself.
                MissionLogic missionLogic = ManagerSingleton<MissionManager>.get.GetOpenedMissions(mission.missionType).Find(x => x.name.CompareTo(mission.name) == 0);
                if (missionLogic != null)
                {
                    return missionLogic.value;
                    
                }
                
            }
            else
            {
                // With no mission assigned, the node reports on its own graph when that graph is a
                // mission.
                if(graph is MissionLogic)
                {
                    MissionLogic missionLogic = ManagerSingleton<MissionManager>.get.GetOpenedMissions((graph as MissionLogic).missionType).Find(x => x.name.CompareTo((graph as MissionLogic).name) == 0);
                    if(missionLogic!=null)
                    {
                        return missionLogic.value;
                    }
                }
            }
            // Any output lookup that fails returns 0 as a float, while found values are the int
            // counter.
            return 0f;
        }
        else if (port.IsInput && "mission".CompareTo(port.fieldName) == 0)
        {
            // The "mission" input port hands back the assigned asset.
            return mission;
        }
        return null;
    }
}
