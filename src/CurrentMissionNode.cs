/*
 * Outputs the graph that owns this node when that graph is a MissionLogic, so a mission can refer
 * to itself; otherwise it returns null.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/Missions/Current Object Mission")]
public class CurrentMissionNode : BaseVariableNode
{
    public MissionLogic thisMission;

    public override object GetValue(NodePort port)
    {
        if (port.IsOutput)
        {
            MissionLogic tempMission = graph as MissionLogic;
            if(tempMission != null)
            {
                return tempMission;
            }
        }
        return null;
    }
    
}
