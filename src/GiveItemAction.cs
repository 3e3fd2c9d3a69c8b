/*
 * Graph action that gives the player an item. The item is loaded asynchronously as a prefab and
 * then sent to one destination: home, the hands, the drone, the bag, or home as a fallback when
 * the bag is full. Body-part items first pass a sex check and may be swapped for the masculine
 * variant.
 */
using XNode;

[CreateNodeMenu("Actions/Items/Give Item")]
[NodeWidth(300)]
public class GiveItemAction : ActionNode
{
	public ItemID item;

	/// <summary>
	/// Alternative item used instead of item for body parts when the youtuber's sex is Male.
	/// </summary>
	public ItemID item_Masc;

	public int amount;

	public bool sendHome;

	public bool sendHomeInmediately;

	public bool equipInHands;

	public LocaleKey author;

	public LocaleKey message;

	/// <summary>
	/// Name of the sound played when the item is equipped in the hands.
	/// </summary>
	private const string audioEquipInHandsName = "pop_up_item";

	public override void ExecuteAction()
	{
		ItemID itemID = GetInputValue("item", item);
		DB.ItemData itemData = ManagerSingleton<DataManager>.get.db.ItemData.GetByID(itemID.ToString());
		// An ID with no database entry gives nothing, silently.
		if (itemData == null)
		{
			return;
		}
		// For body parts, a Male youtuber gets item_Masc, which must have sex value 1 or 3. Any
		// other youtuber keeps item, which must have sex value 2 or 3. Otherwise nothing is given.
		if (BodyPart.IsBodyPart(itemData.type))
		{
			if (ManagerSingleton<DataManager>.get.youtuber.sex == ESex.Male)
			{
				itemID = GetInputValue("item_Masc", item_Masc);
				itemData = ManagerSingleton<DataManager>.get.db.ItemData.GetByID(itemID.ToString());
				if (itemData == null)
				{
					return;
				}
				if ((itemData.sex != 1) & (itemData.sex != 3))
				{
					return;
				}
			}
			else if (itemData.sex != 2 && itemData.sex != 3)
			{
				return;
			}
		}
		// Everything below runs in the load callback, so the item is delivered only after the
		// prefab is available.
		DB.Inventory.LoadItemPrefab(itemID, delegate(Item _item)
		{
			if (_item != null)
			{
				// The first matching branch wins, so sendHome overrides every other destination.
				if (sendHome)
				{
					UnityEngine.Debug.Log("SEND HOME " + ((object)_item.id)?.ToString());
					// Goes to the Ordered space. The last argument is -1 when sendHomeInmediately
					// is set and 1 otherwise.
					ManagerSingleton<DataManager>.get.inventory.AddItem(_item, amount, InventorySpace.Ordered, sendHomeInmediately ? (-1) : 1);
					ManagerSingleton<DataManager>.get.inventory.SetObsolescence(_item, InventorySpace.Ordered);
					ManagerSingleton<DataManager>.get.inventory.SetMessageToSentItem(_item.id.ToString(), message.key, author.key);
				}
				else if (equipInHands && ManagerSingleton<PlayerManager>.get.EquippedItem == null && CanUseBag(itemID, _item.itemType))
				{
					ManagerSingleton<DataManager>.get.inventory.AddItem(_item, amount, InventorySpace.Bag);
					ManagerSingleton<PlayerManager>.get.EquipItem(_item);
					ManagerSingleton<SoundManager>.get.PlaySound("pop_up_item");
				}
				else if (_item.itemType == InventoryItemType.Drone)
				{
					ManagerSingleton<DataManager>.get.drone.InstallDrone(_item);
				}
				else if (_item.itemType == InventoryItemType.DroneFeature)
				{
					ManagerSingleton<DataManager>.get.drone.AddFeature(_item);
					ManagerSingleton<DataManager>.get.drone.SpawnAndRefreshDrone();
				}
				else if (CanUseBag(itemID, _item.itemType))
				{
					ManagerSingleton<DataManager>.get.inventory.AddItem(_item, amount, InventorySpace.Bag);
				}
				else
				{
					// Bag not usable: a game error notification is queued, expiring one time unit
					// after the current time. The item is then sent to the Ordered space with the
					// message and author.
					ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
					{
						expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1f,
						extra_data = "",
						notification_queue = NotificationQueueType.GameError,
						text = LocaleManager.getLiteral("_error_message_item_bag_full")
					});
					ManagerSingleton<DataManager>.get.inventory.AddItem(_item, amount, InventorySpace.Ordered);
					ManagerSingleton<DataManager>.get.inventory.SetObsolescence(_item, InventorySpace.Ordered);
					ManagerSingleton<DataManager>.get.inventory.SetMessageToSentItem(_item.id.ToString(), message.key, author.key);
				}
			}
			else
			{
				UnityEngine.Debug.LogError("No loaded Item for ItemID \"" + ((itemID != null) ? itemID.Locale : "null") + "\"");
			}
		});
	}

	/// <summary>
	/// True when the bag accepts the item, or when the type is Special or a body part, even if the
	/// bag is full.
	/// </summary>
	private static bool CanUseBag(ItemID id, InventoryItemType type)
	{
		if (!ManagerSingleton<DataManager>.get.inventory.CanAddItem(id, type, InventorySpace.Bag) && type != InventoryItemType.Special)
		{
			return BodyPart.IsBodyPart(type);
		}
		return true;
	}
}
