/*
 * Reports an assigned mission's goal and the live progress of the mission MissionManager finds
 * under the same name. Output ports return 0f when no mission is set, no MissionManager exists, or
 * no mission with that name is found. Input ports, and unmatched output fields once a mission is
 * found, get null.
 */
using UnityEngine;
using UnityEngine.UI;
using XNode;


namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Variables/Get Mission Variable"), NodeWidth(400)]
	public class DialogueGetMissionVariable : DialogueNode
	{	
		
		public int goal; 
		
		public int progressValue;
		
		public float progressPercent;
		
		public MissionLogic mission;
		
		public override bool IsAvailable()
		{
			return true;
		}
		
		public override object GetValue(NodePort port)
		{			
			if (port.IsOutput)
			{
                if (mission == null)
                {
                    return 0f;
                }

                if (ManagerSingleton<MissionManager>.get == null)
                {
                    return 0f;
                }
                
                // The goal is read from the assigned mission itself. Only progress values need the
                // instance found by name below.
                if (port.fieldName == "goal")
				{
                    return mission.GetGoal();
				}

                MissionLogic openMission = ManagerSingleton<MissionManager>.get.GetMissionByName(mission.name);
                
                if (openMission == null)
                {
                    return 0f;
                }

                if (port.fieldName == "progressValue")
				{
					return openMission.GetProgressValue();
				}
				else if (port.fieldName == "progressPercent")
				{
					return openMission.GetProgressPercent();
				}
			}
						
			return null;
		}
	}
}
