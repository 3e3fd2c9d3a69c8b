/*
 * Game event asset whose serialized payload names a dance. The data setter keeps only
 * DanceEventData values, and GetDataType reports that type.
 */
using UnityEngine;

using System;

[Serializable]
public class DanceEventData : GameEventData
{
	public DB.Dances dance;
}


[CreateAssetMenu(menuName = "Game Events/Dances", fileName = "DanceStarted")]
public class DanceEvent : GameEvent
{
	[Space]
	[SerializeField] private DanceEventData _danceData;
	public override GameEventData data
	{
		get
		{
			return _danceData;
		}
		set
		{
			if (value is DanceEventData)
				_danceData = value as DanceEventData;
		}
	}

	public override Type GetDataType()
	{
		return typeof(DanceEventData);
	}
}
