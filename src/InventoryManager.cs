/*
 * Keeps the player's items in line with the game rules on top of the DB.Inventory store, which it
 * reaches through ManagerSingleton<DataManager>. It handles buying, adding, removing, moving and
 * equipping items, bag and storage sizing, repair of workbench part records, and obsolescence of
 * computer parts. Most calls that change an item end in BroadcastItemEventData, which looks up the
 * item's DB.ItemData and publishes it on one of the serialized ItemEvent assets. Prefab loads
 * report back through callbacks, and several methods count those callbacks before acting on the
 * whole batch. Obsolescence dates are set on purchase or move and checked by
 * CheckingAllObsolescenceItems, which may break one part and then raise
 * computerComponentBrokenFlag to stop further checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Serialization;
using DG.Tweening;
using Random = UnityEngine.Random;
using DB;
using MelroTia.Store;

/// <summary>
/// Marked Serializable so Unity stores it as a field of its owner, with the events, stack limits,
/// bag levels and storage bounds set in the inspector.
/// </summary>
[Serializable]
public class InventoryManager : IGameEventListener
{
	/// <summary>
	/// Broadcast with the furniture and its new inventory record only when the private
	/// MoveFurnitureToHomeSpace runs with isPurchase true.
	/// </summary>
	[SerializeField]
	private FurniturePurchasedEvent purchasedEvent;
	/// <summary>
	/// Broadcast on every furniture placement into HomeSpace, purchased or not, and always after
	/// purchasedEvent when both fire.
	/// </summary>
	[SerializeField]
	private FurniturePurchasedEvent moveFurnitureToEditorHouse;
	[SerializeField]
	private ItemEvent newItemEvent;
	/// <summary>
	/// BuyItem raises this only on the paid path, so free items never trigger it;
	/// BroadcastPurchasedItem raises it directly.
	/// </summary>
	[SerializeField]
	private ItemEvent purchasedItemEvent;
	[SerializeField]
	private ItemEvent removedItemEvent;
	/// <summary>
	/// Raised by MovedSlot, by Sort (once, for the first sorted record) and by EquipCloth.
	/// </summary>
	[SerializeField]
	private ItemEvent inventoryUpdatedEvent;
	[SerializeField]
	private ItemEvent equippedItemEvent;
	[SerializeField]
	private ItemEvent unequippedItemEvent;
	[SerializeField]
	private ItemEvent usedItemEvent;
	[SerializeField]
	private ItemGiftEvent giftedItemEvent;
	[SerializeField]
	private ItemGiftEvent deliveredItemEvent;
	/// <summary>
	/// Raised on every SetItemState change; brokenStateItemEvent is raised in addition when the new
	/// state is Broken.
	/// </summary>
	[SerializeField]
	private ItemEvent stateItemEvent;
	[SerializeField]
	private ItemEvent brokenStateItemEvent;
	/// <summary>
	/// Stack limit for every non-ingredient type, used by CanAddItem only when the space is full.
	/// With the value 1, adding 1 succeeds only if an existing record holds 0 of the same id (0 + 1
	/// &lt;= 1).
	/// </summary>
	[SerializeField]
	private int maxItemStack					= 1;
	/// <summary>
	/// Stack limit for Ingredient items in a full space: a stack of 18 can take 2 more (18 + 2 =
	/// 20) but not 3.
	/// </summary>
	[SerializeField]
	private int maxIngredientStack			= 20;
	/// <summary>
	/// Indexed by saveGame.bag_level. GetCurrentBagConfig and GetBagConfig clamp to Count - 1
	/// before indexing, so an empty list leaves no valid index.
	/// </summary>
	[SerializeField]
	private List<BagLevel> settingsBagLevels;
	/// <summary>
	/// Lower bound applied to saveGame.storage_space by GetCurrentstorageSize and
	/// CheckIncreaseStorageSize.
	/// </summary>
	[SerializeField]
    private int minStorageSize = 40;
    /// <summary>
    /// Upper bound for storage growth; CheckIncreaseStorageSize stops growing once storage_space
    /// reaches it.
    /// </summary>
    [SerializeField]
    private int maxStorageSize = 600;
	/// <summary>
	/// Step added to storage_space on each pass of CheckIncreaseStorageSize while Storage stays
	/// full.
	/// </summary>
	[SerializeField]
    public int increaseStorageRate = 10;

	[SerializeField]
	public FurnitureItemType[] FurnitureTypes;

	/// <summary>
	/// Looked up by level in GetHardwareMaxStorage and GetHardwareStorageByType; each entry's slots
	/// list gives per-hardware-type slot counts.
	/// </summary>
	[SerializeField]
	public List<HardwareStorageLevel> HardwareStorageLevels;

	/// <summary>
	/// Catalogue read by CheckFurniture to decide which stored furniture is still on sale at the
	/// current save time.
	/// </summary>
	public StoreCatalogue catalogueHosingDecoration;

	// initial components of the workbench Computer
	[SerializeField]
	public List<ItemID> DefaultHardwareComponents;

	/// <summary>
	/// Written only inside the UpdateRenderPoints callback, so it keeps the previous total until
	/// that callback has run.
	/// </summary>
	public int RenderPoints { get; private set; }
	
	/// <summary>
	/// Each timer held here is cancelled, and the list cleared, at the start of
	/// CheckingAllObsolescenceItems.
	/// </summary>
	private readonly List<TimeManager.TimerData> _timers = new List<TimeManager.TimerData>();
	
	public ItemID monocyleItem;
	public ItemID monocyleItemBroken;

	/// <summary>
	/// Set to true inside this class when CheckingObsolescence breaks a part; while it is true,
	/// CheckingObsolescence and CheckingAllObsolescenceItems return without testing anything.
	/// </summary>
	public bool computerComponentBrokenFlag;

	private const int INITIAL_COMPUTER_COMPONENT_BREAK_INDEX = 5;

	/// <summary>
	/// Save variable set to 1 by GenerateInitialComputerPartsObsolescence;
	/// CheckInitialHardwareComponents returns early once it reads 1, so the initial staggering runs
	/// once per save.
	/// </summary>
	private const string GLOBAL_VAR_INITIAL_PC_OBSOLESCENCE = "intro_pc_upgrades_obsolescence_done_new";

	/// <summary>
	/// Loads each default hardware prefab and adds one of each to the workbench computer. After
	/// every load callback has returned, it spreads the obsolescence dates and recomputes render
	/// points. With an empty DefaultHardwareComponents the loop never runs, so neither the dates
	/// nor the render points are produced.
	/// </summary>
	public void CreateDefaultData()
	{
		// Shared by every load callback. It counts failed (null) loads too, so one missing prefab
		// does not stop the final step from running.
		int loaded = 0;
		List<Item> addedItems = new List<Item>();
		for (int id = 0; id < DefaultHardwareComponents.Count; id++)
		{
			DB.Inventory.LoadItemPrefab(DefaultHardwareComponents[id], (item) =>
			{
				if (item != null)
				{
					AddItem(item, 1, InventorySpace.WorkbenchComputer);
					addedItems.Add(item);
				}
				
				// With 3 components, the third callback to return takes loaded to 3 and runs the
				// final step. It runs on whichever callback arrives last, not necessarily the one
				// for the last index.
				if (++loaded == DefaultHardwareComponents.Count)
				{
					GenerateInitialComputerPartsObsolescence(addedItems, InventorySpace.WorkbenchComputer);
					UpdateRenderPoints();
				}
			});
		}
	}

	/// <summary>
	/// Render points are computed last, after workbench parts are deduplicated and re-parented and
	/// storage-space records checked, so the total reflects the repaired records.
	/// </summary>
	public void Init()
	{
		FixBrokenWorkbenchParts();
		CheckDuplicatedFurnitures();
		UpdateRenderPoints();
	}

	/// <summary>
	/// Applies the initial staggered obsolescence to the parts already on the workbench computer.
	/// It skips the work when the intro upgrade variable is 1 or when the staggering has already
	/// been done. An empty workbench inventory starts no loads and never sets the done flag.
	/// </summary>
	public void CheckInitialHardwareComponents()
	{
		if (ManagerSingleton<DataManager>.Instance.db.Variable.GetVariable("intro_interactives_pc_upgrades_enabled") == 1)
		{
			return;
		}
		
		if (ManagerSingleton<DataManager>.Instance.db.Variable.GetVariable(GLOBAL_VAR_INITIAL_PC_OBSOLESCENCE) == 1)
		{
			return;
		}
		

		// Counts every returned load, null or not, so the staggering runs once all parts have
		// reported back.
		int loaded = 0;
		List<Item> loadedItems = new List<Item>();
		List<DB.Inventory> listInv = GetInventory(InventorySpace.WorkbenchComputer);
		for (int id = 0; id < listInv.Count; id++)
		{
			DB.Inventory.LoadItemPrefab(new ItemID(listInv[id].id_item), (item) =>
			{
				if (item != null)
				{
					loadedItems.Add(item);
				}
				
				if (++loaded == listInv.Count)
				{
					GenerateInitialComputerPartsObsolescence(loadedItems, InventorySpace.WorkbenchComputer);
				}
			});
		}
	}

	/// <summary>
	/// Loads the prefab for each current workbench computer record. Once all have returned, it
	/// gives a fresh date only to records that have none (SetWBPartObsolescence). An empty
	/// workbench inventory does nothing.
	/// </summary>
	public void CheckNonInitialHardwareObsolescence()
	{
		List<DB.Inventory> listInv = GetInventory(InventorySpace.WorkbenchComputer);
		List<Item> loadedItems = new List<Item>();
		
		int loaded = 0;

		for (int i = 0; i < listInv.Count; i++)
		{
			DB.Inventory.LoadItemPrefab(new ItemID(listInv[i].id_item), (item) =>
			{
				if (item != null)
				{
					loadedItems.Add(item);
				}
				
				if (++loaded == listInv.Count)
				{	
					SetWBPartObsolescence(loadedItems, listInv);
				}
			});
		}
	}

	/// <summary>
	/// Dates are based on saveGame.time rather than each record's purchase_date. A record is
	/// matched to a loaded item by comparing id strings.
	/// </summary>
	private void SetWBPartObsolescence(List<Item> items, List<DB.Inventory> listInv)
	{
		float now = ManagerSingleton<DataManager>.Instance.saveGame.time;
		
		for (int i = 0; i < listInv.Count; i++)
		{
			// Only records with no date (zero or less) are touched; dated parts keep their
			// schedule.
			if (listInv[i].obsolescence_date <= 0)
			{
				for (int k = 0; k < items.Count; k++)
				{
					if (items[k].id.ToString().CompareTo(listInv[i].id_item) == 0)
					{
						GameDateTime newDate = GenerateObsolescence(items[k], now);
						// A null date means the item has no ItemActionComputerComponent. The
						// search then goes on to later items with the same id instead of stopping.
						if (newDate != null)
						{
							listInv[i].obsolescence_date = newDate.Value;
							break;
						}
					}
				}
			}
		}		
	}

	/// <summary>
	/// Sums numSlots across the non-null slot entries for the level; for example, entries of 2 and
	/// 3 give 5. A level with no entry returns 5, and a level whose slots are all null returns 0.
	/// </summary>
	public int GetHardwareMaxStorage(int level)
	{
		HardwareStorageLevel hardwareStorage = HardwareStorageLevels.Find(sl => sl.level == level);
		if (hardwareStorage != null)
		{
			int numSlots = 0;
			for (int i = 0; i < hardwareStorage.slots.Count; i++)
			{
				if (hardwareStorage.slots[i] != null)
				{
					numSlots = numSlots + hardwareStorage.slots[i].numSlots;
				}
			}
			return numSlots;
		}
		return 5;
	}

	/// <summary>
	/// Splits the tag's string form on commas, and the first part naming a known item set decides
	/// the result: true only if that set is unlocked. For "a,b" with a unknown and b known but
	/// locked, the result is false. When no part names a known set, itemSet is still null at the
	/// end and the tag counts as valid.
	/// </summary>
	public bool IsFilterTagValidAsItemSet(FilterTag filterTag)
	{
		var sets = filterTag.ToString().Split(',');
		DB.ItemSets itemSet = null;

		for (int i = 0; i < sets.Length; i++)
		{
			itemSet = ManagerSingleton<DataManager>.Instance.db.ItemSets.GetByID(sets[i]);
			if (itemSet != null)
			{
				return ManagerSingleton<DataManager>.Instance.db.ItemSetsUnlocked.GetByID(sets[i]) != null;
			}
		}

		return (itemSet == null || ManagerSingleton<DataManager>.Instance.db.ItemSetsUnlocked.GetByID(filterTag.ToString()) != null);
	}

	/// <summary>
	/// Unknown set ids are ignored. A set that is already unlocked is not saved again, so repeated
	/// calls leave one record.
	/// </summary>
	public void UnlockItemSet(string setID)
	{
		DB.ItemSets itemSets = ManagerSingleton<DataManager>.Instance.db.ItemSets.GetByID(setID);
        if(itemSets != null)
        {
			DB.ItemSetsUnlocked itemSetUnlocked = ManagerSingleton<DataManager>.Instance.db.ItemSetsUnlocked.GetByID(setID);
			if (null == itemSetUnlocked)
			{
				itemSetUnlocked = new DB.ItemSetsUnlocked{ id = setID };
				ManagerSingleton<DataManager>.Instance.db.ItemSetsUnlocked.Save(itemSetUnlocked, true);				
			}
        }
	}

	/// <summary>
	/// Unlocks every set named in the filter_tags of every item in any inventory space. Items
	/// without ItemData or tags are skipped, and tags that are not set ids fall through
	/// UnlockItemSet's null check.
	/// </summary>
	public void MigrateUnlockedSets()
	{
		List<DB.Inventory> listInv = ManagerSingleton<DataManager>.Instance.db.Inventory.Fill();
		for (int i = 0; i < listInv.Count; i++)
		{
			DB.ItemData itemData = ManagerSingleton<DataManager>.Instance.db.ItemData.GetByID(listInv[i].id_item);
			if (itemData != null && !string.IsNullOrEmpty(itemData.filter_tags))
			{ 
				var sets = itemData.filter_tags.Split(',');
				for (int j = 0; j < sets.Length; j++)
				{					
					this.UnlockItemSet(sets[j]);
				}
			}
		}
	}

	/// <summary>
	/// Returns 1 both when the level has no configuration and when that level has no entry for the
	/// item type; otherwise it returns that type's numSlots.
	/// </summary>
	public int GetHardwareStorageByType(int level, InventoryItemType itemType)
	{
		HardwareStorageLevel hardwareStorage = HardwareStorageLevels.Find(sl => sl.level == level);
		if (hardwareStorage != null)
		{
			HardwareTypeStorage typeStorage = hardwareStorage.slots.Find(s => s.hardwareType == itemType);
			if (typeStorage == null)
			{
				return 1;
			}
			return typeStorage.numSlots;
		}
		return 1;
	}

	public BagLevel GetCurrentBagConfig()
	{
		// Clamping keeps a stored level out of range from indexing past the list: with 4
		// configured levels, a saved bag_level of 7 reads index 3.
		int bag_level = Mathf.Clamp(ManagerSingleton<DataManager>.Instance.saveGame.bag_level, 0, settingsBagLevels.Count - 1);
		return settingsBagLevels[bag_level];
	}

	public void CheckIncreaseStorageSize()
	{
		// Each pass adds increaseStorageRate, clamped to the bounds, until SpaceIsFull reports
		// room or maxStorageSize is reached. For example, 40 grows to 50, then 60, while Storage
		// stays full.
		while(ManagerSingleton<DataManager>.Instance.saveGame.storage_space < maxStorageSize && ManagerSingleton<DataManager>.Instance.db.Inventory.SpaceIsFull(InventorySpace.Storage) == true)
		{
			ManagerSingleton<DataManager>.Instance.saveGame.storage_space = Mathf.Clamp(ManagerSingleton<DataManager>.Instance.saveGame.storage_space + increaseStorageRate, minStorageSize, maxStorageSize);
		}
	}

	/// <summary>
	/// Returns storage_space clamped to the bounds. It also writes minStorageSize back when the
	/// saved value is below it; a saved 700 with a 600 cap returns 600 but stays 700 in the save.
	/// </summary>
	public int GetCurrentstorageSize()
	{
		int quantity = Mathf.Clamp(ManagerSingleton<DataManager>.Instance.saveGame.storage_space, minStorageSize, maxStorageSize);
		if (ManagerSingleton<DataManager>.Instance.saveGame.storage_space < minStorageSize)
		{
			ManagerSingleton<DataManager>.Instance.saveGame.storage_space = minStorageSize;
		}
		return quantity;
	}

    public int GetMinimumStorageSize()
	{
		return minStorageSize;
	}

    public List<BagLevel> GetBagConfigs()
	{
		return settingsBagLevels;
	}

	public BagLevel GetBagConfig(int bag_level)
	{
		bag_level = Mathf.Clamp(bag_level, 0, settingsBagLevels.Count - 1);
		return settingsBagLevels[bag_level];
	}

	/// <summary>
	/// Returns null when the saved level is already the last configured one, which UpgradeBagLevel
	/// treats as "cannot upgrade".
	/// </summary>
	public BagLevel GetBagNextLevel()
	{
		int next_level = ManagerSingleton<DataManager>.Instance.saveGame.bag_level + 1;
		if (next_level >= settingsBagLevels.Count) return null;

		return settingsBagLevels[next_level];
	}

	public bool UpgradeBagLevel()
	{
		BagLevel nextLevel = GetBagNextLevel();
		if (nextLevel == null)
		{
			return false;
		}
		float bagPrice = nextLevel.costMoney;
		float badgeDiscount = ManagerSingleton<DataManager>.Instance.db.Badges.GetBadgeDiscount(BadgeType.Geek);
		// A 1000 bag with a 0.2 Geek badge discount costs 1000 - 200 = 800; with no discount the
		// full price is charged.
		float moneyCost = bagPrice - (badgeDiscount > 0f ? bagPrice * badgeDiscount : 0f);

		// bag_level moves up only if SpendMoney succeeds, so a failed payment leaves the level
		// unchanged.
		if (ManagerSingleton<DataManager>.Instance.money.SpendMoney(moneyCost))
		{
			ManagerSingleton<DataManager>.Instance.saveGame.bag_level++;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Same checks as BuyItem but spends nothing. Capacity is checked first, so a full inventory
	/// reports Inventory_full even when money is short. The money check uses the undiscounted
	/// item.price * amount.
	/// </summary>
	public EPurchaseStatus CheckStatusBuyItem(Item item, InventorySpace space, int amount = 1)
	{
		if (CanAddItem(item.id, item.itemType, space, amount))
		{
			if (item.price == 0)
			{
				return EPurchaseStatus.Success;
			}

			if (!ManagerSingleton<DataManager>.Instance.money.CanSpendMoney(item.price * amount))
			{
				return EPurchaseStatus.Not_enought_money;
			}
			
			return EPurchaseStatus.Success;
		}
		return EPurchaseStatus.Inventory_full;
	}

	/// <summary>
	/// Checks capacity, then charges the discounted price per unit, then adds the item and sets its
	/// obsolescence in the target space. Free items skip both the charge and purchasedItemEvent.
	/// </summary>
	public EPurchaseStatus BuyItem(Item item, InventorySpace space, int amount = 1, float discount = 0.0f)
	{
		if (CanAddItem(item.id, item.itemType, space, amount))
		{
			if (item.price == 0)
			{
				AddItem(item, amount, space, _isItemBought:true);
				SetObsolescence(item, space);

				return EPurchaseStatus.Success;
			}

			// For price 100 and discount 0.25, finalPrice is 75; with amount 2, SpendMoney is
			// asked for 150.
			float finalPrice = item.price - (discount > 0 ? item.price * discount : 0 );

			if (ManagerSingleton<DataManager>.Instance.money.SpendMoney(finalPrice * amount))
			{
				AddItem(item, amount, space, _isItemBought:true);
				SetObsolescence(item, space);

				BroadcastItemEventData(item, purchasedItemEvent);

				return EPurchaseStatus.Success;
			}
			return EPurchaseStatus.Not_enought_money;
		}
		Debug.Log("<color=red> Full Bag </color>");
		return EPurchaseStatus.Inventory_full;
	}

	/// <summary>
	/// Only body-part types are handled; any other type returns null. It picks an ItemData of that
	/// type not yet in CurrentDressing and returns its id at once, while the item itself is added
	/// when the prefab load callback returns.
	/// </summary>
	public string UnlockAnyItemType(InventoryItemType itemType)
	{
		if (!BodyPart.IsBodyPart(itemType))
		{
			return null;
		}

		// Ids already owned in CurrentDressing are excluded, so repeated calls unlock different
		// items until none are left and unlock is null.
		List<string> alreadyOwned = GetInventoryByType(InventorySpace.CurrentDressing, itemType).ConvertAll(inv => inv.id_item);
		DB.ItemData unlock = ManagerSingleton<DataManager>.Instance.db.ItemData.GetData(id => id.type == itemType && !alreadyOwned.Contains(id.id), null, true);
		if (unlock != null)
		{
			DB.Inventory.LoadItemPrefab(new ItemID(unlock.id), (item) =>
			{
				if (item != null)
				{
					AddItem(item, 1, InventorySpace.CurrentDressing);
				}
			});
		}

		return unlock?.id;
	}

	/// <summary>
	/// newItemEvent is broadcast only when the store reports a successful add; a null item returns
	/// false without touching the store.
	/// </summary>
	public bool AddItem(Item item, int amount = 1, InventorySpace space = InventorySpace.Bag, float purchaseDateDelay = 0.0f, bool _isItemBought = false)
	{
		if (item != null && ManagerSingleton<DataManager>.Instance.db.Inventory.AddItem(item.id, amount, space, false, -1, 0f, ItemState.Fine, true, purchaseDateDelay, true, true, _isItemBought))
		{
			BroadcastItemEventData(item, newItemEvent);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Attaches the message to the first Ordered record for that item id; nothing happens when no
	/// such record exists.
	/// </summary>
	public void SetMessageToSentItem(string itemID, string message, string author)
	{
		DB.Inventory inv = ManagerSingleton<DataManager>.Instance.db.Inventory.GetData(x => x.space == InventorySpace.Ordered && x.id_item == itemID);
		if (inv != null)
		{
			inv.message_author = author;
			inv.package_message = message;
		}
	}

	public void SendUsedItemEvent(Item item)
	{
		BroadcastItemEventData(item, usedItemEvent);
	}

	/// <summary>
	/// This overload defaults forceDelete to true and so skips CanDeleteItem, while the ItemID
	/// overload defaults to false. A null item returns false.
	/// </summary>
	public bool RemoveItem(Item item, InventorySpace space, int amount = 1, bool forceDelete = true)
	{
		if (item)
		{
			DB.Inventory inv = ManagerSingleton<DataManager>.Instance.db.Inventory.GetInventory(item.id, space);
			if (inv != null && RemoveItem(inv, item.id, amount, forceDelete))
			{
				BroadcastItemEventData(item, removedItemEvent);
				return true;
			}
		}
		return false;
	}

	public bool RemoveItem(ItemID itemID, InventorySpace space, int amount = 1, bool forceDelete = false)
	{
		if ((SuperEnum)itemID != null)
		{
			DB.Inventory inv = ManagerSingleton<DataManager>.Instance.db.Inventory.GetInventory(itemID, space);
			if (inv != null && RemoveItem(inv, itemID, amount, forceDelete))
			{
				BroadcastItemEventData(itemID.ToString(), removedItemEvent);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Uses the loaded item's id when there is one, otherwise builds it from id_item. It never
	/// forces, so CanDeleteItem always applies.
	/// </summary>
	public bool RemoveItem(DB.Inventory inv, int amount = 1)
	{
		if (inv != null)
		{
			ItemID itemId = inv.item != null ? inv.item.id : new ItemID(inv.id_item);
			if ((SuperEnum)itemId != null && RemoveItem(inv, itemId, amount))
			{
				BroadcastItemEventData(itemId.ToString(), removedItemEvent);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Shared gate for the public RemoveItem overloads: removal happens only when forced or when
	/// CanDeleteItem allows it. The caller broadcasts the event.
	/// </summary>
	private bool RemoveItem(DB.Inventory inv, ItemID itemId, int amount = 1, bool forceDelete = false)
	{
		if (forceDelete || CanDeleteItem(inv.type, itemId))
		{
			ManagerSingleton<DataManager>.Instance.db.Inventory.RemoveInv(inv, itemId, amount);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Unique items can never be deleted this way, whatever ItemData.CanDeleteIt says.
	/// </summary>
	public bool CanDeleteItem(InventoryItemType type, ItemID itemId)
	{
		return type != InventoryItemType.Unique && ManagerSingleton<DataManager>.Instance.db.ItemData.CanDeleteIt(itemId.ToString());
	}

	/// <summary>
	/// Looks up the record in the given space and delegates to the ItemID overload, which requires
	/// CanGiveIt to allow the item for this requester.
	/// </summary>
	public bool RemoveItemByGifting(Item item, InventorySpace space, YoutuberID requester, int amount = 1)
	{
		DB.Inventory inv = ManagerSingleton<DataManager>.Instance.db.Inventory.GetInventory(item.id, space);
		return RemoveItemByGifting(item.id, inv, requester, amount);
	}

	public bool RemoveItemByGifting(ItemID itemID, DB.Inventory inv, YoutuberID requester, int amount = 1)
	{
		if (inv != null && RemoveSpecialItem(inv, itemID, requester, amount))
		{
			BroadcastItemEventData(inv, removedItemEvent);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Removes without the CanDeleteItem check and returns whether the store's RemoveInv succeeded.
	/// </summary>
	public bool RemoveAnyItem(ItemID itemID, InventorySpace space, int amount = 1)
	{
		if ((SuperEnum)itemID != null)
		{
			DB.Inventory inv = ManagerSingleton<DataManager>.Instance.db.Inventory.GetInventory(itemID, space);
			if (inv != null && ManagerSingleton<DataManager>.Instance.db.Inventory.RemoveInv(inv, itemID, amount))
			{
				BroadcastItemEventData(inv, removedItemEvent);
				return true;
			}
		}
		return false;
	}

	private bool RemoveSpecialItem(DB.Inventory inv, ItemID itemId, YoutuberID requester, int amount = 1)
	{
		if (ManagerSingleton<DataManager>.Instance.db.ItemData.CanGiveIt(itemId.ToString(), requester))
		{
			return ManagerSingleton<DataManager>.Instance.db.Inventory.RemoveInv(inv, itemId, amount);
		}
		return false;
	}

	/// <summary>
	/// Moves one unit of the slot to another space; a slot with amount 0 or less is refused.
	/// Special items return true without moving.
	/// </summary>
	public bool Move(DB.Inventory slot, InventorySpace space, bool isNewPackage = false)
	{
		if (slot.amount > 0)
		{			
			// Leaving the home for Storage or FurnitureUnused first asks the home setup manager to
			// take the object out of the house.
			if (slot.space == InventorySpace.HomeSpace)
			{
				if (space == InventorySpace.Storage || space == InventorySpace.FurnitureUnused)
				{
					ManagerSingleton<DataManager>.Instance.homeSetupManager.SendHouseItemToStorage(slot);
				}
			}

			ItemID itemId = slot.item != null ? slot.item.id : new ItemID(slot.id_item);
			DB.ItemData data = ManagerSingleton<DataManager>.Instance.db.ItemData.GetByID(itemId.ToString());
			if (data != null && data.type == InventoryItemType.Special)
			{
				return true;
			}

			if (!isNewPackage)
			{
				isNewPackage = false;
			}

			float obsolescence_date = slot.obsolescence_date;

			// A workbench computer part moved onto the computer without a date gets one based on
			// the TimeManager's current time. Other moves carry the existing date unchanged.
			if (slot.item != null && space == InventorySpace.WorkbenchComputer && slot.item.furnitureType == FurnitureItemType.WorkbenchComputerPart && obsolescence_date <= 0)
			{
				GameDateTime newDate = GenerateObsolescence(slot.item, ManagerSingleton<TimeManager>.Instance.Time.Value);
					if (newDate != null)
					{
						obsolescence_date = newDate.Value;
					}
			}
	
			// The unit is added to the target before it is removed from the source, so a failed
			// add leaves the source slot untouched. Skin variant, item state and the bought flag
			// carry over.
			if (ManagerSingleton<DataManager>.Instance.db.Inventory.AddItem(itemId, 1, space, false, slot.skin_variant, obsolescence_date, slot.item_state, isNewPackage, 0f, true, true, slot.is_item_bought))
			{
				ManagerSingleton<DataManager>.Instance.db.Inventory.RemoveInv(slot, itemId, 1);
				MovedSlot(slot);
				return true;
			}
			return false;
		}		
		return false;
	}

	public void MovedSlot(DB.Inventory inv)
	{
		BroadcastItemEventData(inv, inventoryUpdatedEvent);
	}

	public void ItemGifted(YoutuberID character, Item item)
	{
		if ((GameEvent)this.giftedItemEvent != null)
		{
			this.giftedItemEvent.data = new ItemGiftEventData(item, character);
			this.giftedItemEvent.Broadcast();
		}
	}

	public void ItemDelivered(YoutuberID character, Item item)
	{
		if (this.deliveredItemEvent != null)
		{
			this.deliveredItemEvent.data = new ItemGiftEventData(item, character);
			this.deliveredItemEvent.Broadcast();
		}
	}

	/// <summary>
	/// Returns the first record at that position in the space, or null for an empty position.
	/// </summary>
	public DB.Inventory GetInventorySlot(InventorySpace space, int position)
	{
		return ManagerSingleton<DataManager>.Instance.db.Inventory.GetData(delegate (DB.Inventory d)
		{
			return d.space == space && d.position == position;
		});
	}

	public DB.Inventory GetInventorySlotEquiped(InventorySpace space)
	{
		return ManagerSingleton<DataManager>.Instance.db.Inventory.GetData(delegate (DB.Inventory d)
		{
			return d.space == space && d.equiped == true;
		});
	}

	public List<DB.Inventory> GetInventory(InventorySpace space)
	{
		return ManagerSingleton<DataManager>.Instance.db.Inventory.GetInventory(space);
	}

	public List<DB.Inventory> GetInventoryByType(InventorySpace space, params InventoryItemType[] types)
	{
		return ManagerSingleton<DataManager>.Instance.db.Inventory.GetInventoryByType(space, types);
	}

	public List<DB.TrendData> GetTrends(params InventorySpace[] spaces)
	{
		return ManagerSingleton<DataManager>.Instance.db.Inventory.GetTrends(spaces);
	}

	/// <summary>
	/// Unequips the equipped CurrentDressing record for the item. It returns false when there is
	/// none; a null item logs an error and still returns true.
	/// </summary>
	public bool unEquip(Item i)
	{
		if (i != null && i.id != null && i.id.ToString() != null)
		{
			ManagerSingleton<DataManager>.Instance.db.Inventory.FillData(x => x.id_item == i.id.ToString());
			DB.Inventory inv = ManagerSingleton<DataManager>.Instance.db.Inventory.GetData(x => x.equiped && x.space == InventorySpace.CurrentDressing && x.id_item == i.id.ToString());
			UpdateEquippedItem(inv, false);
			return inv != null;
		}
		
		Debug.LogError($"unEquip( null )");
		return true;
	}

	/// <summary>
	/// Unequips a different equipped part of the same item type that has a parent workbench,
	/// freeing that type for the given item. Only the first match is changed.
	/// </summary>
	public bool unEquipWorkbenchPart(Item i)
	{
		if (i != null && i.id != null && i.id.ToString() != null)
		{
			ManagerSingleton<DataManager>.Instance.db.Inventory.FillData(x => x.id_item == i.id.ToString());
			DB.Inventory inv = ManagerSingleton<DataManager>.Instance.db.Inventory.GetData(o => o.equiped && o.type == i.itemType && o.parent_id != 0 && o.id_item != i.id.ToString());
			UpdateEquippedItem(inv, false);
			return inv != null;
		}
		
		Debug.LogError($"unEquipWorkbenchPart( null )");
		return true;
	}

	/// <summary>
	/// Unequips any equipped dressing copy of the item, then equips an unequipped copy in
	/// CurrentDressing. It returns whether such a copy existed.
	/// </summary>
	public bool SwithEquip(Item i)
	{
		unEquip(i);

		if (i != null && i.id != null && i.id.ToString() != null)
		{
			ManagerSingleton<DataManager>.Instance.db.Inventory.FillData(x => x.id_item == i.id.ToString());
			DB.Inventory inv = ManagerSingleton<DataManager>.Instance.db.Inventory.GetData(x => !x.equiped && x.space == InventorySpace.CurrentDressing && x.id_item == i.id.ToString());
			UpdateEquippedItem(inv, true);
			return inv != null;
		}
		
		Debug.LogError($"SwithEquip( null )");
		return true;
	}

	/// <summary>
	/// After clearing the other equipped part of the same type, it equips the record returned by
	/// GetById_Item for this id, whatever its space.
	/// </summary>
	public bool SwithEquipWorkbench(Item i)
	{
		unEquipWorkbenchPart(i);

		if (i != null && i.id != null && i.id.ToString() != null)
		{
			ManagerSingleton<DataManager>.Instance.db.Inventory.FillData(x => x.id_item == i.id.ToString());
			DB.Inventory inv = ManagerSingleton<DataManager>.Instance.db.Inventory.GetById_Item(i.id.ToString());
			UpdateEquippedItem(inv, true);
			return inv != null;
		}
		
		Debug.LogError($"SwithEquip( null )");
		return true;	}

	/// <summary>
	/// Clears equiped on every record in the slot's space directly through the store, so no
	/// unequippedItemEvent is sent for them; only the final equip is broadcast.
	/// </summary>
	public void EquipExclusive(DB.Inventory _slot)
	{
		ManagerSingleton<DataManager>.Instance.db.Inventory.UpdateData
		(
			slot => slot.equiped = false,
			slot => slot.space == _slot.space
		);

		UpdateEquippedItem(_slot, true);
	}

	public bool PurchaseWorkbenchFurniture(Item _furniture, int parent_id)
	{
		DB.Inventory.LoadItemData(_furniture.id);

		// The discounted price is cast to int, so 99.6 becomes 99 before it is charged.
		int itemFinalPrice = (int)ManagerSingleton<DataManager>.Instance.db.ItemDiscounts.CalculateItemDiscount(_furniture.price, _furniture);
		if (!ManagerSingleton<DataManager>.Instance.money.SpendMoney(itemFinalPrice))
		{
			return false;
		}

		// The new record is saved as a child of parent_id and then equipped, which unequips any
		// other attached part of the same item type.
		this.SaveItem(_furniture, parent_id);
		this.SwithEquipWorkbench(_furniture);

		this.BroadcastItemEventData(_furniture, this.newItemEvent);

		return true;
	}

	/// <summary>
	/// purchaseFree skips payment and purchasedEvent. isStarterItem saves the record as not bought.
	/// It returns false only when payment fails.
	/// </summary>
	public bool PurchaseFurniture(Item itemPref, int variant = -1, Action<DB.Inventory> onComplete = null, bool purchaseFree = false, bool isStarterItem = false)
	{	
        DB.Inventory.LoadItemData(itemPref.id);

		float itemFinalPrice = ManagerSingleton<DataManager>.Instance.db.ItemDiscounts.CalculateItemDiscount(itemPref.price, itemPref);

		if (purchaseFree || ManagerSingleton<DataManager>.Instance.money.SpendMoney(itemFinalPrice))
		{
			MoveFurnitureToHomeSpace(itemPref, variant, onComplete, isPurchase: !purchaseFree, hasItemBeenBought: !isStarterItem);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Creates a new equipped top-level HomeSpace record at the origin. purchase_date comes from
	/// the TimeManager when it exists and is 0 otherwise.
	/// </summary>
	private void MoveFurnitureToHomeSpace(Item itemPref, int variant, Action<DB.Inventory> onComplete, bool isPurchase, bool hasItemBeenBought)
    {
        DB.Inventory inv = new DB.Inventory
        {
            item = itemPref,
            position = 1,
            level = 1,
            rotation = 0,
            x = 0,
            y = 0,
            space = InventorySpace.HomeSpace,
            amount = 1,
            equiped = true,
            parent_id = 0,
            purchase_state = PurchaseState.Purchased,
            id_item = DB.Inventory.GetIDFromPath(itemPref.AddressableKey),
            type = itemPref.itemType,
            purchase_date = 0,
            skin_variant = variant,
            is_item_bought = hasItemBeenBought
        };

		if (ManagerSingleton<TimeManager>.Instance != null)
		{
			inv.purchase_date = ManagerSingleton<TimeManager>.Instance.Time.Value;
		}

        ManagerSingleton<DataManager>.Instance.db.Inventory.Save(inv, true);

        // The home setup manager places the object only once it is initialized; before that, the
        // saved record is the only trace.
        if (ManagerSingleton<DataManager>.Instance.homeSetupManager.isInitialized)
        {
			ManagerSingleton<DataManager>.Instance.homeSetupManager.AddItemToHomeSpace(inv);
		}
				
        itemPref.idInventory = inv.id;

        // load subprefabs that need to be generated on load considering the workbench states
        if (itemPref.itemType == InventoryItemType.Workbench)
        {
            ManagerSingleton<AssetsManager>.Instance.GetAllAssetsWithKeysStr(new string[] { itemPref.furnitureType.ToString() }, "DEFAULT",
                (List<string> list) =>
                {
                    if (list != null)
                    {
                        loadSubPrefSavetoDB(list, inv.id, 0, ()=> {
                            ManagerSingleton<DataManager>.Instance.trends.ShowTrendActivePoint(TrendName.NewSetup, false, false);
                            if (isPurchase)
                            {
                                CallFurnitureEvent(purchasedEvent, itemPref, inv);
                            }
                            CallFurnitureEvent(moveFurnitureToEditorHouse, itemPref, inv);
                            onComplete?.Invoke(inv);
                        });
                    }
                }
                );
        }
        else{
            ManagerSingleton<DataManager>.Instance.trends.ShowTrendActivePoint(TrendName.NewSetup, false, false);
            if (isPurchase)
            {
                CallFurnitureEvent(purchasedEvent, itemPref, inv);
            }
            CallFurnitureEvent(moveFurnitureToEditorHouse, itemPref, inv);
            onComplete?.Invoke(inv);
        }
    }

    /// <summary>
    /// Data is assigned before Broadcast so listeners read this furniture and record.
    /// </summary>
    private void CallFurnitureEvent(FurniturePurchasedEvent ev, Item item, DB.Inventory inv)
	{
		ev.data = new FurniturePurchasedEventData{ furniture = item, inventory = inv };
		ev.Broadcast();
	}

	/// <summary>
	/// A null record is ignored. Otherwise the flag is set and the matching equipped or unequipped
	/// event is broadcast.
	/// </summary>
	private void UpdateEquippedItem(DB.Inventory inv, bool equipped)
	{
		if (inv != null)
		{
			inv.equiped = equipped;
			if (equipped)
			{
				BroadcastItemEventData(inv, equippedItemEvent);
			}
			else
			{
				BroadcastItemEventData(inv, unequippedItemEvent);
			}
		}
	}

	// Load all assets one after the other. 
	private void loadSubPrefSavetoDB(List<string> list, int parent, int index, Action onComplete)
    {
		if (list.Count == index )
        {
			onComplete();
			return;
        }

		DB.ItemData item_data = DB.Inventory.LoadItemData(new ItemID(Path.GetFileNameWithoutExtension(list[index])));

		if (item_data != null)
		{
			SaveItem(item_data, parent);
		}
        loadSubPrefSavetoDB(list, parent, ++index, onComplete);
    }

    /// <summary>
    /// Saves an equipped child record for the asset under the given parent, with default variant
    /// -1, at the same placeholder placement as a top-level placement.
    /// </summary>
    private void SaveItem(DB.ItemData data, int parent)
	{
		DB.Inventory inv = new DB.Inventory
		{
			amount = 1,
			id_item = data.ItemID.ToString(),
			purchase_state = PurchaseState.Purchased,
			space = InventorySpace.HomeSpace,
			equiped = true,
			parent_id = parent,
			position = 1,
			level = 1,
			rotation = 0,
			x = 0,
			y = 0,
			type = data.type,
			purchase_date = 0,
			skin_variant = -1,
		};

		if (ManagerSingleton<TimeManager>.Instance != null)
		{
			inv.purchase_date = ManagerSingleton<TimeManager>.Instance.Time.Value;
		}

		ManagerSingleton<DataManager>.Instance.db.Inventory.Save(inv, true);
	}

	/// <summary>
	/// Same record as the ItemData overload, built from a loaded Item; PurchaseWorkbenchFurniture
	/// uses it to attach a bought part to its workbench.
	/// </summary>
	private void SaveItem(Item _item, int parent)
	{
		DB.Inventory inv = new DB.Inventory
		{
			amount = 1,
			id_item = _item.id.ToString(),
			purchase_state = PurchaseState.Purchased,
			space = InventorySpace.HomeSpace,
			equiped = true,
			parent_id = parent,
			position = 1,
			level = 1,
			rotation = 0,
			x = 0,
			y = 0,
			type = _item.itemType,
			purchase_date = 0,
			skin_variant = -1,
		};

		if (ManagerSingleton<TimeManager>.Instance != null)
		{
			inv.purchase_date = ManagerSingleton<TimeManager>.Instance.Time.Value;
		}

		ManagerSingleton<DataManager>.Instance.db.Inventory.Save(inv, true);
	}

	private void equipWorkbench(Item _item)
    {
    }

    /// <summary>
    /// Takes the first unequipped record of this item in any space and swaps it with the equipped
    /// dressing item of the same type. The newcomer moves into CurrentDressing, and the old item
    /// takes the newcomer's former space and position. The player model then loads the body part.
    /// </summary>
    public void EquipCloth(Item item, int skinVariant = -1)
	{
		string itemId = item.id.ToString();
		DB.Inventory slot = ManagerSingleton<DataManager>.Instance.db.Inventory.GetData(i => !i.equiped && i.id_item == itemId);
		if (slot != null)
		{
			// Looked up before the slot is equipped, so it cannot match the slot itself, which is
			// still unequipped at this point.
			DB.Inventory previousEquipped = ManagerSingleton<DataManager>.Instance.db.Inventory.GetData(i => i.type == slot.type && i.equiped && i.space == InventorySpace.CurrentDressing);
			InventorySpace spaceHolder = slot.space;
			int positionHolder = slot.position;
			
			UpdateEquippedItem(slot, true);
			slot.space = InventorySpace.CurrentDressing;

			if (previousEquipped != null)
            {
				previousEquipped.position = positionHolder;
				previousEquipped.space = spaceHolder;

				UpdateEquippedItem(previousEquipped, false);
			}			

			ManagerSingleton<PlayerManager>.Instance.PlayerCustomizer.LoadBodyPart(item.id, skinVariant);
	
			BroadcastItemEventData(item, inventoryUpdatedEvent);
		}
	}

	/// <summary>
	/// Moves furniture from a space into the home by removing one unit there and creating a fresh
	/// HomeSpace record. purchasedEvent is not raised, and the bought flag comes from the old
	/// record. A missing record calls onComplete with null and returns false.
	/// </summary>
	public bool MoveFurnitureToHomeSpace(Item item, InventorySpace space, int variant = -1, Action<DB.Inventory> onComplete = null)
    {
		string itemId = item.id.ToString();
		DB.Inventory slot = ManagerSingleton<DataManager>.Instance.db.Inventory.GetData(i => i.id_item == itemId && i.space == space);

		if (slot != null)
		{
            RemoveAnyItem(item.id, space);
            MoveFurnitureToHomeSpace(item, variant, onComplete, isPurchase: false, hasItemBeenBought: slot.is_item_bought);
			return true;
		}
		else
		{
            onComplete?.Invoke(null);
		}
		return false;
	}

	/// <summary>
	/// Counts only records with amount above zero in that space.
	/// </summary>
	public bool HasItem(ItemID id, InventorySpace inventorySpace)
	{
		return GetItemInventory(id, inventorySpace) != null;
	}

    public bool HasItemInAnySpace(ItemID id)
    {
		return ManagerSingleton<DataManager>.Instance.db.Inventory.GetById_Item(id.ToString()) != null;
	}

	/// <summary>
	/// True when the first Ordered record for the item has a non-empty author or message.
	/// </summary>
	public bool HasOnlineMessage(Item item)
    {
		if (item != null)
		{
			string itemId = item.id.ToString();
			DB.Inventory inv = ManagerSingleton<DataManager>.Instance.db.Inventory.GetData(x => x.space == InventorySpace.Ordered && x.id_item == itemId);
			if (inv != null)
            {
				if (!string.IsNullOrEmpty(inv.message_author) || !string.IsNullOrEmpty(inv.package_message))
                {
					return true;
                }
            }
		}

		return false;
    }

	/// <summary>
	/// Returns the first record of the id in the space with amount above zero; GetItem applies the
	/// same amount rule across all spaces.
	/// </summary>
	public DB.Inventory GetItemInventory(ItemID id, InventorySpace inventorySpace)
	{
		return ManagerSingleton<DataManager>.Instance.db.Inventory.GetData(i => i.space == inventorySpace && i.amount > 0 && i.id_item == id.ToString());
	}

	public DB.Inventory GetItem(ItemID id)
	{
		return ManagerSingleton<DataManager>.Instance.db.Inventory.GetData(i => i.amount > 0 && i.id_item == id.ToString());
	}

	/// <summary>
	/// Orders records by type, then by id string, and renumbers positions from 0. Three records
	/// sorted as A, B, C get positions 0, 1 and 2. A single inventoryUpdatedEvent is sent, for the
	/// first record.
	/// </summary>
	public void Sort(InventorySpace space)
	{
		List<DB.Inventory> toSort = GetInventory(space);

		ManagerSingleton<DataManager>.Instance.db.Inventory.CleanEmpty(space);

		if (toSort.Count == 0)
		{
            return;
		}
		
		toSort.Sort((a, b) => a.type.Equals(b.type) ? a.id_item.CompareTo(b.id_item) : a.type.CompareTo(b.type));

		for (int i = 0; i < toSort.Count; i++)
		{
			toSort[i].position = i;
		}
		MovedSlot(toSort[0]);
	}

	/// <summary>
	/// Any space that is not full accepts the item. A full space accepts it only when a record of
	/// the same id there has room for amount more under GetMaxStack; for example, an ingredient
	/// stack of 19 takes 1 but not 2.
	/// </summary>
	public bool CanAddItem(ItemID itemID, InventoryItemType type, InventorySpace space, int amount = 1)
	{
		bool spaceIsFull = ManagerSingleton<DataManager>.Instance.db.Inventory.SpaceIsFull(space);
		if (!spaceIsFull)
		{
			return true;
		}
		int maxStack = GetMaxStack(type);
		return ManagerSingleton<DataManager>.Instance.db.Inventory.GetData(i => i.space == space && i.amount + amount <= maxStack && i.id_item == itemID.ToString()) != null;
	}

	public int GetMaxStack(InventoryItemType type)
	{
		if (type == InventoryItemType.Ingredient)
		{
			return maxIngredientStack;
		}
		return maxItemStack;
	}

	/// <summary>
	/// Sends catalogue furniture still on sale at the current save time from Storage and Bag to
	/// FurnitureUnused.
	/// </summary>
	public void CheckFurniture()
	{
		List<DB.ItemData> datas = StoreCatalogue.LoadItemDatasOfCtalogue(catalogueHosingDecoration, new GameDateTime(ManagerSingleton<DataManager>.Instance.saveGame.time));
		CheckFurnitureSpace(InventorySpace.Storage, datas);
		CheckFurnitureSpace(InventorySpace.Bag, datas);
	}

	private void CheckFurnitureSpace(InventorySpace inventorySpace, List<DB.ItemData> datas)
	{
		List<DB.Inventory> invs = GetInventoryByType(inventorySpace);
		if (invs != null && invs.Count > 0)
		{
			for (int i = 0; i < invs.Count; i++)
			{
				DB.ItemData data = ManagerSingleton<DataManager>.Instance.db.ItemData.GetByID(invs[i].id_item);
				// Qualifying items have no unlock, or a Calendar unlock, a furniture type in
				// CATALOGUE_ITEMS, and an entry in the current catalogue. Move transfers one unit
				// per record.
				if (data != null && IsItemInCatalogue(data.unlock, data.sub_type) && datas.Exists(x => x.ItemID.ToString().CompareTo(data.ItemID.ToString()) == 0))
				{
					Move(invs[i], InventorySpace.FurnitureUnused);
				}
			}
		}
	}

	/// <summary>
	/// Starts from the GameBalance base and adds amount * component RenderPoints for each
	/// non-broken workbench computer record, then the Ilusionist badge value. Base 10 with two
	/// working parts of 5 and one broken part gives 20 plus the badge. The total arrives through
	/// the LoadInventories callback.
	/// </summary>
	public void UpdateRenderPoints(Action<int> onRenderPoints = null)
	{
		ManagerSingleton<DataManager>.Instance.db.Inventory.LoadInventories( obj => obj.space == InventorySpace.WorkbenchComputer, null, invs => 
		{
			int renderPoints = ManagerSingleton<DataManager>.Instance.db.GameBalance.RenderPointsBase.value;
				
			for (int i = 0; i < invs.Count; i++)
			{
				if (invs[i].item_state != ItemState.Broken)
				{
					ItemActionComputerComponent component = invs[i].item.GetComponent<ItemActionComputerComponent>();
					if(component != null)
					{
						renderPoints += (invs[i].amount * component.RenderPoints);
					}
				}
				
				// Every record's item is unloaded after it is read, broken ones included.
				invs[i].UnloadItem();
			}
			renderPoints += ManagerSingleton<DataManager>.Instance.db.Badges.GetBadgeValue(BadgeType.Ilusionist);
			
			RenderPoints = renderPoints;
			onRenderPoints?.Invoke(RenderPoints);
		});
	}
	
	/// <summary>
	/// Only the first record in the space with this id gets a date; its item is loaded first if
	/// needed.
	/// </summary>
	public void SetObsolescence(ItemID id, InventorySpace space = InventorySpace.WorkbenchComputer)
	{
		if ((SuperEnum)id == null)
		{
			return;
		}
		List<DB.Inventory> invs = GetInventory(space);
		for (int i = 0; i < invs.Count; i++)
		{
			if (invs[i].id_item != null && invs[i].id_item.CompareTo(id.ToString()) == 0)
			{
				SetObsolescence(invs[i]);
				return;
			}
		}
	}

	/// <summary>
	/// Same as the ItemID overload, but uses the given Item instead of loading one. A null item
	/// returns at once.
	/// </summary>
	public void SetObsolescence(Item item, InventorySpace space = InventorySpace.WorkbenchComputer)
	{
		if (item == null)
		{
			return;
		}

		List<DB.Inventory> invs = GetInventory(space);
		for (int i = 0; i < invs.Count; i++)
		{
			if (invs[i].id_item != null && invs[i].id_item.CompareTo(item.id.ToString()) == 0)
			{
				SetObsolescence(invs[i], item);
				return;
			}
		}
	}

	/// <summary>
	/// Loads the record's item first when it is not loaded and sets the date in the load callback,
	/// so the date may appear later.
	/// </summary>
	private static void SetObsolescence(DB.Inventory inv)
	{
		if (inv == null)
		{
			return;
		}

		if (inv.item == null)
		{
			inv.LoadItem((Item item)=>{
				SetObsolescence(inv, item);
			});

			return;
		}

		SetObsolescence(inv, inv.item);
	}

	/// <summary>
	/// The date is based on the record's purchase_date, not the current time. Items without a
	/// computer component keep their existing date.
	/// </summary>
	private static void SetObsolescence(DB.Inventory inv, Item item)
	{
		if (inv == null || item == null)
		{
			return;
		}

		GameDateTime obsolescence = GenerateObsolescence(item, inv.purchase_date);
		if (obsolescence == null)
		{
			return;
		}

		inv.obsolescence_date = obsolescence.Value;
	}

	/// <summary>
	/// Returns purchase_date + Random.Range(LifeTime.x, LifeTime.y) + Random.value. With purchase
	/// 100 and LifeTime (10, 20), the date falls between 110 and 121. It returns null for a null
	/// item or one without a computer component.
	/// </summary>
	private static GameDateTime GenerateObsolescence(Item item, float purchase_date)
	{
		if (item == null)
		{
			return null;
		}

		ItemActionComputerComponent component = item.GetComponent<ItemActionComputerComponent>();
		if (component == null)
		{
			return null;
		}

		return new GameDateTime(purchase_date + Random.Range(component.LifeTime.x, component.LifeTime.y) + Random.value);
	}

	/// <summary>
	/// Pairs each loaded item with its first record in the space, skipping items without a computer
	/// component. Dates are then staggered by shortest minimum lifetime, and the done variable is
	/// set even when nothing matched.
	/// </summary>
	private void GenerateInitialComputerPartsObsolescence(List<Item> items, InventorySpace space = InventorySpace.WorkbenchComputer)
	{
		List<DB.Inventory> invs = GetInventory(space);
		List<KeyValuePair<DB.Inventory, ItemActionComputerComponent>> items_id = new List<KeyValuePair<DB.Inventory, ItemActionComputerComponent>>();

		for (int i = 0; i < items.Count; i++)
		{
			Item item = items[i];
			for (int k = 0; k < invs.Count; k++)
			{
				if (invs[k].id_item != null && invs[k].id_item.CompareTo(item.id.ToString()) == 0 )
				{
					ItemActionComputerComponent component = item.GetComponent<ItemActionComputerComponent>();
					if (component == null)
					{
						break;
					}
					items_id.Add(new KeyValuePair<DB.Inventory, ItemActionComputerComponent>(invs[k], component));
					break;
				}
			}
		}

		items_id.Sort((a, b) => a.Value.LifeTime.x.CompareTo(b.Value.LifeTime.x));

		for (int i = 0; i < items_id.Count; i++)
		{
			// The shortest-lived part gets LifeTime.x - 1, so it is the first to expire and the
			// dates do not all fall together.
			if (i == 0)
			{
				items_id[i].Key.obsolescence_date = new GameDateTime(items_id[i].Value.LifeTime.x - 1).Value;
			}
			else
			{
				// Later parts get Random.Range(x, y) + 5 * i - 1; at i = 2 with LifeTime (10, 20),
				// that is between 19 and 29. These values are absolute and not offset from any
				// purchase date.
				items_id[i].Key.obsolescence_date = new GameDateTime(Random.Range(items_id[i].Value.LifeTime.x, items_id[i].Value.LifeTime.y) + 5 * i - 1).Value;
			}
		}

		ManagerSingleton<DataManager>.Instance.db.Variable.SetVariable(GLOBAL_VAR_INITIAL_PC_OBSOLESCENCE, 1);
	}

	/// <summary>
	/// Static, so it reaches this manager through DataManager.inventory. A part with Reliability
	/// 0.8 breaks when Random.value exceeds 0.8, about one check in five. Otherwise its date is
	/// regenerated from the record's purchase_date.
	/// </summary>
	private static void CheckingObsolescence(Item item, InventorySpace space = InventorySpace.WorkbenchComputer)
	{
		if (item == null || ManagerSingleton<DataManager>.Instance.inventory.computerComponentBrokenFlag == true)
		{
			return;
		}

		ItemActionComputerComponent component = item.GetComponent<ItemActionComputerComponent>();
		if (component == null)
		{
			return;
		}

		if (Random.value > component.Reliability)
		{
			ManagerSingleton<DataManager>.Instance.inventory.computerComponentBrokenFlag = true;
			ManagerSingleton<DataManager>.Instance.inventory.SetItemState(item, ItemState.Broken, space);
		}
		else
		{
			ManagerSingleton<DataManager>.Instance.inventory.SetObsolescence(item, space);
		}
	}

	/// <summary>
	/// Finds the record with amount above zero in the space and loads its item first if needed; no
	/// record means nothing is checked.
	/// </summary>
	private static void CheckingObsolescence(ItemID id, InventorySpace space = InventorySpace.WorkbenchComputer)
	{
		DB.Inventory inv = ManagerSingleton<DataManager>.Instance.inventory.GetItemInventory(id, space);
		if (inv != null)
		{
			if (inv.item == null)
			{
				inv.LoadItem((Item item) =>
				{
					CheckingObsolescence(item, space);
				});
				return;
			}
			CheckingObsolescence(inv.item, space);
		}
	}

	/// <summary>
	/// Thirteen furniture types that count as catalogue furniture; workbench and workbench-part
	/// types are not among them.
	/// </summary>
	public static readonly FurnitureItemType[] CATALOGUE_ITEMS = new FurnitureItemType[] {
																 FurnitureItemType.Furniture,
																 FurnitureItemType.Surfaces,
																 FurnitureItemType.Rest,
																 FurnitureItemType.Decoration,
																 FurnitureItemType.Electronics,
																 FurnitureItemType.Appliances,
																 FurnitureItemType.Illumination,
																 FurnitureItemType.Entertainment,
																 FurnitureItemType.WallDeco,
																 FurnitureItemType.Other,
																 FurnitureItemType.Carpet,
																 FurnitureItemType.Wall,
																 FurnitureItemType.Floor };

	public static bool IsFurnitureTypeInCatalogue(FurnitureItemType type)
	{
		for (int i = 0; i < CATALOGUE_ITEMS.Length; ++i)
		{
			if (CATALOGUE_ITEMS[i] == type)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Requires no unlock or a Calendar unlock, and a type listed in CATALOGUE_ITEMS.
	/// </summary>
	public static bool IsItemInCatalogue(UnlockType unlockType, FurnitureItemType type) => (unlockType == UnlockType.None || unlockType == UnlockType.Calendar) && IsFurnitureTypeInCatalogue(type);
	
	/// <summary>
	/// Changes only the first record of the item in the space. It logs an error when the item or
	/// its id is null, or when no record matches.
	/// </summary>
	public void SetItemState(Item item, ItemState state, InventorySpace space = InventorySpace.WorkbenchComputer)
	{
		if (item == null || (SuperEnum)item.id == null)
		{
			Debug.LogError(new ArgumentNullException($"SetItemState( null, {space}, {state} )"));
			return;
		}
		List<DB.Inventory> invs = GetInventory(space);
		for (int i = 0; i < invs.Count; i++)
		{
			if (invs[i].id_item != null && invs[i].id_item.CompareTo(item.id.ToString()) == 0)
			{
				SetItemState(invs[i], item, state);
				return;
			}
		}

		Debug.LogError(new NullReferenceException($"SetItemState( {item.id}, {state}, {space} )"));
	}

	private void SetItemState(DB.Inventory inv, Item item, ItemState state)
	{
		if (inv == null || item == null)
		{
			Debug.LogError(new ArgumentNullException($"SetItemState( Inventory: {inv?.id.ToString() ?? "null"}, Item: {(item != null ? item.id?.ToString() ?? "id-null" : "null")}, ItemState: {state} )"));
			return;
		}

		// stateItemEvent is sent for every new state; Broken also sends brokenStateItemEvent.
		inv.item_state = state;
		BroadcastItemEventData(inv, stateItemEvent);

		if (state == ItemState.Broken)
		{
			BroadcastItemEventData(inv, brokenStateItemEvent);
		}
	}

	public void BroadcastPurchasedItem(Item item)
	{
		BroadcastItemEventData(item, purchasedItemEvent);
	}

	public void BroadcastNewItemEvent(ItemID itemID)
    {
		if ((SuperEnum)itemID != null)
		{
            BroadcastItemEventData(itemID.ToString(), newItemEvent);
		}
    }

	private void BroadcastItemEventData(Item item, ItemEvent ev)
	{
		if (item != null)
		{
			BroadcastItemEventData(item.id.ToString(), ev);
		}
	}

	private void BroadcastItemEventData(DB.Inventory inv, ItemEvent ev)
	{
		if (inv != null)
		{
			BroadcastItemEventData(inv.id_item, ev);
		}
	}

	/// <summary>
	/// Resolves the id through GetPrefID to an ItemData before broadcasting. Nothing is sent when
	/// the event asset is null or no ItemData is found, and data is set before Broadcast so
	/// listeners read this item.
	/// </summary>
	private void BroadcastItemEventData(string itemId, ItemEvent ev)
	{
		if (ev != null)
		{
			DB.ItemData item = ManagerSingleton<DataManager>.Instance.db.ItemData.GetByID(new ItemID(itemId).GetPrefID());
			if (item != null)
			{
				ev.data = new ItemEventData { item = item };
				ev.Broadcast();
			}
		}
	}

	/// <summary>
	/// Cancels and forgets the held timers, then checks the workbench computer parts in shuffled
	/// order so the part that breaks is random. Only dated, non-broken parts past their date are
	/// checked, and the loop stops after the first break.
	/// </summary>
	public void CheckingAllObsolescenceItems()
	{
		if (ManagerSingleton<TimeManager>.Instance != null)
		{
			for (int i = 0; i < _timers.Count; i++)
			{
				ManagerSingleton<TimeManager>.Instance.CancelTimer(_timers[i]);
			}
		}
		
		_timers.Clear();

		if (ManagerSingleton<DataManager>.Instance != null && !computerComponentBrokenFlag)
		{
			List<DB.Inventory> computerInvs = GetInventory(InventorySpace.WorkbenchComputer);
			computerInvs.Shuffle();
			
			for (int x = 0; x < computerInvs.Count; x++)
			{
				if (computerInvs[x].obsolescence_date > 0 && computerInvs[x].item_state != ItemState.Broken)
				{
					GameDateTime now = ManagerSingleton<TimeManager>.Instance.Time;
					if (computerInvs[x].obsolescence_date <= now.Value)
					{
						CheckingObsolescence(new ItemID(computerInvs[x].id_item), computerInvs[x].space);
					}

					if (computerComponentBrokenFlag)
					{
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// ItemCollection.None is ignored, and a collection already stored is not saved twice.
	/// </summary>
	public void UnlockItemCollection(ItemCollection collection)
	{
		if (collection == ItemCollection.None)
		{
			return;
		}

		if (ManagerSingleton<DataManager>.Instance.db.CollectionsInventory.GetByCollection(collection) != null)
        {
			return;
        }

		DB.CollectionsInventory colInv = new DB.CollectionsInventory
		{
			collection = collection
		};
		ManagerSingleton<DataManager>.Instance.db.CollectionsInventory.Save(colInv, true);
	}

	public bool HasCollectionUnlocked(ItemCollection collection)
	{
		return ManagerSingleton<DataManager>.Instance.db.CollectionsInventory.GetByCollection(collection) != null;
	}

    /// <summary>
    /// For each workbench record, finds its matching part subtype and gathers every inventory
    /// record of those parts. It removes duplicates by id, re-parents the remaining parts to this
    /// workbench, and makes sure each item type has an equipped part. Workbenches with no ItemData
    /// or an unmapped subtype are skipped.
    /// </summary>
    public void FixBrokenWorkbenchParts()
    {
		List<DB.Inventory> wbInventories = ManagerSingleton<DataManager>.Instance.db.Inventory.FillData(x => x.type == InventoryItemType.Workbench);

		List<DB.Inventory> wbParts = new List<DB.Inventory>();
		List<string> idsDuplicated = new List<string>();

		bool firstKept = false;
		bool equipped = false;
		List<DB.Inventory> wbpInventories = new List<DB.Inventory>();

		for (int i = 0; i < wbInventories.Count; i++)
        {	
			DB.ItemData data = ManagerSingleton<DataManager>.Instance.db.ItemData.GetByID(wbInventories[i].id_item);

			if (data == null)
			{
				continue;
			}

			FurnitureItemType wbpType;

			// get wb part type from the workbench type
			switch (data.sub_type)
			{
				case FurnitureItemType.WorkbenchBed:
					wbpType = FurnitureItemType.WorkbenchBedPart;
					break;
				case FurnitureItemType.WorkbenchChest:
					wbpType = FurnitureItemType.WorkbenchChestPart;
					break;
				case FurnitureItemType.WorkbenchComputer:
					wbpType = FurnitureItemType.WorkbenchComputerPart;
					break;
				case FurnitureItemType.WorkbenchGaming:
					wbpType = FurnitureItemType.WorkbenchGamingPart;
					break;
				case FurnitureItemType.WorkbenchPC:
					wbpType = FurnitureItemType.WorkbenchPCPart;
					break;
				case FurnitureItemType.WorkbenchPostpoAudio:
					wbpType = FurnitureItemType.WorkbenchPostpoAudioPart;
					break;
				case FurnitureItemType.WorkbenchPostpoEdit:
					wbpType = FurnitureItemType.WorkbenchPostpoEditPart;
					break;
				case FurnitureItemType.WorkbenchUnboxing:
					wbpType = FurnitureItemType.WorkbenchUnboxingPart;
					break;
				default:
					wbpType = FurnitureItemType.None;
					break;
			}

			if (wbpType == FurnitureItemType.None)
            {
				continue;
            }

			List<DB.ItemData> wbPartsData = ManagerSingleton<DataManager>.Instance.db.ItemData.FillData(x => x.sub_type == wbpType);

			wbParts.Clear();
			idsDuplicated.Clear();

			for (int x = 0; x < wbPartsData.Count; x++)
			{
				List<DB.Inventory> wbPInv = ManagerSingleton<DataManager>.Instance.db.Inventory.FillById_Item(wbPartsData[x].ItemID.ToString());	

				for (int c = 0; c < wbPInv.Count; c++)
                {
					if(wbPInv[c] != null)
                    {
						wbParts.Add(wbPInv[c]);
                    }
                }
			}

			// Each occurrence of a duplicated id adds it to idsDuplicated, so three records of id
			// A add A three times. The first pass over A removes two of them, and later passes
			// find one and keep it.
			for (int x = 0; x < wbParts.Count;)
            {			
				List<DB.Inventory> sameItemParts = wbParts.FindAll(n => n.id_item == wbParts[x].id_item);
				if(sameItemParts.Count > 1)
                {
					idsDuplicated.Add(sameItemParts[0].id_item);
                }
				x++;
			}

			for (int x = 0; x < idsDuplicated.Count; x++)
            {
				firstKept = false;
				// Scanning backwards keeps the last record of each duplicated id in list order and
				// removes one unit from every earlier one.
				for (int c = wbParts.Count - 1; c >= 0; --c)
				{					
					if (wbParts[c].id_item == idsDuplicated[x])
					{
						if (!firstKept)
						{
							firstKept = true;
						}
						else
						{
							DB.ItemData wbpData = ManagerSingleton<DataManager>.Instance.db.ItemData.GetByID(wbParts[c].id_item);
							ManagerSingleton<DataManager>.Instance.db.Inventory.RemoveInv(wbParts[c], wbpData.ItemID, 1);
							wbParts.RemoveAt(c);
						}
					}
				}
			}				

			// Every part now points at this workbench. If no part of a given item type is
			// equipped, the last one of that type in the list is equipped.
			for (int y = 0; y < wbParts.Count; y++)
			{				
				wbParts[y].parent_id = wbInventories[i].id;

				InventoryItemType inventoryItemType = wbParts[y].type;
				equipped = false;
				wbpInventories.Clear();
				for (int x = 0; x < wbParts.Count; x++)
				{
					if (wbParts[x].type == inventoryItemType)
					{
						wbpInventories.Add(wbParts[x]);
						if (wbParts[x].equiped == true)
						{
							equipped = true;
						}
					}
				}

				if (equipped == false && wbpInventories.Count > 0)
				{
					wbpInventories[wbpInventories.Count - 1].equiped = true;
				}
			}	
		}
	}

    /// <summary>
    /// For gaming and PC workbenches, collects the HomeSpace storage-space records, updates the
    /// workbench storage level from them, and parents them all to that workbench. Other workbench
    /// subtypes are left alone.
    /// </summary>
    public void CheckDuplicatedFurnitures()
    {
		List<DB.Inventory> wbInventories = ManagerSingleton<DataManager>.Instance.db.Inventory.FillData(x => x.type == InventoryItemType.Workbench);
		List<DB.Inventory> storageSpaces = new List<DB.Inventory>();
		List<DB.Inventory> gameStorageSpaces = new List<DB.Inventory>();
		int currentWorkbenchLevel = 0;

		for (int i = 0; i < wbInventories.Count; i++)
        {			
			DB.ItemData itemData = ManagerSingleton<DataManager>.Instance.db.ItemData.GetByID(wbInventories[i].id_item);

			if (itemData == null)
			{
				continue;
			}

			switch (itemData.sub_type)
			{
				case FurnitureItemType.WorkbenchGaming:

					// Consoles
					storageSpaces = ManagerSingleton<DataManager>.Instance.db.Inventory.GetInventoryByType(InventorySpace.HomeSpace, InventoryItemType.StorageSpaceConsoles);
					currentWorkbenchLevel = ManagerSingleton<DataManager>.Instance.db.Inventory.GetWorkbenchStorageSpace(WorkbenchParamKey.ConsoleStorageSpace);
					CheckAndSetWorkbenchLevel(storageSpaces, WorkbenchParamKey.ConsoleStorageSpace, currentWorkbenchLevel);

					// Games
					gameStorageSpaces = ManagerSingleton<DataManager>.Instance.db.Inventory.GetInventoryByType(InventorySpace.HomeSpace, InventoryItemType.StorageSpaceGames);
					currentWorkbenchLevel = ManagerSingleton<DataManager>.Instance.db.Inventory.GetWorkbenchStorageSpace(WorkbenchParamKey.GamingStorageSpace);
					CheckAndSetWorkbenchLevel(gameStorageSpaces, WorkbenchParamKey.GamingStorageSpace, currentWorkbenchLevel);

					// Records with a null id_item were deleted in CheckAndSetWorkbenchLevel, while
					// duplicate ids were only left out of the count. Every record in the earlier
					// lookup gets the parent here.
					for (int x = 0; x < storageSpaces.Count; x++)
					{
						storageSpaces[x].parent_id = wbInventories[i].id;
					}

					for (int x = 0; x < gameStorageSpaces.Count; x++)
					{
						gameStorageSpaces[x].parent_id = wbInventories[i].id;
					}

					break;
				case FurnitureItemType.WorkbenchPC:

					// Software
					storageSpaces = ManagerSingleton<DataManager>.Instance.db.Inventory.GetInventoryByType(InventorySpace.HomeSpace, InventoryItemType.StorageSpaceComputer);
					currentWorkbenchLevel = ManagerSingleton<DataManager>.Instance.db.Inventory.GetWorkbenchStorageSpace(WorkbenchParamKey.ComputerStorageSpace);
					CheckAndSetWorkbenchLevel(storageSpaces, WorkbenchParamKey.ComputerStorageSpace, currentWorkbenchLevel);

					for (int x = 0; x < storageSpaces.Count; x++)
					{
						storageSpaces[x].parent_id = wbInventories[i].id;
					}

					break;
			}
		}
	}

    /// <summary>
    /// Deletes records with a null id_item and counts the distinct ids left. That count is clamped
    /// to 1 to 5 and saved only if it raises the current level. For example, 3 distinct ids at
    /// level 2 save 3, while level 4 with 2 distinct ids saves 4.
    /// </summary>
    private void CheckAndSetWorkbenchLevel(List<DB.Inventory> invStorageSpaces, WorkbenchParamKey workbenchParamKey, int currentLevelWorkbench)
    {
		List<DB.Inventory> inventories = new List<DB.Inventory>();

		for (int x = 0; x < invStorageSpaces.Count; ++x)
		{			
			if (invStorageSpaces[x].id_item != null)
			{
				if (inventories.Exists(p => invStorageSpaces[x].id_item.CompareTo(p.id_item) == 0))
				{
					continue;
				}

				inventories.Add(invStorageSpaces[x]);
				continue;
			}
			ManagerSingleton<DataManager>.Instance.db.Inventory.Delete(invStorageSpaces[x]);
		}

		// Zero distinct records still give level 1, and more than five are capped at 5.
		int newLevelWorkbench = Mathf.Clamp(Mathf.Min(5, inventories.Count), 1, 5);

		if (currentLevelWorkbench < newLevelWorkbench)
		{
			currentLevelWorkbench = newLevelWorkbench;
		}
		
		ManagerSingleton<DataManager>.Instance.db.WorkbenchConfig.SetConfigValue(workbenchParamKey, currentLevelWorkbench, true);
	}

	public void OnBroadcast(GameEventData data)
	{
		
	}

	public string GetObjectName()
	{
		return "InventoryManager";
	}

	public void OnEnable()
	{
		
	}

	public void OnDisable()
	{
		
	}
}
