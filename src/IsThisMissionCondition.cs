/*
 * Goes to isThis when the mission, taken from its input or field, is the same object as the graph
 * that owns this node. Goes to isNotThis otherwise.
 */
using XNode;
using UnityEngine;

[CreateNodeMenu("Condition/Missions/Check is this mission Condition")]
public class IsThisMissionCondition : SentenceNode 
{
	public MissionLogic mission;
	public SentencePort isThis;
	public SentencePort isNotThis;

	protected override void Execute()
	{
		if (GetInputValue("mission", mission) == graph) ExecutePort(GetOutputPort("isThis"));
        else ExecutePort(GetOutputPort("isNotThis"));
    }
}
