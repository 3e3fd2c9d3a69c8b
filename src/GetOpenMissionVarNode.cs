/*
 * Graph variable node that reads one local variable from the currently open copy of a chosen
 * mission. It matches that copy by mission type and asset name.
 */
using System;
using XNode;

[CreateNodeMenu("Variables/Missions/Get Mission Var")]
public class GetOpenMissionVarNode : BaseVariableNode
{
    public MissionLogic mission;
    public string varName;
    public float value;

    public override object GetValue(NodePort port)
    {
        if (port.IsOutput)
        {
            MissionLogic varmission = null;
            // The lookup runs only when a mission is assigned and a MissionManager exists. An
            // opened mission counts when its name equals the asset's name.
            if (mission!=null && ManagerSingleton<MissionManager>.get)
            {
                varmission = ManagerSingleton<MissionManager>.get.GetOpenedMissions(mission.missionType).Find(x => x.name.CompareTo(mission.name) == 0);
            }
            // Null is returned when the mission is not open, has no variables, or lacks varName.
            if (varmission != null && varmission.localVariables != null && varmission.localVariables.ContainsKey(varName))
            {
                return varmission.localVariables[varName];
            }
        }
        return null;
    }
}
