/*
 * Game event pairing an item with a character's YoutuberID. The data setter ignores payloads of
 * other types, and GetDataType reports ItemGiftEventData.
 */
using UnityEngine;
using System;

[Serializable]
public class ItemGiftEventData : GameEventData
{
	public Item item;
	public YoutuberID character;

	public ItemGiftEventData() : base()
	{
	}

	public ItemGiftEventData(Item i, YoutuberID you) : this()
	{
		item = i;
		character = you;
	}
}

[CreateAssetMenu(menuName = "Game Events/Item Gift", fileName = "EventItemGift")]
public class ItemGiftEvent : GameEvent
{
	[Space]
	[SerializeField] private ItemGiftEventData _itemdata;

	public override GameEventData data
	{
		get
		{
			return _itemdata;
		}
		set
		{
			if(value is ItemGiftEventData)
				_itemdata = value as ItemGiftEventData;
		}
	}

	public override Type GetDataType()
	{
		return typeof(ItemGiftEventData);
	}

}
