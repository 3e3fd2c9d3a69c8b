using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MelroTia.UI;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using XNode;
using Xunit;

// What the tests share to drive the booted game: its frames, the player's input, serialized fields, graph links, event listeners.
static class Play
{
    public static DataManager Data => DataManager.get;
    public static DB.DAO Db => DataManager.get.db;
    public static string State => GameStateManager.get.currentState?.name;

    // More frames of the booted game; first: what the player does before them.
    public static void Frames(int n, Action first = null, float dt = 1f / 60f) => Boot.Frames(n, dt, first);

    // Runs frames until the condition holds (the engine's loop: updates and coroutines).
    public static void RunUntil(Func<bool> done, int frames = 600, float dt = 1f / 60f)
    {
        for (int n = 0; n < frames && !done(); n++) Boot.Frames(1, dt);
        Assert.True(done());
    }

    // The day ends as the player ends it: at home (he goes there first), he steps onto the bed (which the intro enables, past it as the
    // console's onboarding unlock takes him), sleeps and goes on from the night's summary to the next morning.
    public static void EndDay()
    {
        if (MelroTia.Manager.SceneManager.get.currentScene != SceneType.Home_Basic) Travel(SceneType.Home_Basic);
        if (Db.Variable.GetVariable("intro_interactives_bed_enabled") != 1) Onboarded();
        float day = MathF.Floor(TimeManager.get.Time.Value) + 1f;
        Reach("single");
        Assert.Equal("GameStateSleepProgress", State);
        NextMorning(day);
    }

    // A coroutine that waits for the routine (or a frame, for none), then acts.
    public static IEnumerator Then(IEnumerator routine, Action after)
    {
        yield return routine;
        after();
    }

    // The cheats console, opened with its key by a player whose channel has the name it allows.
    public static UICheats Cheats()
    {
        DataManager.get.utubeChannel.name = "DEVCHANNEL";
        Frames(3, () => Input.SetKey(KeyCode.F12, true));
        Input.SetKey(KeyCode.F12, false);
        return Assert.IsType<UICheats>(UIManager.get.currentScreen);
    }

    // The player's money (or another stat of the console's progress panel), as the developers' console sets it.
    public static void Money(float value, string stat = "Money")
    {
        var cheats = Cheats();
        Click(cheats, "TabPlayerProgress");
        var money = cheats.GetComponentsInChildren<UICheatsBoxNumeric>().First(b => b.textName.text == stat);
        money.inputField.text = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        Click(money.leftButton, 10);
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
    }

    // A click on a button of a screen the game shows.
    public static void Click(UIButtonBase button, int frames = 60) => Frames(frames, () => button.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null)));

    // A click on a button of the developers' console (a disabled one refuses).
    public static void Click(UnityEngine.UI.Button button, int frames = 2) => Frames(frames, () => button.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null)));

    // A button of the console by name: a tab ("Tab" + panel) or a cheat of the panel on show.
    public static void Click(UICheats cheats, string button) => Click(cheats.GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.name == button));

    // Past the intro (its missions are content the project does not hold), the player's way: the cheats console's onboarding unlock.
    public static void Onboarded()
    {
        RunUntil(() => State == GameState.GameStateIdle && !UILoading.Get.IsActive);
        var cheats = Cheats();
        Click(cheats, "TabUnlocks");
        Click(cheats, "UnlockOnboarding");
        Frames(30);
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Assert.Equal(GameState.GameStateIdle, State);
    }

    public static void Press(InputAction action)
    {
        action.Trigger(1f);
        action.Trigger(0f);
    }

    // The player walks up to a scene object: the engine puts him there (the stand-in's animator has no root motion to walk by), and the
    // object's trigger meets him.
    public static void Reach(string name, float dt = 1f / 60f) => Walk(GameObject.Find(name).transform.position, dt);

    // The night's end as the player sees it: the summary shows the next day's panel, with the new day saved, and waits for the player; on
    // Submit he wakes at home, once the loading screen is gone.
    public static void NextMorning(float day, float dt = 1f / 60f)
    {
        RunUntil(() => State == "GameStateDayEnds" && MelroTia.SavedataSystem.Internal.SaveGamedataManagerBase.get.GetSavegameMeta(MelroTia.GameManager.GameId)?.GameTime == day, dt: dt);
        var summary = Assert.IsType<UIDailySummary>(UIManager.get.currentScreen);
        Assert.True(summary.transform.Find("NextDayPanel").gameObject.activeSelf);
        RunUntil(() => InputManager.inputs.UI.enabled, dt: dt);
        Press(InputManager.inputs.UI.Submit);
        RunUntil(() => State == GameState.GameStateIdle && !UILoading.Get.IsActive, dt: dt);
        Assert.Equal(SceneType.Home_Basic, MelroTia.Manager.SceneManager.get.currentScene);
    }

    // The day's hours pass (frames of ten seconds) until the player faints at its end, then its night, to the next morning at home.
    public static void ToTheNight()
    {
        RunUntil(() => State == "GameStatePlayAnimFaint", 100, 10f);
        NextMorning(MathF.Floor(TimeManager.get.Time.Value) + 1f);
    }

    // Yes to the question of an alert popup, clicked; the frames run past the button's click animation.
    public static void Yes(UIAlertPopup popup, int frames = 60) => Click(Get<UIButtonBase>(Get<object>(popup, "m_successButton"), "Button"), frames);

    // The notices the HUD's notices panel shows, each box's text.
    public static string[] Notices() => UIManager.get.uiHUD.GetComponentsInChildren<UIHUDNotificationsBox>().Select(b => Get<TMPro.TextMeshProUGUI>(b, "_text").text).ToArray();

    // A serialized field of the object's type or a base type, read as the screen shows it or set as the inspector would.
    // A pad, plugged in as it reports itself; what the UI has selected; its stick pushed one way and let go, the given times; one of its
    // buttons pressed and let go, heard by every action bound to it that is on as it is pressed (A: Submit and TapClick; B: Cancel and
    // CancelClick; Y: AlternateButton1): an action one of them turns on doesn't hear the press that turned it on.
    public static Gamepad Plug() => InputSystem.AddDevice<Gamepad>(new InputDeviceDescription { manufacturer = "Sony Interactive Entertainment" });

    public static GameObject Selected() => UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;

    public static void Stick(float x, float y, int times = 1)
    {
        for (int i = 0; i < times; i++) Frames(5, () => { InputManager.inputs.UI.Navigate.Trigger(new Vector2(x, y)); InputManager.inputs.UI.Navigate.Trigger(Vector2.zero); });
    }

    public static void Button(string name, int frames = 60)
    {
        var actions = InputManager.inputs.Where(a => a.bindings.Any(b => b.path == "<Gamepad>/" + name)).ToArray();
        Frames(frames, () => { var on = actions.Where(a => a.enabled).ToArray(); foreach (var a in on) a.Trigger(1f); foreach (var a in on) a.Trigger(0f); });
    }

    // From the pause menu to the main menu, and the saved game continued there on the pad (a pad counts once the menu has seen it).
    public static void ContinueOnThePad()
    {
        Frames(30, () => Press(InputManager.inputs.Walking.ShowPause));
        Click(Get<UIButtonBase>(UIManager.get.currentScreen, "m_buttonExitGame"));
        Yes(UnityEngine.Object.FindObjectOfType<UIAlertPopup>(), 600);
        Button("buttonEast"); // past what's new
        Button("buttonSouth", 600); // continue
    }

    static FieldInfo Field(object o, string name)
    {
        for (var t = o.GetType(); t != null; t = t.BaseType)
            if (t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f) return f;
        throw new MissingFieldException(o.GetType().Name, name);
    }

    public static T Get<T>(object o, string name) => (T)Field(o, name).GetValue(o);

    public static T Set<T>(object o, string name, T value)
    {
        Field(o, name).SetValue(o, value);
        return value;
    }

    public static void Link(Node from, string output, Node to, string input) => from.GetOutputPort(output).Connect(to.GetInputPort(input));

    // The player sitting at the home's computer, whose cutscene director holds the published video's result timelines (bad, normal, good;
    // the given one for all three, where one is given).
    public static TimelineReferences AtTheComputer(TimelineAsset timeline = null)
    {
        var pc = UnityEngine.Object.FindObjectsOfType<PositionAnchor>().Single(a => a.name == eAnchorsType.WorkbenchPC.ToString());
        var references = pc.GetComponent<TimelineReferences>();
        if (timeline != null) references.timelines = Enumerable.Repeat(timeline, 3).ToList();
        PlayerManager.get.CharacterBase.MoveToPositionAnchor(pc, null, true);
        Frames(5);
        return references;
    }

    // Keeps what the events it listens to broadcast.
    public sealed class Listener : IGameEventListener
    {
        public readonly List<GameEventData> Heard = new();
        public void OnBroadcast(GameEventData data) => Heard.Add(data);
        public string GetObjectName() => "test";
    }

    public static T As<T>(this object data) => Assert.IsType<T>(data);

    // The player travels to a scene the way he goes, each leg once the scene is set up, the loading screen gone and he is free: out of the
    // first scene (which no door leaves) by its night, to the morning at home; out of home by its door, past the intro (the console's
    // onboarding unlock) where it keeps the door shut; out of a shop by its door; between streets by the metro's ticket machine and a stop
    // clicked on the train map; into the home or a shop by its door in its street.
    public static void Travel(SceneType scene)
    {
        var scenes = MelroTia.Manager.SceneManager.get;
        for (int legs = 0; legs < 5 && scenes.currentScene != scene; legs++)
        {
            RunUntil(() => NorsatixController.Instance.IsInitialized && !UILoading.Get.IsActive && State == GameState.GameStateIdle);
            SceneType here = scenes.currentScene, street = BootAssets.shops.Any(s => s.shop == scene) ? BootAssets.shops.Single(s => s.shop == scene).street : scene != SceneType.Home_Basic ? scene
                : Data.saveGame.current_town switch { Town.Port => SceneType.Street_CityPort, Town.CityHall => SceneType.Street_CityHall, _ => SceneType.Street_CityCenter };
            if (here == Enum.Parse<SceneType>(BootAssets.FirstScene))
            {
                ToTheNight();
            }
            else if (here == SceneType.Home_Basic)
            {
                if (Db.Variable.GetVariable("intro_interactives_home_exit_enabled") != 1) Onboarded();
                Reach("HomeExit");
            }
            else if (BootAssets.shops.Any(s => s.shop == here)) Reach("ShopExit");
            else if (here != street)
            {
                Reach("TicketMachine");
                var map = Assert.IsType<UITrainMap>(UIManager.get.currentScreen);
                Frames(10); // the map takes input
                Click(map.GetComponentsInChildren<UITrainButton>().Single(b => b.Scene == street).GetComponentInChildren<UIButtonBase>());
            }
            else Reach(scene == SceneType.Home_Basic ? "HomeDoor" : scene + "Door");
            RunUntil(() => scenes.currentScene != here);
        }
        RunUntil(() => scenes.currentScene == scene && NorsatixController.Instance.IsInitialized && !UILoading.Get.IsActive && State == GameState.GameStateIdle);
    }

    // The player walks up to a scene object (into its trigger), or away.
    public static void Reach(Component place) => Walk(place.transform.position);

    public static void Walk(Vector3 to, float dt = 1f / 60f)
    {
        PlayerManager.get.Player.transform.position = to;
        Frames(3, dt: dt);
    }

    // The phone's app of the given state, opened from the phone's menu.
    public static UIScreen App(string state)
    {
        var menu = Get<UIMobileMenuPanel>(Assert.IsType<UIMobile>(UIManager.get.currentScreen), "m_menuPanel");
        Click(Get<MobileButtonData[]>(menu, "_buttons").First(b => b.GameStateUI == state).Button);
        Assert.Equal(state, State);
        return UIManager.get.currentScreen;
    }

    // The player before a story NPC (within reach of its trigger), turned to it.
    public static void WalkUpTo(Component npc)
    {
        PlayerManager.get.Player.transform.position = npc.transform.position + new Vector3(0f, 0f, -0.55f);
        Frames(3);
    }

    // Through the talking screen until the dialogue ends: the answers given are clicked in turn as they show, Submit goes on otherwise;
    // gives the lines shown.
    public static List<string> Talk(params int[] answers)
    {
        var talking = Assert.IsType<UITalking>(UIManager.get.currentScreen);
        var lines = new List<string>();
        int next = 0;
        for (int n = 0; n < 200 && (object)UIManager.get.currentScreen == talking; n++) // till another screen (or none) shows
        {
            var line = Get<TMPro.TextMeshProUGUI>(talking, "m_message").text;
            if (lines.LastOrDefault() != line) lines.Add(line);
            var shown = talking.GetComponentsInChildren<UITalkingButton>().Where(b => b.gameObject.activeInHierarchy && b.ActiveTalking).ToArray();
            if (shown.Length > 0) Click(Get<UIButtonBase>(shown[answers[next++]], "button"), 35); // past its click animation
            else Press(InputManager.inputs.UI.Submit);
            Frames(20);
        }
        Assert.NotSame(talking, UIManager.get.currentScreen);
        Assert.Equal(answers.Length, next);
        return lines;
    }

    // An item in the player's hands (unless there already): bought, unless the bag has one, at the stand that shows it (the food store's in the city centre, the
    // key items' in the city hall's street; the player goes there and back), then taken from the bag on the inventory screen (which the
    // intro enables, past it as the console's onboarding unlock takes him).
    public static void Hold(string id)
    {
        if (PlayerManager.get.EquippedItem?.id.ToString() == id) return;
        var scene = MelroTia.Manager.SceneManager.get.currentScene;
        if (Data.inventory.GetItemInventory(new ItemID(id), InventorySpace.Bag) == null)
        {
            InteractiveBuyItem Stand() => UnityEngine.Object.FindObjectsOfType<InteractiveBuyItem>().FirstOrDefault(s => s.gameObject.activeSelf && s.GetComponentInChildren<Item>()?.id.ToString() == id);
            if (Stand() == null) Travel(id.StartsWith("key_") ? SceneType.Street_CityHall : SceneType.Street_CityCenter);
            Walk(Vector3.zero);
            Reach(Stand());
            Frames(2, () => Press(InputManager.inputs.Walking.Interact));
            RunUntil(() => UIManager.get.currentScreen is UITalking);
            Talk(0); // yes
            if (MelroTia.Manager.SceneManager.get.currentScene != scene) Travel(scene);
        }
        if (Db.Variable.GetVariable("intro_shortcuts_inventory_active") != 1) Onboarded();
        Frames(30, () => Press(InputManager.inputs.Walking.ShowInventory));
        var slot = Assert.IsType<UIStorage>(UIManager.get.currentScreen).slots.First(s => s.Item?.id.ToString() == id);
        slot.button.OnPointerEnter(new UnityEngine.EventSystems.PointerEventData(null));
        Click(slot.button, 35);
        var take = slot.GetComponentsInChildren<UICommonContextualMenuButton>().Single(b => Get<TMPro.TextMeshProUGUI>(b, "m_nameText").text == LocaleManager.getLiteral("_ui_inventory_take"));
        Click(Get<UIButtonBase>(take, "m_button"), 40);
        Assert.Equal(id, PlayerManager.get.EquippedItem?.id.ToString());
    }

    // The drone bought as a player buys one: its basic housing at the drone store's counter in the city centre, which opens on the first
    // developer day (the player waits for it); then home.
    public static void BuyDrone()
    {
        while (TimeManager.get.Time.Value < Db.GameBalance.FirstDeveloperDay.value) ToTheNight();
        Travel(SceneType.Street_CityCenter);
        Reach(UnityEngine.Object.FindObjectOfType<DroneStore>());
        Frames(12, () => Press(InputManager.inputs.Walking.Interact));
        var store = Assert.IsType<MelroTia.APP.UI.Store.UIDronStore>(UIManager.get.currentScreen);
        Click(store.GetComponentsInChildren<UIButtonBase>().Single(b => b.GetComponentInChildren<TMPro.TextMeshProUGUI>()?.text == new ItemID("drone_basic").Locale));
        Frames(2, () => Press(InputManager.inputs.UI.CancelClick));
        Travel(SceneType.Home_Basic);
    }
}

// A test class over a game the start boots: a fresh folder for its persistent data; the engine is reset after each test.
public abstract class BootFixture : IDisposable
{
    protected readonly string folder;
    readonly System.Threading.SynchronizationContext runner = System.Threading.SynchronizationContext.Current; // the test runner's, before the game's

    protected BootFixture() => folder = Path.Combine(Path.GetTempPath(), GetType().Name + "-" + Guid.NewGuid().ToString("N"));

    // The start's boot into the folder: 0 initialized and nothing threw, 1 never initialized, 2 an exception was logged.
    protected int Run(int frames, float dt = 1f / 60f, Action assets = null) => Boot.Run(Boot.FindRoot(AppContext.BaseDirectory), folder, frames, dt, assets: assets);

    public void Dispose()
    {
        System.Threading.SynchronizationContext.SetSynchronizationContext(runner); // the boot made the test's thread the game's main thread
        EngineHost.Reset();
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }
}

// A game whose data is loaded from the shipped files, as the main menu has it, with a new save row.
static class LoadedGame
{
    public static DataManager Start()
    {
        EngineHost.Reset("MainMenu");
        EngineHost.StreamingAssetsFolder = Path.Combine(Boot.FindRoot(AppContext.BaseDirectory), "assets", "StreamingAssets");
        ManagerSingleton<SoundManager>.get = new GameObject("SoundManager").AddComponent<SoundManager>();
        DataManager data = new GameObject("DataManager").AddComponent<DataManager>();
        data.modifiedVariableEvent = ScriptableObject.CreateInstance<ModifiedVariableEvent>();
        bool done = false;
        data.Initialize(() => done = true);
        Assert.True(done);
        data.saveGame = data.db.SaveGame.Initialize();
        data.youtuber = data.db.Youtuber.GetByID(data.saveGame.youtuber);
        return data;
    }

    public static void Stop()
    {
        ManagerSingleton<DataManager>.get = null;
        ManagerSingleton<SoundManager>.get = null;
        EngineHost.Reset();
    }
}
