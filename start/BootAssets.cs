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

public static partial class BootAssets
{
    // The scene a new game starts in and its first game state (free roam, where the clock runs).
    public const string FirstScene = nameof(SceneType.GameStart), InitialState = GameState.GameStateIdle;

    // The "NorsatixController" prefab's managers, in the order they initialize; a manager that joins the build joins here.
    // UIManager precedes InputManager (whose init ends through UIManager), DataManager precedes SceneManager (it ends only while
    // no scene is set up), the clock precedes SceneManager (the scene's art, loaded then, finds it), the spawner and the player precede
    // GameStateManager (whose FinishInit enters the first state).
    static List<ManagerBase> Managers() => new List<ManagerBase>
    {
        Manager<FileManager>(),
        Manager<SaveGamedataManager>(),
        Manager<SettingsManager>(m => { m.scenePaths = Asset<ScenePaths>("ScenePaths"); m.trendingPopularityColors = TrendColors(); m.clipQualityColors = ClipColors(); }),
        Manager<AssetsManager>(),
        Manager<UIManager>(m =>
        {
            Set(m, "_prefabEventSystem", EventSystemPrefab());
            Set(m, "_prefabTooltips", Tooltips());
            Set(m, "_uiHUDPrefab", HUD());
            Set(m, "_prefabUICamera", Prefab<Camera>("UICamera"));
            Popups(m);
            Monitor(m);
        }),
        Manager<InputManager>(m => Set(m, "gameSettings", settings)),
        Manager<IconsManager>(m => // blank art: each sprite atlas holds one blank sprite, the input icons' atlases one for each control the actions bind and each shortcut's own
        {
            var controls = new Inputs().SelectMany(a => a.bindings).Select(b => b.path[(b.path.IndexOf('/') + 1)..]).Concat(new[] { "interact", "submit", "navigate", "cancel" });
            foreach (var f in typeof(IconsManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(UnityEngine.U2D.SpriteAtlas)))
                f.SetValue(m, new UnityEngine.U2D.SpriteAtlas { name = f.Name, packedSprites = new[] { new Sprite { name = f.Name } }
                    .Concat(f.Name.StartsWith("gamepadIcons") ? controls.Select(c => new Sprite { name = "icon_" + c.Replace("/", "").ToLower() }) : new Sprite[0]).ToArray() });
            Get<UnityEngine.U2D.SpriteAtlas>(m, "subscribersEngagementIcons").packedSprites = new[] { "angry", "unhappy", "neutral", "happy", "excited" }
                .Select(mood => new Sprite { name = "sprite_gui_hud_subs_icon_" + mood }).ToArray(); // the subscribers' moods, by engagement
            CalendarIcons(m);
        }),
        Manager<DataManager>(m =>
        {
            m.inventory.catalogueHosingDecoration = Asset<StoreCatalogue>("HousingDecoration");
            Days(m);
            Home(m);
            JsonUtility.FromJsonOverwrite("""{"energyExhaustValue": 20, "energyMax": 200, "energyBase": 100, "energyRecover": 2, "energyRecoverExhaust": 1}""", m.energy); // a new game's energy
            Relations(m.relations);
            Trends(m.trends);
            Trees(m);
            Streaming(m);
            Network(m.network);
            VideoSettings(m);
        }),
        Manager<TimeManager>(m => m.DayNightCalendar = dayLight),
        Manager<SceneManager>(),
        Manager<WeatherManager>(Seasons),
        Manager<NotificationManager>(),
        Manager<MissionManager>(),
        Manager<NPCManager>(NPCs),
        Manager<SpawnerManager>(m =>
        {
            m.playerPrefabFemale = m.playerPrefabMale = Player();
            Set(m, "dronPrefab", Drone());
            m.trendActivePointPrefab = TrendPoint();
        }),
        Manager<PlayerManager>(m => Set(m, "animatorControllerFemale", Set(m, "animatorControllerMale", playerAnimator))), // the player prefab's own controller
        Manager<GameStateManager>(m => Set(m, "InitialGameState", InitialState)),
        Manager<SoundManager>(m =>
        {
            m.audioMixer = new AudioMixer { name = "Mixer" };
            m.mixerGroups = new[] { "General", "Music", "FX", "GUI" }.Select(n => new AudioMixerGroup { name = n, audioMixer = m.audioMixer }).ToArray();
            (m.mixerGroupGeneral, m.mixerGroupMusic, m.mixerGroupFX, m.guiFXMixer) = (m.mixerGroups[0], m.mixerGroups[1], m.mixerGroups[2], m.mixerGroups[3]);
            m.audioSource1 = m.gameObject.AddComponent<AudioSource>();
            m.audioSource2 = m.gameObject.AddComponent<AudioSource>();
            m.audioSourceAmbient = m.gameObject.AddComponent<AudioSource>();
            Sounds(m);
            Set(m, "_eventNightArrived", dayLight);
        }),
        Manager<CysaniaManager>(Happenings),
    };

    static GameSettings settings;
    static RuntimeAnimatorController playerAnimator; // the player's walking controller, one for the prefab and PlayerManager

    // Assets Resources.Load finds by name.
    public static void Register()
    {
        EngineHost.RegisterResource("GameSettings", settings = Asset<GameSettings>("GameSettings"));
        var locales = Asset<LocaleConfigData>("LocaleConfig");
        locales.LocalesFolder = "/Locales";
        EngineHost.RegisterResource("Locales/LocaleConfig", locales);
        var loading = Prefab<UILoading>("UILoading");
        Set(loading, "m_slider", loading.gameObject.AddComponent<Slider>());
        Set(loading, "m_animator", LoadingAnimator(loading.gameObject));
        EngineHost.RegisterResource("UILoading", Parts(loading, 0).gameObject); // its label
        foreach (var state in typeof(GameStateBase).Assembly.GetTypes())
            if (state.IsSubclassOf(typeof(GameStateBase)) && !state.IsAbstract)
                EngineHost.RegisterResource("GameStates/" + state.Name, Events(ScriptableObject.CreateInstance(state)));
        EndOfDay();
        NamedStates();
        Minigames();
        People();
        Creating();
        Streams();
        SocialEditor();
        Around();
        Quests();
        Videos();
        var controller = Prefab<NorsatixController>("NorsatixController");
        Set(controller, "managers", Managers());
        // The idle break: a state of the player's own controller (an override of it), which stays his walking controller.
        Set(Resources.Load<GameStateIdle>("GameStates/GameStateIdle"), "animationIdleBreaks", new List<AnimationDefinition> { new AnimationDefinition { animator = new AnimatorOverrideController { name = "IdleBreaks", runtimeAnimatorController = playerAnimator }, animation = "IdleBreak" } });
        EngineHost.RegisterResource("NorsatixController", controller.gameObject);
        Home();
        RecordWith();
        PhoneGrid();
    }

    // The first scene: its config, the main camera and its virtual cameras (following the player, an interaction's), the player's spawn point and the Loader; each game scene loaded later holds the same.
    public static void CreateScene()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += SceneLoaded;
        CreateScene(Enum.Parse<SceneType>(FirstScene));
    }

    static void CreateScene(SceneType type)
    {
        var config = new GameObject("SceneConfig").AddComponent<SceneConfig>();
        config.sceneType = type;
        Configure(config);
        var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        camera.gameObject.SetActive(false);
        Set(camera.gameObject.AddComponent<RegisterObject>(), "_nameToRegister", "Main Camera");
        camera.gameObject.SetActive(true);
        camera.gameObject.AddComponent<CinemachineBrain>();
        var cameras = new GameObject("CameraManager").AddComponent<CameraManager>();
        cameras.camera = camera;
        cameras.cameras.Add(CameraType.FollowCam, FollowCam());
        var action = new GameObject("ActionCam").AddComponent<CinemachineVirtualCamera>(); // an interaction's view, behind the player
        action.gameObject.AddComponent<CinemachineTransposer>().m_FollowOffset = new Vector3(0f, 1.5f, -3f);
        cameras.cameras.Add(CameraType.ActionCam, action);
        var anchor = new GameObject("PlayerStart").AddComponent<WalkPoint>();
        anchor.defaultAnchor = true;
        anchor.wpName.Set(anchor.name); // a walk point is named as its object (WalkPoint.OnValidate)
        new GameObject("Loader").AddComponent<Loader>();
        WorldPlaces(config);
        HomePlaces(config);
        StreamPlaces(config);
        QuestPlaces(config);
        PeoplePlaces(config);
        GamesShopPlaces(config);
    }

    // The player prefab: the character on its root, the model (animator, customizer, hooks) as its first child.
    static GameObject Player()
    {
        var player = EngineHost.CreatePrefab("Player");
        player.AddComponent<CharacterBase>().thirdPersonControllerAnimator = playerAnimator = new RuntimeAnimatorController { name = "Player", animationClips = PlayerClips() };
        Gifting(player.GetComponent<CharacterBase>());
        Events(player.AddComponent<CustomThirdPersonUserControl>().GetComponent<ThirdPersonCharacter>()); // its walking (an interactor listens to its going off the walkable area)
        player.AddComponent<ActionCameraTarget>();
        var model = EngineHost.CreatePrefab("Model", player.transform);
        model.AddComponent<Animator>();
        model.AddComponent<AnimatorCallbackHandler>(); // hands the animator's root motion to the character, which walks by it
        model.AddComponent<PlayerVisibility>(); // on the model, as the character portraits copy it with its animator and hooks
        model.AddComponent<IkControl>();
        model.AddComponent<PlayerCustomizer>();
        Hooks(model);
        model.AddComponent<CharacterItemsPicker>();
        PlayerSounds(model);
        var interactor = EngineHost.CreatePrefab("Interactor", player.transform);
        interactor.AddComponent<BoxCollider>().size = Vector3.one;
        interactor.AddComponent<Interactor>();
        interactor.GetComponent<Rigidbody>().isKinematic = true; // its body only carries the trigger
        return player;
    }

    // The drone prefab: its character, its walking agent, the cosmetic anchor its housing item hangs from and its explosion effect, off.
    static GameObject Drone()
    {
        var drone = EngineHost.CreatePrefab("Dron");
        drone.AddComponent<CharacterBase>();
        drone.AddComponent<UnityEngine.AI.NavMeshAgent>();
        var explosion = EngineHost.CreatePrefab("Explosion", drone.transform);
        var dron = drone.AddComponent<Dron>();
        Set(dron, "explosion", explosion);
        Set(dron, "cosmetic", EngineHost.CreatePrefab("Cosmetic", drone.transform).transform);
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

    // The EventSystem: its input module (the UI actions reach the selection) and the game's UIEventSystem, which points it at the game's actions.
    static EventSystem EventSystemPrefab()
    {
        var events = Prefab<EventSystem>("EventSystem");
        events.gameObject.AddComponent<UnityEngine.InputSystem.UI.InputSystemUIInputModule>();
        Set(Events(events.gameObject.AddComponent<UIEventSystem>()), "_eventSystem", events);
        return events;
    }

    static T Prefab<T>(string name) where T : Component => EngineHost.CreatePrefab(name).AddComponent<T>();

    // A screen's template of a list's entry: a prefab of its own, not a part shown on the screen.
    static T Template<T>(Component owner, string field) where T : Component
    {
        UnityEngine.Object.DestroyImmediate(Get<T>(owner, field).gameObject, true);
        var template = EngineHost.CreatePrefab(field);
        template.AddComponent<RectTransform>();
        return Set(owner, field, template.AddComponent<T>());
    }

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
        ["onChangeHouseLights"] = "ChangeHouseLights", ["onchangeHouseLights"] = "ChangeHouseLights",
    };

    static string EventName(string field, Type type) => sharedEvents.TryGetValue(field, out var n) ? n : type.Name + "." + field;

    // A listener of the event, a child of the object under the name: its response, which the caller joins to what answers the event.
    static UnityEventWithData Listen(Component on, string name, GameEvent e)
    {
        var listener = Child<GameEventListener>(on, name);
        Set(listener, "_event", e);
        return Set(listener, "_response", new UnityEventWithData());
    }

    // A serialized field set as the inspector would; gives the value back.
    static T Set<T>(object o, string field, T value)
    {
        for (var t = o.GetType(); t != null; t = t.BaseType)
            if (t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f) { f.SetValue(o, value); return value; }
        throw new MissingFieldException(o.GetType().Name, field);
    }
}
