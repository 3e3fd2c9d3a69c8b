using System;
using System.Linq;
using System.Reflection;
using DB;
using MelroTia.Store;
using MelroTia.UI;
using UnityEngine;
using Xunit;
using static Play;
using Object = UnityEngine.Object;

// Home and things: inventory, stores, the house and the drone, in a new game booted by the start.
public class JobsHomeTests : BootFixture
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

    // A UI prefab as the project holds it: a canvas, the component, and each serialized reference its code reads (a child with the
    // field's component, a GameObject, a Transform; arrays of them, of texts and of colors: eight), in nested settings and in the game
    // components it holds, to the given depth.
    static T Ui<T>(int depth = 5) where T : Component
    {
        var root = EngineHost.CreatePrefab(typeof(T).Name);
        root.AddComponent<RectTransform>();
        root.AddComponent<Canvas>();
        var c = root.AddComponent<T>();
        Fill(c, root.transform, depth);
        return c;
    }

    static void Fill(object o, Transform parent, int depth)
    {
        Component Part(string name, Type type)
        {
            var part = EngineHost.CreatePrefab(name, parent);
            if (type == typeof(Transform)) return part.transform;
            part.AddComponent<RectTransform>();
            return type == typeof(GameObject) ? part.transform : part.AddComponent(type);
        }
        object Value(string name, Type type) => type == typeof(string) ? "" : type == typeof(Color) ? Color.white : type == typeof(GameObject) ? Part(name, type).gameObject : Part(name, type);
        for (var t = o.GetType(); t != null && t.Assembly == typeof(DataManager).Assembly; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(HideInInspector))) continue;
                var v = f.GetValue(o);
                var type = f.FieldType;
                if (v is Object u ? u : v != null && v is not Array { Length: 0 })
                {
                    if (v is not Object && type.IsDefined(typeof(SerializableAttribute)) && type.Assembly == t.Assembly && depth > 0)
                    {
                        Fill(v, parent, depth - 1);
                        if (type.IsValueType) f.SetValue(o, v);
                    }
                    continue;
                }
                if (type.IsAbstract) type = type.Assembly.GetTypes().FirstOrDefault(d => d.IsSubclassOf(type) && !d.IsAbstract);
                if (depth <= 0 || type == null) continue;
                if (type.IsArray && type.GetElementType() is Type e && (e == typeof(GameObject) || typeof(Component).IsAssignableFrom(e) || e == typeof(string) || e == typeof(Color)))
                {
                    var items = Array.CreateInstance(e, 8);
                    for (int i = 0; i < items.Length; i++) items.SetValue(Value(f.Name + i, e), i);
                    f.SetValue(o, items);
                }
                else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                {
                    var part = Value(f.Name, type);
                    f.SetValue(o, part);
                    if (type.Assembly == t.Assembly) Fill(part, ((Component)part).transform, depth - 1);
                }
            }
    }

    // Inventory: the new game's clothes, computer part and render points; the bag and storage screen opened from free roam, with the
    // item info, moving an item to storage, selling and eating.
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

        Item pizza = Prefab("food_pizza"), cola = Prefab("food_cola");
        Assert.True(inventory.AddItem(pizza, 3));
        Assert.True(inventory.AddItem(cola));

        var state = GameStateManager.get.GetGameState<GameStateUIStorage>("GameStateUIInventory");
        var screen = Ui<UIStorage>();
        var actions = screen.gameObject.AddComponent<InventoryItemActions>();
        Set(actions, "inventory", screen);
        Set(screen, "invItemActions", actions);
        screen.data = (UIInventoryData)state.Data;
        foreach (var e in new[] { "newItemEvent", "removedItemEvent", "inventoryUpdatedEvent" })
            Set(screen, e == "newItemEvent" ? "addItemEvent" : e == "removedItemEvent" ? "removeItemEvent" : e, Get<ItemEvent>(inventory, e));
        state.LaunchScreen = screen;
        Data.db.Variable.SetVariable("intro_shortcuts_inventory_active", 1);
        GameStateManager.get.GetGameState<GameStateIdle>(GameState.GameStateIdle).OnShowInventory();
        Frames(30);

        Assert.Equal("GameStateUIInventory", GameStateManager.get.currentState.name);
        var shown = Assert.IsType<UIStorage>(UIManager.get.currentScreen);
        Assert.Equal((10, 40), (shown.slots.Count, shown.storage.Count));
        Assert.Equal(new[] { "food_pizza", "food_cola", null }, shown.slots.Take(3).Select(s => s.Item?.id.ToString()));
        Assert.Equal("3", shown.slots[0].itemCount.text);

        // Pointing at the pizza shows its info; moving sends one to storage, and the screen follows.
        shown.slots[0].button.onEnter.Invoke();
        var info = Get<UIItemInfoPanel>(shown, "infoPanel");
        Assert.True(info.IsItem(pizza));
        Assert.Equal("x3", Get<TMPro.TextMeshProUGUI>(info, "bagNumTxt").text);
        shown.MoveItem();
        Frames(2);
        Assert.Equal("food_pizzax2,food_colax1", Items(InventorySpace.Bag));
        Assert.Equal("food_pizzax1", Items(InventorySpace.Storage));
        Assert.Equal("2", shown.slots[0].itemCount.text);
        Assert.Equal("food_pizza", shown.storage[0].Item.id.ToString());

        // The screen's actions on the cola: sell it for its sell price.
        shown.slots[1].button.onEnter.Invoke();
        var screenActions = Get<ItemActions>(shown, "invItemActions");
        screenActions.LoadActions();
        var sell = screenActions.ContextualMenuActions.Single(a => a.Label_Key == "_ui_inventory_sell_item");
        float money = Data.money.GetMoney();
        int price = sell.GetPrice();
        Assert.Equal((int)(Data.db.GameBalance.ItemSellPercentPrice.value * 0.01f * 3), price);
        sell.ActionFunc();
        Assert.Equal(money + price, Data.money.GetMoney());
        Assert.Equal("food_pizzax2", Items(InventorySpace.Bag));

        // A pizza is eaten through its own action.
        var eat = pizza.GetComponent<ItemActionFood>();
        eat.LoadActions();
        eat.ContextualMenuActions.Single(a => a.Label_Key == "_ui_inventory_eat").ActionFunc();
        Assert.Equal("food_pizzax1", Items(InventorySpace.Bag));
        Assert.Equal("GameStatePlayAnimEat", GameStateManager.get.currentState.name);
        Assert.Equal(0, Boot.Exceptions);
    }

    // The UIManager prefab's popups a street store shows: the shortcut buttons and the item info.
    static void Popups()
    {
        var popups = Get<SerializableDictionary<PopupType, UIPopup>>(UIManager.get.popups, "popupsList");
        popups[PopupType.UIShortcutButtons] = Ui<UIShortcutsPopup>();
        var info = Ui<UIItemInfo>();
        popups[PopupType.UIItemInfo] = info;
    }

    static StoreSettings FoodStore()
    {
        var store = ScriptableObject.CreateInstance<StoreSettings>();
        store.name = "StoreFood";
        Set(store, "validItemsFilter", new ValidItemsFilter { validItemFilters = new[] { "food_pizza", "food_cola" }.Select(id => (ValidItemsFilter.ValidItemFilter)new ValidItemsFilter.ValidItemIDFilter { itemID = new ItemID(id) }).ToArray() });
        return store;
    }

    // Stores: a street store puts the day's stock on its stands; a stand's item is bought through the drone's confirmation, the stand
    // empties for the rest of the day and the next day brings the stock back.
    [Fact]
    public void StoreStandsSellTheDayStockAndRestockTheNextDay()
    {
        Start();
        Popups();
        var store = FoodStore();
        var go = new GameObject("Store");
        go.SetActive(false);
        var stands = Enumerable.Range(0, 3).Select(i =>
        {
            var stand = new GameObject("Stand" + i).AddComponent<InteractiveBuyItem>();
            stand.transform.SetParent(go.transform);
            var anchor = new GameObject("Anchor").transform;
            anchor.SetParent(stand.transform);
            Set(stand, "itemAnchor", anchor);
            return stand;
        }).ToArray();
        var behaviour = go.AddComponent<StoreBehaviour>();
        Set(behaviour, "_store", store);
        Set(behaviour, "_anchors", stands);
        go.SetActive(true);
        Frames(3);

        var shown = stands.Where(s => s.gameObject.activeSelf).Select(s => s.GetComponentInChildren<Item>().id.ToString()).OrderBy(x => x).ToArray();
        Assert.Equal(new[] { "food_cola", "food_pizza" }, shown);
        var stand = stands.First(s => s.gameObject.activeSelf && s.GetComponentInChildren<Item>().id.ToString() == "food_pizza");
        stand.OnEnter();
        var info = Assert.IsType<UIItemInfo>(UIManager.get.popups.GetPopup(PopupType.UIItemInfo));
        Assert.True(info.IsThis(stand.GetComponentInChildren<Item>()));

        float money = Data.money.GetMoney();
        stand.OnExecute();
        Assert.Equal("GameStateUIDialogue", GameStateManager.get.currentState.name);
        var talk = (UITalkingData)GameStateManager.get.GetGameState<GameStateDialogue>("GameStateUIDialogue").Data;
        talk.Answers[0].OnAction();
        Frames(2);
        Assert.Equal(money - 12, Data.money.GetMoney());
        Assert.Equal("food_pizzax1", Items(InventorySpace.Bag));
        Assert.False(stand.gameObject.activeSelf);

        int day = (int)TimeManager.get.Time.Value;
        var today = store.GetAvailableItems(TimeManager.get.Time, ESex.Male);
        Assert.True(store.boughtItem[today.FindIndex(i => i.ToString() == "food_pizza")]);
        Assert.False(store.boughtItem[today.FindIndex(i => i.ToString() == "food_cola")]);
        store.GetAvailableItems(new GameDateTime(day + 1.5f), ESex.Male);
        Assert.Equal(new[] { false, false }, store.boughtItem);
        Assert.Equal(0, Boot.Exceptions);
    }

    // House: the chosen home's startup furniture; in the home scene the house editor lays it out and counts its home points (up to
    // the house level's limit); the edit mode moves it and stores it away; the house upgrade is bought on the city hall screen and
    // the house is the new level from the next day.
    [Fact]
    public void HomeFurnitureIsLaidOutEditedStoredAndTheHouseUpgraded()
    {
        Start();
        bool done = false;
        Data.SetStartupPreference(EMapSpot.home_center, () => done = true);
        Frames(3);
        Assert.True(done);
        var sofa = Data.inventory.GetInventory(InventorySpace.HomeSpace).Single(i => i.id_item == "furniture_sofa"); // beside the home's workbenches
        Assert.Equal(("furniture_sofa", 8, 8), (sofa.id_item, sofa.x, sofa.y));

        var scenes = MelroTia.Manager.SceneManager.get;
        scenes.LoadScene(SceneType.Home_Basic);
        RunUntil(() => scenes.currentScene == SceneType.Home_Basic && NorsatixController.Instance.IsInitialized && Data.homeSetupManager.isInitialized && !UILoading.Get.IsActive);
        var editor = HouseEditor.Instance;
        var placed = editor.GetComponentsInChildren<Item>().Single(i => i.id.ToString() == "furniture_sofa");
        Assert.Equal(new Vector3(2f, 0f, 2f), placed.transform.localPosition);
        var home = Data.homeSetupManager;
        Assert.Equal((40, 50, 2), (home.GetSetupPoints(), home.GetUnclampedHomePoints(), home.GetCurrentRank(home.GetSetupPoints())));

        // The edit mode from free roam: point at the sofa, grab it, move it two cells right and put it down; then put it away.
        Data.db.Variable.SetVariable("intro_shortcuts_housing_active", 1);
        GameStateManager.get.GetGameState<GameStateHouseEdit>("GameStateHouseEdit").UIHousingHUDPrefab = Ui<UIHousingHUD>();
        GameStateManager.get.GetGameState<GameStateIdle>(GameState.GameStateIdle).OnHouseEdit();
        Frames(5);
        Assert.Equal("GameStateHouseEdit", GameStateManager.get.currentState.name);
        Assert.IsType<UIHousingHUD>(UIManager.get.currentScreen);
        editor.MoveMarkerToItemPosition_keyboard(placed);
        Assert.True(editor.Select());
        Assert.Same(placed, editor.SelectItem);
        editor.MoveMarker(1, 0, 0f);
        editor.MoveMarker(1, 0, 0f);
        Assert.True(editor.Select());
        Assert.Null(editor.SelectItem);
        Assert.Equal((10, 8), (sofa.x, sofa.y));
        Assert.Equal(new Vector3(2.5f, 0f, 2f), placed.transform.localPosition);

        editor.MoveMarkerToItemPosition_keyboard(placed);
        editor.Select();
        editor.StoreSelected();
        Frames(2);
        Assert.Equal("workbench_pcx1,workbench_postpo_audiox1,workbench_postpo_editx1", Items(InventorySpace.HomeSpace)); // the workbenches stay
        Assert.Equal("furniture_sofax1", Items(InventorySpace.Storage));
        Assert.DoesNotContain(editor.GetComponentsInChildren<Item>(), i => i.id.ToString() == "furniture_sofa");
        Assert.Equal(0, home.GetUnclampedHomePoints(false));
        GameStateManager.get.ChangeGameState(GameState.GameStateIdle);
        Frames(2);
        Assert.Equal(GameState.GameStateIdle, GameStateManager.get.currentState.name);

        // The city hall's upgrade screen: confirmed, the next house level is paid for; the house is that level from the next day on.
        GameStateManager.get.GetGameState<GameStateUIGeneric>("GameStateUIUpgradeHome").LaunchScreen = Ui<UIUpgradeHome>();
        Data.money.SetMoney(15000f);
        new GameObject("CityHall").AddComponent<CityHallOptions>().UpgradeHome();
        Frames(2);
        var upgrade = Assert.IsType<UIUpgradeHome>(UIManager.get.currentScreen);
        var buy = Get<UIButtonBase>(upgrade, "UIUpgradeHomeButton");
        Assert.True(buy.interactable);
        buy.onClick.Invoke();
        Frames(2);
        var confirm = (UIAlertPopup)UIManager.get.popups.GetPopup(PopupType.UIConfirm);
        Yes(confirm);
        Assert.Equal(5000f, Data.money.GetMoney());
        Assert.Equal((HouseLevel.HouseB, HouseLevel.HouseC, HouseLevel.HouseA), (Data.house.CurrentLevel, Data.house.NextLevel, Data.saveGame.house_level));
        EndDay();
        Assert.Equal(HouseLevel.HouseB, Data.saveGame.house_level);
        Assert.Equal(0, Boot.Exceptions);
    }

    // Drone: with none installed nothing records; a drone given is installed and flies with the player wearing its housing; a memory
    // feature grows its memory; broken it records nothing until repaired; the drone app renames it; the drone store's housings, shut
    // before the first developer day unless unlocked, sell a second housing, which replaces the first (back to the housing storage).
    [Fact]
    public void DroneIsInstalledUpgradedBrokenRepairedRenamedAndReHoused()
    {
        Start();
        var drone = Data.drone;
        Assert.True(drone.GetDrone() == null);
        Assert.False(drone.CanRecord(false));

        drone.InstallDrone(Prefab("drone_basic"));
        Assert.Equal("drone_basicx1", Items(InventorySpace.Drones));
        drone.SpawnAndRefreshDrone();
        Frames(3);
        var dron = drone.GetDrone();
        Assert.Equal("drone_basic", dron.GetDroneItem().id.ToString());
        Assert.Same(dron.GetCosmetic().transform, dron.GetDroneItem().transform.parent);
        Assert.True(drone.CanRecord(false));

        Assert.Equal(3, drone.DroneUnlockedMemory);
        drone.AddFeature(Prefab("item_dronefeature_memory1"));
        Assert.Equal(6, drone.DroneUnlockedMemory);
        Assert.True(drone.IsFeatureUnlocked(DroneFeature.Memory1));
        Assert.Equal("item_dronefeature_memory1x1", Items(InventorySpace.DroneFeature));

        drone.BreakDrone();
        Assert.Equal((ItemState.Broken, 1), (drone.DroneState, Data.db.Variable.GetVariable("broken_drone")));
        Assert.False(drone.CanRecord(false));
        drone.RepairDrone();
        Assert.Equal((ItemState.Fine, 0), (drone.DroneState, Data.db.Variable.GetVariable("broken_drone")));
        Assert.True(drone.CanRecord(false));

        // The drone app: its rename shortcut opens the name box; a name typed and confirmed is the drone's.
        GameStateManager.get.GetGameState<GameStateUIGeneric>("GameStateUIDroneMemory").LaunchScreen = Ui<UIDron>();
        GameStateManager.get.ChangeGameState("GameStateUIDroneMemory");
        Frames(3);
        var app = Assert.IsType<UIDron>(UIManager.get.currentScreen);
        Assert.Equal(drone.DroneName, Get<TMPro.TextMeshProUGUI>(app, "dronName").text);
        app.Shortcuts._buttons[InputManager.inputs.UI.AlternateButton1].OnClick();
        Frames(2);
        var box = Get<UIAlertInputTextPopup>(app, "changeNamePopUp");
        Assert.True(box.gameObject.activeSelf);
        Get<TMPro.TMP_InputField>(box, "_inputField").text = "Sparky";
        Get<UICommonShortcuts>(box, "_shortcuts")._buttons[InputManager.inputs.UI.KeyboardConfirm].OnClick();
        Assert.Equal("Sparky", drone.DroneName);
        Assert.Equal("Sparky", Get<TMPro.TextMeshProUGUI>(app, "dronName").text);
        GameStateManager.get.ChangeGameState(GameState.GameStateIdle);

        // The drone store's housing section, bought from in store mode.
        var store = Ui<MelroTia.APP.UI.Store.UIDronStore>();
        var housings = EngineHost.CreatePrefab("Housings", store.transform).AddComponent<UIDronSectionSkin>();
        var button = EngineHost.CreatePrefab("HousingButton").AddComponent<UIButtonBase>();
        EngineHost.CreatePrefab("Label", button.transform).AddComponent<TMPro.TextMeshProUGUI>();
        EngineHost.CreatePrefab("Icon", button.transform).AddComponent<UnityEngine.UI.Image>();
        Set(housings, "_prefabButton", button);
        Fill(housings, housings.transform, 5);
        Set(store, "_storeSections", new System.Collections.Generic.List<MelroTia.APP.UI.Store.DroneStoreSection> { new() { Section = EDroneStoreSection.Housing, Behaviour = housings } });
        GameStateManager.get.GetGameState<GameStateUIGeneric>("GameStateUIDroneStore").LaunchScreen = store;
        var shop = new GameObject("DroneShop").AddComponent<DroneStore>();
        JsonUtility.FromJsonOverwrite("""{"dronStoreActiveVar": {"val": "drone_store_active"}}""", shop);
        shop.OpenHousingStore();
        Assert.Equal(GameState.GameStateIdle, GameStateManager.get.currentState.name);
        Data.db.Variable.SetVariable("drone_store_active", 1);
        shop.OpenHousingStore();
        Frames(3);
        var shown = Assert.IsType<MelroTia.APP.UI.Store.UIDronStore>(UIManager.get.currentScreen);
        var neon = shown.GetComponentsInChildren<UIButtonBase>().Single(b => b.GetComponentInChildren<TMPro.TextMeshProUGUI>()?.text == new ItemID("drone_neon").Locale);
        float money = Data.money.GetMoney();
        Data.money.SetMoney(money + 800f);
        neon.onClick.Invoke();
        Assert.Equal(money, Data.money.GetMoney());
        Assert.Equal(("drone_neonx1", "drone_basicx1"), (Items(InventorySpace.Drones), Items(InventorySpace.DroneHousing)));
        Assert.Equal(0, Boot.Exceptions);
    }

    static ValidItemsFilter Only(string id) => new ValidItemsFilter { validItemFilters = new ValidItemsFilter.ValidItemFilter[] { new ValidItemsFilter.ValidItemIDFilter { itemID = new ItemID(id) } } };

    // An online catalogue: a random discount, and its manager's once a friend; a limited item runs out for the day, a unique one for
    // good. Buying is refused without the money or without room in the bag; a discount lowers the charge.
    [Fact]
    public void CatalogueStockAndDiscountsAndRefusedPurchases()
    {
        Start();
        var catalogue = ScriptableObject.CreateInstance<StoreCatalogue>();
        Set(catalogue, "_catalogues", new[] { new StoreCatalogue.CatalogueItemData { StoreManager = YoutuberID.Blair, Filters = new System.Collections.Generic.List<StoreCatalogue.CatalogueItemData.FilterData>
        {
            new() { Filter = Only("food_pizza"), Stock = EStoreItemStock.Limited, DailyStock = 2, Supply = EStoreItemSupply.Random | EStoreItemSupply.RelationShip,
                RandomDiscount = new Vector2Int(10, 10), Relationship = SocialRelationLevel.Friend, RelationDiscount = new Vector2Int(50, 50) },
            new() { Filter = Only("food_cola"), Stock = EStoreItemStock.Unique },
        } } });
        string Offer() => string.Join(";", catalogue.GetAvailableItems(ESex.Male, TimeManager.get.Time).Select(c => $"{c.Items[0]} {c.Price:0.0} {c.Discount:0.00} {c.Stock}"));
        Assert.Equal("food_pizza 10.8 0.10 2;food_cola 3.0 0.00 1", Offer());
        Data.db.Youtuber.GetByID(YoutuberID.Blair).relation_level = SocialRelationLevel.Friend;
        Assert.Equal("food_pizza 5.4 0.55 2;food_cola 3.0 0.00 1", Offer());
        Item pizza = Prefab("food_pizza"), cola = Prefab("food_cola");
        catalogue.SetPurchasedItem(pizza, 2);
        catalogue.SetPurchasedItem(cola, 1);
        Assert.Equal("food_pizza 5.4 0.55 0;food_cola 3.0 0.00 0", Offer());

        var inventory = Data.inventory;
        Data.money.SetMoney(10f);
        Assert.Equal(EPurchaseStatus.Not_enought_money, inventory.CheckStatusBuyItem(pizza, InventorySpace.Bag));
        Assert.Equal(EPurchaseStatus.Not_enought_money, inventory.BuyItem(pizza, InventorySpace.Bag));
        Assert.Equal(EPurchaseStatus.Success, inventory.BuyItem(pizza, InventorySpace.Bag, 1, 0.5f));
        Assert.Equal((4f, "food_pizzax1"), (Data.money.GetMoney(), Items(InventorySpace.Bag)));
        Assert.True(inventory.AddItem(cola, 90));
        Data.money.SetMoney(100f);
        Assert.Equal(EPurchaseStatus.Inventory_full, inventory.BuyItem(cola, InventorySpace.Bag));
        Assert.Equal(EPurchaseStatus.Success, inventory.BuyItem(pizza, InventorySpace.Bag));
        Assert.Equal(EPurchaseStatus.Inventory_full, inventory.CheckStatusBuyItem(pizza, InventorySpace.Bag, 9));
        Assert.Equal(88f, Data.money.GetMoney());
        Assert.Equal(0, Boot.Exceptions);
    }

    // Home points: the points shown while an item is held (the house without it) count as the house's own do; the decoration
    // catalogue shows an item's own discount, as buying it charges.
    [Fact]
    public void HeldItemPointsAndDecorationPricesMatchTheHouseAndTheCharge()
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

        Data.db.ItemDiscounts.CreateSpecificItemDiscount(sofa.id, 25f, (int)TimeManager.get.Time.Value + 5);
        var button = Ui<UIHousingDecorationButton>();
        button.Init(Data.db.ItemData.GetByID("furniture_sofa"), null, null, null, null, false, null);
        Assert.Equal(LocaleManager.formatNumber(150), Get<TMPro.TextMeshProUGUI>(button, "_textPrice").text);
        Data.money.SetMoney(1000f);
        Assert.True(Data.inventory.PurchaseFurniture(sofa));
        Assert.Equal(850f, Data.money.GetMoney());
        Assert.Equal(0, Boot.Exceptions);
    }
}
