/*
 * Shows an ordered item arriving as a package and plays its opening. Init and UpdateAndCheck look
 * up the earliest ordered inventory entry whose purchase date has passed. If no package is
 * pending, that entry becomes arriveItem and the box, its interaction point and the "received"
 * sound appear. OpenPackage loads the item and either removes it (drones) or moves it into the
 * bag, then runs a coroutine chain: open, show a copy of the item, optionally read its message,
 * close. Closing clears arriveItem and checks again, so queued orders arrive one after another.
 */
using System;
using System.Collections;
using UnityEngine;
using MelroTia;

public class OpenPackagePoint : NorsatixInitializer
{
    [SerializeField] InteractiveContextual interactive;
    [SerializeField] Animator boxAnimator;
    [SerializeField] Animator itemAnimator;
    [SerializeField] PlayerSoundManager soundManager;
    [SerializeField] Transform itemAnchor;
    [SerializeField] GameObject packagePoint;
    [SerializeField] ItemEvent packageOpenedEvent;

    /// <summary>
    /// Earliest due order from the last query, or null when none is due.
    /// </summary>
    DB.Inventory orderedItem;
    /// <summary>
    /// Package currently shown; while it is non-null, ChekOrders shows no other order.
    /// </summary>
    DB.Inventory arriveItem;
    /// <summary>
    /// Display copy of the delivered item, parented to itemAnchor and destroyed by cClosePackage.
    /// </summary>
    GameObject sentItemInstance;

    /// <summary>
    /// Hides the box and the interaction point and freezes the item animation until an order is
    /// due.
    /// </summary>
    void Awake()
    {
        itemAnimator.enabled = false;
        interactive.gameObject.SetActive(false);
        packagePoint.SetActive(false);
    }

    protected override void InitImpl()
    {
        UpdateOrders();
        ChekOrders();
    }

    public void UpdateAndCheck()
    {
        UpdateOrders();
        ChekOrders();
    }

    void UpdateOrders()
    {
        // Only entries with amount > 0 in the Ordered space whose purchase_date is not later than
        // the current game time qualify. The comparer orders them by purchase_date, so the oldest
        // due order is taken.
        orderedItem = ManagerSingleton<DataManager>.instance.db.Inventory.GetData(ii => ii.amount > 0 && ii.space == InventorySpace.Ordered && ii.purchase_date <= ManagerSingleton<TimeManager>.instance.Time.Value, (a, b) => a.purchase_date.CompareTo(b.purchase_date));
    }

    /// <summary>
    /// Returns true only when a new package was shown. cClosePackage uses this to decide whether to
    /// leave the interaction.
    /// </summary>
    bool ChekOrders()
    {
        if (arriveItem == null && orderedItem != null)
        {
            float gameTime = ManagerSingleton<TimeManager>.instance.Time.Value;

            if (orderedItem.purchase_date <= gameTime)
            {
                SetArriveItem(orderedItem);
                return true;
            }
        }
        return false;
    }

    void SetArriveItem(DB.Inventory item)
    {
        interactive.gameObject.SetActive(true);
        packagePoint.SetActive(true);
        // Restarts the box animator's first layer from its default state.
        boxAnimator.Play(0);
        arriveItem = item;
        soundManager.playSound("received");
    }

    public void OpenPackage()
    {
        if (arriveItem != null)
        {
            // The inventory entry is changed only after its Item has loaded, inside this callback.
            arriveItem.LoadItem((item) =>
            {
                arriveItem.purchase_state = PurchaseState.Purchased;

                if (item.itemType == InventoryItemType.Drone)
                {
                    // Drones are not put in the bag: one unit leaves the inventory here, and
                    // cClosePackage installs it.
                    ManagerSingleton<DataManager>.instance.inventory.RemoveItem(arriveItem, 1);
                    interactive.gameObject.SetActive(false);
                    boxAnimator.SetTrigger("open");
                    soundManager.playSound("open");
                    StartCoroutine(cOpenPackage(item, arriveItem));
                }
                else
                {
                    // If the bag has no room, nothing is animated and the package stays open to
                    // interaction, so the player can retry once space is freed.
                    if (ManagerSingleton<DataManager>.instance.inventory.Move(arriveItem, InventorySpace.Bag, true))
                    {
                        interactive.gameObject.SetActive(false);
                        boxAnimator.SetTrigger("open");
                        soundManager.playSound("open");
                        StartCoroutine(cOpenPackage(item, arriveItem));

                        if (!string.IsNullOrEmpty(arriveItem.package_message))
                        {
                            // Inputs are paused only when there is a package message. cOpenPackage
                            // also reads the message when only an author is set.
                            ManagerSingleton<InputManager>.instance.PauseInputs();
                        }
                    }
                    else
                    {
                        // Notify error, adding to bag
                        ManagerSingleton<NotificationManager>.instance.AddNotification(
                            new DB.Notification()
                            {
                                notification_queue = NotificationQueueType.GameError,
                                text = LocaleManager.getLiteral("_error_inventory_full"),
                                extra_data = string.Empty,
                                expiry_date = ManagerSingleton<TimeManager>.instance.Time.Value + 1f
                            }, true);
                        Debug.Log("Cant Move Package, Bag is full: " + arriveItem.id_item);
                        // Returns the entry to Delivered, undoing the Purchased state set above,
                        // because the item never left the package.
                        arriveItem.purchase_state = PurchaseState.Delivered;
                    }
                }
            });
        }
    }

    IEnumerator cOpenPackage(Item item, DB.Inventory invItem)
    {
        // Half a second lets the box's "open" animation start before the item appears.
        yield return Yielder.Seconds(0.5f, "OpenPackagePoint");

        // Instatiate Item and activate itemAnimator
        itemAnchor.localPosition = UnityEngine.Vector3.zero;
        // Resets the anchor in case a previous opening's animation left it moved or rotated.
        itemAnchor.localRotation = UnityEngine.Quaternion.identity;

        sentItemInstance = GameObject.Instantiate(item.gameObject, itemAnchor);
        
        Item i = sentItemInstance.GetComponent<Item>();
        // Places the copy so that its centre, not its pivot, sits half a unit above the anchor.
        sentItemInstance.transform.localPosition = -i.GetCenterOffset() + UnityEngine.Vector3.up * 0.5f;

        itemAnimator.enabled = true;
        itemAnimator.Play(0);

        // Read package message if any
        if (!string.IsNullOrEmpty(invItem.package_message) || !string.IsNullOrEmpty(invItem.message_author))
        {
            yield return Yielder.Seconds(0.75f, "OpenPackagePoint");
            ReadPackageMessage(invItem, item);
        }
        else
        {
            // With no message, the item stays on display for 3 seconds before the box closes.
            yield return Yielder.Seconds(3f, "OpenPackagePoint");
            StartCoroutine(cClosePackage(item));
        }
    }

    /// <summary>
    /// Fills the shared "GameStateReadItem" state with the package's author and message and
    /// switches to it. Closing that state starts cClosePackage. The state is changed even when it
    /// is missing or holds other data, and then no close callback is set.
    /// </summary>
    void ReadPackageMessage(DB.Inventory arrivedItem, Item item)
    {
        GameStateUIGeneric gsg = (GameStateUIGeneric)ManagerSingleton<GameStateManager>.instance.GetGameState("GameStateReadItem");
        if (gsg != null)
        {
            if (gsg.Data is UIMessageData data)
            {
                data.title.key = arrivedItem.message_author;
                data.message.key = arrivedItem.package_message;
                // The localised title (the author) is passed as the message's only parameter.
                data.message.parameters = new System.Collections.Generic.List<string>() { data.title.locale };
                data.afterClosing = () =>
                {
                    StartCoroutine(cClosePackage(item));
                };
            }
        }

        ManagerSingleton<GameStateManager>.instance.ChangeGameState("GameStateReadItem");
    }

    /// <summary>
    /// Tears down the display, installs a delivered drone, then after 2 seconds hides the package
    /// point and resets its state before looking for the next due order.
    /// </summary>
    IEnumerator cClosePackage(Item item)
    {
        Destroy(sentItemInstance);
        sentItemInstance = null;
        boxAnimator.SetTrigger("close");

        if (item.itemType == InventoryItemType.Drone)
        {
            ManagerSingleton<DataManager>.instance.drone.InstallDrone(item);
        }
        yield return Yielder.Seconds(2f, "OpenPackagePoint");

        interactive.gameObject.SetActive(false);
        packagePoint.SetActive(false);
        itemAnimator.StopPlayback();
        itemAnimator.enabled = false;
        arriveItem = null;

        // The event is optional. When it is set, listeners get freshly loaded item data for the
        // opened item's id.
        if (packageOpenedEvent != null)
        {
            packageOpenedEvent.data = new ItemEventData
            {
                item = DB.Inventory.LoadItemData(item.id)
            };
            packageOpenedEvent.Broadcast();
        }

        // Re-queries orders because the opened entry has left the Ordered state or been removed.
        UpdateOrders();

        if (!ChekOrders())
        {
            interactive.OnExit();
        }
    }
}
