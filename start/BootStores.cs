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

    // The stores the DataManager keeps: the food store (its day's stock drawn from pizza and cola) and the house decoration catalogue
    // (the sofa, once).
    static void Stores(DataManager m)
    {
        foodStore = Asset<StoreSettings>("StoreFood");
        Set(foodStore, "validItemsFilter", Only("food_pizza", "food_cola"));
        var decoration = m.inventory.catalogueHosingDecoration;
        Set(decoration, "_catalogues", new[] { new StoreCatalogue.CatalogueItemData { StoreManager = YoutuberID.None, Filters = new List<StoreCatalogue.CatalogueItemData.FilterData>
            { new() { Filter = Only("furniture_sofa"), Stock = EStoreItemStock.Unique } } } });
        Set(m.storeCatalogues, "storeCatalogues", new[] { decoration });
        Set(m.storeCatalogues, "storeSettings", new[] { foodStore });
        Resources.Load<GameStateUIGeneric>("GameStates/GameStateUIHousingDecoration").LaunchScreen = Screen<UIHousingDecoration>();
    }

    static ValidItemsFilter Only(params string[] ids) =>
        new ValidItemsFilter { validItemFilters = ids.Select(id => (ValidItemsFilter.ValidItemFilter)new ValidItemsFilter.ValidItemIDFilter { itemID = new ItemID(id) }).ToArray() };

    // The food store of the city centre: two stands along the street, each showing an item of the day's stock to buy.
    static void StorePlaces(SceneConfig config)
    {
        if (config.sceneType != SceneType.Street_CityCenter) return;
        var store = new GameObject("StoreFood");
        store.SetActive(false);
        store.transform.position = new Vector3(10f, 0f, 0f);
        var stands = Enumerable.Range(0, 2).Select(i =>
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
        Set(behaviour, "_store", foodStore);
        Set(behaviour, "_anchors", stands);
        store.SetActive(true);
    }
}
