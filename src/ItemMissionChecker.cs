/*
 * Decides whether an item is available from the recorded state of missions. IsAvailable ORs a list
 * of groups, and each group ANDs its conditions. A null or empty list, or an empty group, counts
 * as satisfied. Each condition looks up the last database record for its mission and tests it
 * against the required state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemMissionChecker : MonoBehaviour
{
	[Serializable]
	public class MissionConditionChecker
	{
		public MissionLogic mission;

		public EMissionConditionType state;

		public bool valid = true;

		/// <summary>
		/// False when the valid flag is off or no mission is set.
		/// </summary>
		public bool IsFilterValid()
		{
			if (valid && mission != null)
			{
				DB.MissionState lastMissionState = ManagerSingleton<DataManager>.get.db.MissionState.GetLastByMission_Name(mission.name);
				if (lastMissionState != null)
				{
					switch (state)
					{
					// Started means a record exists that is not complete.
					case EMissionConditionType.Completed:
						return lastMissionState.complete;
					case EMissionConditionType.Started:
						return !lastMissionState.complete;
					// Needs the mission to be open in MissionManager as an NPCMissionLogic that
					// has viewed all its required extra characters.
					case EMissionConditionType.CompletedRequired:
					{
						{
							MissionLogic openMission = ManagerSingleton<MissionManager>.get.GetOpenMissionByName(mission.name);
							if (openMission == null)
							{
								return false;
							}
							NPCMissionLogic npcMission = openMission as NPCMissionLogic;
							return npcMission != null && npcMission.ViewedAllRequiredNPCExtraCharacters();
						}
					}
					// NotStarted with an existing record falls here and is false.
					default:
						return false;
					}
				}
				// With no record, only NotStarted passes.
				if (state == EMissionConditionType.NotStarted)
				{
					return true;
				}
			}
			return false;
		}
	}

	[Serializable]
	public class MissionFilterConditionChecker
	{
		public MissionConditionChecker[] conditions;

		public bool AreAllConditionsValid()
		{
			if (conditions != null && conditions.Length != 0)
			{
				for (int i = 0; i < conditions.Length; i++)
				{
					if (!conditions[i].IsFilterValid())
					{
						return false;
					}
				}
			}
			return true;
		}
	}

	[SerializeField]
	private List<MissionFilterConditionChecker> missionConditions;

	public bool IsAvailable()
	{
		if (missionConditions != null && missionConditions.Count > 0)
		{
			for (int i = 0; i < missionConditions.Count; i++)
			{
				if (missionConditions[i].AreAllConditionsValid())
				{
					return true;
				}
			}
			return false;
		}
		return true;
	}
}
