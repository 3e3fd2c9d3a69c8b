/*
 * Inventory screen state. When Data is a UIInventoryData, it writes the inspector settings into
 * it: the storage space, the alternative space, the allowed and selectable item types, and the
 * move and select restrictions. It then unequips the player's item and runs the generic UI entry.
 */
using MelroTia.Dialogues;
using MelroTia.UI;
using MelroTia.Manager;
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Game States/"+"UI Storage")]
public class GameStateUIStorage : GameStateUIGeneric
{
	public InventorySpace storage;

	//	INVENTORY BEHAVIOR
	[Space]
	public InventoryItemType[] availableItemType;
		
	//	INVENTORY BEHAVIOR
	public ChannelType channelType;

    [Space]
	public bool AltStorageAvailable;
	public InventorySpace AltStorage;

	public InventoryItemType[] AltAvailableItemType;

	public List<InventoryItemType> selectableItemTypes;

    public bool CanOnlyMoveItems, CanOnlySelectItems, CanOnlySelectBoxedItems, CanOnlyUseReqValidItems;

	public bool ShowBagInv;

	#region impl game state
	public override void OnEnterImpl() {
		// Filled before base.OnEnterImpl, which loads Data and shows the screen, so the screen is
		// built with these values. Any other Data type is left as it is.
		if (Data != null) {
			var inventoryDATA = Data as UIInventoryData;
			if (inventoryDATA != null) {
				inventoryDATA.space = storage;
				inventoryDATA.availableItemType = availableItemType;
				inventoryDATA.channelType = channelType;

				inventoryDATA.AltSpaceAvailable = AltStorageAvailable;
				inventoryDATA.AltSpace = AltStorage;
				inventoryDATA.AltAvailableItemType = AltAvailableItemType;

				inventoryDATA.selectableItemTypes = selectableItemTypes;

				inventoryDATA.CanOnlyUseReqValidItems = CanOnlyUseReqValidItems;
				inventoryDATA.CanOnlySelectBoxedItems = CanOnlySelectBoxedItems;
				inventoryDATA.CanOnlySelectItems = CanOnlySelectItems;
				inventoryDATA.CanOnlyMoveItems = CanOnlyMoveItems;

				inventoryDATA.ShowBagInv = ShowBagInv;
			}
		}

		if (ManagerSingleton<PlayerManager>.get != null)
			ManagerSingleton<PlayerManager>.get.UnEquipItem(); 

		base.OnEnterImpl();
	}
	#endregion
}
