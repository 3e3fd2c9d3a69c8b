/*
 * Dialogue node that completes the open mission matching the assigned mission asset's name; it
 * does nothing if no asset is set or no matching mission is open.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Actions/Missions/Complete")]
	public class DialogueActionCompleteMission : DialogueAction
	{
		[SerializeField]
		private MissionLogic mission;

		public override void Execute()
		{
			if (!(mission != null))
			{
				return;
			}
			MissionLogic openMission = MissionManager.get.GetOpenMissionByName(mission.name);
			if (openMission != null)
			{
				openMission.Complete();
			}
		}

		public override bool IsAvailable()
		{
			return true;
		}
	}
}
