/*
 * Game event carrying one item record in a serialized payload. The data setter ignores payloads of
 * any other type and keeps the current one.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ItemEventData : GameEventData
{
	public DB.ItemData item;

	public ItemEventData() : base()
	{
	}

	public ItemEventData(DB.ItemData i) : this()
	{
		item = i;
	}
}

[CreateAssetMenu(menuName = "Game Events/Item", fileName = "EventItem")]
public class ItemEvent : GameEvent
{
	[Space]
	[SerializeField] private ItemEventData _itemdata;

	public override GameEventData data
	{
		get
		{
			return _itemdata;
		}
		set
		{
			if(value is ItemEventData)
				_itemdata = value as ItemEventData;
		}
	}
	
	public override Type GetDataType()
	{
		return typeof(ItemEventData);
	}
}
