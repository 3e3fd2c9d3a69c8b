/*
 * Renders one trend entry in a game-selection list: its hashtag label, the player's investigation
 * level name, a slider for progress across investigation levels, and a popularity colour. Show
 * must run before SetSelected, because SetSelected compares the item's three trend fields with the
 * investigation stored by Show. Show leaves the entry dimmed with the popularity image hidden.
 * SetSelected brightens the entry and shows the image only when the item carries this trend.
 */
using System;
using DB;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIGameSelectionGenreDomain : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI text = default;
    [SerializeField] TextMeshProUGUI levelName;
    [SerializeField] Slider slider = default;
    [SerializeField] Image popularityImg;
    [SerializeField] CanvasGroup selected = default;

    private TrendInvestigation currentInvestigation = null;

    public void SetSelected(ItemData itemdata)
    {
        // A null item dims the entry but leaves popularityImg in whatever state it was.
        if (itemdata == null)
        {
            selected.alpha = 0.3f;
            return;
        }

        if (itemdata.trend_0 == currentInvestigation.trend || itemdata.trend_1 == currentInvestigation.trend || itemdata.trend_2 == currentInvestigation.trend)
        {
            selected.alpha = 1;
            popularityImg.enabled = true;
        }
        else
        {
            selected.alpha = 0.3f;
            popularityImg.enabled = false;
        }
    }

    public void Show(TrendInvestigation investigation)
    {
        currentInvestigation = investigation;

        TrendData data = ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(investigation.trend);
        text.text = "#" + data.GetTrendLiteral();
        
        if (investigation.level != TrendInvestigationLevel.Unkown)
        {
            levelName.text = LocaleManager.getLiteral("_trend_investigation_level_" + investigation.level, Array.Empty<string>());
            levelName.enabled = true;
        }
        else
        {
            levelName.text = string.Empty;
            levelName.enabled = false;
        }

        TrendInvestigationLevels investigationStatus = ManagerSingleton<DataManager>.get.db.TrendInvestigationLevels.GetByID(investigation.level);

        // Master pins the slider at 5 and skips the lookup of a following level.
        if (investigation.level == TrendInvestigationLevel.Master)
        {
            this.slider.value = 5;
        }
        else
        {
            // Relies on the level enum values being consecutive, so that level + 1 is the next
            // level.
            TrendInvestigationLevel nextLevel = investigation.level + 1;
            TrendInvestigationLevels nextInvestigationStatus = ManagerSingleton<DataManager>.get.db.TrendInvestigationLevels.GetByID(nextLevel);

            // Gives the fraction of the way from this level's threshold to the next level's
            // threshold; adding 0f forces float division. For example, thresholds 100 and 300 with
            // current_value 200 give 0.5.
            float currentProgress = (investigation.current_value - investigationStatus.value + 0f) / (nextInvestigationStatus.value - investigationStatus.value + 0f);

            // Adds the whole levels already passed, taken as the enum number minus one. For
            // example, a level numbered 2 with 0.5 progress places the slider at 1.5.
            currentProgress = currentProgress + ((int)investigation.level - 1);
            this.slider.value = currentProgress;
        }

        if (popularityImg != null && data != null)
        {
            // The clamp keeps the index inside the colour array, so popularity values out of range
            // take the first or the last colour.
            int popularityIndex = Mathf.Clamp(data.GetPopularity(true),0, ManagerSingleton<SettingsManager>.get.trendingPopularityColors.Length - 1);

            if (ManagerSingleton<SettingsManager>.get.trendingPopularityColors[popularityIndex] != null)
            {
                popularityImg.color = ManagerSingleton<SettingsManager>.get.trendingPopularityColors[popularityIndex].color2;
            }
        }

        // Every Show ends in the unselected look, and a later SetSelected call decides the final
        // state.
        selected.alpha = 0.3f;
        popularityImg.enabled = false;

    }
}
