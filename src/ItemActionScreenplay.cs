/*
 * Adds a Learn entry that takes one unit of the item out of the bag and marks the linked
 * screenplay as discovered by its name.
 */
using UnityEngine;
using UnityEngine.Events;
using DB;

public class ItemActionScreenplay : ItemActions
{
    public Screenplay screenplay;

    protected override void LoadActionsImpl()
    {
        ContextualMenuActions.Add(new ContextualMenuAction("_ui_shortcuts_learn", new UnityEngine.Events.UnityAction(Learn), 20));
    }

    void Learn()
    {
        var item = gameObject.GetComponent<Item>();
        ManagerSingleton<DataManager>.get.inventory.RemoveItem(item, InventorySpace.Bag, 1, true);
        ManagerSingleton<DataManager>.get.db.ScreenplayDiscovery.Discover(screenplay.name);
    }
}
