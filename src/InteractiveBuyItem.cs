/*
 * Shows a store item spawned at an anchor and lets the player buy it through the contextual
 * interaction flow. SetItem spawns the item asynchronously. Once the item exists, it stores the
 * item data and the store, then stages clothing on a mannequin. On execute, the purchase is
 * checked against the inventory space that fits the item's type, and on success a confirmation
 * dialogue leads to BuyItem. BuyItem makes the same space choice to actually buy, and Purchased
 * then hands the item to the player and removes the exhibit. Entering opens an item info popup,
 * and exiting closes it if it still shows this item.
 */
using System;
using UnityEngine;
using MelroTia.Dialogues;
using MelroTia.UI;
using MelroTia.Store;

public class InteractiveBuyItem : InteractiveContextual
{
	[SerializeField]
	private Transform itemAnchor;

	/// <summary>
	/// Assigned only in the SetItem spawn callback; BuyItem reads its name for analytics and
	/// Purchased records the sale on it.
	/// </summary>
	private StoreSettings store;

	private ItemID Item { get; set; }

	private GameObject goItem { get; set; }

	private Item ItemData { get; set; }


	protected override void ExecuteAction()
	{
		// ItemData stays null until SetItem's callback receives a non-null object, so executing
		// before the spawn completes does nothing.
		if (ItemData != null)
		{
			// Every branch overwrites this default. Body parts check the current dressing, drones
			// check drone housing and drone features their own space, and anything else checks the
			// bag, always for a quantity of 1.
			EPurchaseStatus ePurchaseStatus = EPurchaseStatus.Inventory_full;
			if (BodyPart.IsBodyPart(ItemData.itemType))
			{
				ePurchaseStatus = ManagerSingleton<DataManager>.get.inventory.CheckStatusBuyItem(ItemData, InventorySpace.CurrentDressing, 1);
			}
			else if (ItemData.itemType == InventoryItemType.Drone)
			{
				ePurchaseStatus = ManagerSingleton<DataManager>.get.inventory.CheckStatusBuyItem(ItemData, InventorySpace.DroneHousing, 1);
			}
			else if (ItemData.itemType == InventoryItemType.DroneFeature)
			{
				ePurchaseStatus = ManagerSingleton<DataManager>.get.inventory.CheckStatusBuyItem(ItemData, InventorySpace.DroneFeature, 1);
			}
			else
			{
				ePurchaseStatus = ManagerSingleton<DataManager>.get.inventory.CheckStatusBuyItem(ItemData, InventorySpace.Bag, 1);
			}
			// Only Success, Not_enought_money and Inventory_full are handled; any other status
			// gives the player no feedback.
			if (ePurchaseStatus == EPurchaseStatus.Success)
			{
				// Confirming runs BuyItem; cancelling puts the game back into the idle state.
				GameStateDialogue.LaunchConfimationDialogue("_drone_dialogue_buy_confirmation", YoutuberID.Drone, delegate
				{
					BuyItem();
				}, delegate
				{
					ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
				});
			}
			else if (ePurchaseStatus == EPurchaseStatus.Not_enought_money)
			{
				// The notification expires one time unit after the current game time, e.g. time
				// 12.5 gives expiry 13.5.
				ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
				{
					expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1f,
					extra_data = "",
					text = LocaleManager.getLiteral("_error_not_enough_money"),
					notification_queue = NotificationQueueType.GameError
				});
			}
			else if (ePurchaseStatus == EPurchaseStatus.Inventory_full)
			{
				ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
				{
					expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1f,
					extra_data = string.Empty,
					text = LocaleManager.getLiteral("_error_inventory_full"),
					notification_queue = NotificationQueueType.GameError
				});
			}
		}
	}

	/// <summary>
	/// The fields are set only inside the callback and only for a non-null object, while onComplete
	/// runs in both cases, so a caller cannot assume ItemData is set when onComplete fires.
	/// </summary>
	public void SetItem(ItemID currentItemID, int _index, StoreSettings _store, Action onComplete)
	{
		ManagerSingleton<SpawnerManager>.get.SpawnItem(currentItemID, itemAnchor, delegate(GameObject currentGO)
		{
			if (currentGO != null)
			{
				ItemData = currentGO.GetComponent<Item>();
				Item = ItemData.id;
				goItem = currentGO;
				store = _store;
				ProcessSpawnedItem(ItemData);
			}
			if (onComplete != null)
			{
				onComplete();
			}
		});
	}

	/// <summary>
	/// Leaves the dialogue state for idle first, whatever the outcome, then buys into the same
	/// space ExecuteAction checked. The analytics, hand-over, exit and popup hiding run only when
	/// the purchase returns Success.
	/// </summary>
	private void BuyItem()
	{
		ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
		EPurchaseStatus ePurchaseStatus = EPurchaseStatus.Inventory_full;
		if (BodyPart.IsBodyPart(ItemData.itemType))
		{
			ePurchaseStatus = ManagerSingleton<DataManager>.get.inventory.BuyItem(ItemData, InventorySpace.CurrentDressing, 1);
		}
		else if (ItemData.itemType == InventoryItemType.Drone)
		{
			ePurchaseStatus = ManagerSingleton<DataManager>.get.inventory.BuyItem(ItemData, InventorySpace.DroneHousing, 1);
		}
		else if (ItemData.itemType == InventoryItemType.DroneFeature)
		{
			ePurchaseStatus = ManagerSingleton<DataManager>.get.inventory.BuyItem(ItemData, InventorySpace.DroneFeature, 1);
		}
		else
		{
			ePurchaseStatus = ManagerSingleton<DataManager>.get.inventory.BuyItem(ItemData, InventorySpace.Bag, 1);
		}
        if (ePurchaseStatus == EPurchaseStatus.Success)
        {
            AnalyticsTracker.TrackEvent(AnalyticsCategoty.Features, "ExpositionPurchase", store.name, 1L);
            Purchased();
            OnExit();
            ManagerSingleton<UIManager>.get.popups.HidePopup(PopupType.UIItemInfo);
        }
	}

	/// <summary>
	/// Only torso, legs, hat, dress, glasses and headphones are staged; other types stay as
	/// spawned. Skin materials are hidden and animators removed before the mannequin is placed, so
	/// the garment shows without a body and without animation.
	/// </summary>
	private void ProcessSpawnedItem(Item item)
	{
		if (item.itemType != InventoryItemType.Torso && item.itemType != InventoryItemType.Legs && item.itemType != InventoryItemType.Hat && item.itemType != InventoryItemType.Dress && item.itemType != InventoryItemType.Glasses && item.itemType != InventoryItemType.Headphones)
		{
			return;
		}

		ClearSkin(item);
		RemoveAnimators(item);
		ItemActionClothes clothes = item.GetComponent<ItemActionClothes>();
		// Without ItemActionClothes there is no sex to choose a prefab, so the item keeps its
		// cleared skin but gets no mannequin.
		if (!(clothes != null))
		{
			return;
		}
		if (item.itemType == InventoryItemType.Torso || item.itemType == InventoryItemType.Dress)
		{
			if (clothes.sex == ESex.Female)
			{
				SpawnMannequin(ManagerSingleton<SpawnerManager>.get.manequinTorsoFemale, item, Vector3.zero);
			}
			else
			{
				SpawnMannequin(ManagerSingleton<SpawnerManager>.get.manequinTorsoMale, item, Vector3.zero);
			}
		}
		else if (item.itemType == InventoryItemType.Legs)
		{
			if (clothes.sex == ESex.Female)
			{
				SpawnMannequin(ManagerSingleton<SpawnerManager>.get.manequinPantsFemale, item, Vector3.zero);
			}
			else
			{
				SpawnMannequin(ManagerSingleton<SpawnerManager>.get.manequinPantsMale, item, Vector3.zero);
			}
		}
		else if (item.itemType == InventoryItemType.Hat || item.itemType == InventoryItemType.Glasses || item.itemType == InventoryItemType.Headphones)
		{
			if (clothes.sex == ESex.Female)
			{
				// Head items move the anchor 0.965 units down before the head mannequin is placed.
				SpawnMannequin(ManagerSingleton<SpawnerManager>.get.manequinHeadFemale, item, new Vector3(0f, -0.965f, 0f));
			}
			else
			{
				SpawnMannequin(ManagerSingleton<SpawnerManager>.get.manequinHeadMale, item, new Vector3(0f, -0.965f, 0f));
			}
		}
	}

	/// <summary>
	/// Shifts the item's cosmetic anchor by offset permanently, then instantiates the mannequin at
	/// the new anchor position and rotation. With the anchor at y = 2 and offset (0, -0.965, 0),
	/// both end at y = 1.035. Instantiate is given no parent, so the mannequin is not a child of
	/// the item.
	/// </summary>
	private void SpawnMannequin(GameObject mannequinPrefab, Item item, Vector3 offset)
	{
		Vector3 position = item.AnchorCosmetic.transform.position + offset;
		item.AnchorCosmetic.transform.position = position;
		UnityEngine.Object.Instantiate(mannequinPrefab, item.AnchorCosmetic.transform.position, item.AnchorCosmetic.transform.rotation);
	}

	private void RemoveAnimators(Item item)
	{
		Animator[] animators = item.gameObject.GetComponentsInChildren<Animator>();
		foreach (Animator o in animators)
		{
			UnityEngine.Object.Destroy(o);
		}
	}

	/// <summary>
	/// Any material whose name contains "skin" in any letter case gets _Vanish set to 1.
	/// Renderer.materials returns instances, so only this spawned item's materials change.
	/// </summary>
	private void ClearSkin(Item item)
	{
		Renderer[] renderers = item.gameObject.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			for (int j = 0; j < renderers[i].materials.Length; j++)
			{
				if (renderers[i].materials[j].name.ToLower().Contains("skin"))
				{
					renderers[i].materials[j].SetFloat("_Vanish", 1f);
				}
			}
		}
	}

	public override void Init()
	{
		base.Init();
	}

	/// <summary>
	/// Items that are body parts or drones, and that the player already owns in any inventory
	/// space, lose the interact shortcut. The info popup is shown in every case.
	/// </summary>
	public override void OnEnter(Action completed = null)
	{
		base.OnEnter(completed);
		if (ItemData != null && (BodyPart.IsBodyPart(ItemData.itemType) || ItemData.itemType == InventoryItemType.Drone) && ManagerSingleton<DataManager>.get.inventory.HasItemInAnySpace(Item))
		{
			HideShortcut();
		}
		HighlightItem(true);
		infoScreen = ManagerSingleton<UIManager>.get.popups.ShowPopup(PopupType.UIItemInfo) as UIItemInfo;
		infoScreen.SetItem(ItemData);
	}

	private UIItemInfo infoScreen;

	/// <summary>
	/// The popup is hidden only while it still shows this item, so leaving one exhibit does not
	/// close a popup another exhibit opened.
	/// </summary>
	public override void OnExit(Action completed = null)
	{
		HighlightItem(false);
		if (infoScreen != null && infoScreen.IsThis(ItemData))
		{
			ManagerSingleton<UIManager>.get.popups.HidePopup(PopupType.UIItemInfo);
			infoScreen = null;
		}
		base.OnExit(completed);
	}

	public void HighlightItem(bool highlighting)
	{
	}

	/// <summary>
	/// Records the sale with the store and gives the player the spawned item placed on the Table.
	/// PickItem reads goItem before it is destroyed. The exhibit is then deactivated and the follow
	/// camera is pointed back at the player.
	/// </summary>
	public void Purchased()
	{
		store.PurchaseItem(Item);
		ManagerSingleton<PlayerManager>.get.CharacterBase.PickItem(goItem.GetComponent<Item>(), EItemPlace.Table, null);
		base.gameObject.SetActive(false);
		UnityEngine.Object.Destroy(goItem);
		CameraManager.get.EnableCamera(CameraType.FollowCam, ManagerSingleton<PlayerManager>.get.Player.transform, ManagerSingleton<PlayerManager>.get.Player.transform);
	}
}
