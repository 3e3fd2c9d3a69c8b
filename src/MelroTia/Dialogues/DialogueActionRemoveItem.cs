/*
 * Dialogue node that removes an item amount from the bag and, unless limited to the bag, the same
 * amount from storage, optionally unequipping the held item first.
 */
using XNode;

namespace MelroTia.Dialogues
{
	[NodeWidth(300)]
	[CreateNodeMenu("Dialogues/Actions/Items/Remove item")]
	public class DialogueActionRemoveItem : DialogueAction
	{
		public ItemID Item;

		public int Amount = 1;

		public bool removeFromHands = false;

		public bool onlyRemoveInBag = true;

		public override void Execute()
		{
			ItemID itemId = GetInputValue("Item", Item);
			int amount = GetInputValue("Amount", Amount);
			// Unequips whatever is held, not just this item.
			if (removeFromHands && PlayerManager.get.EquippedItem != null)
			{
				PlayerManager.get.UnEquipItem();
			}
			DataManager.get.inventory.RemoveAnyItem(itemId, InventorySpace.Bag, amount);
			if (!onlyRemoveInBag)
			{
				DataManager.get.inventory.RemoveAnyItem(itemId, InventorySpace.Storage, amount);
			}
		}

		public override bool IsAvailable()
		{
			return true;
		}
	}
}
