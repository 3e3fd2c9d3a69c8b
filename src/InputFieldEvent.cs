/*
 * Game event carrying a text value together with a callback taking a string. The data setter keeps
 * only InputFieldData values. The payload field is private and unserialized, so it is null until
 * assigned.
 */
using UnityEngine;
using System;

[System.Serializable]
public class InputFieldData : GameEventData 
{
	public string CurrentText;
	public Action<string> Callback;

	public InputFieldData(string text, Action<string> callback)
	{
		CurrentText = text;
		Callback = callback;
	}
}

[CreateAssetMenu(menuName = "Game Events/Action", fileName = "EventAction")]
public class InputFieldEvent : GameEvent
{
	private InputFieldData m_actionData;

	public override GameEventData data
	{
		get
		{
			return m_actionData;
		}
		set
		{
			if (value is InputFieldData)
				m_actionData = value as InputFieldData;
		}
	}
	
	public override Type GetDataType()
	{
		return typeof(InputFieldData);
	}
}
