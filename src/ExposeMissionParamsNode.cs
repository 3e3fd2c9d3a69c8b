/*
 * Exposes the mission type of a connected or inspector-set MissionLogic on the type port; a
 * missing mission or any other port gives null.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Operators/Expose/Mission params")]
public class ExposeMissionParamsNode : OperatorNode
{
    
    public MissionLogic mission;
    public MissionType type;

    public override object GetValue(NodePort port)
    {
        if (port != null && port.IsOutput)
        {
            MissionLogic missionInput = GetInputValue<MissionLogic>("mission", mission);
            if (missionInput == null) return null;

            if (port.fieldName == "type")
            {
                
                return missionInput.missionType;
                
            }
        }

        return null;
    }
}
