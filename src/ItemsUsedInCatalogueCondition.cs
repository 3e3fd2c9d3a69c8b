/*
 * Measures how many qualifying items from a catalogue or from store settings have been used in at
 * least one video. Items are first gathered into one list. They are then filtered to those with a
 * non-zero trend value and a non-clothing type, and finally checked against their use data. The
 * result goes to zeroItems, atLeastOneItem or EveryItem.
 */
using XNode;
using System.Collections.Generic;

[CreateNodeMenu("Condition/Items/Items used in catalogue")]
public class ItemsUsedInCatalogueCondition : SentenceNode 
{
	public StoreCatalogue catalogue;
	public bool useStoreSettings;
	public StoreSettings storeSettings;

	public SentencePort zeroItems;
    public SentencePort atLeastOneItem;
    public SentencePort EveryItem;
	
	protected override void Execute()
	{
		StoreCatalogue getCatalogue = GetInputValue("catalogue", catalogue);
		StoreSettings getStoresettings = GetInputValue("storeSettings", storeSettings);
		// When neither source is set, it goes to zeroItems at once.
		if(getCatalogue == null && getStoresettings == null)
        {
            ExecutePort(GetOutputPort("zeroItems"));
			return;
		}

		int totalItems = 0;
		int atLeastOneItemTotal = 0;

		DB.ItemUseDataDAO itemUseData = ManagerSingleton<DataManager>.get.db.ItemUseData;
		
		List<ItemID> iList = new List<ItemID>();
		// The catalogue is used only when useStoreSettings is off. Otherwise, or when there is no
		// catalogue, the store settings are used if they are set. Both sources filter their
		// available items by the youtuber's sex and the current time.
		if(getCatalogue != null && !useStoreSettings) {
			List<CatalogueItem> storeItems = getCatalogue.GetAvailableItems(ManagerSingleton<DataManager>.get.youtuber.sex, ManagerSingleton<TimeManager>.get.Time);
			for (int i = 0; i < storeItems.Count; i++)
			{
				for(int s = 0; s < storeItems[i].Items.Count; s++) {
					iList.Add(storeItems[i].Items[s]);
				}
			}
		} else if(getStoresettings != null) {
			List<ItemID> storeSettingsItems = getStoresettings.GetAvailableItems(ManagerSingleton<TimeManager>.get.Time, ManagerSingleton<DataManager>.get.youtuber.sex);
			for (int i = 0; i < storeSettingsItems.Count; i++)
			{
				iList.Add(storeSettingsItems[i]);
			}
		}
		
		// An empty gathered list goes to EveryItem.
		if(iList.Count == 0) {
			ExecutePort(GetOutputPort("EveryItem"));
			return;
		}
		for (int i = 0; i < iList.Count; i++)
		{
			ItemID itemID = iList[i];
			DB.ItemData itemData = ManagerSingleton<DataManager>.get.db.ItemData.GetByID(iList[i].ToString());
			if(itemData != null) {
				// Only items
				if(itemData.trend_0 != 0 || itemData.trend_1 != 0 || itemData.trend_2 != 0) {
					// Exclude dress
					
					if(itemData.type != InventoryItemType.Cloth 
					&& itemData.type != InventoryItemType.Torso
					&& itemData.type != InventoryItemType.Dress
					&& itemData.type != InventoryItemType.Mask
					&& itemData.type != InventoryItemType.Shoes 
					&& itemData.type != InventoryItemType.Legs
					&& itemData.type != InventoryItemType.Hat 
					&& itemData.type != InventoryItemType.Glasses 
					&& itemData.type != InventoryItemType.Headphones
					&& itemData.type != InventoryItemType.Unique) {
						// Only items with some trend weight and a type outside the excluded
						// clothing types are counted.
						totalItems++;
						// An item counts as used when its use data records more than zero videos.
						if(itemUseData.Get(itemID).num_videos > 0) {
							atLeastOneItemTotal++;
						}
					}
				}
			}
		}
		// For example, 4 qualifying items with 2 used gives atLeastOneItem, and 4 used gives
		// EveryItem. If no item qualifies, both totals stay at 0 and the result is zeroItems.
		if(atLeastOneItemTotal == 0) ExecutePort(GetOutputPort("zeroItems"));
		else if(atLeastOneItemTotal < totalItems) ExecutePort(GetOutputPort("atLeastOneItem"));
		else ExecutePort(GetOutputPort("EveryItem"));
	}
}
