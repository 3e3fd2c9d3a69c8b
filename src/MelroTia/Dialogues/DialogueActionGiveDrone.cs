/*
 * Dialogue node that gives the player a drone item once, placing it in drone housing and
 * optionally installing it.
 */
using XNode;

namespace MelroTia.Dialogues
{
	[NodeWidth(300)]
	[CreateNodeMenu("Dialogues/Actions/Items/Give Drone")]
	public class DialogueActionGiveDrone : DialogueAction
	{
		public ItemID Item;

		public bool equipDrone = false;

		public override void Execute()
		{
			ItemID id = GetInputValue("Item", Item);
			DB.ItemData itemData = DataManager.get.db.ItemData.GetByID(id.ToString());
			if (itemData == null)
			{
				return;
			}
			// If an inventory entry for this id already exists, nothing is given, so repeated runs
			// do not duplicate the drone.
			DB.Inventory droneInventory = DataManager.get.db.Inventory.GetById_Item(id.ToString());
			if (droneInventory != null)
			{
				return;
			}
			DB.Inventory.LoadItemPrefab(id, delegate(Item item)
			{
				if (item != null)
				{
					// An item that loads as a non-drone type is ignored.
					if (item.itemType != InventoryItemType.Drone)
					{
						return;
					}
					bool added = DataManager.get.inventory.AddItem(item, 1, InventorySpace.DroneHousing, 0f);
					if (added && equipDrone)
					{
						// The entry is looked up again because AddItem has just created it; the
						// earlier lookup returned null.
						droneInventory = DataManager.get.db.Inventory.GetById_Item(id.ToString());
						if (droneInventory != null)
						{
							droneInventory.DroneInstall();
						}
					}
				}
			});
		}

		public override bool IsAvailable()
		{
			return true;
		}
	}
}
