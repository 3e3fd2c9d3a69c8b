/*
 * For the outputOrderLogic port, casts the mission input to OrderLogic when its runtime type is
 * OrderLogic or derives from it; other missions give null.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Operators/Convert/Mission To Order")]
public class MissionToOrderOperationNode : OperatorNode
{
    public MissionLogic inputMissionLogic;
    public OrderLogic outputOrderLogic;

    public override object GetValue(NodePort port)
    {
        if (port != null && port.IsOutput)
        {
            if (port.fieldName == "outputOrderLogic")
            {
                MissionLogic missionLog = GetInputValue<MissionLogic>("inputMissionLogic", inputMissionLogic);
                
                // IsAssignableFrom on the runtime type works like an is check, so subclasses of
                // OrderLogic pass.
                if(typeof(OrderLogic).IsAssignableFrom((missionLog.GetType())))
                {
                    return (OrderLogic)missionLog;
                }
            }
        }

        return null;
    }
}
