// The world of a new game as the project's scenes and assets hold them: the game states asked for by name, what each game scene holds
// (config, cameras, spawn point, Loader), the world tooltips and the sounds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelroTia.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class BootAssets
{
    // Game states asked for by name that are assets of general-purpose state classes, with the settings their callers rest on.
    // A UI state's screen (LaunchScreen) is given where a job's screen prefab is built; the others stay empty.
    static void NamedStates()
    {
        State<GameStatePlayAnimation>("GameStatePlayAnimEat", s => Set(s, "Definition", Animation("Eat", 2f)));
        State<GameStatePlayAnimation>("GameStatePlayAnimBrokenMonocycle", s => Set(s, "Definition", Animation("BrokenMonocycle", 2f)));
        State<GameStateDialogue>("GameStateUIDialogue", s => s.Data = Asset<UITalkingData>(nameof(UITalkingData)));
        foreach (var n in new[] { "GameStateCapturableConsole", "GameStateCapturableCooking" })
            State<GameStateCapturable>(n, s => Set(s, "gameStateStorage", "GameStateUIInventory"));
        State<GameStateStremable>("GameStateStremableCooking", s => Set(s, "gameStateStorage", "GameStateUIInventoryCooking"));
        State<GameStateStremable>("GameStateStremableIRL", s => Set(s, "gameStateStorage", GameState.None));
        foreach (var n in new[] { "GameStateWork", "GameStatePlayConsole" })
            State<GameStateWorkProgress>(n, s => { s.gameStateStorage = "GameStateUIInventory"; Set(s, "TimeTask", 60f); Set(s, "EnergyCost", 10f); });
        var inventory = Asset<UIInventoryData>(nameof(UIInventoryData));
        foreach (var (n, space) in new[] { ("GameStateUIInventory", InventorySpace.Storage), ("GameStateUIInventoryPC", InventorySpace.WorkbenchComputer),
            ("GameStateUIInventoryCooking", InventorySpace.WorkbenchCooking), ("GameStateUIInventoryFashion", InventorySpace.WorkbenchDressing),
            ("GameStateUIInventoryFashionLooks", InventorySpace.WorkbenchDressingLooks), (Constants.GameStateUIInventoryStorageSelect, InventorySpace.Storage),
            (Constants.GameStateUIInventoryHousingSelect, InventorySpace.HomeSpace) })
            State<GameStateUIStorage>(n, s => { UI(s, inventory); s.storage = space; s.ShowBagInv = true; });
        foreach (var (n, data) in new (string, Type)[] { ("GameStateReadItem", typeof(UIMessageData)),
            ("GameStateUIInfoProject", typeof(UIInfoProjectData)), ("GameStateUIInfoVideo", typeof(UIInfoVideoData)), ("GameStateUIDroneStore", typeof(UIDronStoreData)),
            ("GameStateUIOnlineStore", typeof(UIStoreData)), ("GameStateUIQuests", typeof(UIQuestsData)), ("GameStateUIStorageUpgrade", typeof(UIHousingStorageData)),
            ("GameStateUIContextualMenu", typeof(UIContextualMenuData)), ("GameStateUIDialog", null), ("GameStateUIDialogueMultiple", null), ("GameStateUIDroneMemorySelection", null),
            ("GameStateWorkEditAudio", null), ("GameStateWorkEditVideo", null), ("GameStateUIHousingDecoration", null), ("GameStateUIHousingWorkbenches", null) })
            State<GameStateUIGeneric>(n, s => { UI(s, data == null ? null : Events((UIGenericData)ScriptableObject.CreateInstance(data))); s.PreviousStateOnCancel = true; });
        // Full-screen menus and the phone's apps (the phone opens "GameStateUI" + app name).
        foreach (var n in new[] { "GameStateUIMobile", "GameStateUIMobileMenu", "GameStateUISettings", "GameStateUIWorldMap", "GameStateUIWorldmap", "GameStateUIUpgradeHome",
            "GameStateUICharCreation", "GameStateUIDresser", "GameStateUIHairDresser", "GameStateExerciseMinigame", "GameStateUIUTube", "GameStateUIUTubeBroken",
            "GameStateUIChallenges", "GameStateUINetworkOrders", "GameStateUIReactionsDeck", "GameStateUIDroneMemory", "GameStateUIStreamingApp",
            "GameStateUIOnlineStoreSelection", "GameStateUISkills", "GameStateUIProfile" })
            State<GameStateUIGeneric>(n, s => { UI(s, null); s.IsFullScreenUI = true; });
        State<GameStateCaptureVideoPrepare>("GameStateCaptureClip");
        // The metro's ticket machine opens the train map: a button per street stop.
        State<GameStateUIGeneric>("GameStateUITrainMap", s => { UI(s, null); s.LaunchScreen = TrainMap(); });
    }

    static UITrainMap TrainMap()
    {
        var map = Screen<UITrainMap>();
        Set(map, "UITrainButtons", new[] { SceneType.Street_CityCenter, SceneType.Street_CityPort, SceneType.Street_CityHall }.Select(scene =>
        {
            var button = Parts(EngineHost.CreatePrefab(scene.ToString(), map.transform).AddComponent<UITrainButton>(), 0);
            JsonUtility.FromJsonOverwrite($"{{\"wpName\": {{\"val\": \"{scene}_Metro\", \"scene\": \"{scene}\"}}}}", button);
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

    // Each game scene the game loads by name holds what the first one does (SceneManager.ApplyNewScene loads "Scenes/<SceneType>").
    static void SceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (mode == LoadSceneMode.Single && Enum.TryParse<SceneType>(scene.name, out var type)) CreateScene(type);
    }

    // A scene's art (a scene of its own, loaded beside it), style and sounds: streets are outdoors; each scene has its theme and its ambience.
    static void Configure(SceneConfig config)
    {
        var name = config.sceneType.ToString();
        config.sceneArt = name + "_Art";
        config.sceneStyle = name.StartsWith("Street_") ? SceneStyle.Outdoor : SceneStyle.Indoor;
        config.musicClips = new List<NamedAudio> { Audio("theme_" + name, 120f, true) };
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

    // SoundManager's lists: the effects the game plays by name, the menu music, the weather ambiences.
    static void Sounds(SoundManager m)
    {
        m.soundEffects = Audios("SoundEffects", new[] { "dialogue_open", "dialogue_response_show", "dialogue_response_select", "pop_up_item", "money_spend",
            "onSelectableFocus", "onSelectableClick", "housing_take_item", "housing_drop_item" }.Select(n => Audio(n, 0.5f)).ToArray());
        m.defaultMusicAudios = Audios("DefaultMusic", Audio("menu", 90f, true), Audio("night", 90f, true));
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

    // The player's own sounds (steps, played by the walk animation's events), each on a pooled source.
    static void PlayerSounds(GameObject model)
    {
        var sounds = model.AddComponent<PlayerSoundManager>();
        sounds.audiosList = Audios("PlayerSounds", Enumerable.Range(1, 6).Select(i => Audio("step" + i, 0.3f)).ToArray());
        sounds.audioSourcePrefab = EngineHost.CreatePrefab("AudioSource");
        sounds.audioSourcePrefab.AddComponent<AudioSource>().spatialBlend = 1f;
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
                f.SetValue(tooltips, widget);
            }
        return tooltips;
    }

    // A UI prefab's empty slots for objects and components, each filled by a blank child holding that component, whose own slots are
    // filled in turn (an abstract slot gets the first concrete kind, an icon object an image); a slot of one of the game's components that
    // a part above already is refers to that part; a slot naming a template (a prefab, a box the panel makes copies of) gets a prefab of its own.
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
                    var template = f.Name.Contains("prefab", StringComparison.OrdinalIgnoreCase) || f.Name.EndsWith("Box");
                    var part = EngineHost.CreatePrefab(f.Name, template ? null : c.transform);
                    if (f.FieldType != typeof(Transform)) part.AddComponent<RectTransform>();
                    if (f.FieldType == typeof(GameObject)) { if (f.Name.Contains("Icon")) part.AddComponent<UnityEngine.UI.Image>(); f.SetValue(c, part); continue; }
                    var type = f.FieldType.IsAbstract ? f.FieldType.Assembly.GetTypes().First(x => x.IsSubclassOf(f.FieldType) && !x.IsAbstract) : f.FieldType;
                    var p = part.GetComponent(type) ?? part.AddComponent(type);
                    f.SetValue(c, p);
                    if (f.FieldType.Assembly == t.Assembly) made.Add(known[f.FieldType] = p);
                }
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
        return hud;
    }
}
