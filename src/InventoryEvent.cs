/*
 * Game event carrying a list of inventory slot records in a serialized payload. The data setter
 * keeps only InventoryEventData values.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[System.Serializable]
public class InventoryEventData : GameEventData
{
	public List<DB.Inventory> inventorySlots;

	public InventoryEventData() : base()
	{
	}

	public InventoryEventData(List<DB.Inventory> _inventorySlots) : this()
	{
		// Stores the list reference as given, so later changes to that list are seen through this
		// payload.
		inventorySlots = _inventorySlots;
	}
}

[CreateAssetMenu(menuName = "Game Events/Inventory", fileName = "InventoryEvent")]
public class InventoryEvent : GameEvent
{
	[Space]
	[SerializeField] private InventoryEventData _itemdata;

	public override GameEventData data
	{
		get
		{
			return _itemdata;
		}
		set
		{
			if(value is InventoryEventData)
				_itemdata = value as InventoryEventData;
		}
	}
	
	public override Type GetDataType()
	{
		return typeof(InventoryEventData);
	}
}
