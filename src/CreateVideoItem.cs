/*
 * Shows a set of selected inventory items on the player's current position anchor. For every item
 * with requirements, it loads each required item prefab and passes it to the anchor through
 * ChangeFirstItem. The anchor is kept in a field so OnDestroyVideoItem can remove the equipped
 * items later. That field changes only when OnCreateVideoItem finds a character with an anchor.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreateVideoItem
{
    private PositionAnchor positionAnchor;

    public void OnCreateVideoItem(List<DB.Inventory> selectedItems)
    {
        if(selectedItems != null)
        {
            var playerOutfit = ManagerSingleton<PlayerManager>.get.CharacterBase;
            if (playerOutfit != null)
            {
                positionAnchor = playerOutfit.currentPositionAnchor;
                if (positionAnchor)
                {
                    for (int i = 0; i < selectedItems.Count; i++)
                    {
                        // Called before the null check on the entry, so null entries still reach
                        // the anchor.
                        positionAnchor.ShowEquippedItem(selectedItems[i]);

                        if (selectedItems[i] != null && selectedItems[i].item != null)
                        {
                            var itemRequirements = selectedItems[i].item.Requeriments;
                            if (itemRequirements != null)
                            {
                                foreach (var itemId in itemRequirements.requiredItems)
                                {
                                    // The callback reads positionAnchor when it runs, so it uses
                                    // whatever anchor the field holds at that moment.
                                    DB.Inventory.LoadItemPrefab(itemId, ShowRequiredItems);
                                }
                            }
                        }
                    }
                }
                
            }
        }
        

    }

    /// <summary>
    /// Does nothing if no anchor was captured by an earlier OnCreateVideoItem.
    /// </summary>
    public void OnDestroyVideoItem()
    {
        if (positionAnchor != null)
        {
            positionAnchor.DestroyEquipedItems();
        }
    }
    
    private void ShowRequiredItems(Item item)
    {
        positionAnchor.ChangeFirstItem(item);
    }
}
