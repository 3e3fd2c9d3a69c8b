/*
 * Wraps a NavMeshAgent reference in an event payload. The data setter only stores NavmeshAgentData
 * values and silently ignores any other type.
 */
using UnityEngine.AI;
using UnityEngine;

public class NavmeshAgentData : GameEventData
{
    public NavMeshAgent Agent;
}


[CreateAssetMenu(menuName = "Game Events/Navmesh Agent")]
public class NavmeshAgentEvent : GameEvent
{
    [Space]
    [SerializeField] NavmeshAgentData _agentdata;

    public override GameEventData data
    {
        get => _agentdata;
        set
        {
            if (value is NavmeshAgentData agentData)
                _agentdata = agentData;
        }
    }

    public override System.Type GetDataType() => typeof(NavmeshAgentData);
}
