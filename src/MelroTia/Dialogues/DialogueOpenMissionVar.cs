/*
 * Reads a named local variable from the opened mission matching the assigned mission's type and
 * name. Null comes back for input ports, an unset mission, a missing manager, a missing match, or
 * an absent variable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using XNode;


namespace MelroTia.Dialogues
{	
	[CreateNodeMenu("Dialogues/Getters/Missions/OpenMissionVar")]
	public class DialogueOpenMissionVar : DialogueNode
	{	
		public MissionLogic mission;
		public string varName;
		public float value;
		
		public override bool IsAvailable()
		{
			return true;
		}
		
		public override object GetValue(NodePort port)
		{			
			if (port.IsOutput)
			{
				MissionLogic openMission = null;
				if (mission != null && ManagerSingleton<MissionManager>.get)
				{
					// Only opened missions of the assigned mission's type are searched, and the
					// first whose name compares equal is used.
					openMission = ManagerSingleton<MissionManager>.get.GetOpenedMissions(mission.missionType).Find(x => x.name.CompareTo(mission.name) == 0);
				}
				
				if (openMission && openMission.localVariables != null && openMission.localVariables.ContainsKey(varName))
				{
					return openMission.localVariables[varName];
				}
			}
			
			return null;
		}
	}
}
