// Around the game as the project holds it: the first scenes (logos, title, main menu with its own NorsatixController), the alert popups,
// the error reporter and the licence check in the game scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelroTia;
using MelroTia.Manager;
using MelroTia.SavedataSystem;
using MelroTia.UI;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;
using Object = UnityEngine.Object;

public static partial class BootAssets
{
    static void Around()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "Splashscreen") Title();
            else if (scene.name == "MainMenu") MainMenu();
            else if (Enum.TryParse<SceneType>(scene.name, out _)) new GameObject("LicenceCheck").AddComponent<SteamGuybrushDetector>();
        };
        new GameObject("ReportLog").AddComponent<ReportLog>();
        new GameObject("LicenceCheck").AddComponent<SteamGuybrushDetector>();
        State<GameStateUIGeneric>("GameStateUIMainMenuSettings", s => { UI(s, null); s.PlayerStateOnCancel = "GameStateUIMainMenu"; });
        State<GameStateUIGeneric>("GameStateUIMainMenu", s => s.LaunchScreen = MenuScreen());
        var pause = Screen<UIMobileMenu>();
        var pauseColumn = new[] { "m_buttonContinue", "m_buttonSettings", "m_buttonExitGame" }.Select(f => Get<UIButtonBase>(pause, f)).ToArray();
        foreach (var button in pauseColumn) button.transform.SetParent(Get<UINavigableGroup>(pause, "m_navGroup").transform, false); // in the pause menu's navigation group
        Stack(pauseColumn);
        Resources.Load<GameStateUIGeneric>("GameStates/GameStateUIMobileMenu").LaunchScreen = pause;
        var cheats = Resources.Load<GameStateUIGeneric>("GameStates/GameStateCheats");
        UI(cheats, null);
        cheats.LaunchScreen = Cheats();
        Cards();
        Phone();
        var settingsScreen = SettingsScreen();
        foreach (var n in new[] { "GameStateUISettings", "GameStateUIMainMenuSettings" }) Resources.Load<GameStateUIGeneric>("GameStates/" + n).LaunchScreen = settingsScreen;
        Resources.Load<GameStateUIGeneric>("GameStates/GameStateUISettings").PlayerStateOnCancel = "GameStateUIMobileMenu"; // back to the pause menu it opens from
    }

    // The first scene of the build (the start begins behind it): the platform's object, the logos' video, then the title screen once the platform
    // is prepared.
    public static void Splash()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += SceneLoaded;
        new GameObject("SteamManager").AddComponent<SteamManager>();
        var logos = EngineHost.CreatePrefab("Splashscreen_logos").AddComponent<Splashscreen_logos>();
        Set(logos, "videoPlayer", Child<VideoPlayer>(logos, "Logos"));
        logos.settings = settings;
        Object.Instantiate(logos);
    }

    // What the first scenes leave to the start's boot, which begins behind them: the platform's object (kept across scenes) and the platform
    // prepared, as the logos prepare it.
    public static void Platform()
    {
        new GameObject("SteamManager").AddComponent<SteamManager>();
        PreparePlatform.Get.Init();
    }

    static void Title()
    {
        var title = EngineHost.CreatePrefab("Splashscreen").AddComponent<Splashscreen>();
        Set(title, "gameSettings", settings);
        title.pressText = Child<TextMeshProUGUI>(title, "PressText");
        Object.Instantiate(title);
    }

    // The managers the main menu scene's own NorsatixController holds: saves, settings, UI and input, data (a new game is made here), scenes, time (the UI states
    // set its scale), states, sound.
    static readonly Type[] menuManagers = { typeof(FileManager), typeof(SaveGamedataManager), typeof(SettingsManager), typeof(AssetsManager), typeof(UIManager),
        typeof(InputManager), typeof(IconsManager), typeof(DataManager), typeof(SceneManager), typeof(TimeManager), typeof(GameStateManager), typeof(SoundManager) };

    // The main menu scene: its NorsatixController (no HUD), whose first game state shows the menu screen.
    static void MainMenu()
    {
        var controller = Prefab<NorsatixController>("NorsatixController");
        var managers = Managers().FindAll(m => menuManagers.Contains(m.GetType()));
        Set(managers.OfType<UIManager>().First(), "_uiHUDPrefab", (UIHUD)null);
        Set(managers.OfType<GameStateManager>().First(), "InitialGameState", "GameStateUIMainMenu");
        Set(controller, "managers", managers);
        Object.Instantiate(controller);
    }

    // The menu screen, whose load panel (making its slots from a slot prefab) and what's-new panel open from it; its settings return to it.
    static UIMainMenu MenuScreen()
    {
        var menu = Screen<UIMainMenu>();
        menu.settingsGameState = Resources.Load<GameStateUIGeneric>("GameStates/GameStateUIMainMenuSettings");
        Set(menu, "whatsNewVideoLocation", "/WhatsNew");
        Set(menu, "whatsNewVideoExtension", ".mp4");
        Object.DestroyImmediate(menu.loadGamePanel.slotTemplate.gameObject, true);
        var slot = Prefab<LoadGameSlot>("LoadGameSlot");
        slot.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(1200f, 160f);
        Set(slot, "bttnConfirm", slot.gameObject.AddComponent<UIButtonBase>()); // the slot is its confirm button, which the panel selects for a pad
        menu.loadGamePanel.slotTemplate = Parts(slot);
        menu.loadGamePanel.slotsAnchor.gameObject.AddComponent<VerticalLayoutGroup>(); // the slots in a column, as the stick moves
        menu.loadGamePanel.gameObject.SetActive(false);
        menu.newUpdateInfoGO.gameObject.SetActive(false);
        Parts(Template<VersionUpdateDotButton>(menu.newUpdateInfoGO, "_dotButton"), 0); // a dot per video, a template the panel copies
        var update = menu.newUpdateInfoGO; // what's new: its next and previous buttons, heeding the mouse while it is over them
        foreach (var (f, call) in new (string, UnityAction<bool>)[] { ("_nextButton", update.OnNextButtonClick), ("_previousButton", update.OnPreviousButtonClick) })
        {
            var button = Get<GameObject>(update, f).AddComponent<UIButtonBase>();
            UnityEventTools.AddBoolPersistentListener(button.onClick, call, false);
            UnityEventTools.AddPersistentListener(button.onEnter, update.OnEnterButton);
            UnityEventTools.AddPersistentListener(button.onExit, update.OnExitButton);
        }
        var column = new[] { menu.but_continue, menu.but_newgame, menu.but_loading, menu.but_settings, menu.but_exitGame }; // top to bottom, as the pad moves
        Stack(column);
        menu.but_newUpdateInfo.transform.localPosition = new Vector3(400f, 0f, 0f); // what's new beside continue, not on it
        // The menu's buttons in its navigation group, beside the list of saves within the menu's own group, which lets them be navigated.
        foreach (var button in column.Append(menu.but_newUpdateInfo)) button.transform.SetParent(menu.navGroup.transform, false);
        foreach (var part in new Component[] { menu.navGroup, menu.loadGamePanel }) part.transform.SetParent(menu.MainMenuNavGroup.transform, false);
        Set(menu.MainMenuNavGroup, "_navigable", true);
        PadEvents(menu, menu.OnPCControllerLost, menu.OnPcControllerReconected);
        return menu;
    }

    // A screen's answers to the pad lost and regained.
    static void PadEvents(Component screen, UnityAction lost, UnityAction regained)
    {
        foreach (var (e, call) in new[] { ("deviceLostEvent", lost), ("deviceRegainedEvent", regained) })
            UnityEventTools.AddVoidPersistentListener(Listen(screen, e, Asset<GenericEvent>(EventName(e, typeof(GameEvent)))), call);
    }

    // The settings screen: its gameplay, sounds and graphics panels with their sliders (the language and resolution sliders list the values
    // their panel gives them, between two arrows), the volume sliders calling their panel as the inspector wires them.
    static UISettings SettingsScreen()
    {
        var screen = Prefab<UISettings>("UISettings");
        screen.gameObject.AddComponent<Canvas>();
        var panels = new List<UISettings.PanelData>();
        foreach (var (type, kind) in new[] { (UISettings.EPanel.Gameplay, typeof(UISettingsGameplay)), (UISettings.EPanel.Sounds, typeof(UISettingsSounds)), (UISettings.EPanel.Graphics, typeof(UISettingsGraphics)) })
        {
            var panel = (UISettingsPanel)Parts((Component)EngineHost.CreatePrefab(type.ToString(), screen.transform).AddComponent(kind), 1);
            panels.Add(new UISettings.PanelData { Type = type, Panel = panel, Locale = new LocaleKey { key = "_ui_settings_" + type.ToString().ToLower() } });
        }
        Set(screen, "m_panels", panels);
        Set(screen, "UISettingsGameplay", (UISettingsGameplay)panels[0].Panel);
        Object.DestroyImmediate(Get<UISettingsOption_keyborard>(panels[0].Panel, "settingsController").gameObject, true); // the controller option is the controller's slider, hidden where it can't be changed
        Set(panels[0].Panel, "settingsController", Get<UISlider>(panels[0].Panel, "_sliderController").gameObject.AddComponent<UISettingsOption_keyborard>());
        Parts(screen);
        Object.DestroyImmediate(Get<UICommonTopNavigation>(screen, "uICommonTopNavigation").gameObject, true); // one top navigation, its tabs the pad's shoulders change
        Set(screen, "uICommonTopNavigation", Get<UICommonTopNavigation>(screen, "m_topNavigation"));
        foreach (var slider in screen.GetComponentsInChildren<UISlider>(true))
            if (slider.name is "_sliderLanguage" or "_sliderResolution")
            {
                Set(slider, "_type", ESliderType.Procedural);
                foreach (var arrow in new[] { "_arrowLeft", "_arrowRight" }) Get<RectTransform>(slider, arrow).gameObject.AddComponent<UnityEngine.UI.Image>();
            }
            else slider.Slider.maxValue = slider.name == "_sliderTextSpeed" ? 2 : slider.name == "_sliderQuality" ? QualitySettings.names.Length - 1 : 1;
        foreach (var slider in screen.GetComponentsInChildren<UISlider>(true)) slider.Slider.wholeNumbers = true; // an option a step of the stick
        // The other sliders' choices, as the code counts them: a label each, in a row right of the slider, the chosen one in its colour.
        foreach (var (name, choices) in new[] { ("_sliderTextSpeed", Enum.GetNames<GameSettings.TextSpeed>()), ("_sliderFormatHour", Enum.GetNames<GameSettings.FormatHour>()),
            ("_sliderController", Enum.GetNames<GameSettings.GameController>()), ("_sliderQuality", QualitySettings.names), ("_sliderMode", new[] { nameof(FullScreenMode.Windowed), nameof(FullScreenMode.FullScreenWindow) }) })
        {
            var slider = screen.GetComponentsInChildren<UISlider>(true).Single(s => s.name == name);
            Set(slider, "_defaultColor", Color.gray); Set(slider, "_selectedColor", Color.white);
            Set(slider, "_textValues", choices.Select((c, i) => { var label = Child<TextMeshProUGUI>(slider, c); (label.text, label.transform.localPosition) = (c, new Vector3(300f + 200f * i, 0f, 0f)); return label; }).ToList());
        }
        Object.DestroyImmediate(Get<GameObject>(panels[0].Panel, "_gamepadOption"), true); // the gamepad option is the controller's first choice, shown while a pad is plugged in
        Set(panels[0].Panel, "_gamepadOption", Get<List<TextMeshProUGUI>>(Get<UISlider>(panels[0].Panel, "_sliderController"), "_textValues")[0].gameObject);
        Options(screen);
        PadEvents(screen, screen.OnPcControllerLost, screen.OnPcControllerReconected);
        var group = Get<UINavigableGroup>(screen, "m_navGroup"); // the panels in the settings' navigation group, their sliders in a column
        Set(group, "_navigable", true);
        foreach (var panel in panels.Select(p => p.Panel))
        {
            panel.transform.SetParent(group.transform, false);
            var column = panel.GetComponentsInChildren<UnityEngine.UI.Slider>(true);
            Stack(column);
            Object.DestroyImmediate(Get<UnityEngine.UI.Selectable>(panel, "m_firstSelected").gameObject, true);
            Set<UnityEngine.UI.Selectable>(panel, "m_firstSelected", column[0]); // the top slider, selected for a pad
        }
        var sounds = (UISettingsSounds)panels[1].Panel;
        foreach (var (f, set) in new (string, UnityEngine.Events.UnityAction<float>)[] { ("m_sliderMaster", sounds.UpdateMaster), ("m_sliderMusic", sounds.UpdateMusic), ("m_sliderVFX", sounds.UpdateVFX) })
            UnityEditor.Events.UnityEventTools.AddPersistentListener(Get<UnityEngine.UI.Slider>(sounds, f).onValueChanged, set);
        return screen;
    }

    // The cheats console: a tab for each panel of cheats (the player's progress, the game's setup, the network, the relations, the unlocks), the
    // panels' buttons and toggles calling their cheats as the prefab wires them; the progress makes a box (a number to set or to add) for each
    // stat, the relations a box for each contact (with where the contact is); cancel goes back to free roam.
    static UICheats Cheats()
    {
        var cheats = Screen<UICheats>();
        var panels = new[] { typeof(UICheatsPlayerProgress), typeof(UICheatsGameSetup), typeof(UICheatsNetwork), typeof(UICheatsRelations), typeof(UICheatsUnlocks) }
            .Select(t => Parts((Component)Child<RectTransform>(cheats, t.Name).gameObject.AddComponent(t), 2)).ToArray();
        cheats.cheatPanels = panels.Select(p => p.gameObject).ToList();
        Object.DestroyImmediate(cheats.firstSelected, true);
        for (int i = 0; i < panels.Length; i++)
        {
            var tab = Child<Button>(cheats, "Tab" + panels[i].GetType().Name["UICheats".Length..]);
            UnityEventTools.AddIntPersistentListener(tab.onClick, cheats.ActivatePanel, i);
            tab.transform.localPosition = new Vector3(200f * i, 100f, 0f); // the tabs in a row over the panels, as the stick moves
            if (i == 0) cheats.firstSelected = tab.gameObject;
        }
        var progress = (UICheatsPlayerProgress)panels[0];
        progress.playerProgresscheats = Enum.GetValues<CheatTemplate.CheatType>().Select(t => new CheatTemplate { type = t, showChangeButton = true }).ToArray();
        Object.DestroyImmediate(progress.numericCheat.gameObject, true);
        var numeric = progress.numericCheat = Parts(Prefab<UICheatsBoxNumeric>("CheatNumeric"), 1);
        UnityEventTools.AddObjectPersistentListener(numeric.inputFieldButton.AddComponent<Button>().onClick, numeric.FocusInputText, Unreached(numeric.inputField)); // the field's button opens it
        numeric.leftButton.transform.localPosition = new Vector3(200f, 0f, 0f); // right of it, set, then add
        numeric.rightButton.transform.localPosition = new Vector3(400f, 0f, 0f);
        Column(progress.playerProgressAnchor, numeric, 100f); // a box a row, each beside a row of the cheats' column
        progress.playerProgressAnchor.localPosition = new Vector3(200f, 50f, 0f);
        Object.DestroyImmediate(progress.tableCheat.gameObject, true); // a template, as the numeric box: a table cheat makes its copy
        progress.tableCheat = Parts(Prefab<UICheatsBoxXlsModifier>("CheatTable"), 1);
        Buttons(progress, progress.RecalculateRanking, progress.ResetTalentPoints, progress.ResetChallenges, progress.ResetTalentLevelSystem);
        UnityEventTools.AddPersistentListener(progress.upgradeHouseLevelButton.AddComponent<Button>().onClick, progress.UpgradeHouseLevel);
        progress.upgradeHouseLevelButton.transform.localPosition = new Vector3(0f, -400f, 0f); // under the cheats' column
        var setup = (UICheatsGameSetup)panels[1];
        Buttons(setup, setup.AdvanceSeason, setup.Teleport, setup.ChangeWeather, setup.ChangeBody);
        foreach (var missions in new[] { setup.mainQuestDropdown, setup.secondaryQuestDropdown, setup.friendshipQuestDropdown })
            UnityEventTools.AddObjectPersistentListener(Child<Button>(setup, "Load" + missions.name).onClick, setup.LoadMission, missions);
        UnityEventTools.AddObjectPersistentListener(setup.talentsButton.onClick, setup.LoadTalents, setup.talentsDropdown);
        UnityEventTools.AddPersistentListener(setup.stopTimeIndoorsToggle.onValueChanged, setup.ModifyTimeStoppedIndoors);
        UnityEventTools.AddPersistentListener(setup.noLimitedGiftsToggle.onValueChanged, setup.SetUnlimitedItems);
        var lists = new[] { setup.seasonDropDown, setup.scenesDropDown, setup.weatherDropDown, setup.bodyDropDown, setup.mainQuestDropdown, setup.secondaryQuestDropdown, setup.friendshipQuestDropdown, setup.talentsDropdown };
        var column = new[] { "AdvanceSeason", "Teleport", "ChangeWeather", "ChangeBody" }.Concat(lists[4..7].Select(l => "Load" + l.name)).Select(n => setup.transform.Find(n))
            .Concat(new Component[] { setup.talentsButton, setup.stopTimeIndoorsToggle, setup.noLimitedGiftsToggle }.Select(c => c.transform)).ToArray();
        Stack(column); // the cheats, the missions' loads, the talents' and the toggles in a column (all but the cheats stood on AdvanceSeason)
        for (int i = 0; i < lists.Length; i++) lists[i].transform.localPosition = column[i].localPosition + new Vector3(-400f, 0f, 0f); // each list left of the button that takes its choice
        var network = (UICheatsNetwork)panels[2];
        Child<TextMeshProUGUI>(Get<Button>(network, "_prefabButtonUpgrade"), "Label");
        UnityEventTools.AddBoolPersistentListener(Get<Button>(network, "_buttonImproveRoomLevel").onClick, network.UpgradeRoomLevel, true);
        UnityEventTools.AddPersistentListener(Get<Button>(network, "_buttonHireCollaborator").onClick, network.HireCollaborator);
        UnityEventTools.AddPersistentListener(Get<Button>(network, "_buttonAddBrandDealer").onClick, network.AddBrandDealer);
        var relations = (UICheatsRelations)panels[3];
        Object.DestroyImmediate(relations.relationCheat.gameObject, true);
        var relation = relations.relationCheat = Parts(Prefab<UICheatsBoxRelation>("CheatRelation"), 2);
        Buttons(relation, relation.Gift, relation.DecreaseRelationship, relation.IncreaseRelationship, relation.SetHater, relation.SkipMission);
        UnityEventTools.AddPersistentListener(relation.marryButton.AddComponent<Button>().onClick, relation.SetMarry);
        relation.marryButton.transform.localPosition = new Vector3(0f, -500f, 0f); // under the cheats: marry, then go where the contact is
        Get<Button>(relation.locationCheats, "_buttonTeleport").transform.localPosition = new Vector3(0f, -600f, 0f);
        Column(relations.RelationAnchor, relation, 800f); // the contacts' boxes in a column
        var unlocks = (UICheatsUnlocks)panels[4];
        Buttons(unlocks, unlocks.UnlockAllFurniture, unlocks.UnlockAllClothes, unlocks.UnlockGames, unlocks.UnlockConsoles, unlocks.UnlockIngredients,
            unlocks.UnlockAllDances, unlocks.UnlockMonocycle, unlocks.UnlockAllCards, unlocks.UnlockAllScreenplays, unlocks.UnlockPCComponents, unlocks.FixDron,
            unlocks.GetUniqueItem, unlocks.JumpNextDay, unlocks.UnlockSpecialItems, unlocks.UnlockCard, unlocks.ActivateTrend, unlocks.ForceBrokenComputer,
            unlocks.UnlockOnboardingFirstDay, unlocks.UnlockOnboarding);
        foreach (var (list, cheat) in new (Dropdown, UnityAction)[] { (unlocks.uniqueItemsDropDown, unlocks.GetUniqueItem), (unlocks.unlockReactionsDropDown, unlocks.UnlockCard), (unlocks.activateTrendsDropDown, unlocks.ActivateTrend) })
            list.transform.localPosition = unlocks.transform.Find(cheat.Method.Name).localPosition + new Vector3(-400f, 0f, 0f); // each list left of the cheat that takes its choice
        return cheats;
    }

    // A panel's buttons, one for each cheat, named by it and calling it, in a column as the stick moves.
    static void Buttons(Component panel, params UnityAction[] cheats)
    {
        foreach (var cheat in cheats) UnityEventTools.AddPersistentListener(Child<Button>(panel, cheat.Method.Name).onClick, cheat);
        Stack(cheats.Select(cheat => panel.transform.Find(cheat.Method.Name)));
    }

    // The recording's reaction cards, which the phone's card collection shows: two a new game starts with, one that comes with subscribers.
    static void Cards()
    {
        var tier = Asset<ReactionTierData>("Common");
        foreach (var (name, type, availability) in new[] { ("Laugh", ReactionType.Start, CardAvailability.OnStart), ("Wow", ReactionType.Mid, CardAvailability.OnStart), ("Cry", ReactionType.End, CardAvailability.Locked) })
        {
            var card = Asset<Reaction>(name);
            (card.reactionName, card.reactionType, card.availability, card.reactionTier) = (new LocaleKey { key = "_reaction_" + name.ToLower() }, type, availability, tier);
            card.unlockSubs = availability == CardAvailability.Locked ? 1000 : 0;
            EngineHost.RegisterResource("Reactions/" + name, card);
        }
    }

    // The phone's apps (once every part has added its own) in rows of four, left to right, as the stick moves; each app's install animator
    // on the app itself, which the phone hides while the app is not installed.
    static void PhoneGrid()
    {
        var apps = Get<MobileButtonData[]>(Get<UIMobileMenuPanel>(Resources.Load<GameStateUIGeneric>("GameStates/GameStateUIMobile").LaunchScreen, "m_menuPanel"), "_buttons");
        for (int i = 0; i < apps.Length; i++) apps[i].UIMobileButton.transform.localPosition = new Vector3(200f * (i % 4), -200f * (i / 4), 0f);
        foreach (var app in apps.Select(a => a.UIMobileButton)) { Object.DestroyImmediate(app.installAnimator.gameObject, true); app.installAnimator = app.gameObject.AddComponent<Animator>(); }
    }

    // A list's entries in a column (a layout group on the list), each entry's rect as tall as given, as the stick moves.
    static void Column(Component list, Component entry, float height)
    {
        list.gameObject.AddComponent<VerticalLayoutGroup>();
        (entry.transform as RectTransform ?? entry.gameObject.AddComponent<RectTransform>()).sizeDelta = new Vector2(600f, height);
    }

    // A list's entries in rows of so many cells (a grid layout on the list), as the stick moves.
    static void Rows(Component list, int columns)
    {
        var grid = list.gameObject.AddComponent<GridLayoutGroup>();
        (grid.constraint, grid.constraintCount) = (GridLayoutGroup.Constraint.FixedColumnCount, columns);
    }

    // A screen's parts one under another, top to bottom, as the stick moves.
    static void Stack(IEnumerable<Component> parts)
    {
        int i = 0;
        foreach (var part in parts) part.transform.localPosition = new Vector3(0f, -100f * i++, 0f);
    }

    // A control the stick passes over: pressed by its own key or the pad's shoulders, or only shown.
    static T Unreached<T>(T control) where T : UnityEngine.UI.Selectable
    {
        control.navigation = new UnityEngine.UI.Navigation { mode = UnityEngine.UI.Navigation.Mode.None };
        return control;
    }

    // The phone: its menu of apps (the player's profile, the contacts, the card collection, the social feed once the intro installed it),
    // each app's button opening the app's state; the contacts screen shows the friend list data its state loads.
    static void Phone()
    {
        var mobile = Screen<UIMobile>();
        var menu = Get<UIMobileMenuPanel>(mobile, "m_menuPanel");
        var known = new Dictionary<Type, Component> { [typeof(UIMobile)] = mobile };
        Set(menu, "_buttons", new[] { ("GameStateUIProfile", "_ui_mobile_app_profile", ""), ("GameStateUIFriendsList", "_ui_mobile_app_friends", ""),
            ("GameStateUIReactionsDeck", "_ui_mobile_app_deck", ""), ("GameStateUIUSocial", "_ui_mobile_app_instalife", "intro_phone_app_instalife_installed") }
            .Select(a =>
            {
                var button = Parts(Child<UIMobileButton>(menu, a.Item1), 1, known);
                var app = new MobileButtonData { Button = button.bttn, UIMobileButton = button, GameStateUI = a.Item1, appName = new LocaleKey { key = a.Item2 } };
                JsonUtility.FromJsonOverwrite($$$"""{"varCondition": {"activeConditionFlag": {"val": "{{{a.Item3}}}"}, "activeConditionFlagValidValue": 1}}""", app);
                return app;
            }).ToArray());
        Unreached(Get<UIButtonBase>(mobile, "backButtonKeyboard")); // the mouse's back, the pad's being B
        Set(mobile, "m_firstSelected", Get<MobileButtonData[]>(menu, "_buttons")[0].Button.gameObject); // the first app's button, selected for a pad
        Resources.Load<GameStateUIGeneric>("GameStates/GameStateUIMobile").LaunchScreen = mobile;
        var profile = Screen<UIProfile>();
        var player = Asset<UIProfileData>(nameof(UIProfileData));
        Set(profile.GetComponentInChildren<UIProfilePlayerPanel>(true), "data", player);
        Parts(Template<UIProfilePlayerPanelItem>(profile.GetComponentInChildren<UIProfilePlayerPanel>(true), "m_videosItem"), 1); // a video's entry, a template
        App("GameStateUIProfile", profile, player);
        var friends = Screen<UIFriendsList>();
        Hearts(Get<UICommonRelationship>(Get<UIFriendsListProfilePanel>(friends, "m_profilePanel"), "m_relationship"));
        var box = Get<UIFriendsListBox>(friends, "m_friendBox");
        box.gameObject.AddComponent<UnityEngine.UI.Image>();
        box.gameObject.AddComponent<UIButtonBase>();
        ((RectTransform)box.transform).sizeDelta = new Vector2(600f, 120f);
        Get<Transform>(friends, "m_anchorFriendsList").gameObject.AddComponent<VerticalLayoutGroup>(); // the contacts in a column, as the stick moves
        Parts(box.GetComponent<UITemplateInfoNPC>(), 0);
        var contacts = Asset<UIFriendListData>(nameof(UIFriendListData));
        Set(friends, "m_data", contacts);
        var likes = friends.GetComponentInChildren<UIFriendsListLikesPanel>(true); // three boxes for each level of liking, filled by the gifts found
        Set(likes, "m_data", contacts);
        foreach (var (level, anchor) in new[] { ("awesomeGifts", "AwesomeAnchor"), ("likeGifts", "LikeAnchor"), ("dislikeGifts", "DislikeAnchor"), ("detestGifts", "DetestAnchor") })
            Set(likes, level, Enumerable.Range(0, 3).Select(i => Parts(Child<UIFriendListItemLike>(Get<Transform>(likes, anchor), "Gift" + i), 0)).ToArray());
        State<GameStateUIGeneric>("GameStateUIFriendsList");
        App("GameStateUIFriendsList", friends, contacts);
        var deck = Screen<UIDeckCollection>();
        foreach (var (part, inside) in new[] { ("closeUpCard", "cardCloseUpGO"), ("closeUpCardEffectGO", "cardCloseUpGO"), ("closeUpCardEffectDesc", "closeUpCardEffectGO") })
            deck.transform.Find(part).SetParent(Get<GameObject>(deck, inside).transform, false); // the card's close-up: the card and its effect, in the part the code shows and hides
        Options(deck);
        var card = Get<UIDeckCard>(deck, "UIDeckCardPref"); // a card: pointed at, it is seen and offers its close-up; clicked, it shows it
        Get<GameObject>(card, "newCardGO").SetActive(false); // its new mark, shown on a card unlocked and not seen
        Clickable(card, card.OnClickCard);
        UnityEventTools.AddPersistentListener(card.GetComponent<UIButtonBase>().onEnter, card.OnCardEnter);
        UnityEventTools.AddPersistentListener(card.GetComponent<UIButtonBase>().onExit, card.OnCardExit);
        card.transform.SetParent(null, false); // a prefab of its own, not a card on show
        Rows(Get<RectTransform>(deck, "deckArea"), 5); // the cards in rows of five
        Set(deck, "panels", new List<GameObject> { Child<RectTransform>(deck, "Cards").gameObject, Album(deck) });
        App("GameStateUIReactionsDeck", deck, null, false); // the collection goes back itself
    }

    // A phone app's state: its screen, the data it loads, back to the phone on cancel (unless the screen goes back itself).
    static void App(string state, UIScreen screen, UIGenericData data, bool cancel = true)
    {
        var s = Resources.Load<GameStateUIGeneric>("GameStates/" + state);
        UI(s, data);
        (s.LaunchScreen, s.IsFullScreenUI, s.PlayerStateOnCancel, s.EnableCancel) = (screen, true, "back", cancel);
    }

    // Each top navigation's option: a toggle the navigation makes copies of.
    static void Options(Component screen)
    {
        foreach (var nav in screen.GetComponentsInChildren<UICommonTopNavigation>(true))
        {
            var option = Prefab<UnityEngine.UI.Toggle>("Option");
            option.gameObject.AddComponent<RectTransform>();
            Unreached(option); // changed with the pad's shoulders
            Set(nav, "m_optionObject", Parts(option.gameObject.AddComponent<UICommonToggle>(), 0).gameObject);
        }
    }

    // The alert and confirmation popups: a message and two buttons with their labels.
    static void Popups(UIManager m)
    {
        var alert = Prefab<UIAlertPopup>("UIAlertPopup");
        alert.gameObject.AddComponent<Canvas>();
        Set(alert, "m_text", Child<TextMeshProUGUI>(alert, "Message"));
        var data = typeof(UIAlertPopup).GetNestedType("UIButtonData", BindingFlags.NonPublic);
        foreach (var b in new[] { "m_successButton", "m_cancelButton" })
        {
            var button = Child<UIButtonBase>(alert, b);
            Set(alert, b, Activator.CreateInstance(data, button, Child<TextMeshProUGUI>(button, "Label")));
        }
        foreach (var type in new[] { PopupType.UIAlert, PopupType.UIConfirm }) Get<PopupPrefabsDictionary>(m.popups, "popupsList")[type] = alert;
        HomePopups(m);
    }

    static T Get<T>(object o, string field)
    {
        for (var t = o.GetType(); t != null; t = t.BaseType)
            if (t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f) return (T)f.GetValue(o);
        throw new MissingFieldException(o.GetType().Name, field);
    }
}
