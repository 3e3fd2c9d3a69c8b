// A new game's character as the project holds it: the first scene a new game loads (GameStart, from the main menu's new game; the
// start's own boot begins past it) plays its intro (a film, which a key skips), then the home choice; the chosen home leads to the
// character's creation, then to the register (name, channel, birthday), whose end takes the player to the chosen home for the first
// night, as the onboarding has it (the intro's own scenes are content the project does not hold). The dresser shows the player's own
// clothes. Art is blank.
using System;
using System.Collections.Generic;
using System.Linq;
using MelroTia.UI;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;
using UnityEditor.Events;
using Object = UnityEngine.Object;

public static partial class BootAssets
{
    const string RegisterState = "GameStateUICharRegister";
    static CysaniaConfig firstNight;

    static void Character()
    {
        var ended = Asset<GenericEvent>("IntroEnds"); // the intro's end, or its skip
        var home = Resources.Load<GameStateUISelectHome>("GameStates/GameStateUISelectHome");
        UI(home, null);
        (home.LaunchScreen, home.launchEvent, home.IsFullScreenUI, home.EnableCancel) = (SelectHome(ended), ended, true, false);
        var creation = Resources.Load<GameStateUIGeneric>("GameStates/GameStateUICharCreation");
        creation.LaunchScreen = Creation("UICharCreation", true, RegisterState);
        State<GameStateUIGeneric>(RegisterState, s => { UI(s, null); (s.LaunchScreen, s.IsFullScreenUI, s.EnableCancel) = (RegisterScreen(), true, false); });
        var dresser = Resources.Load<GameStateUIGeneric>("GameStates/GameStateUIDresser");
        (dresser.LaunchScreen, dresser.EnableCancel) = (Creation("UIDresser", false, "None"), false); // its screen's Cancel goes back to the sections, or leaves
        Wardrobe();
        var logic = Asset<VisualLogic>("NewGameIntro");
        var begin = logic.AddNode<EntryInitLogicNode>();
        var choice = logic.AddNode<ChangeStateAction>();
        choice.gameState = "GameStateUISelectHome";
        begin.GetOutputPort("next").Connect(choice.GetInputPort("Previous"));
        // The register's end takes the player's control (GameStateNoControl): he goes to the chosen home, in at its door, with its first night.
        var changed = logic.AddNode<EntryEventNode>();
        changed.eventTriggered = Asset<StringEvent>(EventName(nameof(GameStateManager.GameStateChangedEvent), typeof(StringEvent)));
        var registered = logic.AddNode<StringCondition>();
        registered.b = nameof(GameStateNoControl);
        var toHome = logic.AddNode<ChangeSceneAction>();
        (toHome.scene, toHome.preferredWalkpoint, toHome.forceHappenName) = (SceneType.Home_Basic, Point(Constants.Home_Basic_Exit, SceneType.Home_Basic), "FirstNight");
        changed.AddDynamicOutput(typeof(string), fieldName: nameof(StringEventData.Text)).Connect(registered.GetInputPort("a"));
        changed.GetOutputPort("next").Connect(registered.GetInputPort("Previous"));
        registered.GetOutputPort("A_Equals_B").Connect(toHome.GetInputPort("Previous"));
        firstNight = EngineHost.CreatePrefab("FirstNight").AddComponent<CysaniaConfig>(); // the home's happening that brings it: the day ends there
        Set(firstNight, "InitialGameState", nameof(GameStateDayEnds));
        Set(firstNight, "_filters", new CustomFilter { Filters = At(SceneType.None) }); // on no day of its own
        var film = Asset<TimelineAsset>("NewGameIntro"); // the intro's film (its art is blank): at its end, the home choice opens
        film.CreateTrack<SignalTrack>("Signal Track").CreateMarker<SignalEmitter>(3d).asset = Asset<SignalAsset>("IntroEnds");
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (mode != LoadSceneMode.Single || scene.name != nameof(SceneType.GameStart)) return;
            var intro = new GameObject("NewGameIntro");
            intro.SetActive(false); // its listener holds the logic as it is enabled (and listens for its events), as the prefab's does
            intro.AddComponent<VisualLogicListener>().logic = logic;
            intro.SetActive(true);
            var reaction = new UnityEngine.Events.UnityEvent();
            UnityEventTools.AddPersistentListener(reaction, ended.Broadcast);
            var receiver = intro.AddComponent<SignalReceiver>();
            receiver.AddReaction(((SignalEmitter)film.GetOutputTracks().First().GetMarker(0)).asset, reaction);
            var director = intro.AddComponent<PlayableDirector>();
            director.playableAsset = film;
            director.SetGenericBinding(film.GetOutputTracks().First(), receiver);
            intro.AddComponent<GameEventListener>().SetEvent(ended, _ => director.Stop()); // the skip ends the film as its end does
        };
    }

    // The wardrobe, a workbench a new home comes with (as the computer and the desks): its shortcut opens the dresser.
    static void Wardrobe()
    {
        var wardrobe = Workbench("workbench_fashion", DB.FurnitureItemType.WorkbenchFashion, 2);
        Interactive<InteractiveMultipleContextualCustom>(wardrobe, null, ("InteractionSouth", "_ui_shortcuts_show_clothes", wardrobe.gameObject.AddComponent<ItemActionWorkbenchFashion>().OpenDresser));
    }

    // The home choice: after the landlord's question (yes: the three homes to choose from; no: back to the main menu), a home confirmed
    // is the player's, and the landlord's last words lead on; a key pressed during the intro offers to skip it.
    static UISelectHome SelectHome(GenericEvent intro)
    {
        var screen = Screen<UISelectHome>();
        screen.gameObject.AddComponent<CanvasGroup>(); // not interactable while a home is confirmed
        Set(screen, "eventSkipIntro", intro);
        var homes = Get<GameObject>(screen, "PanelSelectHome").transform; // shown with the homes to choose from, hidden once one is confirmed
        Set(screen, "UISelectHomeButtons", new[] { EMapSpot.home_center, EMapSpot.home_port, EMapSpot.home_hall }.Select((spot, i) =>
        {
            var button = Child<UISelectHomeButton>(homes, spot.ToString());
            (button.spot, button.transform.localPosition) = (spot, new Vector3(400f * i, 0f, 0f)); // in a row, left to right, as the stick moves
            Clickable(button, button.OnClick);
            return button;
        }).ToArray());
        Set(screen, "homeSprites", Enumerable.Range(0, 3).Select(i => new Sprite { name = "home" + i }).ToArray());
        Set(screen, "homeStrings", new[] { "_ui_selecthome_center", "_ui_selecthome_port", "_ui_selecthome_hall" });
        LocaleKey Key(string key) => new LocaleKey { key = key };
        Set(screen, "PreSelectHomeDialogue", new List<UISelectHomeDialogue> { new UISelectHomeDialogue { title = Key("_ui_selecthome_landlord"), text = Key("_ui_selecthome_question"),
            hasResponse = true, positiveResponse = Key("_common_yes"), negativeResponse = Key("_common_no") } });
        Set(screen, "PostSelectHomeDialogue", new List<UISelectHomeDialogue> { new UISelectHomeDialogue { title = Key("_ui_selecthome_landlord"), text = Key("_ui_selecthome_welcome"),
            positiveResponse = Key(""), negativeResponse = Key("") } });
        var panel = Get<UISelectHomePanelDialogue>(screen, "PanelDialogue");
        var answers = Get<GameObject>(panel, "buttonsPanel");
        foreach (var (name, call) in new (string, UnityEngine.Events.UnityAction)[] { ("m_positiveButton", panel.OnButtonPositive), ("m_negativeButton", panel.OnButtonNegative) })
        {
            var button = EngineHost.CreatePrefab(name, answers.transform).AddComponent<UIButtonBase>();
            UnityEventTools.AddPersistentListener(button.onClick, call);
            Set(panel, name, Child<TMPro.TextMeshProUGUI>(button, "Label"));
            if (name == "m_positiveButton") Set(panel, "m_firstButton", button);
        }
        RawImage(Get<UICharacterRawImage>(screen, "rawImage"));
        Complete(screen);
        return screen;
    }

    // A character's picture: its camera rig (the character under its anchor) renders to the raw image.
    static void RawImage(UICharacterRawImage image)
    {
        Parts(image, 0);
        Parts(Get<SteadyCamController>(image, "m_steadyCamController_prefab"), 0);
    }

    // The creation screen (a new character: the clothes of the start, kept as the player's own) or the dresser (the player's own clothes):
    // a section per kind of clothes, each listing its items as toggles; the look confirmed is kept and portrayed.
    static UICharCreation Creation(string name, bool newCharacter, string destination)
    {
        var screen = Screen<UICharCreation>();
        screen.name = screen.gameObject.name = name;
        Set(screen, "loadDefaultClothes", newCharacter);
        Set(screen, "deletePrevClothes", newCharacter);
        Set(screen, "loadDefaultCustomization", newCharacter); // a new character starts from the startup clothes, and its sections have no going back
        Set(screen, "enableCancel", !newCharacter);
        Set(screen, "destinationState", destination);
        var type = typeof(UICharCreation).GetNestedType("CharCreationButtonData", System.Reflection.BindingFlags.NonPublic);
        var sections = Array.CreateInstance(type, 2);
        foreach (var (kind, i) in new[] { (InventoryItemType.Torso, 0), (InventoryItemType.Legs, 1) })
        {
            var section = Activator.CreateInstance(type);
            Set(section, "Type", kind);
            Set(section, "AssetsKey", "Items");
            Set(section, "Button", Child<UIButtonBase>(screen, kind.ToString())).transform.localPosition = new Vector3(0f, -100f * i, 0f); // in a column, as the stick moves
            Set(section, "newClothIcon", EngineHost.CreatePrefab("New", Get<UIButtonBase>(section, "Button").transform));
            Set(section, "animChangeClothes", Animation("ChangeClothes", 1f));
            sections.SetValue(section, i);
        }
        Set(screen, "charCreationButtons", sections);
        var toggle = Get<UICharCreationItemToggle>(screen, "itemButton_prefab");
        Parts(toggle, 0);
        Object.DestroyImmediate(toggle.item.gameObject, true);
        Object.DestroyImmediate(toggle.m_Toggle.gameObject, true);
        toggle.m_Toggle = toggle.gameObject.AddComponent<UnityEngine.UI.Toggle>(); // an item's button is its toggle, which the screen selects for a pad
        foreach (var t in new[] { toggle, Get<UICharCreationItemToggle>(screen, "itemButtonMale"), Get<UICharCreationItemToggle>(screen, "itemButtonFemale") })
            t.m_itemIcon.gameObject.AddComponent<CanvasGroup>(); // a locked item's icon fades
        foreach (var sex in new[] { "itemButtonMale", "itemButtonFemale" }) // the skin's choices, in its group, shown as the skin section opens
            Get<UICharCreationItemToggle>(screen, sex).transform.SetParent(Get<UnityEngine.UI.ToggleGroup>(screen, "skinToggleGroup").transform, false);
        Get<Transform>(screen, "itemButton_container").gameObject.AddComponent<UnityEngine.UI.ToggleGroup>();
        Rows(Get<Transform>(screen, "itemButton_container"), 4); // the items in rows of four
        Set(screen, "m_oilPaintingFilter", new Material(Shader.Find("Unlit/Texture")) { name = "OilPainting" });
        RawImage(Get<UICharacterRawImage>(screen, "characterRawImage"));
        Complete(screen);
        return screen;
    }

    // The register: the player's name (given by the platform's name, or typed, or drawn at random), the channel's name, the birthday's day
    // and season, the platform the player prefers.
    static UICharRegister RegisterScreen()
    {
        var screen = Screen<UICharRegister>();
        Set(screen, "platormIcons", Enumerable.Range(0, 3).Select(i => new Sprite { name = "platform" + i }).ToList());
        Set(screen, "platormNames", Enumerable.Range(0, 3).Select(i => new LocaleKey { key = "_platform_" + i }).ToList());
        Set(screen, "openingAnimation", new AnimationClip { name = "Opening", length = 0.5f });
        Set(screen, "exitState", nameof(GameStateNoControl));
        foreach (var (field, open, random, y) in new[] { ("inputName", "inputNameButton", "randomNameButton", 0f), ("inputChannel", "inputChannelButton", "randomChannelButton", -100f) })
        { // the name's row over the channel's, as the stick moves: each field's button (which opens its field, that the stick passes over) and its dice
            Get<UIButtonBase>(screen, open).transform.localPosition = new Vector3(0f, y, 0f);
            Get<UIButtonBase>(screen, random).transform.localPosition = new Vector3(400f, y, 0f);
            Unreached(Get<TMPro.TMP_InputField>(screen, field));
        }
        foreach (var (list, y) in new[] { ("birthday_day", -200f), ("birthday_season", -300f) }) // the birthday's day, then its season, under the channel's row, each between its arrows, shown in its text
        {
            Get<UICommonDropdownList>(screen, list).transform.localPosition = new Vector3(0f, y, 0f);
            Set(Get<UICommonDropdownList>(screen, list), "type", UICommonDropdownList.UICommonDropdownListType.Text);
            foreach (var (arrow, x) in new[] { ("m_buttonLeft", 0f), ("m_buttonRight", 400f) }) Set(Get<UICommonDropdownList>(screen, list), arrow, Child<UIButtonBase>(Get<UICommonDropdownList>(screen, list), arrow)).transform.localPosition = new Vector3(x, 0f, 0f);
        }
        Set(Get<UICommonDropdownList>(screen, "birthday_day"), "items", Enumerable.Range(1, 28).Select(d => new UICommonDropdownList.UICommonDropdownListItem { text = d.ToString() }).ToList());
        Set(Get<UICommonDropdownList>(screen, "birthday_season"), "items", new[] { "Spring", "Summer", "Autumn", "Winter" }
            .Select(s => new UICommonDropdownList.UICommonDropdownListItem { text = "_common_season_" + s }).ToList()); // the seasons' names, as the game's dates name them
        Complete(screen);
        return screen;
    }
}
