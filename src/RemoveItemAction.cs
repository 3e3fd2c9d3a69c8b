/*
 * Graph action that removes an amount of an item from an inventory space, optionally unequipping
 * the player's held item first.
 */
using XNode;

[CreateNodeMenu("Actions/Items/Remove Item")]
[NodeWidth(350)]
public class RemoveItemAction : ActionNode
{
	public ItemID item;

	public int amount;

	public InventorySpace space;

	public bool removeFromHands;

	public bool forceDelete;

	public override void ExecuteAction()
	{
		ItemID itemId = GetInputValue("item", item);
		int itemAmount = GetInputValue("amount", amount);
		// Unequips whatever is held, not only the item being removed. This happens only when
		// something is equipped.
		if (removeFromHands && ManagerSingleton<PlayerManager>.get.EquippedItem != null)
		{
			ManagerSingleton<PlayerManager>.get.UnEquipItem();
		}
		ManagerSingleton<DataManager>.get.inventory.RemoveItem(itemId, space, itemAmount, forceDelete);
	}
}
