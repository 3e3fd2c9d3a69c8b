// Stores as the project holds them: the food store's settings and the house decoration catalogue (the DataManager prefab's store
// catalogues), the food store's stands in the city centre, and the house editor's furniture catalogue screen.
using System.Collections.Generic;
using System.Linq;
using MelroTia.UI;
using UnityEngine;

public static partial class BootAssets
{
    // The food store's settings, one asset for the DataManager and the store's scene object; a new one for each boot.
    static StoreSettings foodStore;

    // The online catalogue, whose phone app the boot registers once (the main menu's managers make their stores again).
    static StoreCatalogue onlineStore;

    // The stores the DataManager keeps: the food store (its day's stock drawn from pizza and cola), the house decoration catalogue (the
    // sofa, once) and the online catalogue (two pizzas a day, a tenth off and half off for its manager's friends; the graffiti sprays; the
    // pizza recipe, the cola and the striped shirt, once).
    static void Stores(DataManager m)
    {
        foodStore = Asset<StoreSettings>("StoreFood");
        Set(foodStore, "validItemsFilter", Only("food_pizza", "food_cola"));
        var decoration = m.inventory.catalogueHosingDecoration;
        Set(decoration, "_catalogues", new[] { new StoreCatalogue.CatalogueItemData { StoreManager = YoutuberID.None, Filters = new List<StoreCatalogue.CatalogueItemData.FilterData>
            { new() { Filter = Only("furniture_sofa"), Stock = EStoreItemStock.Unique } } } });
        var online = onlineStore = Asset<StoreCatalogue>("StoreOnline");
        online.title = new LocaleKey { key = "_ui_store_online_title" };
        Set(online, "_catalogues", new[] { new StoreCatalogue.CatalogueItemData { StoreManager = YoutuberID.Blair, Filters = new List<StoreCatalogue.CatalogueItemData.FilterData>
        {
            new() { Filter = Only("food_pizza"), Stock = EStoreItemStock.Limited, DailyStock = 2, Supply = EStoreItemSupply.Random | EStoreItemSupply.RelationShip,
                RandomDiscount = new Vector2Int(10, 10), Relationship = SocialRelationLevel.Friend, RelationDiscount = new Vector2Int(50, 50) },
            new() { Filter = Only("spray_red", "spray_blue"), Stock = EStoreItemStock.Limitless },
            new() { Filter = Only("recipe_pizza"), Stock = EStoreItemStock.Unique },
            new() { Filter = Only("food_cola"), Stock = EStoreItemStock.Unique },
            new() { Filter = Only("cloth_shirt_striped"), Stock = EStoreItemStock.Unique },
        } } });
        Set(m.storeCatalogues, "storeCatalogues", new[] { decoration, online });
        Set(m.storeCatalogues, "storeSettings", new[] { foodStore });
        var catalogue = Screen<UIHousingDecoration>();
        var offer = Get<UIHousingDecorationButton>(catalogue, "_prefabButton");
        Object.DestroyImmediate(Get<UIButtonBase>(offer, "UIButtonBase").gameObject, true);
        Set(offer, "UIButtonBase", offer.gameObject.AddComponent<UIButtonBase>()); // an offer is its button, which the screen selects for a pad
        Rows(Get<Transform>(catalogue, "_anchor"), 4); // the offers in rows of four
        Resources.Load<GameStateUIGeneric>("GameStates/GameStateUIHousingDecoration").LaunchScreen = catalogue;
    }

    // The phone's online store app: a button per catalogue (the online one), which opens that catalogue's store screen: its offers (copies
    // of a button prefab with a label), the info panel and the back shortcut.
    static void OnlineStore(StoreCatalogue online)
    {
        var selection = Screen<UIOnlineStoreSelection>();
        Shortcuts(selection, "shortcuts");
        var entry = Prefab<UIOnlineStoreBttn>("OnlineStoreButton");
        Clickable(entry, entry.OnClick);
        Set(selection, "storeBttnPrefab", Parts(entry, 0));
        Set(selection, "storeCatalogues", new List<StoreCatalogue> { online });
        var state = Resources.Load<GameStateUIGeneric>("GameStates/GameStateUIOnlineStoreSelection");
        state.LaunchScreen = selection;
        PhoneApp(state.name, "_ui_mobile_app_online_store");
        var store = Prefab<UIOnlineStore>(nameof(UIOnlineStore));
        store.gameObject.AddComponent<Canvas>();
        store.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(1920f, 1080f);
        var offer = Prefab<UIButtonBase>("OfferButton");
        Child<TMPro.TextMeshProUGUI>(offer, "Label");
        Set(store, "_prefabButton", offer);
        Column(Set(store, "_anchor", Child<RectTransform>(store, "_anchor")), offer, 120f); // the offers in a column, as the stick moves
        Shortcuts(store, "_shortcuts");
        Resources.Load<GameStateUIGeneric>("GameStates/GameStateUIOnlineStore").LaunchScreen = Events(Parts(store));
        InfoPanel(Get<UIItemInfoPanel>(store, "_infoPanel"));
    }

    static ValidItemsFilter Only(params string[] ids) =>
        new ValidItemsFilter { validItemFilters = ids.Select(id => (ValidItemsFilter.ValidItemFilter)new ValidItemsFilter.ValidItemIDFilter { itemID = new ItemID(id) }).ToArray() };

    // The food store of the city centre: two stands along the street.
    static void StorePlaces(SceneConfig config)
    {
        if (config.sceneType == SceneType.Street_CityCenter) Store("StoreFood", foodStore, new Vector3(10f, 0f, 0f), 2);
    }

    // A store of the given settings: its stands in a row, each showing an item of the day's stock to buy.
    static void Store(string name, StoreSettings settings, Vector3 position, int count)
    {
        var store = new GameObject(name);
        store.SetActive(false);
        store.transform.position = position;
        var stands = Enumerable.Range(0, count).Select(i =>
        {
            var stand = new GameObject("Stand" + i);
            stand.transform.SetParent(store.transform, false);
            stand.transform.localPosition = new Vector3(0f, 0f, 2f * i);
            stand.AddComponent<BoxCollider>().isTrigger = true;
            var buy = stand.AddComponent<InteractiveBuyItem>();
            Set(buy, "literal", new LocaleKey { key = "_ui_shortcuts_buy" });
            var anchor = new GameObject("ItemAnchor").transform;
            anchor.SetParent(stand.transform, false);
            Set(buy, "itemAnchor", anchor);
            return buy;
        }).ToArray();
        var behaviour = store.AddComponent<StoreBehaviour>();
        Set(behaviour, "_store", settings);
        Set(behaviour, "_anchors", stands);
        store.SetActive(true);
    }
}
