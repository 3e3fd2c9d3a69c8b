/*
 * Makes a placed house item pickable and keeps this object at the item's position. Picking asks
 * the callback given to Setup whether the item may be taken. If so, it plays the pick animation
 * and sends the inventory entry to storage; if not, it posts an inventory-full error. Setup must
 * run before Pick because it supplies that callback.
 */
using System;
using UnityEngine;
using DB;

public class PickHomeItem : MonoBehaviour
{
    [SerializeField] Item item;
    [SerializeField] HouseLayer layer;

    public Item Item => item;

    private Func<Item, HouseLayer, bool> onTryPickItem;

    public void Setup(Item item, HouseLayer layer, Func<Item, HouseLayer, bool> onTryPickItem)
    {
        this.item = item;
        this.onTryPickItem = onTryPickItem;
        UpdatePos(item, layer);
    }

    public void UpdatePos(Item item, HouseLayer layer)
    {
        this.layer = layer;

        // Unity's null check also skips destroyed items; the layer is stored either way.
        if(item)
        {
            if (item.AnchorCosmetic != null)
            {
                transform.position = item.AnchorCosmetic.position;
            }
            else
            {
                transform.position = item.transform.position;
            }
        }
    }

    public void Pick()
    {
        if(item)
        {
            if (onTryPickItem(item, layer))
            {
                ManagerSingleton<GameStateManager>.get.LockInputIfIdle(true, GameStateIdleBase.LockInputPriority.High);

                // Top and Middle layers count as table height and every other layer as floor; the
                // result is passed to the character's PickItem.
                EItemPlace itemPlace = layer == HouseLayer.Top || layer == HouseLayer.Middle ? EItemPlace.Table : EItemPlace.Floor;
                ManagerSingleton<PlayerManager>.get.CharacterBase.PickItem(item, itemPlace,
                    () => {
                        // Runs when the pick finishes: input is unlocked and walking re-enabled,
                        // then the item's inventory entry is sent to storage.
                        ManagerSingleton<GameStateManager>.get.LockInputIfIdle(false, GameStateIdleBase.LockInputPriority.High);
                        ManagerSingleton<PlayerManager>.get.EnableWalking();
                        DB.Inventory inventory = ManagerSingleton<DataManager>.get.inventory.GetItem(item.id);
                        ManagerSingleton<DataManager>.get.homeSetupManager.SendHouseItemToStorage(inventory);
                    });
            }
            else
            {
                // The error notification expires one time unit after the current game time.
                ManagerSingleton<NotificationManager>.get.AddNotification(
                    new DB.Notification()
                    {
                        expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1f,
                        extra_data = string.Empty,
                        notification_queue = NotificationQueueType.GameError,
                        text = LocaleManager.getLiteral("_error_inventory_full")
                    }, true);
            }
        }
    }
}
