using System;
using System.Linq;
using System.Reflection;
using DB;
using MelroTia.Store;
using MelroTia.UI;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using static Play;
using Object = UnityEngine.Object;

// Home and things: inventory, stores, the house and the drone, in a new game booted by the start.
public class HomeTests : BootFixture
{
    // A new game in free roam, once the loading screen is gone.
    void Start()
    {
        Assert.Equal(0, Run(10));
        RunUntil(() => !UILoading.Get.IsActive);
    }

    static Item Prefab(string id)
    {
        Item item = null;
        DB.Inventory.LoadItemPrefab(id, i => item = i);
        Frames(1);
        Assert.NotNull(item);
        return item;
    }

    static string Items(InventorySpace space) => string.Join(",", Data.inventory.GetInventory(space).Select(i => i.id_item + "x" + i.amount));

    // Clicks an inventory slot (the mouse selects it) and the action of its menu shown under the given literal.
    internal static void Choose(UIInventoryItem slot, string key)
    {
        slot.button.OnPointerEnter(new UnityEngine.EventSystems.PointerEventData(null));
        Click(slot.button);
        Choose((Component)slot, key);
    }

    // Clicks the button of a menu shown under the given literal.
    static void Choose(Component menu, string key)
    {
        var button = menu.GetComponentsInChildren<UICommonContextualMenuButton>().Single(b => Get<TMPro.TextMeshProUGUI>(b, "m_nameText").text == LocaleManager.getLiteral(key));
        Click(Get<UIButtonBase>(button, "m_button"));
    }

    // Inventory: the new game's clothes, computer part and render points; two pizzas and a cola bought in the phone's online store; the
    // bag and storage screen opened by its shortcut, an item's info where the mouse points, an item moved to storage and back, sold and
    // eaten through its menu.
    [Fact]
    public void NewGameInventoryIsShownMovedSoldAndEaten()
    {
        Start();
        var inventory = Data.inventory;
        Assert.Equal("cloth_shirt_basicx1,cloth_pants_basicx1", Items(InventorySpace.CurrentDressing));
        Assert.All(inventory.GetInventory(InventorySpace.CurrentDressing), i => Assert.True(i.equiped));
        var cpu = Assert.Single(inventory.GetInventory(InventorySpace.WorkbenchComputer));
        Assert.Equal(("hw_cpu_basic", 19f), (cpu.id_item, cpu.obsolescence_date));
        Assert.Equal(Data.db.GameBalance.RenderPointsBase.value + 10, inventory.RenderPoints);

        Onboarded();
        Frames(30, () => Press(InputManager.inputs.Walking.ShowMobile));
        Click(App("GameStateUIOnlineStoreSelection").GetComponentInChildren<UIOnlineStoreBttn>().GetComponent<UIButtonBase>());
        foreach (string id in new[] { "food_pizza", "food_pizza", "food_cola" })
            Click(UIManager.get.currentScreen.GetComponentsInChildren<UIButtonBase>().Single(b => b.GetComponentInChildren<TMPro.TextMeshProUGUI>()?.text == new ItemID(id).Locale));
        for (int i = 0; i < 3 && State != GameState.GameStateIdle; i++) Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Frames(30, () => Press(InputManager.inputs.Walking.ShowInventory));

        Assert.Equal("GameStateUIInventory", State);
        var shown = Assert.IsType<UIStorage>(UIManager.get.currentScreen);
        Assert.Equal((10, 40), (shown.slots.Count, shown.storage.Count));
        Assert.Equal(new[] { "food_pizza", "food_cola", null }, shown.slots.Take(3).Select(s => s.Item?.id.ToString()));
        Assert.Equal("2", shown.slots[0].itemCount.text);
        Assert.False(shown.slots[2].boxedItemImage.gameObject.activeSelf); // an empty slot holds nothing new
        Assert.Equal(LocaleManager.getLiteral("_name_storage"), Get<UIInventoryBase.UIStorageSpace>(shown, "m_mainStorage").titleLocale.GetComponent<TMPro.TextMeshProUGUI>().text); // the storage's own title

        // Pointing at the pizza shows its info; moving sends one to storage, and the screen follows; moved back, it is in the bag again.
        shown.slots[0].button.OnPointerEnter(new UnityEngine.EventSystems.PointerEventData(null));
        var info = Get<UIItemInfoPanel>(shown, "infoPanel");
        Assert.True(info.IsItem(Prefab("food_pizza")));
        Assert.Equal("x2", Get<TMPro.TextMeshProUGUI>(info, "bagNumTxt").text);
        Choose(shown.slots[0], "_ui_shortcuts_move");
        Assert.Equal("food_pizzax1,food_colax1", Items(InventorySpace.Bag));
        Assert.Equal("food_pizzax1", Items(InventorySpace.Storage));
        Assert.Equal("", shown.slots[0].itemCount.text); // one: no count
        Assert.Equal("food_pizza", shown.storage[0].Item.id.ToString());
        Choose(shown.storage[0], "_ui_shortcuts_move");
        Assert.Equal(("food_pizzax2,food_colax1", ""), (Items(InventorySpace.Bag), Items(InventorySpace.Storage)));

        // The cola is sold for its sell price, a pizza eaten.
        float money = Data.money.GetMoney();
        int price = (int)(Data.db.GameBalance.ItemSellPercentPrice.value * 0.01f * 3);
        Choose(shown.slots[1], "_ui_inventory_sell_item");
        Assert.Equal(money + price, Data.money.GetMoney());
        Assert.Equal("food_pizzax2", Items(InventorySpace.Bag));
        Choose(shown.slots[0], "_ui_shortcuts_move");
        Choose(shown.slots[0], "_ui_inventory_eat");
        Assert.Equal(("", "food_pizzax1"), (Items(InventorySpace.Bag), Items(InventorySpace.Storage)));
        Assert.Equal("GameStatePlayAnimEat", State);
        RunUntil(() => State == GameState.GameStateIdle, 300);
        Assert.Equal(0, Boot.Exceptions);
    }

    // A full bag takes nothing back from storage: the item's menu stays open, and the screen is left by cancelling.
    [Fact]
    public void AFullBagTakesNothingBackFromStorage()
    {
        Start();
        var inventory = Data.inventory;
        Item pizza = Prefab("food_pizza"), cola = Prefab("food_cola");
        Assert.True(inventory.AddItem(pizza, 1, InventorySpace.Storage));
        for (int i = 0; i < 9; i++) Assert.True(inventory.AddItem(cola, 10));
        Assert.True(inventory.AddItem(pizza, 10));
        Onboarded();
        Frames(30, () => Press(InputManager.inputs.Walking.ShowInventory));
        var shown = Assert.IsType<UIStorage>(UIManager.get.currentScreen);
        Choose(shown.storage[0], "_ui_shortcuts_move");
        Assert.Equal("food_pizzax1", Items(InventorySpace.Storage));
        Frames(2, () => Press(InputManager.inputs.UI.Cancel)); // the item's menu, still open when nothing moved
        Frames(2, () => Press(InputManager.inputs.UI.Cancel));
        Assert.Equal(GameState.GameStateIdle, State);
        Assert.Equal(0, Boot.Exceptions);
    }

    // The edit mode's marker, moved cell by cell with the arrows.
    static void Move(Vector2 direction, int cells)
    {
        for (int i = 0; i < cells; i++)
        {
            Frames(1, () => InputManager.inputs.UI.Navigate.Trigger(direction));
            Frames(1, () => InputManager.inputs.UI.Navigate.Trigger(Vector2.zero));
        }
    }

    // Whether the game tells the player the error (queued for the HUD, or on it).
    static bool Told(string key)
    {
        Frames(2);
        return NotificationManager.get.GetNotifications(NotificationQueueType.GameError).Exists(n => n.text == LocaleManager.getLiteral(key))
            || UIManager.get.uiHUD.GetComponentInChildren<UICommonErrorMessage>(true).ErrorMessage == LocaleManager.getLiteral(key);
    }

    // Stores: the city centre's food store puts the day's stock on its stands; a stand's item is bought through the drone's confirmation
    // (not without the money), the stand empties for the rest of the day and the next day brings the stock back.
    [Fact]
    public void StoreStandsSellTheDayStockAndRestockTheNextDay()
    {
        Start();
        Travel(SceneType.Street_CityCenter);
        var stands = Object.FindObjectsOfType<InteractiveBuyItem>();
        InteractiveBuyItem Stand(string id) => stands.Single(s => s.gameObject.activeSelf && s.GetComponentInChildren<Item>().id.ToString() == id);
        Assert.Equal(new[] { "food_cola", "food_pizza" }, stands.Select(s => s.GetComponentInChildren<Item>().id.ToString()).OrderBy(x => x));

        float money = Data.money.GetMoney();
        var pizza = Stand("food_pizza");
        Reach(pizza);
        var info = Assert.IsType<UIItemInfo>(UIManager.get.popups.GetPopup(PopupType.UIItemInfo));
        Assert.True(info.IsThis(pizza.GetComponentInChildren<Item>()));
        Assert.False(((Component)UIManager.get.popups.GetPopup(PopupType.UIShortcutButtons)).GetComponentInChildren<UICommonRelationship>(true).gameObject.activeInHierarchy); // no one's hearts by a stand
        Frames(2, () => Press(InputManager.inputs.Walking.Interact));
        RunUntil(() => UIManager.get.currentScreen is UITalking);
        Talk(0); // yes
        Assert.Equal(money - 12, Data.money.GetMoney());
        Assert.Equal("food_pizzax1", Items(InventorySpace.Bag));
        Assert.False(pizza.gameObject.activeSelf);

        // Without the money the drone says so; with it the cola goes too, and the day's stock is sold out.
        Money(1f);
        var cola = Stand("food_cola");
        Reach(cola);
        Frames(2, () => Press(InputManager.inputs.Walking.Interact));
        Assert.True(Told("_error_not_enough_money"));
        Assert.Equal((GameState.GameStateIdle, "food_pizzax1"), (State, Items(InventorySpace.Bag)));
        Money(10f);
        Walk(Vector3.zero);
        Reach(cola);
        Frames(2, () => Press(InputManager.inputs.Walking.Interact));
        RunUntil(() => UIManager.get.currentScreen is UITalking);
        Talk(0);
        Assert.Equal((7f, "food_pizzax1,food_colax1"), (Data.money.GetMoney(), Items(InventorySpace.Bag)));
        var store = Data.storeCatalogues.GetInstance(Get<StoreSettings>(Object.FindObjectOfType<StoreBehaviour>(), "_store"));
        store.GetAvailableItems(TimeManager.get.Time, ESex.Male);
        Assert.Equal(new[] { true, true }, store.boughtItem);

        EndDay();
        Travel(SceneType.Street_CityCenter);
        Assert.Equal(new[] { true, true }, Object.FindObjectsOfType<InteractiveBuyItem>().Select(s => s.gameObject.activeSelf));
        Assert.Equal(0, Boot.Exceptions);
    }

    // House: the startup furniture of the home a new game chose (in the city centre, from the main menu); in the home scene the house
    // editor lays it out and counts its home points (up to the house level's limit); the edit mode moves it and stores it away, and puts
    // down the storage workbench, which opens the storage; the house upgrade is bought on the city hall screen and the house is the new
    // level from the next day.
    [Fact]
    public void HomeFurnitureIsLaidOutEditedStoredAndTheHouseUpgraded()
    {
        Assert.Equal(0, Run(60));
        Creator.NewGameAtHome();
        var sofa = Data.inventory.GetInventory(InventorySpace.HomeSpace).Single(i => i.id_item == "furniture_sofa"); // beside the home's workbenches
        Assert.Equal(("furniture_sofa", 8, 8), (sofa.id_item, sofa.x, sofa.y));
        RunUntil(() => Data.homeSetupManager.isInitialized);
        var editor = HouseEditor.Instance;
        var placed = editor.GetComponentsInChildren<Item>().Single(i => i.id.ToString() == "furniture_sofa");
        Assert.Equal(new Vector3(2f, 0f, 2f), placed.transform.localPosition);
        var home = Data.homeSetupManager;
        Assert.Equal((40, 50, 2), (home.GetSetupPoints(), home.GetUnclampedHomePoints(), home.GetCurrentRank(home.GetSetupPoints())));

        // The edit mode from free roam: a second sofa bought from the furniture catalogue (at its own discount) is put down where the
        // marker is, grabbed again, moved two cells right and put down; then put away. The catalogue had one sofa to sell.
        Onboarded();
        Data.db.ItemDiscounts.CreateSpecificItemDiscount(new ItemID("furniture_sofa"), 25f, (int)TimeManager.get.Time.Value + 5);
        Frames(5, () => Press(InputManager.inputs.Walking.HouseEdit));
        Assert.Equal("GameStateHouseEdit", State);
        var hud = Assert.IsType<UIHousingHUD>(UIManager.get.currentScreen);
        Assert.Null(hud.GetComponentInChildren<DirectionalArrows>()); // no touch arrows, which nothing joins on this platform
        Assert.True(hud.GetComponentInChildren<UICommonSetup>().needReformText.gameObject.activeInHierarchy); // the first house's stars are full: an upgrade is needed
        Assert.Equal(2f, hud.GetComponentInChildren<UICommonSetup>().starsSlider.value); // its two stars filled, of six
        Frames(2, () => Press(InputManager.inputs.UI.TapClick));
        Choose(hud.menu, Constants._ui_shortcuts_furniture_purchase);
        Assert.Equal("GameStateUIHousingDecoration", State);
        var catalogue = Assert.IsType<UIHousingDecoration>(UIManager.get.currentScreen);
        var offer = catalogue.GetComponentInChildren<UIHousingDecorationButton>();
        Assert.Equal(LocaleManager.formatNumber(150), Get<TMPro.TextMeshProUGUI>(offer, "_textPrice").text); // the sofa's own discount
        float money = Data.money.GetMoney();
        Frames(10); // the screen takes input after its first tenth of a second
        Click(Get<UIButtonBase>(offer, "UIButtonBase"));
        Assert.Equal(("GameStateHouseEdit", money - 150f), (State, Data.money.GetMoney()));
        var bought = editor.SelectItem;
        Assert.Equal("furniture_sofa", bought.id.ToString());
        hud = Assert.IsType<UIHousingHUD>(UIManager.get.currentScreen);
        Move(Vector2.right, 4);
        Move(Vector2.up, 4);
        Frames(2, () => Press(InputManager.inputs.UI.TapClick));
        Assert.Null(editor.SelectItem);
        Assert.Equal(100, home.GetUnclampedHomePoints());
        Assert.Equal(1f, hud.GetComponentInChildren<UICommonHouseInfo>().homePointsSlider.value); // the sofa under the marker: its 5 points, the least of the items' 5 to 10, one bar of three
        var placedInventory = Data.db.Inventory.GetByID(bought.idInventory);
        int x = placedInventory.x;
        Frames(2, () => Press(InputManager.inputs.UI.TapClick));
        Assert.Same(bought, editor.SelectItem);
        Move(Vector2.right, 2);
        Frames(2, () => Press(InputManager.inputs.UI.TapClick));
        Assert.Null(editor.SelectItem);
        Assert.Equal(x + 2, Data.db.Inventory.GetByID(bought.idInventory).x);

        Frames(2, () => Press(InputManager.inputs.UI.TapClick));
        Frames(2, () => Press(InputManager.inputs.UI.AlternateButton2));
        Assert.Equal(("furniture_sofax1,workbench_pcx1,workbench_postpo_audiox1,workbench_postpo_editx1,workbench_fashionx1", "furniture_sofax1"), (Items(InventorySpace.HomeSpace), Items(InventorySpace.FurnitureUnused)));
        Assert.Equal(50, home.GetUnclampedHomePoints(false));
        Frames(2, () => Press(InputManager.inputs.UI.TapClick));
        Choose(hud.menu, Constants._ui_shortcuts_furniture_purchase);
        catalogue = Assert.IsType<UIHousingDecoration>(UIManager.get.currentScreen);
        Assert.True(catalogue.GetComponentInChildren<UIHousingDecorationButton>().IsLocked);
        Frames(10);
        Frames(2, () => Press(InputManager.inputs.UI.Cancel));
        Assert.Equal("GameStateHouseEdit", State);
        hud = Assert.IsType<UIHousingHUD>(UIManager.get.currentScreen);
        Frames(2, () => Press(InputManager.inputs.UI.TapClick)); // the menu's bag: its screen, Cancel back to the edit mode
        Choose(hud.menu, Constants._name_bag);
        Assert.Equal((Constants.GameStateUIInventoryHousingSelect, InventorySpace.Bag), (State, Assert.IsType<UIStorage>(UIManager.get.currentScreen).data.space));
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Assert.Equal("GameStateHouseEdit", State);
        hud = Assert.IsType<UIHousingHUD>(UIManager.get.currentScreen);
        Frames(2, () => Press(InputManager.inputs.UI.TapClick)); // the menu's storage workbench is put down where the marker is
        Choose(hud.menu, "_workbench_storage");
        Frames(2, () => Press(InputManager.inputs.UI.TapClick));
        Assert.Null(editor.SelectItem);
        Assert.Contains("workbench_storagex1", Items(InventorySpace.HomeSpace));
        Frames(2, () => Press(InputManager.inputs.UI.CancelClick));
        Assert.Equal(GameState.GameStateIdle, State);
        Creator.Use(editor.GetComponentsInChildren<InteractiveMultipleContextual>().Single(i => i.name.StartsWith("workbench_storage")), 0); // it opens the storage
        Assert.IsType<UIStorage>(UIManager.get.currentScreen);
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Assert.Equal(GameState.GameStateIdle, State);

        // The city hall's desk opens the upgrade screen: confirmed, the next house level is paid for; the house is that level from the next day on.
        Money(15000f);
        Travel(SceneType.Street_CityHall);
        Reach(Object.FindObjectOfType<CityHallOptions>());
        Frames(2, () => Press(InputManager.inputs.Walking.Interact));
        var upgrade = Assert.IsType<UIUpgradeHome>(UIManager.get.currentScreen);
        var buy = Get<UIButtonBase>(upgrade, "UIUpgradeHomeButton");
        Assert.True(buy.interactable);
        Click(buy);
        var confirm = (UIAlertPopup)UIManager.get.popups.GetPopup(PopupType.UIConfirm);
        Yes(confirm);
        Frames(2);
        Talk();
        Assert.Equal(5000f, Data.money.GetMoney());
        Assert.Equal((HouseLevel.HouseB, HouseLevel.HouseC, HouseLevel.HouseA), (Data.house.CurrentLevel, Data.house.NextLevel, Data.saveGame.house_level));
        EndDay();
        Assert.Equal(HouseLevel.HouseB, Data.saveGame.house_level);
        Frames(5, () => Press(InputManager.inputs.Walking.HouseEdit)); // the bigger house's setup asks for no upgrade yet
        var setup = Assert.IsType<UIHousingHUD>(UIManager.get.currentScreen).GetComponentInChildren<UICommonSetup>();
        Assert.False(setup.needReformText.gameObject.activeInHierarchy);
        Assert.Equal(0, Boot.Exceptions);
    }

    // A pad player at home: the kitchen bought, put down and stocked with a pizza and a cola (with the mouse and keys) and the day slept,
    // he goes on with a pad from the main menu's continue. The edit mode's menu opens on its first entry, the stick moving down it to the furniture
    // catalogue, which opens on its offer, bought with A and put down; the wardrobe's sections lie in a column, its items are toggles; the
    // drone app's name box, opened with Y, keeps the stick between its name and its dice, and takes the name typed; the kitchen's
    // ingredients lie side by side.
    [Fact]
    public void APadEditsTheHouseDressesAndCooks()
    {
        Assert.Equal(0, Run(60));
        Creator.NewGameAtHome();
        Onboarded();
        Frames(30, () => Press(InputManager.inputs.Walking.ShowMobile));
        var skills = App("GameStateUISkills");
        Frames(5, () => Get<System.Collections.Generic.List<UnityEngine.UI.Toggle>>(Get<UICommonTopNavigation>(skills, "topNavigation"), "m_optionToggles")[1].OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null)));
        var tree = skills.GetComponentsInChildren<UITreeNodeHorizontalRootBttn>().Single(b => b.GetData().name == "WorkbenchTreeCooking");
        Click(Get<UIButtonBase>(tree, "bttn"));
        Yes(Assert.IsType<UIAlertPopup>(UIManager.get.popups.GetPopup(PopupType.UIConfirm)));
        Frames(5, () => tree.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null)));
        RunUntil(() => State == "GameStateHouseEdit");
        Move(Vector2.up, 47); // to the back wall, which the kitchen faces
        Frames(2, () => Press(InputManager.inputs.UI.TapClick));
        Frames(2, () => Press(InputManager.inputs.UI.CancelClick));
        Money(100f);
        Frames(30, () => Press(InputManager.inputs.Walking.ShowMobile));
        Click(App("GameStateUIOnlineStoreSelection").GetComponentInChildren<UIOnlineStoreBttn>().GetComponent<UIButtonBase>());
        foreach (string id in new[] { "food_pizza", "food_cola" })
            Click(UIManager.get.currentScreen.GetComponentsInChildren<UIButtonBase>().Single(b => b.GetComponentInChildren<TMPro.TextMeshProUGUI>()?.text == new ItemID(id).Locale));
        for (int i = 0; i < 3 && State != GameState.GameStateIdle; i++) Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        InteractiveMultipleContextual Workbench(string id) => Object.FindObjectsOfType<Item>().Single(i => i.id.ToString() == id).GetComponent<InteractiveMultipleContextual>();
        foreach (string id in new[] { "food_pizza", "food_cola" })
        {
            Frames(30, () => Press(InputManager.inputs.Walking.ShowInventory));
            Choose(((UIStorage)UIManager.get.currentScreen).slots.Single(s => s.Item?.id.ToString() == id), "_ui_inventory_take");
            Creator.Use(Workbench("workbench_cooking"), 1); // into the kitchen
        }
        Money(300f);
        EndDay(); // saved

        var pad = Plug();
        try
        {
            ContinueOnThePad();
            RunUntil(() => State == GameState.GameStateIdle && !UILoading.Get.IsActive, 3000);

            Button("dpad/left"); // the edit mode
            var menu = Assert.IsType<UIHousingHUD>(UIManager.get.currentScreen).menu;
            Button("buttonSouth");
            var entries = menu.GetComponentsInChildren<UICommonContextualMenuButton>();
            Assert.Same(entries[0].gameObject, Selected());
            Stick(0f, -1f, 2);
            Assert.Same(entries[2].gameObject, Selected());
            Button("buttonSouth"); // the furniture catalogue
            Assert.Same(Assert.IsType<UIHousingDecoration>(UIManager.get.currentScreen).GetComponentInChildren<UIHousingDecorationButton>().gameObject, Selected());
            Button("buttonSouth"); // bought
            Assert.Equal(("GameStateHouseEdit", "furniture_sofa", 100f), (State, HouseEditor.Instance.SelectItem?.id.ToString(), Data.money.GetMoney()));
            Move(Vector2.right, 4);
            Button("buttonSouth"); // put down
            Button("buttonEast");
            Assert.Equal(GameState.GameStateIdle, State);

            Creator.AtTheWorkbench(Workbench("workbench_fashion"));
            Button("buttonSouth"); // the dresser
            Stick(0f, -1f);
            Assert.Equal("Legs", Selected().name);
            Stick(0f, 1f); // back up the sections' column
            Assert.Equal("Torso", Selected().name);
            Button("buttonSouth");
            Assert.NotNull(Selected().GetComponent<UnityEngine.UI.Toggle>());
            Button("buttonEast");
            Button("buttonEast"); // leave? asked
            Button("buttonSouth");
            Assert.Equal(GameState.GameStateIdle, State);

            Button("select"); // the phone's drone app
            var apps = Get<MobileButtonData[]>(Get<UIMobileMenuPanel>(UIManager.get.currentScreen, "m_menuPanel"), "_buttons").Select(a => a.GameStateUI).ToList();
            Stick(1f, 0f, apps.IndexOf("GameStateUIDroneMemory") % 4);
            Stick(0f, -1f, apps.IndexOf("GameStateUIDroneMemory") / 4);
            Button("buttonSouth");
            var box = Get<UIAlertInputTextPopup>(Assert.IsType<UIDron>(UIManager.get.currentScreen), "changeNamePopUp");
            Button("buttonNorth"); // the name box
            Button("buttonSouth"); // its field opened
            Get<TMPro.TMP_InputField>(box, "_inputField").text = "Sparky"; // typed
            Button("buttonSouth");
            Stick(0f, -1f); // the housings behind the box out of the stick's way
            Assert.Same(Get<UIButtonBase>(box, "_randomButton").gameObject, Selected());
            Stick(-1f, 0f); // from the dice back to the name's button
            Assert.Same(Get<UIButtonBase>(box, "_inputFieldButton").gameObject, Selected());
            Button("buttonNorth");
            Assert.Equal("Sparky", Data.drone.DroneName);
            Button("buttonEast");
            Button("buttonEast");
            Assert.Equal(GameState.GameStateIdle, State);

            Creator.AtTheWorkbench(Workbench("workbench_cooking"));
            Button("buttonSouth"); // its storage
            Stick(-1f, 0f, 5); // to the kitchen's food
            Button("buttonSouth"); // cooking
            var boxes = Assert.IsType<UICooking>(UIManager.get.currentScreen).GetComponentsInChildren<UICookingItem>();
            Assert.Same(boxes[0].gameObject, Selected());
            Stick(1f, 0f);
            Assert.Same(boxes[1].gameObject, Selected());
            Assert.Equal(0, Boot.Exceptions);
        }
        finally { InputSystem.RemoveDevice(pad); }
    }

    // The button of a drone screen's housing section that shows the given housing.
    static UIButtonBase Housing(Component screen, string id) =>
        screen.GetComponentsInChildren<UIButtonBase>().Single(b => b.GetComponentInChildren<TMPro.TextMeshProUGUI>()?.text == new ItemID(id).Locale);

    // Drone: with none installed nothing records; the drone store's counter, shut on the first day (come by the developers' console's
    // teleport) and open from the first developer day (after the night), sells a drone, which flies with the player wearing its housing;
    // the phone's drone app renames it; a memory feature bought grows its memory; a second housing bought replaces the first, which the
    // app puts back on.
    [Fact]
    public void DroneIsBoughtAtItsStoreRenamedInItsAppAndReHoused()
    {
        Start();
        var drone = Data.drone;
        Assert.False(drone.CanRecord(false));
        Onboarded();
        var cheats = Cheats();
        Click(cheats, "TabGameSetup");
        var scenes = cheats.GetComponentInChildren<UICheatsGameSetup>().scenesDropDown;
        scenes.value = scenes.options.FindIndex(o => o.text == nameof(SceneType.Street_CityCenter));
        Click(cheats, "Teleport");
        RunUntil(() => MelroTia.Manager.SceneManager.get.currentScene == SceneType.Street_CityCenter && State == GameState.GameStateIdle && !UILoading.Get.IsActive);
        Reach(Object.FindObjectOfType<DroneStore>());
        Frames(2, () => Press(InputManager.inputs.Walking.Interact));
        Assert.Equal(GameState.GameStateIdle, State);
        Assert.True(Told("_ui_dron_error_not_usable"));
        EndDay();
        Travel(SceneType.Street_CityCenter);
        Reach(Object.FindObjectOfType<DroneStore>());
        Frames(12, () => Press(InputManager.inputs.Walking.Interact));
        var store = Assert.IsType<MelroTia.APP.UI.Store.UIDronStore>(UIManager.get.currentScreen);
        float money = Data.money.GetMoney();
        Frames(2, () => Housing(store, "drone_basic").OnPointerEnter(new UnityEngine.EventSystems.PointerEventData(null))); // pointed at, the preview wears it
        Assert.Equal("drone_basic", store.GetComponentInChildren<UIDronRawImage>().DroneInstance.GetDroneItem().id.ToString());
        Click(Housing(store, "drone_basic"));
        Assert.Equal((money - 300f, "drone_basicx1"), (Data.money.GetMoney(), Items(InventorySpace.Drones)));
        Frames(2, () => Press(InputManager.inputs.UI.CancelClick));
        Assert.Equal(GameState.GameStateIdle, State);
        Travel(SceneType.Street_CityPort);
        var dron = drone.GetDrone();
        Assert.Equal("drone_basic", dron.GetDroneItem().id.ToString());
        Assert.Same(dron.GetCosmetic().transform, dron.GetDroneItem().transform.parent);
        Assert.True(drone.CanRecord(false));
        Assert.Equal(3, drone.DroneUnlockedMemory);

        // The drone app from the phone: its rename shortcut opens the name box; a name typed and confirmed is the drone's.
        Frames(12, () => Press(InputManager.inputs.Walking.ShowMobile));
        var app = Assert.IsType<UIDron>(App("GameStateUIDroneMemory"));
        Assert.Equal(drone.DroneName, Get<TMPro.TextMeshProUGUI>(app, "dronName").text);
        Frames(2, () => Press(InputManager.inputs.UI.AlternateButton1));
        var box = Get<UIAlertInputTextPopup>(app, "changeNamePopUp");
        Assert.True(box.gameObject.activeSelf);
        Get<TMPro.TMP_InputField>(box, "_inputField").text = "Sparky";
        Frames(2, () => Press(InputManager.inputs.UI.KeyboardConfirm));
        Assert.Equal("Sparky", drone.DroneName);
        Assert.Equal("Sparky", Get<TMPro.TextMeshProUGUI>(app, "dronName").text);
        Frames(30, () => Press(InputManager.inputs.UI.CancelClick)); // back to the phone
        Frames(30, () => Press(InputManager.inputs.UI.Cancel)); // the phone put away
        Assert.Equal(GameState.GameStateIdle, State);

        // A memory feature from the feature counter; a second housing from the store replaces the first, which goes to the housings; the
        // app puts the first back on.
        Money(1300f);
        Travel(SceneType.Street_CityCenter);
        Reach("DroneFeatureStore");
        Frames(12, () => Press(InputManager.inputs.Walking.Interact));
        var memory = UIManager.get.currentScreen.GetComponentsInChildren<UIDronModBox>().Single(b => b.Data.id == "item_dronefeature_memory1");
        Frames(2, () => { memory.OnPointerEnter(new UnityEngine.EventSystems.PointerEventData(null)); memory.OnPointerUp(new UnityEngine.EventSystems.PointerEventData(null)); });
        Assert.Equal((6, "item_dronefeature_memory1x1"), (drone.DroneUnlockedMemory, Items(InventorySpace.DroneFeature)));
        Frames(2, () => Press(InputManager.inputs.UI.CancelClick));
        Walk(Vector3.zero);
        Reach(Object.FindObjectOfType<DroneStore>());
        Frames(12, () => Press(InputManager.inputs.Walking.Interact));
        Click(Housing(UIManager.get.currentScreen, "drone_neon"));
        Assert.Equal((0f, "drone_neonx1", "drone_basicx1"), (Data.money.GetMoney(), Items(InventorySpace.Drones), Items(InventorySpace.DroneHousing)));
        Frames(2, () => Press(InputManager.inputs.UI.CancelClick));
        Frames(12, () => Press(InputManager.inputs.Walking.ShowMobile));
        Click(Housing(App("GameStateUIDroneMemory"), "drone_basic"));
        Assert.Equal(("drone_basicx1", "drone_neonx1"), (Items(InventorySpace.Drones), Items(InventorySpace.DroneHousing)));
        Assert.Equal(0, Boot.Exceptions);
    }

    // An online catalogue from the phone's store app: its offers at their discounts (a tenth off, and half off more once its manager is a
    // friend), as buying charges; refused without the money; a limited offer runs out for the day, a unique one for good.
    [Fact]
    public void OnlineCatalogueSellsAtItsDiscountsUntilItsStockRunsOut()
    {
        Start();
        Onboarded();
        var cheats = Cheats(); // a friend, as the developers' console makes her
        Click(cheats, "TabRelations");
        var blair = cheats.GetComponentsInChildren<UICheatsBoxRelation>().First(b => b.textName.text == LocaleManager.getLiteral(Data.db.Youtuber.GetByID(YoutuberID.Blair).name));
        foreach (string cheat in Enumerable.Repeat("IncreaseRelationship", 6).Append("SkipMission"))
            Click(blair.GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.name == cheat));
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Assert.Equal(SocialRelationLevel.Friend, Data.db.Youtuber.GetByID(YoutuberID.Blair).relation_level);
        UIOnlineStore store = null;
        void Open(float money) // with the money, from free roam
        {
            for (int i = 0; i < 3 && State != GameState.GameStateIdle; i++) Frames(30, () => Press(InputManager.inputs.UI.Cancel));
            Money(money);
            Frames(12, () => Press(InputManager.inputs.Walking.ShowMobile));
            Click(App("GameStateUIOnlineStoreSelection").GetComponentInChildren<UIOnlineStoreBttn>().GetComponent<UIButtonBase>());
            store = Assert.IsType<UIOnlineStore>(UIManager.get.currentScreen);
        }
        UIButtonBase Offer(string id) => store.GetComponentsInChildren<UIButtonBase>().Single(b => b.GetComponentInChildren<TMPro.TextMeshProUGUI>()?.text == new ItemID(id).Locale);
        void Buy(string id) => Click(Offer(id));

        Open(10f);
        Offer("food_pizza").OnPointerEnter(new UnityEngine.EventSystems.PointerEventData(null));
        Assert.Equal(LocaleManager.formatNumber(5.4f, decimals: 0), Get<TMPro.TextMeshProUGUI>(Get<UIItemInfoPanel>(store, "_infoPanel"), "priceTxt").text);
        bool[] Health() => new[] { "healthyIcon", "notHealthyIcon" }.Select(f => Get<GameObject>(Get<UIItemInfoPanel>(store, "_infoPanel"), f).activeInHierarchy).ToArray();
        Assert.Equal(new[] { false, true }, Health()); // the pizza is not healthy
        Offer("spray_red").OnPointerEnter(new UnityEngine.EventSystems.PointerEventData(null));
        Assert.Equal(new[] { false, false }, Health()); // no food: neither, nor its energy, render points or requirements
        Assert.DoesNotContain(new[] { "energyInfoTxt", "renderInfoTxt", "extraInfoTxt" }, f => Get<TMPro.TextMeshProUGUI>(Get<UIItemInfoPanel>(store, "_infoPanel"), f).gameObject.activeInHierarchy);
        Buy("food_pizza");
        Assert.Equal(4.6f, Data.money.GetMoney(), 2);
        Assert.Equal("food_pizzax1", Items(InventorySpace.Bag));
        Buy("food_pizza");
        Assert.True(Told("_error_not_enough_money"));
        Open(100f);
        Buy("food_pizza");
        Buy("food_cola");
        Assert.Equal(91.6f, Data.money.GetMoney(), 2);
        Assert.Equal("food_pizzax2,food_colax1", Items(InventorySpace.Bag));
        Assert.False(Offer("food_pizza").interactable);
        Assert.False(Offer("food_cola").interactable);
        Assert.Equal(0, Boot.Exceptions);
    }

    // Home points: the points shown while an item is held (the house without it) count as the house's own do.
    [Fact]
    public void HeldItemPointsMatchTheHouses()
    {
        Start();
        var home = Data.homeSetupManager;
        home.Init(Data.saveGame);
        var sofa = Prefab("furniture_sofa");
        Assert.True(Data.inventory.PurchaseFurniture(sofa, purchaseFree: true));
        Assert.True(Data.inventory.PurchaseFurniture(sofa, purchaseFree: true));
        Assert.Equal(100, home.GetUnclampedHomePoints(false));
        Assert.Equal(50, home.CalculateScoreWithoutItem(sofa.id, Room.A, false));
        Assert.Equal(40, home.CalculateScoreWithoutItem(sofa.id, Room.A));
        Assert.Equal(0, Boot.Exceptions);
    }
}
