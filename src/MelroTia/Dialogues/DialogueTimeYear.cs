/*
 * Answers only the _year output, with the TimeManager's year plus one, so a Year of 0 reads as 1.
 * It returns 0 without a TimeManager and null for other ports.
 */
using DB;
using System;
using UnityEngine;
using UnityEngine.UI;
using XNode;


namespace MelroTia.Dialogues
{	
	[CreateNodeMenu("Dialogues/Getters/Time/Current Year")]
	public class DialogueTimeYear : DialogueNode
	{
		[SerializeField]
		private int _year;

		public override bool IsAvailable()
		{
			return true;
		}

		public override object GetValue(NodePort port)
		{			
			if (port != null && port.IsOutput && "_year".CompareTo(port.fieldName) == 0)
			{
				if (ManagerSingleton<TimeManager>.get != null)
				{
                    return (ManagerSingleton<TimeManager>.get.Time.Year + 1);
                }

				return (0);
			}
			
			return null;
		}
	}
}
