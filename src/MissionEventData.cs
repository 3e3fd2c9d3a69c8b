/*
 * Payload holding a mission and a success flag. The copying constructor takes both values only
 * from another MissionEventData and otherwise leaves the defaults.
 */
using UnityEngine;

public class MissionEventData : GameEventData
{
	public MissionLogic mission;
	public bool success;

	public MissionEventData(GameEventData geData)
	{
		MissionEventData m = geData as MissionEventData;
		if (m != null)
		{
			success = m.success;
			mission = m.mission;
		}
	}

	public MissionEventData()
	{
	}
}
