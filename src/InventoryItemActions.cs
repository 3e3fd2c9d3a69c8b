/*
 * Builds the contextual menu for the item selected in a UIInventory on the same object, and runs
 * the chosen action. LoadActionsImpl adds Take for any selected item. For non-Key items it may add
 * Move and Place, and then either Sell or Dump, depending on the inventory's delete rules, whether
 * the item is readable and has been read, and its price. Each callback looks up the current
 * selection when it is invoked rather than capturing it, so it acts on whatever is selected at
 * that moment. Sell and Dump each remove one unit from the selected slot.
 */
using UnityEngine;
using UnityEngine.Events;
using MelroTia.Manager;
using MelroTia.UI;


public class InventoryItemActions : ItemActions
{
    [SerializeField]
    private UIInventory inventory;

    static readonly string shortPlace = "_ui_shortcuts_place_object";
    static readonly string shortDump = "_ui_inventory_dump";
    static readonly string shortTake = "_ui_inventory_take";
    static readonly string shortMove = "_ui_shortcuts_move";
    static readonly string shortSell = "_ui_inventory_sell_item";

    void OnValidate()
    {
        // OnValidate runs in the editor when the component loads or an inspector value changes, so
        // the serialized reference is refilled from the sibling UIInventory.
        inventory = GetComponent<UIInventory>();
    }
    
    protected override void LoadActionsImpl()
    {
        // Without an inventory there is no selection to act on, so the menu stays empty.
        if (inventory == null)
        {
            return;
        }

        var data = inventory.data;
        var selected =  inventory.FocusItem;

        UIInventoryItem invItem = inventory.GetSelectedItem();
        if (invItem != null && invItem.Item != null)
        {
            // Take is offered for every selected item, Key items included, bound to Submit with
            // the lowest sort order in this list.
            ContextualMenuActions.Add(new ContextualMenuAction(shortTake, new UnityAction(Equip), 1, InputManager.inputs.UI.Submit));

            // Key items get nothing beyond Take: they cannot be moved, placed, sold or dumped from
            // here.
            if (invItem.Item.itemType != InventoryItemType.Key)
            {
                var itemRead = invItem.Item.GetComponent<ItemActionRead>();

                if (inventory.CanMoveItem())
                {
                    // Move shares the Submit binding with Take; the two differ only in sort order.
                    ContextualMenuActions.Add(new ContextualMenuAction(shortMove, new UnityAction(inventory.MoveItem), 80, InputManager.inputs.UI.Submit));
                }
                
                // Placing an object is only offered while the player is at home.
                if (ManagerSingleton<SceneManager>.get.InHome)
                {
                    ContextualMenuActions.Add(new ContextualMenuAction(shortPlace, new UnityAction(inventory.SelectItemForRecording), 90, InputManager.inputs.UI.StartClick));
                }

                // Sell or Dump only appear when the data layer allows this item's type and id to
                // be deleted.
                if(ManagerSingleton<DataManager>.get.inventory.CanDeleteItem(invItem.Item.itemType, invItem.Item.id))
                {
                    // An item without a read action is sold when its price is above zero and
                    // dumped otherwise. A readable item can never be sold, and can only be dumped
                    // once its id is in the ReadItems table.
                    if (itemRead == null)
                    {
                        if (invItem.Item.price > 0)
                        {
                            // IsSell is true and GetSellPrice is passed as the price callback, so
                            // the menu can show the amount at display time.
                            ContextualMenuActions.Add(new ContextualMenuAction(shortSell, new UnityAction(Sell), 99, InputManager.inputs.UI.AlternateButton1, true, GetSellPrice));
                        }
                        else
                        {
                            ContextualMenuActions.Add(new ContextualMenuAction(shortDump, new UnityAction(OpenPopupToDumpItem), 100, InputManager.inputs.UI.AlternateButton2));
                        }
                    }
                    else if (ManagerSingleton<DataManager>.get.db.ReadItems.Fill().Exists(x => x.itemId == invItem.Item.id.LocaleKey))
                    {
                        ContextualMenuActions.Add(new ContextualMenuAction(shortDump, new UnityAction(OpenPopupToDumpItem), 100, InputManager.inputs.UI.AlternateButton2));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Takes the item price, scales it by the ItemSellPercentPrice balance value read as a
    /// percentage, and truncates. That result is multiplied by the ReSell badge value, fetched with
    /// 1 as its second argument, and truncated again. For example, price 250 at 40 percent gives
    /// 100, and a multiplier of 1.5 gives 150. The result is 0 when there is no UIInventory, no
    /// selection or the item is a Key.
    /// </summary>
    protected int GetSellPrice()
    {
        UIInventory ui = GetComponent<UIInventory>();
        if (ui != null)
        {
            UIInventoryItem invItem = ui.GetSelectedItem();
            if (invItem != null && invItem.Item != null && invItem.Item.itemType != InventoryItemType.Key)
            {
                int price = (int)((ManagerSingleton<DataManager>.get.db.GameBalance.ItemSellPercentPrice.value * 0.01f) * invItem.Item.price);
                float multiplier = ManagerSingleton<DataManager>.get.db.Badges.GetBadgeValue(BadgeType.ReSell, 1);
                return (int)(price * multiplier);
            }
        }
        return 0;
    }

    /// <summary>
    /// Credits the computed price to the player's money, then removes a single unit, so a stack
    /// loses one item per sale.
    /// </summary>
    protected void Sell()
    {
        UIInventory ui = GetComponent<UIInventory>();
        if (ui != null)
        {
            UIInventoryItem invItem = ui.GetSelectedItem();
            if (invItem != null && invItem.Item != null && invItem.Item.itemType != InventoryItemType.Key)
            {
                int gain = GetSellPrice();
                ManagerSingleton<DataManager>.get.money.AddMoney(gain);
                ManagerSingleton<DataManager>.get.inventory.RemoveItem(invItem._inventorySlot, 1);
            }
        }
    }

    /// <summary>
    /// Shows a confirmation popup whose confirm callback is Dump and whose cancel callback closes
    /// the inventory options; nothing is removed until the player confirms.
    /// </summary>
    protected void OpenPopupToDumpItem()
    {
        var popup = ManagerSingleton<UIManager>.get.popups.ShowPopup(PopupType.UIConfirm) as UIAlertPopup;
        string _popupTitle = LocaleManager.getLiteral("_ui_popup_delete_item");
        string _aceptString = LocaleManager.getLiteral("_ui_popup_settings_confirm");
        string _cancelString = LocaleManager.getLiteral("_ui_popup_settings_cancel");
        popup.Init(PopupType.UIConfirm, _popupTitle, _aceptString, _cancelString, Dump, inventory.CloseOptions);
    }

    /// <summary>
    /// Removes one unit of the selected non-Key item and pays nothing for it.
    /// </summary>
    protected void Dump()
    {
        UIInventory ui = GetComponent<UIInventory>();
        if (ui != null)
        {
            UIInventoryItem invItem = ui.GetSelectedItem();
            if (invItem != null && invItem.Item != null && invItem.Item.itemType != InventoryItemType.Key)
            {
                ManagerSingleton<DataManager>.get.inventory.RemoveItem(invItem._inventorySlot, 1);
            }
        }
    }

    /// <summary>
    /// Equips the selected item through the player manager and returns the game to the idle state;
    /// unlike Sell and Dump, it does not exclude Key items.
    /// </summary>
    protected void Equip()
    {
        UIInventory ui = GetComponent<UIInventory>();
        if (ui != null)
        {
            UIInventoryItem invItem = ui.GetSelectedItem();
            if(invItem != null)
            {
                ManagerSingleton<PlayerManager>.get.EquipItem(invItem);
                ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
            }
        }
    }
}
