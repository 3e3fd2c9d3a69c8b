// Home things as the project's assets hold them: the DataManager prefab's inventory, house and drone settings, the item prefabs, the
// house editor of the home scenes with its HUD, the city hall's desk and its upgrade screen; what each scene holds of home things.
using System;
using System.Linq;
using Cinemachine;
using MelroTia.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class BootAssets
{
    // The DataManager prefab's home settings: startup clothes, computer parts and furniture, bag levels, house levels, drone memory.
    const string HomeSettings = """
        {"startupDressingFemale": [{"val": "cloth_shirt_basic"}, {"val": "cloth_pants_basic"}],
         "startupDressingMale": [{"val": "cloth_shirt_basic"}, {"val": "cloth_pants_basic"}],
         "inventory": {"maxItemStack": 10, "settingsBagLevels": [{"numSlots": 10}, {"costMoney": 1000, "numSlots": 20}], "DefaultHardwareComponents": [{"val": "hw_cpu_basic"}]},
         "house": {"startupSetsCenter": {"startupSets": [{"startupFurniture": [{"x": 8, "y": 8, "variant": -1, "item": {"val": "furniture_sofa"}}]}]},
                   "startupSetsPort": {"startupSets": [{"startupFurniture": [{"x": 8, "y": 8, "variant": -1, "item": {"val": "furniture_sofa"}}]}]},
                   "startupSetsCityhall": {"startupSets": [{"startupFurniture": [{"x": 8, "y": 8, "variant": -1, "item": {"val": "furniture_sofa"}}]}]},
                   "priceChangeHomeLocation": 5000,
                   "houseRequeriments": [{"level": "HouseA", "money": 10000, "numWorkbenches": 5}, {"level": "HouseB", "money": 50000, "numWorkbenches": 6},
                                         {"level": "HouseC", "money": 150000, "numWorkbenches": 7}, {"level": "HouseD", "numWorkbenches": 9}]},
         "drone": {"MemorySlotsLevels": [3, 6, 9]}}
        """;

    // The DataManager prefab's home settings, the drone's repair mission and the stores.
    static void Home(DataManager m)
    {
        JsonUtility.FromJsonOverwrite(HomeSettings, m);
        Set(m.drone, "_missionRepairDrone", RepairDroneMission());
        Stores(m);
    }

    // What the scene named by its config holds of home things: stores, the drone's places, the minigames' places, the city hall's desk
    // (it opens the house upgrade screen).
    static void HomePlaces(SceneConfig config)
    {
        StorePlaces(config);
        DronePlaces(config);
        MinigamePlaces(config);
        if (config.sceneType == SceneType.Street_CityHall)
        {
            var desk = Interactive<InteractiveContextualCustom>("CityHallDesk", new Vector3(10f, 0f, 0f), "_ui_shortcuts_upgrade_home");
            UnityEditor.Events.UnityEventTools.AddPersistentListener(Get<UnityEngine.Events.UnityEvent>(desk, "OnExecuteEvent"), desk.gameObject.AddComponent<CityHallOptions>().UpgradeHome);
        }
    }

    // A scene's interactive where the player stands (its trigger), with the shortcut's literal.
    static T Interactive<T>(string name, Vector3 position, string literal) where T : InteractiveContextual
    {
        var place = new GameObject(name);
        place.transform.position = position;
        place.AddComponent<BoxCollider>().isTrigger = true;
        var interactive = place.AddComponent<T>();
        Set(interactive, "literal", new LocaleKey { key = literal });
        return interactive;
    }

    // The home things of the start: the item prefabs and the cooking's, the inventory and drone screens, the edit mode's selection and
    // HUD, the upgrade screen, and the house editor each home scene holds.
    static void Home()
    {
        OnlineStore(onlineStore); // the phone's online store app, once
        Items();
        Cooking();
        CookingVideos();
        Inventory();
        DroneScreens();
        var edit = Resources.Load<GameStateHouseEdit>("GameStates/GameStateHouseEdit");
        Set(edit, "inventorySelectionData", Asset<UIInventorySelectionData>(nameof(UIInventorySelectionData)));
        edit.UIHousingHUDPrefab = HousingHUD();
        Set(edit, "storageWorkbench", StorageWorkbench());
        Resources.Load<GameStateUIGeneric>("GameStates/GameStateUIUpgradeHome").LaunchScreen = UpgradeHome();
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => { if (mode == LoadSceneMode.Single && scene.name.StartsWith("Home_")) HomeEditor(); };
    }

    // The storage workbench, which the edit mode's menu puts down at home (one a home): its shortcut opens the storage.
    static ItemID StorageWorkbench()
    {
        var workbench = Workbench("workbench_storage", DB.FurnitureItemType.WorkbenchChest, 2);
        var storage = workbench.gameObject.AddComponent<ItemActionWorkbench>();
        JsonUtility.FromJsonOverwrite("""{"DestinationStorage": "GameStateUIInventory"}""", storage);
        Interactive<InteractiveMultipleContextualCustom>(workbench, null, ("InteractionSouth", Constants._name_storage, storage.ShowStorage));
        return workbench.id;
    }

    // The house editor of a home scene: a grid of 48 x 64 cells (the upper floor from row 32), the room each house level opens, the edit
    // camera confined to the floor in view, the marker, the pick-up point and the click triggers of each house level.
    static void HomeEditor()
    {
        var editor = new GameObject("HouseEditor");
        editor.SetActive(false);
        var e = Events(editor.AddComponent<HouseEditor>());
        JsonUtility.FromJsonOverwrite("""
            {"width": 48, "height": 64,
             "roomAreas": [{"room": "A", "area": {"width": 24, "height": 32}}, {"room": "B", "area": {"x": 24, "width": 24, "height": 32}},
                           {"room": "C", "area": {"y": 32, "width": 24, "height": 32}}, {"room": "D", "area": {"x": 24, "y": 32, "width": 24, "height": 32}}]}
            """, e);
        var camera = new GameObject("EditorCam").AddComponent<CinemachineVirtualCamera>();
        camera.transform.SetParent(editor.transform);
        Set(e, "editorCam", camera);
        var confiner = camera.gameObject.AddComponent<HouseCamConfiner>();
        Set(confiner, "boxCollider", camera.gameObject.AddComponent<BoxCollider>());
        Set(e, "houseCamConfiner", confiner);
        var marker = Prefab<HouseEditorMarker>("HouseEditorMarker");
        var quad = EngineHost.CreatePrefab("Quad", marker.transform).AddComponent<MeshRenderer>();
        quad.sharedMaterial = new Material(Shader.Find("Unlit/Color")) { name = "Marker" };
        Set(marker, "rend", quad);
        Set(e, "markerPref", marker);
        Set(e, "pickHomeItemPref", Prefab<PickHomeItem>("PickHomeItem"));
        Set(e, "HouseLevelTriggersPref_keyboard", Prefab<HouseLevelTriggers_keyboard>("HouseLevelTriggers"));
        var purchased = editor.AddComponent<GameEventListener>(); // furniture bought for the house comes to the editor, to be placed
        Set(purchased, "_event", Asset<FurniturePurchasedEvent>(EventName("moveFurnitureToEditorHouse", typeof(FurniturePurchasedEvent))));
        UnityEditor.Events.UnityEventTools.AddPersistentListener(Set(purchased, "_response", new UnityEventWithData()), e.NewFurniturePurchased);
        editor.SetActive(true);
    }

    // The edit mode's HUD: its shortcuts, the menu of what to add (copies of a menu button prefab), the money, the home points and the
    // house's setup, all blank.
    static UIHousingHUD HousingHUD()
    {
        var hud = Prefab<UIHousingHUD>(nameof(UIHousingHUD));
        hud.gameObject.AddComponent<Canvas>();
        hud.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(1920f, 1080f);
        Shortcuts(hud, "m_shorcutsPanel");
        hud.menu = Child<UICommonContextualMenu>(hud, "menu");
        var button = Prefab<UICommonContextualMenuButton>("ContextualMenuButton");
        Set(button, "m_button", button.gameObject.AddComponent<UIButtonBase>()); // a menu button is its button, which the menu links up and down
        Set(hud.menu, "_button", Parts(button));
        Parts(hud.menu, 0).gameObject.SetActive(false);
        Set(hud, "mobileArrows", Prefab<DirectionalArrows>("mobileArrows")); // the touch screens' arrows, a prefab nothing instantiates here
        Events(Parts(hud));
        var setup = hud.GetComponentInChildren<UICommonSetup>(true); // a star of each rank, E to S
        var ranks = new[] { "E", "D", "C", "B", "A", "S" };
        (setup.stars, setup.emptyStars, setup.blockedStars) = (Stars(setup, "Star"), Stars(setup, "EmptyStar"), Stars(setup, "BlockedStar"));
        setup.starsSlider.maxValue = 6f; // the stars filled, in halves, of the six
        hud.GetComponentInChildren<UICommonHouseInfo>(true).homePointsSlider.maxValue = 3f; // a focused item's home points, in three bars
        (setup.rankLetters, setup.rankColors) = (ranks, ranks.Select(_ => Color.white).ToArray());
        setup.needReformText.transform.SetParent(setup.needReformGO.transform, false); // the upgrade's notice, shown while the house needs one
        return hud;
    }

    static GameObject[] Stars(Component setup, string name) => Enumerable.Range(0, 6).Select(i => EngineHost.CreatePrefab(name + i, setup.transform)).ToArray();

    // The city hall's house upgrade screen: the current and next house, the price and the upgrade button.
    static UIUpgradeHome UpgradeHome()
    {
        var screen = Prefab<UIUpgradeHome>(nameof(UIUpgradeHome));
        screen.gameObject.AddComponent<Canvas>();
        screen.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(1920f, 1080f);
        Shortcuts(screen, "shortcuts");
        Set(screen, "houseUpgradedDialog", Dialogue("HouseUpgraded"));
        return Events(Parts(screen));
    }

    // Item prefabs, addressable as "Items/<id>": the item (values as in the item data), its cosmetic anchor and the action its type has
    // (a drone housing: its model's animator); a drone feature's icon, which its box in the drone store shows.
    static void Items()
    {
        foreach (var (item, action, values) in new (string, Type, string)[]
        {
            ("""{"id": {"val": "food_pizza"}, "itemType": "Food", "price": 12, "Trends": ["PinneaplePizzaLover"]}""", typeof(ItemActionFood), """{"energyIncrement": 25}"""),
            ("""{"id": {"val": "food_cola"}, "itemType": "Food", "price": 3}""", typeof(ItemActionFood), """{"energyIncrement": 10}"""),
            ("""{"id": {"val": "game_armored_nucleus"}, "itemType": "VideoGame", "price": 60, "Trends": ["ArmoredNucleus", "Shooter"]}""", null, null),
            ("""{"id": {"val": "furniture_sofa"}, "itemType": "Furniture", "furnitureType": "Furniture", "price": 200, "width": 2, "height": 1, "homePoints": 5}""", null, null),
            ("""{"id": {"val": "hw_cpu_basic"}, "itemType": "ComputerComponent", "price": 80}""", typeof(ItemActionComputerComponent), """{"RenderPoints": 10, "LifeTime": {"x": 20, "y": 40}, "Reliability": 0.8}"""),
            ("""{"id": {"val": "usb_basic"}, "itemType": "USB", "price": 30}""", null, null),
            ("""{"id": {"val": "cloth_shirt_basic"}, "itemType": "Torso", "price": 15}""", typeof(ItemActionClothes), """{"sex": 3}"""),
            ("""{"id": {"val": "cloth_shirt_striped"}, "itemType": "Torso", "price": 25}""", typeof(ItemActionClothes), """{"sex": 3}"""),
            ("""{"id": {"val": "cloth_pants_basic"}, "itemType": "Legs", "price": 20}""", typeof(ItemActionClothes), """{"sex": 3}"""),
            ("""{"id": {"val": "drone_basic"}, "itemType": "Drone", "price": 300}""", typeof(Animator), null),
            ("""{"id": {"val": "drone_neon"}, "itemType": "Drone", "price": 800}""", typeof(Animator), null),
            ("""{"id": {"val": "item_dronefeature_streaming"}, "itemType": "DroneFeature", "droneFeature": "Streaming", "price": 800}""", null, null),
            ("""{"id": {"val": "item_dronefeature_memory1"}, "itemType": "DroneFeature", "droneFeature": "Memory1", "price": 500}""", null, null),
        })
        {
            var prefab = EngineHost.CreatePrefab("Item").AddComponent<Item>();
            JsonUtility.FromJsonOverwrite(item, prefab);
            prefab.name = prefab.id.ToString();
            if (prefab.itemType == InventoryItemType.DroneFeature) prefab.icon = new Sprite { name = prefab.name };
            EngineHost.CreatePrefab("Cosmetic", prefab.transform);
            if (action != null) JsonUtility.FromJsonOverwrite(values ?? "{}", prefab.gameObject.AddComponent(action));
            EngineHost.RegisterResource("Items/" + prefab.name, prefab.gameObject);
        }
    }
}
