/*
 * Fills an item stats panel: a home-points rating on a slider, the item's localized name, its
 * collection when it has one, and, when ShowBonus is set, one tab per room bonus the item affects.
 * Values come from the DataManager's home setup manager and item database. Bonus tabs are created
 * on demand and kept, so later calls reuse them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UICommonHouseInfo : MonoBehaviour
{
    public bool ShowBonus = false;
    /// <summary>
    /// Tabs are parented to this transform and are destroyed with it; OnDestroy only drops the
    /// references.
    /// </summary>
    private List<UICommonHouseInfoBonusTab> bonusTabs = new List<UICommonHouseInfoBonusTab>();

    public GameObject pointsTab;
    public GameObject collectionTab;
    public Slider homePointsSlider;
    public TextMeshProUGUI itemName;
    public TextMeshProUGUI homePointsText;
    public TextMeshProUGUI collectionText;
    public TextMeshProUGUI collectionValue;
    public Image collectionImage;

    [SerializeField] private UICommonHouseInfoBonusTab bonusTabPrefab;

    void OnEnable()
    {
        homePointsText.text = LocaleManager.getLiteral("_ui_home_points");
        collectionText.text = LocaleManager.getLiteral("_ui_home_collection");
    }

    void OnDestroy()
    {
        for (int i = 0; i < bonusTabs.Count; i++)
        {
            bonusTabs[i] = null;
        }

        bonusTabs.Clear();
    }

    public void ShowItemStats(Item item, Room itemRoom = Room.A)
    {
        int minPoints = ManagerSingleton<DataManager>.get.homeSetupManager.minHomePointsItemValue;
        int maxPoints = ManagerSingleton<DataManager>.get.homeSetupManager.maxHomePointsItemValue;
        int points = ManagerSingleton<DataManager>.get.homeSetupManager.GetItemHomePoints(item);

        pointsTab.SetActive(true);
        homePointsSlider.value = GetHomePointsSliderValue(minPoints, maxPoints, points);
        itemName.text = LocaleManager.StripTags(item.id.Locale);

        ItemCollection collection = ManagerSingleton<DataManager>.get.db.ItemData.GetByID(item.id.ToString()).collection;

        if (!ManagerSingleton<DataManager>.get.homeSetupManager.IsCollectionNone(collection))
        {
            // Text is set only for a real collection; otherwise the tab is hidden below, so older
            // text stays out of view.
            collectionValue.text = LocaleManager.getLiteral("_ui_collection_" + collection.ToString().ToLower());
        }

        collectionTab.SetActive(!ManagerSingleton<DataManager>.get.homeSetupManager.IsCollectionNone(collection));


        if (ShowBonus == true)
        {
            ShowBonuses(item, itemRoom);
        }
    }

    private int GetHomePointsSliderValue(int minPoints, int maxPoints, int currentPoints)
    {
        // Buckets points into 0 to 3. Below minPoints gives 0; otherwise points are offset by
        // minPoints and compared with thirds of the range. Example: min 10, max 40 and points 30
        // give 20 of 30, which is at least 19.8, so 3; points 18 give 8, below 9.9, so 1. Points
        // above max still give 3, and when max equals min any points at or above min give 3.
        int pointsSliderValue = 0;

        if (currentPoints < minPoints)
        {
            return pointsSliderValue;
        }

        int totalPoints = maxPoints - minPoints;
        currentPoints -= minPoints;
        if (currentPoints >= (totalPoints * 0.66f))
        {
            pointsSliderValue = 3;
        }
        else if (currentPoints >= (totalPoints * 0.33f))
        {
            pointsSliderValue = 2;
        }
        else
        {
            pointsSliderValue = 1;
        }


        return pointsSliderValue;
    }


    void ShowBonuses(Item item, Room itemRoom)
    {
        for (int x = 0; x < bonusTabs.Count; x++)
        {
            // All tabs are hidden first, then bonusIndex reuses them in order, so tabs beyond the
            // number needed this time stay hidden.
            bonusTabs[x].gameObject.SetActive(false);
        }

        int bonusIndex = 0;

        SetupRoom setup = ManagerSingleton<DataManager>.get.homeSetupManager.GetSetupRoom(itemRoom);

        for (int x = 0; x < setup.roomBonuses.Count; x++)
        {
            if (setup.roomBonuses[x].hasToShowInUI && setup.itemAffectsBonus(item.id, setup.roomBonuses[x].bonusID))
            {
                if (bonusTabs.Count == 0 || bonusTabs.Count <= bonusIndex)
                {
                    UICommonHouseInfoBonusTab bonusTab = Instantiate(bonusTabPrefab, this.transform);
                    // The modifier is cast to int before display.
                    bonusTab.Init(setup.roomBonuses[x].bonusNameKey, (int)setup.roomBonuses[x].currentModifier, setup.roomBonuses[x].isBonusInPercentage);
                    bonusTabs.Add(bonusTab);
                }
                else
                {
                    bonusTabs[bonusIndex].Init(setup.roomBonuses[x].bonusNameKey, (int)setup.roomBonuses[x].currentModifier, setup.roomBonuses[x].isBonusInPercentage);
                    bonusTabs[bonusIndex].gameObject.SetActive(true);
                }
                bonusIndex++;
            }
        }
    }
}
