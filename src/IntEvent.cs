/*
 * Game event carrying a single integer in a serialized payload. The data setter keeps only
 * IntEventData values and otherwise leaves the old payload in place.
 */
using UnityEngine;
using System;

[System.Serializable]
public class IntEventData : GameEventData 
{
	public int value;

	public IntEventData() : base()
	{
	}

	public IntEventData(int v) : this()
	{
		value = v;
	}
}

[CreateAssetMenu(menuName = "Game Events/Int", fileName = "EventInt")]
public class IntEvent : GameEvent
{
	[Space]
	[SerializeField] private IntEventData _text;

	public override GameEventData data
	{
		get
		{
			return _text;
		}
		set
		{
			if (value is IntEventData)
				_text = value as IntEventData;
		}
	}

	public override Type GetDataType()
	{
		return typeof(IntEventData);
	}
}
