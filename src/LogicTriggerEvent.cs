/*
 * Game event carrying a string key in the base data property. On read, a missing or
 * non-LogicEventData payload is replaced by an empty LogicEventData.
 */
using UnityEngine;
using System;

public class LogicEventData : GameEventData
{
	public string key;
}

[CreateAssetMenu(menuName = "Game Events/Logic Event")]
public class LogicTriggerEvent : GameEvent
{
	private LogicEventData _data;

	public override GameEventData data
	{
		get
		{
			if (base.data == null || base.data as LogicEventData == null)
				base.data = new LogicEventData();

			return base.data;
		}
		set
		{
			base.data = value;
		}
	}

	public override Type GetDataType()
	{
		return typeof(LogicEventData);
	}
}
