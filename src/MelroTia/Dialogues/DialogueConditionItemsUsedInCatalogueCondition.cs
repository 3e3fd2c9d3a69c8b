/*
 * A three-way branch on how many currently available store items have been used in videos: none,
 * some, or all. It collects item ids either from a StoreCatalogue, filtered by the player's sex
 * and the current time, or from StoreSettings. It then keeps only items that have data, a non-zero
 * trend, and a type outside the listed wearable and unique types. Each kept item counts toward the
 * total, and also toward the used count when its ItemUseData shows at least one video.
 */
using System.Collections.Generic;
using XNode;
using UnityEngine;
using UnityEngine.Assertions;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Items/Items used in Catalogue")]
    [NodeWidth(300)]
    public class DialogueConditionItemsUsedInCatalogueCondition : DialogueCondition
    {
        [SerializeField] private StoreCatalogue catalogue;

        /// <summary>
        /// When true, the store settings are read even if a catalogue is set.
        /// </summary>
        public bool useStoreSettings = false;
        [SerializeField] private StoreSettings storeSettings;
        
        /// <summary>
        /// Check looks these port fields up by their names as strings, so renaming a field breaks
        /// its branch.
        /// </summary>
        [SerializeField] private DialogueNode zeroItems;
        [SerializeField] private DialogueNode atLeastOneItem;
        [SerializeField] private DialogueNode everyItem;

        public override NodePort Check()
        {
            var cat = GetInputValue<StoreCatalogue>("catalogue", this.catalogue);
            var stg = GetInputValue<StoreSettings>("storeSettings", this.storeSettings);

            // With neither source available, the node reports zero used items.
            if (cat == null && stg == null)
            {
                return this.GetOutputPort("zeroItems");
            }

            int totalItems = 0;
            int usedItems = 0;
            
            var itemUseTable = ManagerSingleton<DataManager>.get.db.ItemUseData;
            List<ItemID> allValidItems = new();

            // The catalogue path is taken only when a catalogue exists and store settings are not
            // preferred. Every other case reads from the settings.
            if (cat != null && !useStoreSettings)
            {
                var availableCatalogueItems = cat.GetAvailableItems(ManagerSingleton<DataManager>.get.youtuber.sex,
                    ManagerSingleton<TimeManager>.get.Time);
                
                // Each available catalogue entry contributes all of its item ids. An id that
                // appears in several entries is added each time.
                for (int i = 0; i < availableCatalogueItems.Count; i++)
                {
                    for (int j = 0; j < availableCatalogueItems[i].Items.Count; j++)
                    {
                        allValidItems.Add(availableCatalogueItems[i].Items[j]);
                    }
                }
            }
            else
            {
                var availableItems = stg.GetAvailableItems(ManagerSingleton<TimeManager>.get.Time,
                    ManagerSingleton<DataManager>.get.youtuber.sex);
                
                for (int i = 0; i < availableItems.Count; i++)
                {
                    allValidItems.Add(availableItems[i]);
                }
            }
            
            // An empty item list counts as every item used, so the everyItem branch is returned.
            if (allValidItems.Count == 0) return this.GetOutputPort("everyItem");
            
            for (int i = 0; i < allValidItems.Count; i++)
            {
                ItemID itemID = allValidItems[i];

                // ItemData is looked up by the id's string form. Ids without a data row are
                // skipped and do not count toward the total.
                var itemData = ManagerSingleton<DataManager>.get.db.ItemData.GetByID(allValidItems[i].ToString());

                if (itemData == null) continue;
                
                // Items whose three trend values are all zero are left out of both counts.
                if (itemData.trend_0 == 0 &&
                    itemData.trend_1 == 0 &&
                    itemData.trend_2 == 0)
                {
                    continue;
                }

                // Items of these wearable and unique types are also left out of both counts.
                if ((itemData.type == InventoryItemType.Cloth ||
                     itemData.type == InventoryItemType.Torso ||
                     itemData.type == InventoryItemType.Dress ||
                     itemData.type == InventoryItemType.Mask ||
                     itemData.type == InventoryItemType.Shoes ||
                     itemData.type == InventoryItemType.Legs ||
                     itemData.type == InventoryItemType.Hat ||
                     itemData.type == InventoryItemType.Glasses ||
                     itemData.type == InventoryItemType.Headphones ||
                     itemData.type == InventoryItemType.Unique))
                {
                    continue;
                }
                
                totalItems++;

                // Usage is read by the id itself, not by its string form.
                var itemUseData = itemUseTable.Get(itemID);

                if (itemUseData.num_videos > 0)
                {
                    usedItems++;
                }
            }

            // For example, 5 counted items with 2 used gives atLeastOneItem, and 5 with 5 used
            // gives everyItem. Zero used gives zeroItems even when the total is also 0, because
            // this test comes first.
            if (usedItems == 0)
            {
                return this.GetOutputPort("zeroItems");
            }

            if (usedItems < totalItems)
            {
                return this.GetOutputPort("atLeastOneItem");
            }

            return this.GetOutputPort("everyItem");
        }
        
        
    }
}
