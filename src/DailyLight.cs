#region Using Directives
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Rendering;
#endregion


[ExecuteInEditMode]
#if UNITY_EDITOR
[UnityEditor.InitializeOnLoad]
#endif
public class DailyLight : MonoBehaviour
{
  #region Constants
  private const string KEY_DAY2NIGHT        = "dayToNight";
  private const string KEY_AMBIENT_NIGHT    = "Ambient_Night_Char";
  private const string KEY_AMBIENT_DAY      = "Ambient_Day_Char";
  private const string KEY_RIM_CHAR         = "Color_Rim_Char";
  private const string KEY_SEASON           = "_season";
  private const string KEY_DAY_VEGET        = "Ambient_Day_Veget";
  private const string KEY_NIGHT_VEGET      = "Ambient_Night_Veget";
  private const string KEY_ANIM_STATE_DAY   = "Day";
  private const string KEY_ANIM_STATE_NIGHT = "Night";
  private const string KEY_ANIM_PARAM_DAY   = "ToDay";
  private const string KEY_ANIM_PARAM_NIGHT = "ToNight";
  #endregion


  #region Structures
  [System.Serializable]
  private class SeasonLightData
  {
    public TimeFrame TimeFrame;
    public LightData LightData;

    public bool IsActive(GameDateTime gdt) => TimeFrame.IsActiveIn(gdt);
  }

  [System.Serializable]
  private class WeatherLightData
  {
    public Weather Weather;
    public WeatherData Data;

    Weather _currentWeather;

    public bool IsActive(Weather weather)
    {
      var pass = (Weather & weather) == weather;
      return Weather == Weather.None || pass;
    }
  }

  [System.Serializable]
  private class LightData
  {
    public Color ColorSun                 = Color.yellow;
    public Material SkyboxDay;
    public Color ColorAmbientDay          = Color.red;
    public Color ColorCharDay             = Color.green;
    public Color ColorRimCharDay          = Color.blue;
    public Color ColorVegetationDay       = Color.cyan;

    public Color ColorMoon                = Color.blue;
    public Material SkyboxNight;
    public Color ColorAmbientNight        = Color.yellow;
    public Color ColorCharNight           = Color.blue;
    public Color ColorRimCharNight        = Color.red;
    public Color ColorVegetationNight     = Color.gray;

    public Light SunMoon;
    public Volume Volume;
    public VolumeProfile Profile;

    public GameObject[] UniqueObjs        = new GameObject[0];
  }

  [System.Serializable]
  private class WeatherData
  {
    [Range(0,1)]
    public float LightFade                = 0.0f;

    public Color ColorSun                 = Color.yellow;
    public Material SkyboxDay;

    public Color ColorMoon                = Color.blue;
    public Material SkyboxNight;

    public float ShadowStrengthDay        = 1;
    public float ShadowStrengthNight      = 0.5f;

    public Light SunMoon;
    public Volume Volume;
    public VolumeProfile Profile;

    public GameObject[] UniqueObjs        = new GameObject[0];
  }
  #endregion


  #region Fields
  [SerializeField]
  private ESeasonOfYear _editorCurrentSeason;
  private readonly Dictionary<uint, LightData>    _loadedData   = new();
  private ESeasonOfYear                           _currentSeason;

  [SerializeField]
  private Weather _editorCurrentWeather;
  private Weather _currentWeather;

  [Range(0, 1)]
  [SerializeField]
  private float _lightFade = 0;

  [SerializeField]
  private GameObject[] DayOnly          = new GameObject[0];
  [SerializeField]
  private GameObject[] NightOnly        = new GameObject[0];

  [SerializeField]
  private LightData _fallbackLight     = new();
  [SerializeField]
  private SeasonLightData[] _lightData = new SeasonLightData[0];
  [SerializeField]
  private WeatherLightData[] _weatherData = new WeatherLightData[0];

  private bool _firstTime               = true;
  private Material _defaultSkybox;
  #endregion


  #region Props
  private LightData CurrentLight
  {
    get
    {
      var gdt = ManagerSingleton<TimeManager>.get != null ? ManagerSingleton<TimeManager>.get.Time : new GameDateTime(0, _currentSeason);
      var dataTime = (uint)(gdt.Value * (ManagerSingleton<TimeManager>.get != null ? ManagerSingleton<TimeManager>.get.HoursPerDay : 24));
      if (_loadedData.ContainsKey(dataTime))
      {
        return _loadedData[dataTime];
      }

      for (int i = 0; i < _lightData.Length; i++)
      {        
        if (_lightData[i].IsActive(gdt))
        {
          _loadedData.Add(dataTime, _lightData[i].LightData);
          return _lightData[i].LightData;
        }
      }

      _loadedData.Add(dataTime, _fallbackLight);
      return _fallbackLight;
    }
  }
  private WeatherData CurrentWeather
  {
    get
    {
      Weather weather = ManagerSingleton<DataManager>.get != null ? ManagerSingleton<DataManager>.get.saveGame.weather : _currentWeather;
      for (int i = 0; i < _weatherData.Length; i++)
      {
        if (_weatherData[i].IsActive(weather))
        {
          return _weatherData[i].Data;
        }
      }

      return null;
    }
  }
  #endregion


  #region Methods
  void OnValidate()
  {
    if (ManagerSingleton<TimeManager>.get != null || !Application.isPlaying)
    {
      InitializeSkybox();
      SincronizeSeason();
      SincronizeWeather();
      UpdateDailyLight(_lightFade);
    }
  }

  void Reset()
  {
    InitializeSkybox();
    SincronizeSeason();
    SincronizeWeather();
  }

  void OnDisable()
  {
    UpdateDailyLight(0);
  }

  void Update()
  {
    if (ManagerSingleton<TimeManager>.get != null || !Application.isPlaying)
    {
      SincronizeSeason();
      SincronizeWeather();
      UpdateDailyLight(_lightFade);
    }
  }

  private void InitializeSkybox()
  {
    if (_defaultSkybox == null && RenderSettings.skybox != null)
    {
      _defaultSkybox = new Material(RenderSettings.skybox);
    }
  }

  void SincronizeSeason()
  {
    if (_currentSeason != _editorCurrentSeason)
    {
      _currentSeason = _editorCurrentSeason & (_editorCurrentSeason ^ _currentSeason);
      _editorCurrentSeason = _currentSeason;
    }
  }
  void SincronizeWeather()
  {
    if (_currentWeather != _editorCurrentWeather)
    {
      _currentWeather = _editorCurrentWeather & (_editorCurrentWeather ^ _currentWeather);
      _editorCurrentWeather = _currentWeather;
    }
  }

  void UpdateDailyLight(float factor)
  {
    var light = CurrentLight;
    var weather = CurrentWeather;

    if (weather != null)
    {
      factor = Mathf.Clamp(factor, weather.LightFade, 1);
    }

    UpdateLightData(light, weather, factor);
  }

  void UpdateLightData(LightData light, WeatherData weather, float factor)
  {
    ActivateExclusiveObjs(NightOnly, factor > 0.5f);
    ActivateExclusiveObjs(DayOnly, factor < 0.5f);

    ActivateExclusiveObjs(_fallbackLight.UniqueObjs, _fallbackLight == light);
    for (int i = 0; i < _lightData.Length; i++)
    {
      ActivateExclusiveObjs(_lightData[i].LightData.UniqueObjs, _lightData[i].LightData == light);
    }

    if (weather != null)
    {
      for (int i = 0; i < _weatherData.Length; i++)
      {
        ActivateExclusiveObjs(_weatherData[i].Data.UniqueObjs, _weatherData[i].Data == weather);
      }
    }
    else
    {
      for (int i = 0; i < _weatherData.Length; i++)
      {
        ActivateExclusiveObjs(_weatherData[i].Data.UniqueObjs, false);
      }
    }

    UpdateShaders(light, weather, factor);
  }

  void UpdateShaders(LightData light, WeatherData weather, float factor)
  {
    var colorMix = (1f - factor) * light.ColorAmbientDay + factor * light.ColorAmbientNight;
    var colorRimChar = (1f - factor) * light.ColorRimCharDay + factor * light.ColorRimCharNight;

    RenderSettings.ambientLight = colorMix;
    Shader.SetGlobalFloat(KEY_DAY2NIGHT, factor);
    Shader.SetGlobalColor(KEY_AMBIENT_DAY, light.ColorCharDay);
    Shader.SetGlobalColor(KEY_AMBIENT_NIGHT, light.ColorCharNight);
    Shader.SetGlobalColor(KEY_DAY_VEGET, light.ColorVegetationDay);
    Shader.SetGlobalColor(KEY_NIGHT_VEGET, light.ColorVegetationNight);
    Shader.SetGlobalColor(KEY_RIM_CHAR, colorRimChar);

    if (weather != null)
    {
      if (light.SunMoon != null)
      {
        light.SunMoon.gameObject.SetActive(weather.SunMoon == null || light.SunMoon.GetInstanceID() == weather.SunMoon.GetInstanceID());
      }
      if(light.Volume != null)
      {
        light.Volume.gameObject.SetActive(weather.Volume == null || light.Volume.GetInstanceID() == weather.Volume.GetInstanceID());
      }

      if (weather.SunMoon != null)
      {
        weather.SunMoon.color = (1 - factor) * weather.ColorSun + factor * weather.ColorMoon;
      }
      else if(light.SunMoon != null)
      {
        light.SunMoon.color = (1 - factor) * light.ColorSun + factor * light.ColorMoon;
      }      

      if (weather.Volume != null && weather.Profile != null)
      {
        weather.Volume.sharedProfile = weather.Profile;
      }
      else if(light.Volume != null && light.Profile != null)
      {
        light.Volume.sharedProfile = light.Profile;
      }

      if (factor < 0.5f)
      {
        if (weather.SkyboxDay != null)
        {
          UpdateSkybox(weather.SkyboxDay);
        }
        else
        {
          UpdateSkybox(light.SkyboxDay != null ? light.SkyboxDay : (_fallbackLight.SkyboxDay != null ? _fallbackLight.SkyboxDay : _defaultSkybox));
        }
      }
      else
      {
        if (weather.SkyboxNight != null)
        {
          UpdateSkybox(weather.SkyboxNight);
        }
        else
        {
          UpdateSkybox(light.SkyboxNight != null ? light.SkyboxNight : (_fallbackLight.SkyboxNight != null ? _fallbackLight.SkyboxNight : _defaultSkybox));
        }
      }      

      var shadowStrenght = (1 - factor) * weather.ShadowStrengthDay + factor * weather.ShadowStrengthNight;
      if (weather.SunMoon != null)
      {
        weather.SunMoon.shadowStrength = shadowStrenght;
      }
      else if (light.SunMoon != null)
      {
        light.SunMoon.shadowStrength = shadowStrenght;
      }
      else if (_fallbackLight.SunMoon != null)
      {
        _fallbackLight.SunMoon.shadowStrength = shadowStrenght;
      }
    }
    else
    {
      if (light.SunMoon != null)
      {
        light.SunMoon.gameObject.SetActive(true);
      }
      if (light.Volume != null)
      {
        light.Volume.gameObject.SetActive(true);
      }

      if (light.SunMoon != null)
      {
        light.SunMoon.color = (1 - factor) * light.ColorSun + factor * light.ColorMoon;
      }      

      if (light.Volume != null && light.Profile != null)
      {
        light.Volume.sharedProfile = light.Profile;
      }

      if (factor < 0.5f)
      {
        UpdateSkybox((light.SkyboxDay != null ? light.SkyboxDay : (_fallbackLight.SkyboxDay != null ? _fallbackLight.SkyboxDay : _defaultSkybox)));
      }
      else
      {
        UpdateSkybox((light.SkyboxNight != null ? light.SkyboxNight : (_fallbackLight.SkyboxNight != null ? _fallbackLight.SkyboxNight : _defaultSkybox)));
      }
    }

    UpdateSeasonShaderValue();
  }

  static void ActivateExclusiveObjs(GameObject[] objs, bool activate)
  {
    if (objs != null && objs.Length > 0)
      for (int i = 0; i < objs.Length; i++)
      {
        if (objs[i] != null && objs[i].gameObject != null)
          objs[i].SetActive(activate);
      }
  }

  void UpdateSeasonShaderValue()
  {
    var seasonFactor = 0;
    switch (ManagerSingleton<TimeManager>.get != null ? ManagerSingleton<TimeManager>.get.Time.Season : _currentSeason)
    {
      case ESeasonOfYear.Spring: seasonFactor = 0; break;
      case ESeasonOfYear.Summer: seasonFactor = 1; break;
      case ESeasonOfYear.Autumn: seasonFactor = 2; break;
      case ESeasonOfYear.Winter: seasonFactor = 3; break;
    }
    Shader.SetGlobalFloat(KEY_SEASON, seasonFactor);
  }

  void UpdateSkybox(Material newMaterial)
  {
    if (newMaterial != null && RenderSettings.skybox != newMaterial)
    {
      RenderSettings.skybox = newMaterial;
      DynamicGI.UpdateEnvironment();
    }
  }

  public void IsDay ()
  {
    if (_firstTime) 
    {
      _firstTime = false;
      this.UpdateDailyLight(0f);
      this.GetComponent<Animator>().Play(KEY_ANIM_STATE_DAY);
      return;
    }

    if (_lightFade >= 1f)
      this.GetComponent<Animator>().SetTrigger(KEY_ANIM_PARAM_DAY);
  }

  public void IsNight ()
  {
    if (_firstTime) 
    {
      _firstTime = false;
      this.GetComponent<Animator>().Play(KEY_ANIM_STATE_NIGHT);
      return;
    }

    if (_lightFade <= 0f)
      this.GetComponent<Animator>().SetTrigger(KEY_ANIM_PARAM_NIGHT);
  }
  #endregion
}
