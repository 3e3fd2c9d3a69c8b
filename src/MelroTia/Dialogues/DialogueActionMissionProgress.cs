/*
 * Dialogue node that updates an open mission found by name: it completes it, completes it without
 * success, or sets its progress from the input port or field.
 */
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Actions/Missions/Set progress")]
	public class DialogueActionMissionProgress : DialogueAction
	{
		public MissionLogic mission;

		public int progressValue;

		public bool complete;

		public bool success = true;

		public override void Execute()
		{
			MissionLogic openMission = MissionManager.get.GetOpenMissionByName(mission.name);
			if (openMission != null)
			{
				// success matters only when complete is set; otherwise the progress value is
				// applied.
				if (complete && success)
				{
					openMission.Complete();
				}
				else if (complete && !success)
				{
					openMission.CompleteMissionWithoutSuccess();
				}
				else
				{
					int progress = GetInputValue("progressValue", progressValue);
					openMission.SetProgress(progress);
				}
			}
		}

		public override bool IsAvailable()
		{
			return true;
		}
	}
}
