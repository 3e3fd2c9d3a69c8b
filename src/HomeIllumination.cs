/*
 * Blends the home lighting between a day look (fade 0) and a night look (fade 1), and pushes the
 * result to the lights, the ambient colour, global shader values and the post-processing volume.
 * UpdateLight is the one place that applies the current _lightFade. Start loads the fade from the
 * saved variable, edit-mode callbacks reapply it while it is being tweaked, and SwapLights
 * animates it over time. Three game events start a toggle, a return to the saved state, or a fade
 * to night that is not saved. Only one fade coroutine runs at a time, and changeLightsCoroutine
 * tracks it.
 */
using System;
using System.Collections;
using UnityEngine;
using MelroTia;

/*! \brief Class which control the illumination between day/night, filling some variables which are used during all the game. */
[ExecuteInEditMode]
public class HomeIllumination : MonoBehaviour, IGameEventListener
{
    #region Variables
    /// <summary>time to switch between lights</summary>
    [Tooltip("time to switch between lights")]
    public float timeToSwitchLights = 0.5f;

    /// <summary>GlobalVar that control if lights are Day, Night or Sleep</summary>
    public GlobalVars HouseLightsVariable;

    /// <summary>
    /// Global shader property names. SceneArtConfig and SetSceneLight write the same names, so
    /// whichever component wrote last decides what shaders see.
    /// </summary>
    private const string KEY_DAY2NIGHT = "dayToNight";
    private const string KEY_AMBIENT_NIGHT = "Ambient_Night_Char";
    private const string KEY_AMBIENT_DAY = "Ambient_Day_Char";
    private const string KEY_RIM_CHAR = "Color_Rim_Char";

    /// <summary>
    /// Events handled in OnBroadcast: toggle day/night, restore the saved state, and fade to night
    /// for sleeping.
    /// </summary>
    [SerializeField] private GameEvent onchangeHouseLights;
    [SerializeField] private GameEvent resetHouseLights;
    [SerializeField] private GameEvent switchHouseLightsOff;
    /// <summary>Set in the Manager HouseLightsDay</summary>
    [SerializeField] private LightHomeData lights;

    /// <summary>
    /// Main light for character (directional light specific)
    /// </summary>
    [SerializeField]
    private Light DirectionalChar;
    /// <summary>
    /// Main light for scenario (directional light specific)
    /// </summary>
    [SerializeField]
    private Light DirectionalScene;

    /// <summary>
    /// Light for fill shadows on scenario (directional light specific)
    /// </summary>
    [SerializeField]
    private Light DirectionalSceneFill;

    [SerializeField]
    private Light[] SpotLights;

    /// <summary>
    /// Paired day and night settings. Every colour is blended by _lightFade, and each Unique object
    /// list is shown only on its own side of 0.5.
    /// </summary>
    [Serializable]
    private class LightHomeData
    {
        public UnityEngine.Rendering.Volume Volume;

        public UnityEngine.Rendering.VolumeProfile ProfileDay;
        public UnityEngine.Rendering.VolumeProfile ProfileNight;

        public Color ColorAmbientDay = Color.gray;
        public Color ColorCharDay = Color.white;
        public Color ColorRimCharDay = Color.cyan;
        public Color ColorDirectionalCharDay = Color.blue;
        public Color ColorDirectionalSceneDay = Color.cyan;
        public Color ColorDirectionalSceneFillDay = Color.cyan;
        public Color ColorSpotlightsDay = Color.white;
        public GameObject[] UniqueDayObjs = new GameObject[0];

        public Color ColorAmbientNight = Color.gray;
        public Color ColorCharNight = Color.white;
        public Color ColorRimCharNight = Color.cyan;
        public Color ColorDirectionalCharNight = Color.blue;
        public Color ColorDirectionalSceneNight = Color.cyan;
        public Color ColorDirectionalSceneFillNight = Color.cyan;
        public Color ColorSpotlightsNight = Color.white;
        public GameObject[] UniqueNightObjs = new GameObject[0];
    }

    /// <summary>
    /// Value testing between 0-Day and 1-Night
    /// </summary>
    [Range(0f, 1f)]
    [SerializeField]
    private float _lightFade;

    /// <summary>
    /// True while SwapLights is fading. During that time ChangeLights ignores toggles, while reset
    /// and sleep interrupt the fade.
    /// </summary>
    private bool lightsChanging = false;
    #endregion

    #region Unity Flow
    #region OnDisable /OnEnable
    private void OnDisable()
    {
        // Disabling the component alone does not stop its coroutines, so the fade is stopped here
        // and its handle cleared.
        if (changeLightsCoroutine != null)
        {
            StopCoroutine(changeLightsCoroutine);
            changeLightsCoroutine = null;
        }
        lightsChanging = false;

        if (NorsatixController.Instance != null)
            NorsatixController.Instance.OnInitialized -= AddGameStateChangedEvent;
        onchangeHouseLights.RemoveListener(this);
        resetHouseLights.RemoveListener(this);
        switchHouseLightsOff.RemoveListener(this);
        if (ManagerSingleton<GameStateManager>.I)
            ManagerSingleton<GameStateManager>.I.GameStateChangedEvent.RemoveListener(this);
    }
    private void OnEnable()
    {
        onchangeHouseLights.AddListener(this);
        resetHouseLights.AddListener(this);
        switchHouseLightsOff.AddListener(this);
        // Game-state events are subscribed only after NorsatixController reports initialisation. If
        // no controller instance exists at enable time, game-state changes are never heard.
        if (NorsatixController.Instance != null)
            NorsatixController.Instance.OnInitialized += AddGameStateChangedEvent;
    }
    void AddGameStateChangedEvent()
    {
        // Unsubscribes itself first, so this handler runs once per enable.
        NorsatixController.Instance.OnInitialized -= AddGameStateChangedEvent;
        if (ManagerSingleton<GameStateManager>.I)
            ManagerSingleton<GameStateManager>.I.GameStateChangedEvent.AddListener(this);
    }
    #endregion
    /// <summary>
    /// With ExecuteInEditMode, OnValidate and the edit-mode Update reapply the lighting, so moving
    /// the _lightFade slider previews the blend.
    /// </summary>
    void OnValidate ()
    {
        if (!Application.isPlaying)
        {
            UpdateLight();
        }
    }

    private void Update ()
    {
        if (!Application.isPlaying)
        {
            UpdateLight();
        }
    }

    private void Start ()
    {
        // The saved variable is an int, so the scene always starts fully day (0) or fully night
        // (1).
        int fade = 0;
        if (ManagerSingleton<DataManager>.I)
        { 
            fade = ManagerSingleton<DataManager>.I.db.Variable.GetVariable(HouseLightsVariable.ToString(), 0);
        }

        _lightFade = fade;
        UpdateLight();
    }
    #endregion
    #region Methods
    private void UpdateLight()
    {
        // Both comparisons are strict, so at exactly 0.5 both object sets are hidden.
        ActivateExclusiveObjs(lights.UniqueDayObjs, _lightFade < 0.5f);
        ActivateExclusiveObjs(lights.UniqueNightObjs, _lightFade > 0.5f);

        // Linear blend per colour: with _lightFade 0.25 the result is 0.75 of the day colour plus
        // 0.25 of the night colour.
        DirectionalChar.color = (1f - _lightFade) * lights.ColorDirectionalCharDay + _lightFade * lights.ColorDirectionalCharNight;
        DirectionalScene.color = (1f - _lightFade) * lights.ColorDirectionalSceneDay + _lightFade * lights.ColorDirectionalSceneNight;
        DirectionalSceneFill.color = (1f - _lightFade) * lights.ColorDirectionalSceneFillDay + _lightFade * lights.ColorDirectionalSceneFillNight;

        Color dayAmbientColor = (1f - _lightFade) * lights.ColorAmbientDay + _lightFade * lights.ColorAmbientNight;
        Color dayRimColor = (1f - _lightFade) * lights.ColorRimCharDay + _lightFade * lights.ColorRimCharNight;
        Color spotlightColor = (1f - _lightFade) * lights.ColorSpotlightsDay + _lightFade * lights.ColorSpotlightsNight;
        foreach(Light l in SpotLights)
            l.color = spotlightColor;
        RenderSettings.ambientLight = dayAmbientColor;

        Shader.SetGlobalFloat(KEY_DAY2NIGHT, _lightFade);
        // The character colours are sent unblended; the fade itself reaches shaders only through
        // dayToNight.
        Shader.SetGlobalColor(KEY_AMBIENT_DAY, lights.ColorCharDay);
        Shader.SetGlobalColor(KEY_AMBIENT_NIGHT, lights.ColorCharNight);
        Shader.SetGlobalColor(KEY_RIM_CHAR, dayRimColor);

        // The profile switches at the midpoint, and 0.5 counts as day. The profile is reassigned
        // only when it differs, so repeated edit-mode updates do not set it every frame.
        if (_lightFade > 0.5f)
        {
            if (lights.Volume.profile != lights.ProfileNight)
                lights.Volume.profile = lights.ProfileNight;
        }
        else
        {
            if (lights.Volume.profile != lights.ProfileDay)
                lights.Volume.profile = lights.ProfileDay;
        }
    }

    /// <summary>
    /// Object to activate depending on day/night state
    /// </summary>
    /// <param name="objs"></param>
    /// <param name="activate"></param>
    private static void ActivateExclusiveObjs(GameObject[] objs, bool activate)
    {
        if (objs != null && objs.Length > 0)
        {
            for (int I = 0; I < objs.Length; I++)
            {
                if (objs[I] != null && objs[I].gameObject != null)
                    objs[I].SetActive(activate);
            }
        }
    }

    #endregion
    #region Coroutines

    private Coroutine changeLightsCoroutine = null;
    /// <summary>
    /// A toggle that arrives mid-fade is ignored rather than reversing the fade.
    /// </summary>
    private void ChangeLights()
    {
        if (lightsChanging == false)
        {
            if (changeLightsCoroutine != null)
            {
                StopCoroutine(changeLightsCoroutine);
            }
            changeLightsCoroutine = StartCoroutine(SwapLights());
        }
    }
    private void ResetLights()
    {
        if (changeLightsCoroutine != null)
        {
            StopCoroutine(changeLightsCoroutine);
        }
        // Fades back to the stored int state; this requires DataManager to exist.
        changeLightsCoroutine = StartCoroutine(SwapLights(true, ManagerSingleton<DataManager>.I.db.Variable.GetVariable(HouseLightsVariable.ToString(), 0)));
    }
    private void SwitchOffLightsToSleep()
    {
        if (changeLightsCoroutine != null)
        {
            StopCoroutine(changeLightsCoroutine);
        }
        // Fades to full night without saving, so a later reset returns to the stored state.
        changeLightsCoroutine = StartCoroutine(SwapLights(true, 1f, false));
    }

    /// <summary>
    /// Change lights from Day to Night or Night to Day
    /// </summary>
    /// <returns></returns>
    private IEnumerator SwapLights(bool forceFinalValue = false, float forcedvalue = 0, bool saveState = true)
    {
        // Direction: from exactly 0 (day) the fade heads to 1; from any other value, including
        // mid-fade, it heads to 0. A forced value replaces the target.
        lightsChanging = true;
        bool isDay = true;
        if (_lightFade == 0)
        {
            isDay = false;
        }
        float objective = isDay ? 0f : 1f;
        if (forceFinalValue)
        {
            objective = forcedvalue;
        }

        //Get ready to fade
        float start = _lightFade;
        float t = 0;
        // Mathf.Lerp clamps t/timeToSwitchLights to 1, so _lightFade lands exactly on the target
        // and the loop exits. With 0.5 s at 60 fps this takes about 30 frames.
        while (_lightFade != objective)
        {
            t += Time.deltaTime;
            var lerpValue = Mathf.Lerp(start, objective, t / timeToSwitchLights);
            _lightFade = Mathf.Clamp(lerpValue, 0f, 1f);
            UpdateLight();
            yield return Yielder.EndOfFrame;
        }
        lightsChanging = false;
        changeLightsCoroutine = null;

        //Save Day Night State
        if (saveState)
        {
            // The fade ends on its target, normally 0 or 1, and is stored truncated to int.
            ManagerSingleton<DataManager>.I.db.Variable.SetVariable(HouseLightsVariable.ToString(), (int)_lightFade);
        }
    }
    #endregion

    #region IGameEventListener implementation

    /// <summary>
    /// EventListener implementation
    /// </summary>
    /// <param name="data"></param>
    public void OnBroadcast (GameEventData data)
    {
        // Null data, or data without an event, is ignored.
        if (data == null || data.GetEvent() == null) return;

        if (data.GetEvent() == onchangeHouseLights)
            ChangeLights();
        else if (data.GetEvent() == resetHouseLights)
            ResetLights();
        else if (data.GetEvent() == switchHouseLightsOff)
            SwitchOffLightsToSleep();
        if (ManagerSingleton<GameStateManager>.I != null)
        {
            // The cast assumes the game-state event always carries StringEventData. On entering
            // the idle, house edit or mobile UI states, the lighting is reapplied through
            // Utils.DelayedFunction with zero delay, which rewrites globals that components such
            // as SetSceneLight may have overridden.
            if (data.GetEvent() == ManagerSingleton<GameStateManager>.I.GameStateChangedEvent)
            {
                string s = ((StringEventData)data).Text;
                if (s == "GameStateIdle" ||
                        s == "GameStateHouseEdit" ||
                        s == "GameStateUIMobile")
                {
                    StartCoroutine(Utils.DelayedFunction(() =>UpdateLight(), 0.0f));
                }
            }
        }
    }

    /// <summary>
    /// For debug
    /// </summary>
    /// <returns></returns>
    public string GetObjectName ()
    {
        return name;
    }

    #endregion
}
