/*
 * Graph action that hands the assigned MissionLogic to the MissionManager, passing true and no
 * third argument.
 */
using XNode;

[CreateNodeMenu("Actions/Missions/Create mission")]
[NodeWidth(300)]
public class CreateMissionAction : ActionNode
{
	public MissionLogic mission;

	public override void ExecuteAction()
	{
		ManagerSingleton<MissionManager>.get.AddMission(mission, true, null);
	}
}
