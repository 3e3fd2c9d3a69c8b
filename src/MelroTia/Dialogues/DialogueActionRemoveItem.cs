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
			ItemID inputValue = GetInputValue("Item", Item);
			int inputValue2 = GetInputValue("Amount", Amount);
			if (removeFromHands && PlayerManager.get.EquippedItem != null)
			{
				PlayerManager.get.UnEquipItem();
			}
			DataManager.get.inventory.RemoveAnyItem(inputValue, InventorySpace.Bag, inputValue2);
			if (!onlyRemoveInBag)
			{
				DataManager.get.inventory.RemoveAnyItem(inputValue, InventorySpace.Storage, inputValue2);
			}
		}

		public override bool IsAvailable()
		{
			return true;
		}
	}
}
