/*
 * Dialogue node that gives an item, picking the male variant for body parts when the player is
 * male and rejecting variants not flagged for the player's sex. After the prefab loads, the item
 * goes to the bag. If it is sent home or the bag is full, it goes to ordered delivery with an
 * attached message instead. Bag items may be equipped in hand, and the price can be charged with a
 * percentage discount.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
	[NodeWidth(300)]
	[CreateNodeMenu("Dialogues/Actions/Items/Give item")]
	public class DialogueActionGiveItem : DialogueAction
	{
		public ItemID Item;

		public ItemID Item_Masc;

		public bool EquipInHands = false;

		public bool payPrice = false;

		public bool sendHome = false;

		public bool ifSendHomeSendImmediate = false;

		public LocaleKey author;

		public LocaleKey message;

		public int discount = 0;

		private const string audioEquipInHandsName = "pop_up_item";

		public int Amount = 1;

		public override void Execute()
		{
			ItemID itemId = GetInputValue("Item", Item);
			int amount = GetInputValue("Amount", Amount);
			DB.ItemData itemData = DataManager.get.db.ItemData.GetByID(itemId.ToString());
			if (itemData == null)
			{
				return;
			}
			if (BodyPart.IsBodyPart(itemData.type))
			{
				if (DataManager.get.youtuber.sex == ESex.Male)
				{
					itemId = GetInputValue("Item_Masc", Item_Masc);
					itemData = DataManager.get.db.ItemData.GetByID(itemId.ToString());
					if (itemData == null)
					{
						return;
					}
					// Accepted sex flags are 1 or 3 for male and 2 or 3 for female; any other
					// value ends without giving anything.
					if (itemData.sex != 1 && itemData.sex != 3)
					{
						return;
					}
				}
				else if (itemData.sex != 2 && itemData.sex != 3)
				{
					return;
				}
			}
			DB.Inventory.LoadItemPrefab(itemId, delegate(Item item)
			{
				if (item != null)
				{
					bool sendToOrdered = sendHome;
					// Special items and body parts skip the bag-space check and go to the bag
					// unless sendHome is set.
					if (!sendHome && item.itemType != InventoryItemType.Special && !BodyPart.IsBodyPart(item.itemType))
					{
						sendToOrdered = !DataManager.get.inventory.CanAddItem(itemId, item.itemType, InventorySpace.Bag, amount);
						if (sendToOrdered)
						{
							NotificationManager.get.AddNotification(new DB.Notification
							{
								expiry_date = TimeManager.get.Time.Value + 1f,
								extra_data = "",
								notification_queue = NotificationQueueType.GameError,
								text = LocaleManager.getLiteral("_error_message_item_bag_full")
							});
						}
					}
					if (sendToOrdered)
					{
						DataManager.get.inventory.AddItem(item, amount, InventorySpace.Ordered, ifSendHomeSendImmediate ? (-1) : 0);
						DataManager.get.inventory.SetObsolescence(item, InventorySpace.Ordered);
						DataManager.get.inventory.SetMessageToSentItem(item.id.ToString(), message.key, author.key);
					}
					else
					{
						DataManager.get.inventory.AddItem(item, amount, InventorySpace.Bag);
						DataManager.get.inventory.SetObsolescence(item, InventorySpace.WorkbenchComputer);
						// Equipping is skipped while the current state is a vehicle state.
						if (EquipInHands && GameStateManager.get != null && !(GameStateManager.get.currentState is GameStateVehicleBase))
						{
							PlayerManager.get.EquipItem(item);
							SoundManager.get.PlaySound("pop_up_item");
						}
					}
					if (payPrice)
					{
						// The discount is floored per unit before multiplying: price 99, discount
						// 15, amount 2 gives (99 - floor(14.85)) * 2 = (99 - 14) * 2 = 170.
						float totalPrice = (item.price - Mathf.Floor(item.price * (discount / 100f))) * amount;
						// Charged only after the item has been placed.
						DataManager.get.money.SpendMoney(totalPrice);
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
