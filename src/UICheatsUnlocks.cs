/*
 * Provides debug buttons that grant items, unlock content and skip tutorial steps by writing
 * straight into the DataManager database, inventory and variables. Start fills three dropdowns:
 * collectible-style items sorted by id, reactions not yet unlocked, and trends shown as
 * "trend/type/sub_type" text. Their handlers read back the selected option's text, so that text
 * has to stay the item id, the reaction name, or begin with the trend name. The remaining buttons
 * need no selection and act on whole item categories, resource folders or sets of intro flags.
 */
using DB;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UICheatsUnlocks : MonoBehaviour
{
    /// <summary>
    /// The dropdowns are filled only in Start, so options are not refreshed after a handler unlocks
    /// something; an unlocked reaction stays listed until Start runs again.
    /// </summary>
    public Dropdown uniqueItemsDropDown;
    public Dropdown unlockReactionsDropDown;
    public Dropdown activateTrendsDropDown;
    #region Unity
    void Start()
    {
        FillUniqueItemsDropdown(uniqueItemsDropDown);
        FillReactionsDropdown(unlockReactionsDropDown);
        FillTrensDropdown(activateTrendsDropDown);
    }
    #endregion

    #region Cheat Buttons
    /// <summary>
    /// Adds one of each furniture or decoration item that has no Storage entry yet, so items
    /// already in storage are not added again. Items held only in other spaces are still added.
    /// Each outcome is logged by id.
    /// </summary>
    public void UnlockAllFurniture()
    {
        List<ItemData> items = ManagerSingleton<DataManager>.get.db.ItemData.FillData(
            itemData => itemData.type == InventoryItemType.Furniture || itemData.type == InventoryItemType.Decoration);
        List<ItemData> storageItems = items.FindAll((ItemData data) =>
                ManagerSingleton<DataManager>.get.db.Inventory.GetData(i => i.space == InventorySpace.Storage && i.id_item == data.id, null, false) == null
            );

        foreach (ItemData data in storageItems)
        {
            if (ManagerSingleton<DataManager>.get.db.Inventory.AddItem(new ItemID(data.id), 1,
                                                            InventorySpace.Storage, false, -1))
            {
                Debug.Log(data.id + " Add to storage");
            }
            else
            {
                Debug.Log(data.id + " Add failed");
            }
        }
    }

    /// <summary>
    /// Replaces the outfit rather than extending it: every CurrentDressing entry is deleted first.
    /// Then each character-part item whose sex flags include the player's sex is added, so an item
    /// flagged for both sexes passes for either player.
    /// </summary>
    public void UnlockAllClothes()
    {
        List<Inventory> all_clothes = ManagerSingleton<DataManager>.get.db.Inventory.GetInventory(InventorySpace.CurrentDressing);
        foreach (Inventory clothe in all_clothes)
        {
            ManagerSingleton<DataManager>.get.db.Inventory.Delete(clothe);
        }
        
        ManagerSingleton<DataManager>.get.db.ItemData.FillData(itemData => BodyPart.CharacterParts.Contains(itemData.type) && ((ESex)itemData.sex).HasFlag(ManagerSingleton<DataManager>.get.youtuber.sex)).ForEach(
            delegate (ItemData data)
            {
                if (ManagerSingleton<DataManager>.get.db.Inventory.AddItem(new ItemID(data.id), 1, InventorySpace.CurrentDressing, false))
                {
                    Debug.Log(data.id);
                }
            });
    }

    /// <summary>
    /// Adds the lost-package unique item, then one of every video game to the bag. Nothing here
    /// checks for copies already held.
    /// </summary>
    public void UnlockGames()
    {
        //Package Lost
        ManagerSingleton<DataManager>.get.db.Inventory.AddItem(new ItemID("item_unique_package_lost"), 1, InventorySpace.Bag, false);
        List<ItemData> list = ManagerSingleton<DataManager>.get.db.ItemData.FillData((id => id.type == InventoryItemType.VideoGame));

        // Shuffling only changes the order in which items are added.
        list.Shuffle();

        list.ForEach(
            delegate (ItemData id)
            {
                ManagerSingleton<DataManager>.get.db.Inventory.AddItem(new ItemID(id.id), 1, InventorySpace.Bag, false);
            }
        );
    }

    /// <summary>
    /// Adds one of every console to the bag in shuffled order, with no check here for copies
    /// already held.
    /// </summary>
    public void UnlockConsoles()
    {
        List<ItemData> list = ManagerSingleton<DataManager>.get.db.ItemData.FillData((id => id.type == InventoryItemType.Console));

        list.Shuffle();
        list.ForEach(
            delegate (ItemData id)
            {
                ManagerSingleton<DataManager>.get.db.Inventory.AddItem(new ItemID(id.id), 1, InventorySpace.Bag, false);
            }
        );
    }


    /// <summary>
    /// Ingredients and food share this button; one of each is added to the bag.
    /// </summary>
    public void UnlockIngredients()
    {
        List<ItemData> list = ManagerSingleton<DataManager>.get.db.ItemData.FillData((id => id.type == InventoryItemType.Ingredient || id.type == InventoryItemType.Food));
        list.Shuffle();

        list.ForEach(
            delegate (ItemData id)
            {
                ManagerSingleton<DataManager>.get.db.Inventory.AddItem(new ItemID(id.id), 1, InventorySpace.Bag, false);
            }
        );
    }

    /// <summary>
    /// Unlocks every dance row returned by the Dances table, one call per dance.
    /// </summary>
    public void UnlockAllDances()
    {
        ManagerSingleton<DataManager>.get.db.Dances.Fill().ForEach((Dances d) =>
        {
            ManagerSingleton<DataManager>.get.db.DancesUnlocked.UnlockDance(d.id);
        });
    }

    /// <summary>
    /// The HasItem guard keeps this button from adding a second monocycle to the wallet.
    /// </summary>
    public void UnlockMonocycle()
    {
        ItemID monocycle = new ItemID("item_monociclo");
        if (!ManagerSingleton<DataManager>.get.inventory.HasItem(monocycle, InventorySpace.Wallet))
        {
            ManagerSingleton<DataManager>.get.db.Inventory.AddItem(monocycle, 1, InventorySpace.Wallet, false);
        }
    }

    /// <summary>
    /// Loads every Reaction asset under Resources/Reactions and unlocks each one. Each reaction
    /// also queues two notifications, so 40 reactions queue 80 notifications.
    /// </summary>
    public void UnlockAllCards()
    {
        Reaction[] reactions = Resources.LoadAll<Reaction>("Reactions/");

        foreach (Reaction reaction in reactions)
        {
            ManagerSingleton<DataManager>.get.db.ReactionUnlocked.UnlockReaction(reaction);

            // Add notification ReactionObtained
            ManagerSingleton<NotificationManager>.get.AddNotification(new Notification()
            {
                expiry_date = 0,
                extra_data = reaction.name,
                notification_queue = NotificationQueueType.ReactionObtained,
                text = "",
            }, addedCallback: true);
            // The second is a phone-app notification whose param1 names the reactions deck state;
            // it expires one unit after the current time value.
            ManagerSingleton<NotificationManager>.get.AddNotification(new Notification()
            {
                expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1.0f,
                extra_data = string.Empty,
                notification_queue = NotificationQueueType.NotificationApp,
                param1 = "GameStateUIReactionsDeck",
                text = "",
            }, addedCallback: true);
        }
    }

    /// <summary>
    /// Marks every Screenplay asset as discovered if needed, then sets its discovery level to the
    /// level of the last entry in its levels list and its tier to 1. Each screenplay needs at least
    /// one level entry, since the index is Count - 1.
    /// </summary>
    public void UnlockAllScreenplays()
    {
        Screenplay[] screenplays = Resources.LoadAll<Screenplay>("Screenplays/");

        foreach (Screenplay screenplay in screenplays)
        {
            if (!ManagerSingleton<DataManager>.get.db.ScreenplayDiscovery.IsDiscovered(screenplay.name))
            {
                ManagerSingleton<DataManager>.get.db.ScreenplayDiscovery.Discover(screenplay.name);
            }

            // The record is read after Discover, so it exists even for screenplays that were
            // undiscovered when the loop reached them.
            DB.ScreenplayDiscovery scr_disc = ManagerSingleton<DataManager>.get.db.ScreenplayDiscovery.GetByID(screenplay.name);
            scr_disc.level = screenplay.levels[screenplay.levels.Count - 1].level;
            scr_disc.tier = 1;
        }
    }

    /// <summary>
    /// Adds the first USB item the query returns, then one of every CPU, RAM, GPU and HDD item.
    /// Obsolescence is set on each component right after it is added. This assumes at least one USB
    /// item exists, since index 0 is read directly.
    /// </summary>
    public void UnlockPCComponents()
    {
        List<ItemData> all_usbs = ManagerSingleton<DataManager>.get.db.ItemData.FillData((id => id.type == InventoryItemType.USB));
        ManagerSingleton<DataManager>.get.db.Inventory.AddItem(new ItemID(all_usbs[0].id), 1, InventorySpace.Bag, false);

        List<InventoryItemType> types = new List<InventoryItemType>() { InventoryItemType.CPU, InventoryItemType.RAM, InventoryItemType.GPU, InventoryItemType.HDD };
        List<ItemData> list = ManagerSingleton<DataManager>.get.db.ItemData.FillData((id => types.Contains(id.type)));

        list.Shuffle();

        list.ForEach(
            delegate (ItemData data)
            {
                // Despite the name, this holds the id of whichever component type is current.
                ItemID hdd = new ItemID(data.id);
                ManagerSingleton<DataManager>.get.db.Inventory.AddItem(hdd, 1, InventorySpace.Bag, false);
                ManagerSingleton<DataManager>.get.inventory.SetObsolescence(hdd, InventorySpace.Bag);
            }
        );
    }

    public void FixDron()
    {
        ManagerSingleton<DataManager>.get.drone.RepairDrone();
    }
    #endregion
    /// <summary>
    /// Lists only reactions that are still locked; once all are unlocked the list is empty, which
    /// UnlockCard checks for.
    /// </summary>
    private void FillReactionsDropdown(Dropdown drop)
    {
        drop.ClearOptions();

        Reaction[] reactions = ManagerSingleton<DataManager>.get.db.ReactionUnlocked.GetAllReactions();

        List<Dropdown.OptionData> itemsStr = new List<Dropdown.OptionData>();
        foreach (Reaction reaction in reactions)
        {
            if (!ManagerSingleton<DataManager>.get.db.ReactionUnlocked.IsUnlocked(reaction.name))
            {
                itemsStr.Add(new Dropdown.OptionData(reaction.name));
            }
        }

        drop.AddOptions(itemsStr);
    }
    /// <summary>
    /// An item qualifies by its type or by its unlock mode, so a mission-unlocked or not-for-sale
    /// item of any type also appears. Options show the raw id, which GetUniqueItem reads back.
    /// </summary>
    private void FillUniqueItemsDropdown(Dropdown drop)
    {
        drop.ClearOptions();

        var items = ManagerSingleton<DataManager>.get.db.ItemData.FillData(x =>
            x.type == InventoryItemType.Sport
            || x.type == InventoryItemType.Unique
            || x.type == InventoryItemType.Special
            || x.type == InventoryItemType.USB
            || x.unlock == UnlockType.Mission
            || x.unlock == UnlockType.NotForSale
            || x.type == InventoryItemType.Spray
            || x.type == InventoryItemType.Comic);

        // Sorted by id string, so the list is alphabetical rather than in table order.
        var itemsOrdered = items.OrderBy(x => { return x.id; }).ToList();
        List<Dropdown.OptionData> itemsStr = new List<Dropdown.OptionData>();
        foreach (var item in itemsOrdered)
        {            
            itemsStr.Add((new Dropdown.OptionData(item.id)));
        }
        drop.AddOptions(itemsStr);
    }
    /// <summary>
    /// Rows arrive sorted by type, but the option texts are then re-sorted alphabetically by the
    /// full string, so the final order is led by the trend name.
    /// </summary>
    private void FillTrensDropdown(Dropdown drop)
    {
        drop.ClearOptions();

        List<TrendData> trends = ManagerSingleton<DataManager>.get.db.TrendData.FillData(null, (TrendData a, TrendData b) => a.type.CompareTo(b.type));

        List<Dropdown.OptionData> itemsStr = new List<Dropdown.OptionData>();
        foreach (TrendData trend in trends)
        {
            // ActivateTrend splits this text on '/' and matches only the first segment, so the
            // trend name must not itself contain '/'.
            itemsStr.Add((new Dropdown.OptionData(trend.trend.ToString() + "/" + trend.type.ToString() + "/" + trend.sub_type.ToString())));
        }
        if (itemsStr.Count > 0)
        {
            itemsStr = itemsStr.OrderBy(x => { return x.text; }).ToList();
        }

        drop.AddOptions(itemsStr);
    }
    /// <summary>
    /// Grants one copy of the selected item to the bag. This assumes the dropdown has at least one
    /// option, since options[value] is read directly.
    /// </summary>
    public void GetUniqueItem()
    {
        var option = uniqueItemsDropDown.options[uniqueItemsDropDown.value];
        ItemID unique = new ItemID(option.text);
        ManagerSingleton<DataManager>.get.db.Inventory.AddItem(unique, 1, InventorySpace.Bag, false);
    }

    /// <summary>
    /// Ends the day by switching to the day-end game state.
    /// </summary>
    public void JumpNextDay()
    {
        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateDayEnds");
    }

    /// <summary>
    /// Adds one of every Special-type item to the wallet on each press, with no check here for
    /// copies already held.
    /// </summary>
    public void UnlockSpecialItems()
    {
        foreach(var item in ManagerSingleton<DataManager>.get.db.ItemData.FillByType(InventoryItemType.Special))
        {
            ManagerSingleton<DataManager>.get.db.Inventory.AddItem(new ItemID(item.id), 1, InventorySpace.Wallet, false);
        }
    }

    /// <summary>
    /// The empty check returns when every reaction was already unlocked at Start. Only the
    /// ReactionObtained notification is queued here, unlike UnlockAllCards, which also adds the
    /// phone-app entry.
    /// </summary>
    public void UnlockCard()
    {
        if (unlockReactionsDropDown.options.Count == 0)
        {
            return;
        }
        string cardName = unlockReactionsDropDown.options[unlockReactionsDropDown.value].text;

        ManagerSingleton<DataManager>.get.db.ReactionUnlocked.UnlockReaction(cardName);
        // Add notification ReactionObtained
        ManagerSingleton<NotificationManager>.get.AddNotification(new Notification()
        {
            expiry_date = 0,
            extra_data = cardName,
            notification_queue = NotificationQueueType.ReactionObtained,
            text = "",
        }, addedCallback: true);
    }

    /// <summary>
    /// Finds the first trend row whose name equals the text before the first '/'. It then applies
    /// quality level 5 starting now for a duration of 1. If no row matches, nothing is applied.
    /// </summary>
    public void ActivateTrend()
    {
        var option = activateTrendsDropDown.options[activateTrendsDropDown.value];
        var cachos = option.text.Split('/');

        TrendQuality q = new TrendQuality();

        TrendData data = ManagerSingleton<DataManager>.get.db.TrendData.GetData(td => td.trend.ToString() == cachos[0]);

        if (data != null)
        {
            q.trend = data.trend;
            q.qualityLevel = 5;
            q.startTime = TrendQuality.StartQualityChange.Now;
            q.duration = 1;
            q.post = null;
            q.ApplyQuality();
        }
    }

    /// <summary>
    /// Sets each workbench computer item's obsolescence date 0.1 before the current time, so that
    /// date is already in the past.
    /// </summary>
    public void ForceBrokenComputer()
    {
        ManagerSingleton<DataManager>.get.inventory.GetInventory(InventorySpace.WorkbenchComputer).ForEach((inv) =>
        {
            inv.obsolescence_date = ManagerSingleton<TimeManager>.get.Time.Value - 0.1f;
        });
    }

    /// <summary>
    /// Sets a reduced set of intro flags (no dance shortcut, only the NewTube phone app, no
    /// streaming, PC upgrades or house editing), then ends the day.
    /// </summary>
    public void UnlockOnboardingFirstDay()
    {
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_user_creation_complete", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_first_vlog_complete", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_first_edition_complete", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_first_workbench_installed", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_shortcuts_inventory_active", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_shortcuts_housing_active", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_phone_app_newtube_installed", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_interactives_bed_enabled", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_interactives_home_exit_enabled", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_interactives_video_edit_enabled", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_interactives_pc_recording_enabled", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_energy_consume_enabled", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_interactives_gaming_video_enabled", 1);

        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateDayEnds");
    }

    /// <summary>
    /// Sets the full intro flag set plus the challenge and home-setup flags. Unlike
    /// UnlockOnboardingFirstDay, it leaves the game state unchanged.
    /// </summary>
    public void UnlockOnboarding()
    {
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_user_creation_complete", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_first_vlog_complete", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_first_edition_complete", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_first_workbench_installed", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_shortcuts_inventory_active", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_shortcuts_housing_active", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_shortcuts_dance_active", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_phone_app_newtube_installed", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_phone_app_map_installed", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_phone_app_instalife_installed", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_phone_app_delivery_installed", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_phone_app_skills_tree_installed", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_phone_app_album_installed", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_phone_app_drone_installed", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_phone_app_ulive_installed", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_phone_app_amazingon_installed", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_interactives_bed_enabled", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_interactives_home_exit_enabled", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_interactives_video_edit_enabled", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_interactives_streaming_enabled", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_interactives_pc_recording_enabled", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_interactives_pc_upgrades_enabled", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_interactives_live_streaming_enabled", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_energy_consume_enabled", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_interactives_gaming_video_enabled", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_house_edit_enabled", 1);

        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("challenges_working", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("setup_home_active_in_videos", 1);
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable("tutorial_setup_home_done", 1);
    }


}
