/*
 * Lists the ItemIDs an item requires and checks them against the DataManager inventory. An empty
 * list always counts as satisfied.
 */
using System.Collections.Generic;

public class ItemRequeriments : KeyItem
{
	public List<ItemID> requiredItems = new List<ItemID>();

	public bool HasRequiredItems(InventorySpace inventorySpace)
	{
		foreach (ItemID requiredItem in requiredItems)
		{
			if (!ManagerSingleton<DataManager>.get.inventory.HasItem(requiredItem, inventorySpace))
			{
				return false;
			}
		}
		return true;
	}

	public bool HasItemAsRequired(ItemID item)
	{
		foreach (ItemID requiredItem in requiredItems)
		{
			if (requiredItem == item)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Passing no spaces returns true. Otherwise every required item must be found within one
	/// single space, not spread across several.
	/// </summary>
	public bool HasRequiredItemsInAnySpace(params InventorySpace[] spaces)
	{
		if (spaces == null || spaces.Length == 0)
		{
			return true;
		}
		foreach (InventorySpace space in spaces)
		{
			if (HasRequiredItems(space))
			{
				return true;
			}
		}
		return false;
	}
}
