/*
 * Drives scene lighting from the game clock. It picks the first light set whose time frame
 * contains the current time, or a fallback, and blends that set's day and night colours by
 * _lightFade. Update and inspector edits reapply it every time in edit mode, but in play mode only
 * once a TimeManager exists; without one, time 0 of the inspector season is used. Each pass
 * switches day-only, night-only and per-set objects, writes ambient light, sun colour and global
 * shader values, and assigns the set's volume profile. Disabling reapplies full day.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

using static ESeasonOfYear;

[ExecuteInEditMode]
public class ConferenceLight : MonoBehaviour
{
    [Serializable]
    class SeasonLightData
    {
        public TimeFrame TimeFrame;
        public LightData LightData;

        public bool IsActive(GameDateTime gdt)
            => TimeFrame.IsActiveIn(gdt);
    }

    [Serializable]
    class LightData
    {
        public Light SunMoon;
        public Color ColorSun = Color.yellow;
        public Volume Volume;
        public VolumeProfile Profile;
        public Color ColorAmbientDay = Color.red;
        public Color ColorCharDay = Color.green;
        public Color ColorRimCharDay = Color.blue;
        public Color ColorVegetationDay = Color.cyan;
        public Color ColorMoon = Color.blue;
        public Color ColorAmbientNight = Color.yellow;
        public Color ColorCharNight = Color.blue;
        public Color ColorRimCharNight = Color.red;
        public Color ColorVegetationNight = Color.gray;
        public GameObject[] UniqueObjs = new GameObject[0];
    }

    const string KEY_DAY2NIGHT = "dayToNight";
    const string KEY_AMBIENT_NIGHT = "Ambient_Night_Char";
    const string KEY_AMBIENT_DAY = "Ambient_Day_Char";
    const string KEY_RIM_CHAR = "Color_Rim_Char";
    const string KEY_SEASON = "_season";
    const string KEY_DAY_VEGET = "Ambient_Day_Veget";
    const string KEY_NIGHT_VEGET = "Ambient_Night_Veget";
    const string KEY_ANIM_STATE_DAY = "Day";
    const string KEY_ANIM_STATE_NIGHT = "Night";
    const string KEY_ANIM_PARAM_DAY = "ToDay";
    const string KEY_ANIM_PARAM_NIGHT = "ToNight";

    [SerializeField] ESeasonOfYear _editorCurrentSeason;
    ESeasonOfYear _currentSeason;

    /// <summary>
    /// The first matching entry wins, so array order decides priority where time frames overlap.
    /// </summary>
    LightData CurrentLight
    {
        get
        {
            var currentTime = ManagerSingleton<TimeManager>.Instance != null
                ? ManagerSingleton<TimeManager>.Instance.Time
                : new GameDateTime(0, _currentSeason);
            for (int i = 0; i < _lightData.Length; i++)
            {
                if (_lightData[i].IsActive(currentTime))
                    return _lightData[i].LightData;
            }
            return _fallbackLight;
        }
    }

    /// <summary>
    /// 0 gives pure day colours and 1 pure night; at exactly 0.5 both DayOnly and NightOnly objects
    /// are switched off.
    /// </summary>
    [Range(0, 1)] [SerializeField] float _lightFade;
    [SerializeField] LightData _fallbackLight;
    [SerializeField] GameObject[] DayOnly = new GameObject[0];
    [SerializeField] GameObject[] NightOnly = new GameObject[0];
    [SerializeField] SeasonLightData[] _lightData = new SeasonLightData[0];

    bool _firstTime = true;

    void OnValidate()
    {
        // In play mode nothing is applied until a TimeManager exists.
        if (ManagerSingleton<TimeManager>.Instance != null || Application.isPlaying == false)
        {
            SincronizeSeason();
            UpdateDailyLight(_lightFade);
        }
    }

    void Reset() => SincronizeSeason();

    void OnDisable() => UpdateDailyLight(0);

    // Update is called once per frame
    void Update()
    {
        if (ManagerSingleton<TimeManager>.Instance != null || Application.isPlaying == false)
        {
            SincronizeSeason();
            UpdateDailyLight(_lightFade);
        }
    }

    private void SincronizeSeason()
    {
        // Keeps only the flag just added in the inspector so that a single season stays selected.
        // For example, current Spring with inspector Spring|Summer gives xor Summer, and Summer &
        // inspector is Summer, so both fields become Summer. Clearing every flag leaves none set.
        if (_currentSeason != _editorCurrentSeason)
        {
            ESeasonOfYear xor = _editorCurrentSeason ^ _currentSeason;
            ESeasonOfYear xorAndNew = xor & _editorCurrentSeason;
            _currentSeason = _editorCurrentSeason = xorAndNew;
        }
    }

    void UpdateDailyLight(float factor)
    {
        var currentLight = CurrentLight;
        UpdateLightData(currentLight, factor);
    }

    void UpdateLightData(LightData light, float factor)
    {
        ActivateExclusiveObjs(NightOnly, factor > .5f);
        ActivateExclusiveObjs(DayOnly, factor < .5f);
        // Each set's UniqueObjs stay on only while that set is the current one; sets are matched
        // by reference.
        ActivateExclusiveObjs(_fallbackLight.UniqueObjs, light == _fallbackLight);
        for (int i = 0; i < _lightData.Length; i++)
            ActivateExclusiveObjs(_lightData[i].LightData.UniqueObjs, _lightData[i].LightData == light);
        UpdateShaders(light, factor);
    }

    void UpdateShaders(LightData light, float factor)
    {
        // Linear blend; a factor of 0.25 gives 75% of the day colour plus 25% of the night colour.
        Color ambient = light.ColorAmbientDay * (1 - factor) + light.ColorAmbientNight * factor;
        Color rim = light.ColorRimCharDay * (1 - factor) + light.ColorRimCharNight * factor;
        RenderSettings.ambientLight = ambient;
        Shader.SetGlobalFloat(KEY_DAY2NIGHT, factor);
        // The character day colour is passed unblended, and shaders receive the blend factor
        // separately through dayToNight.
        Shader.SetGlobalColor(KEY_AMBIENT_DAY, light.ColorCharDay);
        Shader.SetGlobalColor(KEY_AMBIENT_NIGHT, light.ColorCharNight);
        Shader.SetGlobalColor(KEY_DAY_VEGET, light.ColorVegetationDay);
        Shader.SetGlobalColor(KEY_NIGHT_VEGET, light.ColorVegetationNight);
        Shader.SetGlobalColor(KEY_RIM_CHAR, rim);
        if (light.SunMoon != null)
            light.SunMoon.gameObject.SetActive(true);
        if (light.Volume != null)
            light.Volume.gameObject.SetActive(true);
        // The sun colour blends from ColorSun to ColorMoon with the same factor.
        if (light.SunMoon != null)
            light.SunMoon.color =
                (1 - factor) * light.ColorSun + 
                factor * light.ColorMoon;
        
        // The profile is replaced only when both the volume and the profile are assigned.
        if (light.Volume != null && light.Profile != null)
            light.Volume.sharedProfile = light.Profile;
        
        UpdateSeasonShaderValue();
    }

    private static void ActivateExclusiveObjs(GameObject[] objs, bool activate)
    {
        if (objs == null || objs.Length == 0)
            return;

        for (int i = 0; i < objs.Length; i++)
        {
            // Unity's overloaded null check also skips destroyed objects, so stale inspector
            // entries cause no errors.
            if (objs[i] == null)
                continue;
            if (objs[i].gameObject == null)
                continue;

            objs[i].SetActive(activate);
        }
    }

    private void UpdateSeasonShaderValue()
    {
        // Uses the clock's season when a TimeManager exists, otherwise the inspector season.
        var season = ManagerSingleton<TimeManager>.Instance != null
            ? ManagerSingleton<TimeManager>.Instance.Time.Season
            : _currentSeason;
        // The combined Spring|Summer value maps to 0 like Spring, and any other combination also
        // falls to 0.
        float sVal = season switch
        {
            Spring or Spring | Summer => 0,
            Summer => 1,
            Autumn => 2,
            Winter => 3,
            _ => 0
        };
        Shader.SetGlobalFloat(KEY_SEASON, sVal);
    }
}
