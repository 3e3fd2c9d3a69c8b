/*
 * Picks a seasonal theme from the local calendar date and applies the matching SeasonData on
 * Start. It instantiates the season's prefab from Resources/Seasons at the origin and can set flat
 * ambient lighting. GetCurrentSeason caches its answer in static fields, so the date is checked
 * once per run and every later caller gets the same season. A PlayerPrefsCustom flag forces
 * Normal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

using Random = UnityEngine.Random;

public class SeasonCustomizer : MonoBehaviour {

    /// <summary>
    /// Static, so it is shared by every instance and holds the cached result of GetCurrentSeason.
    /// </summary>
    private static RealLifeSeasonName currentSeason;

    /// <summary>
    /// Once true, GetCurrentSeason returns the cached value without checking the date or the flag
    /// again. Clearing it forces a fresh check.
    /// </summary>
    public static bool initialized;

    public List<SeasonData> seasons;

    public List<QualityData> graphics_quality;

    public enum QualityLevel {
        Low,
        Medium,
        High
    }

    [Serializable]
    public class SeasonData {
        public RealLifeSeasonName season;
        [Tooltip("Location: Resources\\Seasons")]
        public string prefabName;
        public Color ambientColor;
        public float ambientIntensity;
        public bool changeAmbient = true;
    }

    [Serializable]
    public class QualityData {
        public String name;
        public QualityLevel level;
        public Color ambientColor;
        public float ambientIntensity;
        public bool changeAmbient = true;
    }

    private void Start() {
        currentSeason = GetCurrentSeason();

        // Every SeasonData matching the season is applied, so duplicate entries instantiate
        // several prefabs.
        foreach (var data in seasons) {
            if (data.season == currentSeason) {
                applyCustomization(data);
            }
        }
    }

    private void applyCustomization(SeasonData data) {
        //Instantiate Prefab
        var pref = (GameObject)Resources.Load("Seasons\\" + data.prefabName);
        Instantiate(pref, Vector3.zero, Quaternion.identity);

        //Change Ambient
        if (data.changeAmbient) {
            // Flat mode makes ambientLight a single uniform color, scaled by the intensity.
            RenderSettings.ambientMode = AmbientMode.Flat;
            RenderSettings.ambientLight = data.ambientColor;
            RenderSettings.ambientIntensity = data.ambientIntensity;
        }
    }

    public static RealLifeSeasonName GetCurrentSeason() {
        if (initialized) {
            return currentSeason;
        }
        // Any positive value of the flag disables seasons; the default of 0 leaves them on.
        if (PlayerPrefsCustom.GetInt("CustomizationsDisabled", 0) > 0) {
            currentSeason = RealLifeSeasonName.Normal;
            initialized = true;
            return currentSeason;
        }
        try {
            // Takes the device's local date with the time of day dropped, so each window includes
            // both of its end days in full.
            DateTime currentDate = DateTime.UtcNow.ToLocalTime().Date;
            // Windows are tested in order and the first match wins. They don't overlap, so each
            // date matches at most one, and dates outside all of them fall to Normal.
            if (currentDate >= new DateTime(currentDate.Year, 10, 15) &&
                   currentDate <= new DateTime(currentDate.Year, 11, 04))
                currentSeason = RealLifeSeasonName.Halloween;
            else if (currentDate >= new DateTime(currentDate.Year, 12, 15) &&
                currentDate <= new DateTime(currentDate.Year, 12, 31))
                        currentSeason = RealLifeSeasonName.Christmas;
            else if (currentDate >= new DateTime(currentDate.Year, 05, 25) &&
                currentDate <= new DateTime(currentDate.Year, 05, 30))
                currentSeason = RealLifeSeasonName.Easter;
            else if (currentDate >= new DateTime(currentDate.Year, 02, 05) &&
                currentDate <= new DateTime(currentDate.Year, 02, 20))
                currentSeason = RealLifeSeasonName.Lunar;
            else if (currentDate >= new DateTime(currentDate.Year, 06, 25) &&
                currentDate <= new DateTime(currentDate.Year, 07, 05))
                currentSeason = RealLifeSeasonName.Summer;
            else if (currentDate >= new DateTime(currentDate.Year, 11, 22) &&
                currentDate <= new DateTime(currentDate.Year, 12, 03))
                currentSeason = RealLifeSeasonName.Autumn;
            else
                currentSeason = RealLifeSeasonName.Normal;
        } catch (Exception e) {
            // On an exception the season falls back to Normal, and that result is cached like any
            // other.
            Debug.Log(e.Message);
            currentSeason = RealLifeSeasonName.Normal;
        }

        initialized = true;
        return currentSeason;
    }
}
