// The assets and scene objects the boot loads or finds, created in code as the project would hold them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cinemachine;
using MelroTia;
using MelroTia.Manager;
using MelroTia.SavedataSystem;
using MelroTia.UI;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class BootAssets
{
    // The scene a new game starts in and its first game state (free roam, where the clock runs).
    public const string FirstScene = nameof(SceneType.GameStart), InitialState = GameState.GameStateIdle;

    // The "NorsatixController" prefab's managers, in the order they initialize; a manager that joins the build joins here.
    // UIManager precedes InputManager (whose init ends through UIManager), DataManager precedes SceneManager (it ends only while
    // no scene is set up), the spawner and the player precede GameStateManager (whose FinishInit enters the first state).
    static List<ManagerBase> Managers() => new List<ManagerBase>
    {
        Manager<FileManager>(),
        Manager<SaveGamedataManager>(),
        Manager<SettingsManager>(m => m.scenePaths = Asset<ScenePaths>("ScenePaths")),
        Manager<AssetsManager>(),
        Manager<UIManager>(m =>
        {
            Set(m, "_prefabEventSystem", Prefab<EventSystem>("EventSystem"));
            Set(m, "_prefabUICamera", Prefab<Camera>("UICamera"));
        }),
        Manager<InputManager>(m => Set(m, "gameSettings", settings)),
        Manager<IconsManager>(),
        Manager<DataManager>(m =>
        {
            m.inventory.catalogueHosingDecoration = Asset<StoreCatalogue>("HousingDecoration");
            Set(m.trends, "randomNPCTimeFrame", new TimeFrame { _specifiedYear = true }); // random NPCs bring no daily trend: their trends and posts are content the repository does not hold
        }),
        Manager<SceneManager>(),
        Manager<TimeManager>(),
        Manager<WeatherManager>(),
        Manager<NotificationManager>(),
        Manager<MissionManager>(),
        Manager<NPCManager>(),
        Manager<SpawnerManager>(m =>
        {
            m.playerPrefabFemale = m.playerPrefabMale = Player();
            Set(m, "dronPrefab", Drone());
        }),
        Manager<PlayerManager>(m => Set(m, "animatorControllerFemale", Set(m, "animatorControllerMale", new RuntimeAnimatorController { name = "Player" }))),
        Manager<GameStateManager>(m => Set(m, "InitialGameState", InitialState)),
        Manager<SoundManager>(m =>
        {
            m.audioMixer = new AudioMixer { name = "Mixer" };
            m.mixerGroups = new[] { "General", "Music", "FX", "GUI" }.Select(n => new AudioMixerGroup { name = n, audioMixer = m.audioMixer }).ToArray();
            (m.mixerGroupGeneral, m.mixerGroupMusic, m.mixerGroupFX, m.guiFXMixer) = (m.mixerGroups[0], m.mixerGroups[1], m.mixerGroups[2], m.mixerGroups[3]);
            m.audioSource1 = m.gameObject.AddComponent<AudioSource>();
            m.audioSource2 = m.gameObject.AddComponent<AudioSource>();
            m.audioSourceAmbient = m.gameObject.AddComponent<AudioSource>();
        }),
        Manager<CysaniaManager>(),
    };

    static GameSettings settings;

    // Assets Resources.Load finds by name.
    public static void Register()
    {
        EngineHost.RegisterResource("GameSettings", settings = Asset<GameSettings>("GameSettings"));
        var locales = Asset<LocaleConfigData>("LocaleConfig");
        locales.LocalesFolder = "/Locales";
        EngineHost.RegisterResource("Locales/LocaleConfig", locales);
        var loading = Prefab<UILoading>("UILoading");
        Set(loading, "m_slider", loading.gameObject.AddComponent<Slider>());
        Set(loading, "m_animator", loading.gameObject.AddComponent<Animator>());
        EngineHost.RegisterResource("UILoading", loading.gameObject);
        foreach (var state in typeof(GameStateBase).Assembly.GetTypes())
            if (state.IsSubclassOf(typeof(GameStateBase)) && !state.IsAbstract)
                EngineHost.RegisterResource("GameStates/" + state.Name, Events(ScriptableObject.CreateInstance(state)));
        Set(Resources.Load<GameStateIdle>("GameStates/GameStateIdle"), "animationIdleBreaks", new List<AnimationDefinition> { new AnimationDefinition { animator = new RuntimeAnimatorController { name = "IdleBreaks" }, animation = "IdleBreak" } });
        var controller = Prefab<NorsatixController>("NorsatixController");
        Set(controller, "managers", Managers());
        EngineHost.RegisterResource("NorsatixController", controller.gameObject);
    }

    // The first scene: its config, the player's spawn point and the Loader.
    public static void CreateScene()
    {
        var config = new GameObject("SceneConfig").AddComponent<SceneConfig>();
        config.sceneType = Enum.Parse<SceneType>(FirstScene);
        var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        camera.gameObject.AddComponent<CinemachineBrain>();
        var cameras = new GameObject("CameraManager").AddComponent<CameraManager>();
        cameras.camera = camera;
        cameras.cameras.Add(CameraType.FollowCam, new GameObject("FollowCam").AddComponent<CinemachineVirtualCamera>());
        var anchor = new GameObject("PlayerStart").AddComponent<WalkPoint>();
        anchor.defaultAnchor = true;
        new GameObject("Loader").AddComponent<Loader>();
    }

    // The player prefab: the character on its root, the model (animator, customizer, hooks) as its first child.
    static GameObject Player()
    {
        var player = EngineHost.CreatePrefab("Player");
        player.AddComponent<CharacterBase>().thirdPersonControllerAnimator = new RuntimeAnimatorController { name = "ThirdPerson" };
        player.AddComponent<CustomThirdPersonUserControl>();
        player.AddComponent<ActionCameraTarget>();
        player.AddComponent<PlayerVisibility>();
        var model = EngineHost.CreatePrefab("Model", player.transform);
        model.AddComponent<Animator>();
        model.AddComponent<IkControl>();
        model.AddComponent<PlayerCustomizer>();
        model.AddComponent<HooksManager>();
        EngineHost.CreatePrefab("Interactor", player.transform).AddComponent<Interactor>();
        return player;
    }

    // The drone prefab: its character and its explosion effect, off.
    static GameObject Drone()
    {
        var drone = EngineHost.CreatePrefab("Dron");
        drone.AddComponent<CharacterBase>();
        var explosion = EngineHost.CreatePrefab("Explosion", drone.transform);
        Set(drone.AddComponent<Dron>(), "explosion", explosion);
        return drone;
    }

    public static string Summary() => TimeManager.get == null ? "no clock" : $"game time {TimeManager.get.Time.Value:0.0000} days ({TimeManager.get.Time.GetHourString()}), state {GameStateManager.get?.currentState?.name}";

    static T Manager<T>(Action<T> setup = null) where T : ManagerBase
    {
        var m = Prefab<T>(typeof(T).Name);
        setup?.Invoke(m);
        Events(m);
        return m;
    }

    static T Prefab<T>(string name) where T : Component => EngineHost.CreatePrefab(name).AddComponent<T>();

    static T Asset<T>(string name) where T : ScriptableObject
    {
        var a = ScriptableObject.CreateInstance<T>();
        a.name = name;
        return Events(a);
    }

    // Each event asset slot left empty gets the project's event of that name (events are one asset per name, see ScriptableObjectsPool).
    static T Events<T>(T o, int depth = 0) where T : class
    {
        for (var t = o.GetType(); t != null && t.Assembly == typeof(ManagerBase).Assembly; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                var v = f.GetValue(o);
                if (typeof(GameEvent).IsAssignableFrom(f.FieldType) && v == null)
                {
                    var e = (GameEvent)ScriptableObject.CreateInstance(f.FieldType.IsAbstract ? typeof(GenericEvent) : f.FieldType);
                    e.name = EventName(f.Name, f.FieldType);
                    f.SetValue(o, e);
                }
                else if (v != null && depth < 2 && f.FieldType.IsDefined(typeof(SerializableAttribute)) && f.FieldType.IsClass && f.FieldType.Assembly == t.Assembly)
                    Events(v, depth + 1);
            }
        return o;
    }

    // Slots that name one event under different field names.
    static readonly Dictionary<string, string> sharedEvents = new Dictionary<string, string>
    {
        ["_eventMinute"] = "Minute", ["timeUpdateVideos"] = "Minute",
        ["_eventHour"] = "Hour", ["_hourEvent"] = "Hour", ["hourEvent"] = "Hour", ["hourlyEvent"] = "Hour", ["eventHour"] = "Hour",
        ["_eventDayEnds"] = "DayEnds", ["dayEndsEvent"] = "DayEnds", ["timeEventDayEnds"] = "DayEnds",
        ["DayNightCalendar"] = "DayNight", ["_eventNightArrived"] = "DayNight",
        ["changeSceneEvent"] = "SceneChanged", ["_eventSceneChanged"] = "SceneChanged", ["sceneChangedEvent"] = "SceneChanged", ["_eventChangeScene"] = "SceneChanged",
        ["preChangeSceneEvent"] = "SceneChanging", ["preSceneChangedEvent"] = "SceneChanging",
        ["hackingEndedEvent"] = "HackingEnded", ["endedHackingEvent"] = "HackingEnded",
        ["onStreamingEnd"] = "StreamingEnded", ["OnEndStreamingEvent"] = "StreamingEnded",
    };

    static string EventName(string field, Type type) => sharedEvents.TryGetValue(field, out var n) ? n : type.Name + "." + field;

    // A serialized field set as the inspector would; gives the value back.
    static T Set<T>(object o, string field, T value)
    {
        for (var t = o.GetType(); t != null; t = t.BaseType)
            if (t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f) { f.SetValue(o, value); return value; }
        throw new MissingFieldException(o.GetType().Name, field);
    }
}
