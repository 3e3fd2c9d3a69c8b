/*
 * Game event asset carrying a single boolean. The payload sits in a serialized field and is
 * replaced only by BoolEventData values.
 */
using UnityEngine;
using System;

[System.Serializable]
public class BoolEventData : GameEventData 
{
	public bool value; 

	public BoolEventData() : base()
	{
	}

	/// <summary>
	/// Chains to the parameterless constructor, then stores the flag.
	/// </summary>
	public BoolEventData(bool b) : this()
	{
		value = b;
	}
}

[CreateAssetMenu(menuName = "Game Events/Bool", fileName = "EventBool")]
public class BoolEvent : GameEvent 
{
	[Space]
	[SerializeField] private BoolEventData _text;

	public override GameEventData data
	{
		get
		{
			return _text;
		}
		set
		{
			if (value is BoolEventData)
				_text = value as BoolEventData;
		}
	}

	public override Type GetDataType()
	{
		return typeof(BoolEventData);
	}
}
