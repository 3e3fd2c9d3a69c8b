/*
 * Returns the TimeManager's current game time on output ports. When no TimeManager exists it
 * returns a GameDateTime built from 0, and input ports get null.
 */
using DB;
using UnityEngine;
using UnityEngine.UI;
using XNode;


namespace MelroTia.Dialogues
{	
	[CreateNodeMenu("Dialogues/Getters/Time/Current Time")]
	public class DialogueTime : DialogueNode
	{	
		public GameDateTime day;
		
		public override bool IsAvailable()
		{
			return true;
		}

		public override object GetValue(NodePort port)
		{			
			if (port.IsOutput)
			{
				if (ManagerSingleton<TimeManager>.get != null)
				{
                    return ManagerSingleton<TimeManager>.get.Time;
                }

				return (new GameDateTime(0f));
			}
			
			return null;
		}
	}
}
