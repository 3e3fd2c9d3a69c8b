/*
 * Compares two missions by their name, not by reference. Two separate mission assets with the same
 * name therefore go to the equal port.
 */
using XNode;
using UnityEngine;

[CreateNodeMenu("Condition/Missions/Compare two missions")]
public class CheckIsMissionCondition : SentenceNode 
{
	public MissionLogic missionA;
	public MissionLogic missionB;

    public SentencePort equal;
    public SentencePort different;
	
	protected override void Execute()
	{
		var a = GetInputValue("missionA", missionA);
		var b = GetInputValue("missionB", missionB);
        if (a.name == b.name) ExecutePort(GetOutputPort("equal"));
		else ExecutePort(GetOutputPort("different"));
	}
}
