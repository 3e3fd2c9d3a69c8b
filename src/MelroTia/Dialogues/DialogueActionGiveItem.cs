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
			ItemID inputValue = GetInputValue("Item", Item);
			int inputValue2 = GetInputValue("Amount", Amount);
			DB.ItemData byID = DataManager.get.db.ItemData.GetByID(inputValue.ToString());
			if (byID == null)
			{
				return;
			}
			if (BodyPart.IsBodyPart(byID.type))
			{
				if (DataManager.get.youtuber.sex == ESex.Male)
				{
					inputValue = GetInputValue("Item_Masc", Item_Masc);
					byID = DataManager.get.db.ItemData.GetByID(inputValue.ToString());
					if (byID == null)
					{
						return;
					}
					if (byID.sex != 1 && byID.sex != 3)
					{
						return;
					}
				}
				else if (byID.sex != 2 && byID.sex != 3)
				{
					return;
				}
			}
			DB.Inventory.LoadItemPrefab(inputValue, delegate(Item item)
			{
				if (item != null)
				{
					bool flag = sendHome;
					if (!sendHome && item.itemType != InventoryItemType.Special && !BodyPart.IsBodyPart(item.itemType))
					{
						flag = !DataManager.get.inventory.CanAddItem(inputValue, item.itemType, InventorySpace.Bag, inputValue2);
						if (flag)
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
					if (flag)
					{
						DataManager.get.inventory.AddItem(item, inputValue2, InventorySpace.Ordered, ifSendHomeSendImmediate ? (-1) : 0);
						DataManager.get.inventory.SetObsolescence(item, InventorySpace.Ordered);
						DataManager.get.inventory.SetMessageToSentItem(item.id.ToString(), message.key, author.key);
					}
					else
					{
						DataManager.get.inventory.AddItem(item, inputValue2, InventorySpace.Bag);
						DataManager.get.inventory.SetObsolescence(item, InventorySpace.WorkbenchComputer);
						if (EquipInHands && GameStateManager.get != null && !(GameStateManager.get.currentState is GameStateVehicleBase))
						{
							PlayerManager.get.EquipItem(item);
							SoundManager.get.PlaySound("pop_up_item");
						}
					}
					if (payPrice)
					{
						float num = (item.price - Mathf.Floor(item.price * ((float)discount / 100f))) * (float)inputValue2;
						DataManager.get.money.SpendMoney(num);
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
