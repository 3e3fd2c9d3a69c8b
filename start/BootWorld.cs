// The world of a new game as the project's scenes and assets hold them: the game states asked for by name, what each game scene holds
// (config, cameras, spawn point, Loader, doors, the metro, the bed, the day-night light of its art), the world tooltips and the sounds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cinemachine;
using MelroTia.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class BootAssets
{
    // Game states asked for by name that are assets of general-purpose state classes, with the settings their callers rest on.
    // A UI state's screen (LaunchScreen) is given where that screen's prefab is built; the others stay empty.
    static void NamedStates()
    {
        State<GameStatePlayAnimation>("GameStatePlayAnimEat", s => Set(s, "Definition", Animation("Eat", 2f)));
        State<GameStatePlayAnimation>("GameStatePlayAnimBrokenMonocycle", s => Set(s, "Definition", Animation("BrokenMonocycle", 2f)));
        State<GameStateDialogue>("GameStateUIDialogue", s => s.Data = Asset<UITalkingData>(nameof(UITalkingData)));
        foreach (var n in new[] { "GameStateCapturableConsole", "GameStateCapturableCooking" })
            State<GameStateCapturable>(n, s => Set(s, "gameStateStorage", "GameStateUIInventory"));
        foreach (var n in new[] { "GameStateStremableCooking", "GameStateStremableIRL" }) // the dish just made, the cooking's stream picks nothing in a storage
            State<GameStateStremable>(n, s => Set(s, "gameStateStorage", GameState.None));
        foreach (var n in new[] { "GameStateWork", "GameStatePlayConsole" })
            State<GameStateWorkProgress>(n, s => { s.gameStateStorage = n == "GameStateWork" ? GameState.None : "GameStateUIInventory"; Set(s, "TimeTask", 60f); Set(s, "EnergyCost", 10f); }); // work picks no item; playing the console, the storage's game
        var inventory = Asset<UIInventoryData>(nameof(UIInventoryData));
        foreach (var (n, space) in new[] { ("GameStateUIInventory", InventorySpace.Storage), ("GameStateUIInventoryPC", InventorySpace.WorkbenchComputer),
            ("GameStateUIInventoryCooking", InventorySpace.WorkbenchCooking), ("GameStateUIInventoryFashion", InventorySpace.WorkbenchDressing),
            ("GameStateUIInventoryFashionLooks", InventorySpace.WorkbenchDressingLooks), (Constants.GameStateUIInventoryStorageSelect, InventorySpace.Storage),
            (Constants.GameStateUIInventoryHousingSelect, InventorySpace.Bag) })
            State<GameStateUIStorage>(n, s => { UI(s, inventory); s.storage = space; s.ShowBagInv = true; if (n.EndsWith("Select")) (s.channelType, s.PreviousStateOnCancel) = (ChannelType.housing, true); }); // the edit mode's: a piece chosen goes home, Cancel goes back to it
        foreach (var (n, data) in new (string, Type)[] { ("GameStateReadItem", typeof(UIMessageData)),
            ("GameStateUIInfoProject", typeof(UIInfoProjectData)), ("GameStateUIInfoVideo", typeof(UIInfoVideoData)), ("GameStateUIDroneStore", typeof(UIDronStoreData)),
            ("GameStateUIOnlineStore", typeof(UIStoreData)), ("GameStateUIQuests", typeof(UIQuestsData)), ("GameStateUIStorageUpgrade", typeof(UIHousingStorageData)),
            ("GameStateUIContextualMenu", typeof(UIContextualMenuData)), ("GameStateUIDialog", null), ("GameStateUIDialogueMultiple", null), ("GameStateUIDroneMemorySelection", null),
            ("GameStateWorkEditAudio", null), ("GameStateWorkEditVideo", null), ("GameStateUIHousingDecoration", null), ("GameStateUIHousingWorkbenches", null) })
            State<GameStateUIGeneric>(n, s => { UI(s, data == null ? null : Events((UIGenericData)ScriptableObject.CreateInstance(data))); s.PreviousStateOnCancel = true; });
        // Full-screen menus and the phone's apps (the phone opens "GameStateUI" + app name).
        foreach (var n in new[] { "GameStateUIMobile", "GameStateUIMobileMenu", "GameStateUISettings", "GameStateUIUpgradeHome",
            "GameStateUICharCreation", "GameStateUIDresser", "GameStateUIHairDresser", "GameStateExerciseMinigame", "GameStateUIUTube", "GameStateUIUTubeBroken",
            "GameStateUIChallenges", "GameStateUINetworkOrders", "GameStateUIReactionsDeck", "GameStateUIDroneMemory", "GameStateUIStreamingApp",
            "GameStateUIOnlineStoreSelection", "GameStateUISkills", "GameStateUIProfile" })
            State<GameStateUIGeneric>(n, s => { UI(s, null); s.IsFullScreenUI = true; });
        // The world map's state (the shortcut's and the phone app's "GameStateUIWorldmap": resources are found by name whatever its case): the
        // plainest screen (no world map screen is among the sources), Cancel back to where the player was.
        State<GameStateUIGeneric>("GameStateUIWorldMap", s => { UI(s, null); (s.IsFullScreenUI, s.PreviousStateOnCancel, s.LaunchScreen) = (true, true, Screen<UIScreen>()); });
        State<GameStateCaptureVideoPrepare>("GameStateCaptureClip");
        // The metro's ticket machine opens the train map: a button per street stop (the button on the stop, which the map selects for a pad), in a row, as the stick moves.
        State<GameStateUIGeneric>("GameStateUITrainMap", s => { UI(s, null); s.LaunchScreen = TrainMap(); });
    }

    static UITrainMap TrainMap()
    {
        var map = Screen<UITrainMap>();
        Set(map, "UITrainButtons", new[] { SceneType.Street_CityCenter, SceneType.Street_CityPort, SceneType.Street_CityHall }.Select((scene, i) =>
        {
            var button = EngineHost.CreatePrefab(scene.ToString(), map.transform).AddComponent<UITrainButton>();
            button.transform.localPosition = new Vector3(300f * i, 0f, 0f);
            Set(button, "UIButtonBase", button.gameObject.AddComponent<UIButtonBase>());
            JsonUtility.FromJsonOverwrite($"{{\"wpName\": {{\"val\": \"{scene}_Metro\", \"scene\": \"{scene}\"}}}}", button);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(Get<UIButtonBase>(button, "UIButtonBase").onClick, button.OnClick);
            return button;
        }).ToArray());
        return map;
    }

    static void State<T>(string name, Action<T> setup = null) where T : GameStateBase
    {
        var s = Asset<T>(name);
        setup?.Invoke(s);
        EngineHost.RegisterResource("GameStates/" + name, s);
    }

    static void UI(GameStateUIGeneric s, UIGenericData data)
    {
        if (data != null) data.name = data.GetType().Name;
        s.Data = data;
        s.EnableCancel = true;
        s.PlayerStateOnCancel = GameState.GameStateIdle;
    }

    static AnimationDefinition Animation(string name, float length) =>
        new AnimationDefinition { animator = new RuntimeAnimatorController { name = name, animationClips = new[] { new AnimationClip { name = name, length = length } } }, animation = name };

    // The loading screen's animator: showing ends in AnimEnableScreen (the show callbacks), "hide" ends in AnimDisableScreen (off).
    static Animator LoadingAnimator(GameObject loading)
    {
        var animator = loading.AddComponent<Animator>();
        animator.runtimeAnimatorController = new RuntimeAnimatorController { name = "UILoading", animationClips = new[] { Clip("show", "AnimEnableScreen"), Clip("hide", "AnimDisableScreen") } };
        return animator;
    }

    static AnimationClip Clip(string name, string endEvent) =>
        new AnimationClip { name = name, length = 0.3f, events = new[] { new UnityEngine.AnimationEvent { functionName = endEvent, time = 0.3f } } };

    // Each game scene the game loads by name holds what the first one does (SceneManager.ApplyNewScene loads "Scenes/<SceneType>"); a scene's
    // art, loaded beside it, holds its day-night light, but the home's (lit by its HomeIllumination); the main menu scene holds its config
    // with the menu's music.
    static void SceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (mode == LoadSceneMode.Single && Enum.TryParse<SceneType>(scene.name, out var type)) CreateScene(type);
        else if (mode == LoadSceneMode.Additive && scene.name.EndsWith("_Art") && scene.name != SceneType.Home_Basic + "_Art") DayNight(scene);
        else if (scene.name == "MainMenu") new GameObject("SceneConfig").AddComponent<SceneConfig>().musicClips = new List<NamedAudio> { Audio("menu", 90f, true) };
    }

    // The follow camera: its body follows the player, its aim looks at him (CameraManager sets both to the player).
    static CinemachineVirtualCamera FollowCam()
    {
        var camera = new GameObject("FollowCam").AddComponent<CinemachineVirtualCamera>();
        camera.gameObject.AddComponent<CinemachineTransposer>().m_FollowOffset = new Vector3(0f, 3f, -6f);
        camera.gameObject.AddComponent<CinemachineComposer>();
        return camera;
    }

    // The streets of the towns, with the point of each where the player comes out of a home in that town (named as ScenePaths names them).
    static readonly (SceneType street, Town town, string homeEntrance)[] streets = { (SceneType.Street_CityCenter, Town.Center, "Home_StreetCenter_Enter"),
        (SceneType.Street_CityPort, Town.Port, "Home_StreetPort_Enter"), (SceneType.Street_CityHall, Town.CityHall, "Home_StreetCityHall_Enter") };

    // The shops, each with the street it opens onto and its door's place along that street.
    public static readonly (SceneType shop, SceneType street, float x)[] shops = { (SceneType.Shop_Games_Play, SceneType.Street_CityCenter, -6f),
        (SceneType.Shop_Gym_FitGym, SceneType.Street_CityCenter, 0f), (SceneType.Shop_Bar_Summoners, SceneType.Street_CityCenter, 6f), (SceneType.Shop_Network, SceneType.Street_CityPort, 0f) };

    // What the player uses in a scene. A street: the metro's ticket machine (stepping up to it opens the train map), the stop the train arrives
    // at (named as the map's buttons name it), the door into the player's home (gone from the streets of the other towns) and the point the
    // player comes out of the home at; the door into each of its shops (the network's of its own kind) and the point the player comes out of
    // it at. A shop: the point the player enters at and its door out to its street. The home: its door out to the street of its town, the
    // point the player enters at and the bed.
    static void WorldPlaces(SceneConfig config)
    {
        var scene = config.sceneType;
        foreach (var (shop, street, x) in shops)
            if (scene == street)
            {
                Point(shop + "_Exit", new Vector3(x, 0f, -9f));
                var (name, at) = (shop + "Door", new Vector3(x, 0f, -12f));
                var door = shop == SceneType.Shop_Network ? Place<InteractiveSceneNetworkDoor>(name, at) : Place<InteractiveSceneDoor>(name, at);
                if (door is InteractiveSceneNetworkDoor) // the agency's: open by day, shut while it is building, its name and why it is shut
                {
                    Set(door, "calendar", dayLight);
                    JsonUtility.FromJsonOverwrite("""{"localeClosedNameDialogue": {"key": "_scene_shop_network"}, "localeClosedMessageDialogue": {"key": "_shop_network_closed"}}""", door);
                }
                Door(door, shop + "_Enter", shop);
            }
            else if (scene == shop)
            {
                Point(shop + "_Enter", new Vector3(0f, 0f, -4f));
                Door(Place<InteractiveSceneDoor>("ShopExit", new Vector3(0f, 0f, -7f)), shop + "_Exit", street);
            }
        foreach (var (street, town, homeEntrance) in streets.Where(s => s.street == scene))
        {
            Point(scene + "_Metro", new Vector3(-6f, 0f, 0f));
            Set(Place<InteractiveGameState>("TicketMachine", new Vector3(-6f, 0f, 3f)), "_nextState", "GameStateUITrainMap");
            Point(homeEntrance, new Vector3(6f, 0f, 0f));
            JsonUtility.FromJsonOverwrite($$"""{"_preferredWalkPoint": {"val": "{{Constants.Home_Basic_Exit}}", "scene": "Home_Basic"}, "isHomeEnter": true, "town": "{{town}}"}""",
                Place<InteractiveSceneDoor>("HomeDoor", new Vector3(6f, 0f, 4f)));
        }
        if (scene == SceneType.Home_Basic)
        {
            Point(Constants.Home_Basic_Exit, new Vector3(0f, 0f, -4f));
            var exits = string.Join(", ", streets.Select(s => $$$"""{"town": "{{{s.town}}}", "exitWalkPoint": {"val": "{{{s.homeEntrance}}}", "scene": "{{{s.street}}}"}}"""));
            JsonUtility.FromJsonOverwrite($$$"""{"exitWalkpoints": [{{{exits}}}], "globalVarCondition": {"activeConditionFlag": {"val": "intro_interactives_home_exit_enabled"}, "activeConditionFlagValidValue": 1}}""",
                Place<InteractiveExitHouse>("HomeExit", new Vector3(0f, 0f, -7f)));
            UnityEngine.Object.Instantiate(bed).transform.position = new Vector3(0f, 0f, 3f);
            HouseLights();
        }
    }

    // A button on the object of a prefab's component, its click joined to the call (as the prefab wires it).
    static void Clickable(Component c, UnityEngine.Events.UnityAction call) =>
        UnityEditor.Events.UnityEventTools.AddPersistentListener(c.gameObject.AddComponent<UIButtonBase>().onClick, call);

    static void Door(InteractiveSceneDoor door, string walkPoint, SceneType scene) =>
        JsonUtility.FromJsonOverwrite($$$"""{"_preferredWalkPoint": {"val": "{{{walkPoint}}}", "scene": "{{{scene}}}"}}""", door);

    static void Point(string name, Vector3 position) => new GameObject(name).AddComponent<WalkPoint>().transform.position = position;

    // A scene interactive: its trigger, then the interactive on it.
    static T Place<T>(string name, Vector3 position) where T : Interactive
    {
        var place = new GameObject(name);
        place.transform.position = position;
        place.AddComponent<BoxCollider>().isTrigger = true;
        place.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
        return place.AddComponent<T>();
    }

    // The day-night light of a scene's art: its animator fades from day to night and back (the clips animate DayToNight's fade), its calendar
    // behaviour on the day-light calendar calls IsDay while the calendar is active and IsNight while it is not.
    static void DayNight(Scene art)
    {
        var light = new GameObject("DayToNight");
        light.SetActive(false);
        SceneManager.MoveGameObjectToScene(light, art);
        var clips = new[] { ("Day", 0f, 0f, 0f), ("Night", 0f, 1f, 1f), ("ToNight", 3f, 0f, 1f), ("ToDay", 3f, 1f, 0f) }.Select(c =>
        {
            var clip = new AnimationClip { name = c.Item1, length = c.Item2 };
            clip.SetCurve("", typeof(DayToNight), nameof(DayToNight.dayToNigthFade), new AnimationCurve(new Keyframe(0f, c.Item3), new Keyframe(c.Item2, c.Item4)));
            return clip;
        });
        light.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = "DayToNight", animationClips = clips.ToArray() };
        var dayToNight = light.AddComponent<DayToNight>();
        dayToNight.SunMoon = Child<Light>(dayToNight, "SunMoon");
        (dayToNight.DayOnly, dayToNight.NightOnly) = (Child<Transform>(dayToNight, "DayOnly").gameObject, Child<Transform>(dayToNight, "NightOnly").gameObject);
        var calendar = light.AddComponent<CalendarBehaviour>();
        Set(calendar, "_calendarEvent", dayLight);
        UnityEditor.Events.UnityEventTools.AddPersistentListener(calendar.ActionActive = new UnityEngine.Events.UnityEvent(), dayToNight.IsDay);
        UnityEditor.Events.UnityEventTools.AddPersistentListener(calendar.ActionDeactive = new UnityEngine.Events.UnityEvent(), dayToNight.IsNight);
        light.SetActive(true);
    }

    // A scene's art (a scene of its own, loaded beside it), style and sounds: streets are outdoors; each scene has its theme and its ambience.
    static void Configure(SceneConfig config)
    {
        var name = config.sceneType.ToString();
        config.sceneArt = name + "_Art";
        config.sceneStyle = name.StartsWith("Street_") ? SceneStyle.Outdoor : SceneStyle.Indoor;
        config.musicClips = new List<NamedAudio> { Audio("theme_" + name, 120f, true), Audio("night", 90f, true) };
        config.ambientClip = Audio("ambient_" + name, 60f, true);
    }

    static NamedAudio Audio(string name, float seconds, bool loop = false) =>
        new NamedAudio { name = name, audio = AudioClip.Create(name, (int)(seconds * 8000), 1, 8000, false), vol = 1f, loop = loop };

    static AudiosListScriptable Audios(string name, params NamedAudio[] audios)
    {
        var list = Asset<AudiosListScriptable>(name);
        list.audios = audios.ToList();
        return list;
    }

    // A sound manager on the object: its list of sounds, each played on a pooled source (3D where spatial).
    static PlayerSoundManager Sounds(GameObject on, string name, float spatialBlend, params NamedAudio[] audios)
    {
        var sounds = on.AddComponent<PlayerSoundManager>();
        sounds.audiosList = Audios(name, audios);
        sounds.audioSourcePrefab = EngineHost.CreatePrefab("AudioSource");
        sounds.audioSourcePrefab.AddComponent<AudioSource>().spatialBlend = spatialBlend;
        return sounds;
    }

    // SoundManager's lists: the effects the game plays by name, the songs it plays by name (the menu's, the night's, the home choice's,
    // recording's, a result's, a stream's, a dance's), the weather ambiences; its music sources play through the
    // music group, the ambience and the player's steps through the effects group.
    static void Sounds(SoundManager m)
    {
        m.audioSource1.outputAudioMixerGroup = m.audioSource2.outputAudioMixerGroup = m.mixerGroupMusic;
        m.audioSourceAmbient.outputAudioMixerGroup = stepSource.outputAudioMixerGroup = m.mixerGroupFX;
        m.soundEffects = Audios("SoundEffects", new[] { "dialogue_open", "dialogue_response_show", "dialogue_response_select", "pop_up_item", "money_spend",
            "onSelectableFocus", "onSelectableClick", "housing_take_item", "housing_drop_item", "morse", "morse_end", "video_result_good", "video_result_normal",
            "video_result_bad", "streamingbip", "streamingfail", "streaming_error", "streaming_hit_2", "streaming_hit_4", "streaming_hit_6", "streaming_hit_8",
            "editor_add_clip", "editor_clip_connected", "editor_menu_post", "editor_score_suma", "editor_score_resta" }.Select(n => Audio(n, 0.5f)).ToArray());
        m.defaultMusicAudios = Audios("DefaultMusic", new[] { "menu", "night", "maintheme", "robertbweide", "vod", "video_expectation", "streaming", "dance" }.Select(n => Audio(n, 90f, true)).ToArray());
        m.defaultAmbientAudios = Audios("DefaultAmbient", Audio("rain", 30f, true), Audio("storm", 30f, true));
    }

    // The model's rig (the bones its hooks find by name) and hooks (head and mouth on the head bone, the hands on theirs, the slots items
    // hang from); an equipped item goes under the first child of its slot.
    static void Hooks(GameObject model)
    {
        Transform Bone(string name, Transform parent) => EngineHost.CreatePrefab(name, parent).transform;
        var pelvis = Bone("Bip001 Pelvis", Bone("Bip001", model.transform));
        foreach (var foot in new[] { "Bip001 L Foot", "Bip001 R Foot" }) Bone(foot, pelvis);
        var spine = Bone("Bip001 Spine2", pelvis);
        var head = Bone("Bip001 Head", spine);
        var hooks = model.AddComponent<HooksManager>();
        (hooks.head, hooks.mouth, hooks.handL, hooks.handR) = (Bone("Head", head), Bone("Mouth", head), Bone("HandL", Bone("Bip001 L Hand", spine)), Bone("HandR", Bone("Bip001 R Hand", spine)));
        Parts(hooks, 0);
        EngineHost.CreatePrefab("Anchor", hooks.itemEquippedTransform);
    }

    // The player's own sounds (steps, played by the walk animation's events), each on a pooled source, through the SoundManager's effects
    // group, which its prefab's setup (Sounds) puts on the steps' source.
    static AudioSource stepSource;

    static void PlayerSounds(GameObject model)
    {
        var sounds = Sounds(model, "PlayerSounds", 1f, Enumerable.Range(1, 6).Select(i => Audio("step" + i, 0.3f)).ToArray());
        stepSource = sounds.audioSourcePrefab.GetComponent<AudioSource>();
        sounds.audioSourcePrefab.AddComponent<AudioSourceMixerReplacer>();
    }

    // The world tooltips canvas, with one widget prefab of each kind: the widget follows its point through UIWorldPosition,
    // its images, sliders and texts are blank.
    static UIWorldTooltips Tooltips()
    {
        var tooltips = Prefab<UIWorldTooltips>("UIWorldTooltips");
        var canvas = tooltips.gameObject.AddComponent<Canvas>();
        tooltips.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(1920f, 1080f);
        Set(tooltips, "canvas", canvas);
        foreach (var f in typeof(UIWorldTooltips).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            if (typeof(UIWorldTooltipsBase).IsAssignableFrom(f.FieldType))
            {
                var widget = (UIWorldTooltipsBase)EngineHost.CreatePrefab(f.FieldType.Name).AddComponent(f.FieldType);
                widget.gameObject.AddComponent<RectTransform>();
                Set(widget, "position", widget.gameObject.AddComponent<UIWorldPosition>());
                Parts(widget);
                if (widget is UIWorldTooltipsHeart) Set(widget, "maxFilled", 1f); // the heart full at a relation level's top
                f.SetValue(tooltips, widget);
            }
        return tooltips;
    }

    // A UI prefab's empty slots for objects and components, each filled by a blank child holding that component, whose own slots are
    // filled in turn (an abstract slot gets the first concrete kind, an icon object an image); a slot of one of the game's components that
    // a part above already is refers to that part; a slot naming a template (a prefab or "pref", a box the panel makes copies of) gets a prefab of its own.
    static T Parts<T>(T c, int depth = 3, Dictionary<Type, Component> above = null) where T : Component
    {
        var known = new Dictionary<Type, Component>(above ?? new Dictionary<Type, Component>()) { [c.GetType()] = c };
        var made = new List<Component>();
        for (var t = c.GetType(); t.Assembly == typeof(ManagerBase).Assembly; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if ((f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)) && f.GetValue(c) == null
                    && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsDefined(typeof(HideInInspector)))
                {
                    if (above != null && above.TryGetValue(f.FieldType, out var k)) { f.SetValue(c, k); continue; }
                    var template = f.Name.Contains("pref", StringComparison.OrdinalIgnoreCase) || f.Name.EndsWith("Box");
                    var part = EngineHost.CreatePrefab(f.Name, template ? null : c.transform);
                    if (f.FieldType != typeof(Transform)) part.AddComponent<RectTransform>();
                    if (f.FieldType == typeof(GameObject)) { if (f.Name.Contains("Icon")) part.AddComponent<UnityEngine.UI.Image>(); f.SetValue(c, part); continue; }
                    var type = f.FieldType.IsAbstract ? f.FieldType.Assembly.GetTypes().First(x => x.IsSubclassOf(f.FieldType) && !x.IsAbstract) : f.FieldType;
                    var p = part.GetComponent(type) ?? part.AddComponent(type);
                    f.SetValue(c, p);
                    if (p is UICommonShortcutsButton shortcut) // clicked, as its key; pressed by its key, not reached by the stick
                    {
                        Clickable(shortcut, shortcut.OnClick);
                        Unreached(shortcut.GetComponent<UIButtonBase>());
                    }
                    if (f.FieldType.Assembly == t.Assembly) made.Add(known[f.FieldType] = p);
                }
        if (c is UICommonTrendingPanel trends) TrendRows(trends); // a trend panel lays its boxes in rows
        if (depth > 0) foreach (var p in made) Parts(p, depth - 1, known);
        return c;
    }

    // The HUD: its panels, buttons and notification handler (showing the queues the HUD shows), all blank.
    static UIHUD HUD()
    {
        var hud = Prefab<UIHUD>("UIHUD");
        hud.gameObject.AddComponent<Canvas>();
        hud.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(1920f, 1080f);
        Parts(hud);
        Set(hud.m_notificationHandler, "notificationQueueTypes", new List<NotificationQueueType> { NotificationQueueType.StartedQuest, NotificationQueueType.FinishedQuest,
            NotificationQueueType.ReactionObtained, NotificationQueueType.ScreenplayObtained, NotificationQueueType.GameError, NotificationQueueType.EnergyModified,
            NotificationQueueType.DroneTalk, NotificationQueueType.TTReward });
        // The energy notification's own bar (shown while it plays, its width growing), beside the HUD's.
        Parts(Set(hud.m_notificationHandler.energyMan, "m_handle", Child<RectTransform>(hud.m_notificationHandler.energyMan, "m_handle").gameObject.AddComponent<UICommonEnergy>())).gameObject.SetActive(false);
        // The mouse's buttons to put the item in hand away, edit the home, ride and leave the monocycle lie in the parts the HUD shows while they can.
        foreach (var (button, part) in new[] { ("unequipBttn_keyboard", "_buttonUnequipItem"), ("houseEditBttn_keyboard", "_buttonHomeEdit"), ("equipMonocycleBttn_keyboard", "_buttonEquipMonocycle"), ("unequipVehicleBttn_keyboard", "_buttonUnequipVehicle") })
            Get<UIButtonBase>(hud, button).transform.SetParent(Get<GameObject>(hud, part).transform, false);
        // The notices panel shows the queues no other part reads (subscribers' comments and messages, the network's notices, the videos'
        // progress): a processor a queue hands each notice to it in free roam, where the HUD shows; a notice filed elsewhere waits in its queue.
        var notices = Get<UIHUDNotifications>(hud, "m_notificationsPanel");
        foreach (var queue in new[] { NotificationQueueType.NotificationHUD, NotificationQueueType.USocialPrivateMessage, NotificationQueueType.VideoProgress })
        {
            var processor = Child<NotificationsProcessor>(hud, queue.ToString());
            Set(processor, "notificationQueueType", queue);
            processor.validGameStates = new[] { nameof(GameStateIdle), nameof(GameStateScooter), nameof(GameStateMonocycle) };
            var shown = (UnityEngine.Events.UnityEvent<DB.Notification>)Activator.CreateInstance(typeof(NotificationsProcessor).GetField("onNewEvent", BindingFlags.Instance | BindingFlags.NonPublic).FieldType, true);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(Set(processor, "onNewEvent", shown), notices.ShowNotification);
        }
        // The clock, money, energy, followers and stream request panels answer their events; the HUD's unequip button goes as free roam
        // puts the item in hand away, its home edit button comes and goes as the player comes home and leaves.
        var (date, money, energy) = (Get<UICommonDate>(hud, "m_datePanel"), Get<UICommonMoney>(hud, "m_moneyPanel"), Get<UICommonEnergy>(hud, "m_energyPanel"));
        var followers = Get<UICommonFollowers>(hud, "m_followersPanel");
        var request = Parts(Child<UIHUDStreamingRequest>(hud, "StreamingRequest"), 0); // how much the followers ask for a stream, out of 100
        Get<UnityEngine.UI.Slider>(request, "slider").maxValue = 100f;
        Get<GameObject>(request, "crashExplosion").SetActive(false); // shown when the request drops to nothing
        foreach (var (panel, e, call) in new (Component, GameEvent, UnityEngine.Events.UnityAction<GameEventData>)[] { (date, Asset<TimeEvent>("Minute"), date.MinuteEvent),
            (request, Asset<GenericEvent>(EventName("streamingRequestUpdated", typeof(GameEvent))), request.OnRequestUpdated),
            (followers, Asset<GenericEvent>(EventName("channelStatsChanged", typeof(GenericEvent))), followers.OnChannelUpdated),
            (money, Asset<GenericEvent>(EventName("moneyChangedEvent", typeof(GenericEvent))), money.OnMoneyUpdated),
            (energy, Asset<EnergyEvent>(EventName("updatedEvent", typeof(EnergyEvent))), energy.OnEnergyUpdated),
            (energy, Asset<EnergyEvent>(EventName("notEnoughEvent", typeof(EnergyEvent))), energy.OnEnergyNotEnough),
            (hud, Asset<ItemEvent>(EventName("UnequippedItemEvent", typeof(ItemEvent))), hud.OnUnequippedItem),
            (hud, Asset<GenericEvent>(EventName("changeSceneEvent", typeof(GenericEvent))), hud.OnSceneUpdated) })
            UnityEditor.Events.UnityEventTools.AddPersistentListener(Listen(panel, e.name, e), call);
        QuestBox(hud.m_questsPanel);
        return hud;
    }
}
