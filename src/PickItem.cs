/*
 * Spawns a randomly chosen pickable item at a scene spot and handles picking it into the
 * inventory. InitImpl decides whether the spot shows an item, using a saved record keyed by scene
 * and position and, when a mission is linked, a mission variable. The chosen prefab loads
 * asynchronously and turns interaction on when it arrives. Pick adds the item to the bag, or to
 * ordered delivery when the bag is full and that is allowed. PickItemAction then destroys the
 * visual, saves the spot as "Picked" and sets the mission variable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelroTia.Manager;

public class PickItem : NorsatixInitializer
{
    [SerializeField] Interactive _interactive;
    [SerializeField] List<ItemID> items;
    [SerializeField] Transform cosmetic;
    /// <summary>
    /// Inverse spawn chance: 1 shows the item every time, and 3 gives one chance in three.
    /// </summary>
    [SerializeField] int visibleOneEach;
    [SerializeField] bool pickAndDestroyThisObject;
    [SerializeField] bool alwaysShow;
    [SerializeField] EItemPlace itemPlace;
    [SerializeField] bool sendHomeIfNoSpace;
    [SerializeField] bool sendHomeImmediate;
    [SerializeField] MissionLogic missionLogic;
    Item itemInstance = null;
    bool hasObject = false;
    Interactive interactive;
    Collider collider;
    /// <summary>
    /// Suffix of the mission variable set after a pick; for example, a mission named M1 uses
    /// "M1_pickItemPicked".
    /// </summary>
    public static readonly string MISSION_PICK_ITEM_ID = "pickItemPicked";

    private string GetID()
    {
        // Returns an empty id when the component has been destroyed or no scene manager exists.
        if(this == null)
        {
            return "";
        }
        if (ManagerSingleton<SceneManager>.get == null)
        {
            return "";
        }
        // The key includes the world position, so saved picked state belongs to a location; moving
        // the object changes its key.
        return ManagerSingleton<SceneManager>.get.currentScene + "_" + transform.position.ToString();
    }

    public void Pick()
    {
        if (!hasObject) return;

        // An existing home-space entry supplies the is_item_bought flag passed to AddItem;
        // otherwise false is passed.
        DB.Inventory alreadyBought = ManagerSingleton<DataManager>.get.inventory.GetItemInventory(itemInstance.id, InventorySpace.HomeSpace);

        if (ManagerSingleton<DataManager>.get.inventory.AddItem(itemInstance, 1, InventorySpace.Bag, 0, alreadyBought != null ? alreadyBought.is_item_bought : false))
        {
            PickItemAction();
            SetItemPickedVariable();
        }
        else
        {
            // With the bag full, the item can go to ordered delivery instead; sendHomeImmediate
            // passes -1 rather than 1 to AddItem.
            if (sendHomeIfNoSpace)
            {
                ManagerSingleton<DataManager>.get.inventory.AddItem(itemInstance, 1, InventorySpace.Ordered, sendHomeImmediate ? -1 : 1, alreadyBought != null ? alreadyBought.is_item_bought : false);
                ManagerSingleton<DataManager>.get.inventory.SetObsolescence(itemInstance.id, InventorySpace.Ordered);
                PickItemAction();
                SetItemPickedVariable();
            }
            else
            {
                ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification()
                {
                    expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1.0f,
                    extra_data = string.Empty,
                    notification_queue = NotificationQueueType.GameError,
                    text = LocaleManager.getLiteral("_error_inventory_full")
                }, true);
            }
        }
    }

    private void SetItemPickedVariable( )
    {
        if (missionLogic != null)
        {
            MissionLogic missionToPick = ManagerSingleton<MissionManager>.get.GetOpenMissionByName(missionLogic.name);
            if (missionToPick != null)
            {
                ManagerSingleton<DataManager>.get.db.Variable.SetVariable(missionToPick.name + "_" + MISSION_PICK_ITEM_ID, 1);
            }
        }
    }

    private void PickItemAction()
    {
        ManagerSingleton<GameStateManager>.get.LockInputIfIdle(true, GameStateIdleBase.LockInputPriority.High);
        ManagerSingleton<PlayerManager>.get.CharacterBase.PickItem(itemInstance, itemPlace,
            () => {
                ManagerSingleton<GameStateManager>.get.LockInputIfIdle(false, GameStateIdleBase.LockInputPriority.High);
            }
        );
        if(_interactive != null)
        {
            _interactive.OnExit(null);
        }
        // Only the spawned visual is destroyed here; the spot object survives unless the check at
        // the end removes it.
        Destroy(itemInstance.gameObject);
        itemInstance = null;
        hasObject = false;
        interactive.enabled = false;
        collider.enabled = false;
        // Saving "Picked" under this spot's key makes later initializations leave it empty.
        ManagerSingleton<DataManager>.get.PickedItemSet(this.GetID(), new ItemID("Picked"));
        CameraManager.get.EnableCamera(CameraType.FollowCam, ManagerSingleton<SpawnerManager>.get.Player.transform, ManagerSingleton<SpawnerManager>.get.Player.transform, null);

        // A spot linked to a mission is always destroyed after a pick.
        if (pickAndDestroyThisObject || missionLogic != null)
        {
            Destroy(this.gameObject);
        }
    }

    protected override void Init()
    {
        InitImpl();
	}

    protected override void InitImpl()
    {
        interactive = this.GetComponent<Interactive>();
        collider = this.GetComponent<Collider>();
        // Interaction stays off until an item has actually been spawned.
        interactive.enabled = false;
        collider.enabled = false;

        if (missionLogic != null)
        {
            MissionLogic logic = ManagerSingleton<MissionManager>.get.GetOpenMissionByName(missionLogic.name);
            // Runs before the completion test so a stale picked flag can be cleared first.
            CheckItemPickedButNotSaved(logic);

            if (logic != null)
            {
                // A completed mission or a set picked flag means the item was already taken, so
                // nothing spawns.
                if (logic.completed || ManagerSingleton<DataManager>.get.db.Variable.GetVariable(logic.name + "_" + MISSION_PICK_ITEM_ID, 0) == 1)
                {
                    if (NorsatixController.Instance != null)
                    {
                        NorsatixController.Instance.OnInitialized -= Init;
                    }
                    return;
                }
            }
        }
           
        ItemID itemID = null;
        if (!alwaysShow)
        {
            itemID = ManagerSingleton<DataManager>.get.PickedItemGet(this.GetID());
            
            // A saved "Picked" comes from either an earlier pick or a failed spawn roll; in both
            // cases the spot stays empty.
            if (itemID != null && itemID.ToString() == "Picked")
            {
                if (NorsatixController.Instance != null)
                {
                    NorsatixController.Instance.OnInitialized -= Init;
                }
                return;
            }
        }
        // Reached when nothing is saved, and always when alwaysShow is true, so such spots roll
        // again on every load.
        if(itemID == null)
        {
            // The int overload of Random.Range excludes the maximum, so visibleOneEach 3 yields 0,
            // 1 or 2. Values of 1 and 0 always yield 0, so the item always spawns.
            if (UnityEngine.Random.Range(0,visibleOneEach) == 0)
            {
                itemID = items[UnityEngine.Random.Range(0, items.Count)];
               
            }
            else
            {
                // A failed roll is saved as "Picked", so the spot stays empty on later loads
                // unless alwaysShow is set.
                ManagerSingleton<DataManager>.get.PickedItemSet(this.GetID(), new ItemID("Picked"));
            }
        }

        if (itemID != null)
        {
            DB.Inventory.LoadItemPrefab(itemID, (item)=> {
                
                if(item != null)
                {
                    // The chosen id is saved so later loads spawn the same item instead of rolling
                    // again.
                    ManagerSingleton<DataManager>.get.PickedItemSet(this.GetID(), itemID);
                    interactive.enabled = true;
                    collider.enabled = true;
                    // Parented under cosmetic with its local transform reset, so the anchor alone
                    // decides placement.
                    itemInstance = Instantiate(item, cosmetic);
                    itemInstance.transform.localPosition = Vector3.zero;
                    itemInstance.transform.localScale = Vector3.one;
                    itemInstance.transform.localRotation = Quaternion.identity;
                    hasObject = true;
                }
                // Every exit path removes Init from the initialization event; on this path that
                // happens only after loading finishes.
                if (NorsatixController.Instance != null)
                {
                    NorsatixController.Instance.OnInitialized -= Init;
                }
                return;
            });
            
        }
        else
        {
			if (NorsatixController.Instance != null) 
			{
            	NorsatixController.Instance.OnInitialized -= Init;
			}
        }
    }

    /// <summary>
    /// Clears the mission's picked flag when a listed item is missing from the inventory and
    /// matches the quest item of an unviewed NPC extra dialogue, so the item can spawn again.
    /// </summary>
    private void CheckItemPickedButNotSaved(MissionLogic logic)
    {
        if(logic != null && !logic.completed)
        {
            if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable(logic.name + "_" + MISSION_PICK_ITEM_ID, 0) == 1)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    DB.Inventory inventoryItem = ManagerSingleton<DataManager>.get.inventory.GetItem(items[i]);

                    if (inventoryItem == null)
                    {
                        NPCMissionLogic npcLogic = logic as NPCMissionLogic;

                        if (npcLogic != null)
                        {
                            foreach (NPCMissionLogic.NPCMissionExtraCharacter ncharacter in npcLogic.extraDialogues)
                            {
                                if (ncharacter.questItem == items[i])
                                {
                                    if(ncharacter.viewed == false)
                                    {
                                        ManagerSingleton<DataManager>.get.db.Variable.SetVariable(logic.name + "_" + MISSION_PICK_ITEM_ID, 0);
                                    }
                                }   
                            }
                        }
                    }
                }
            }
        }
    }
}
