/*
 * Answers only the progressValue port, with the value of the open mission whose name matches the
 * assigned mission. It returns 0 when the manager or the open mission is missing, and null for
 * other ports.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Getters/Missions/Progress")]
	public class DialogueMissionProgress : DialogueNode
	{	
		public MissionLogic mission;
		
		public int progressValue;

		public override bool IsAvailable()
		{
			return true;
		}

		public override object GetValue(NodePort port)
		{		
			if (port != null && "progressValue".CompareTo(port.fieldName) == 0)
			{
				if (ManagerSingleton<MissionManager>.get != null)
				{
					// mission must be assigned before this port is read, since its name is used
					// directly.
					MissionLogic openMission = ManagerSingleton<MissionManager>.get.GetOpenMissionByName(mission.name);
					if (openMission != null)
					{
						return openMission.value;
					}
				}

				return 0;
			}
			
			return null;
		}
	}
}
