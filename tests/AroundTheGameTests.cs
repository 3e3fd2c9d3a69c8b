using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using MelroTia;
using MelroTia.SavedataSystem.Internal;
using MelroTia.UI;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using static Play;

// Around the game: new game, saves and settings from the menus, localization, the phone, cheats, error reports, splash and main menu.
public class AroundTheGameTests : BootFixture
{
    // A new game in free roam (the start's boot), then the player goes on.
    void NewGame() => Assert.NotEqual(1, Run(60));

    static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    // Back to the main menu from the pause menu (confirmed), past the menu's what's-new panel.
    static UIMainMenu ToMainMenu()
    {
        Frames(30, () => Press(InputManager.inputs.Walking.ShowPause));
        Click(Get<UIButtonBase>(Assert.IsType<UIMobileMenu>(UIManager.get.currentScreen), "m_buttonExitGame"));
        Frames(600, Confirm);
        Assert.Equal(0, Boot.Exceptions); // nothing threw on the way out
        var menu = Find<UIMainMenu>();
        Assert.True(NorsatixController.Instance.IsInitialized);
        if (menu.newUpdateInfoGO.gameObject.activeSelf) Frames(30, () => Press(InputManager.inputs.UI.CancelClick));
        return menu;
    }

    // Yes to the question of the popup on screen.
    static void Confirm()
    {
        var popup = Find<UIAlertPopup>();
        Assert.True(popup.gameObject.activeSelf);
        Yes(popup);
    }

    [Fact]
    public void NewGameFromTheMainMenu()
    {
        NewGame();
        string bootId = GameManager.GameId;
        var menu = ToMainMenu();
        Assert.True(SteamHelper.IsInitialized); // the platform the first scenes left, kept across scenes
        Assert.False(menu.newUpdateInfoGO.gameObject.activeSelf);
        string Icons() => Get<UnityEngine.U2D.SpriteAtlas>(IconsManager.get, "currentGamepadIcons").name;
        var pad = Plug(); // plugged in, as the pad reports itself
        try
        {
            Frames(10);
            Assert.Equal("gamepadIconsPlaystation", Icons()); // the pad's buttons shown
        }
        finally { InputSystem.RemoveDevice(pad); }
        Frames(10);
        Assert.Equal("gamepadIconsKeyboard", Icons());
        Assert.Equal(0, Boot.Exceptions);
        Click(menu.but_newgame, 600);
        Assert.Equal("GameStart", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(NorsatixController.Instance.IsInitialized);
        Assert.NotEqual(bootId, GameManager.GameId);
        Assert.Equal(31, GameManager.GameId.Length);
        Assert.Equal(GameManager.GameId, GameManager.LastUsedGamedId);
        var data = DataManager.get;
        Assert.NotNull(data.db.SaveGame.GetByID(1));
        Assert.Equal(data.youtuber.id, data.db.SaveGame.GetByID(1).youtuber);
        Assert.NotNull(data.utubeChannel);
        Assert.Contains(data.db.Channel.Fill(), c => c.owner != data.youtuber.id); // the rival channels
        Assert.NotEmpty(data.db.YoutuberData.Fill()); // what the player has with each character
        Assert.Equal(new[] { "cloth_pants_basic", "cloth_shirt_basic" }, data.db.Inventory.Fill().Where(i => i.space == InventorySpace.CurrentDressing).Select(i => i.id_item).OrderBy(n => n));
        Assert.Equal(new[] { "Laugh", "Wow" }, data.db.ReactionUnlocked.GetAllUnlockedReactions().Select(r => r.name).OrderBy(n => n)); // the cards of the start
        Assert.Equal("GameStateUISelectHome", GameStateManager.get.currentState.name); // its intro, where the home is chosen
    }

    // A pad that reports no maker, plugged in on the main menu: the menu takes it, its first button selected for the pad.
    [Fact]
    public void APadWithNoMakerIsTakenOnTheMainMenu()
    {
        NewGame();
        var menu = ToMainMenu();
        var pad = InputSystem.AddDevice<Gamepad>();
        try
        {
            Frames(10);
            Assert.True(InputManager.get.ControllerActive);
            Assert.Same(menu.but_newgame.gameObject, Selected());
            Assert.Equal(0, Boot.Exceptions);
        }
        finally { InputSystem.RemoveDevice(pad); }
    }

    // Two games saved, each by its night: the boot's, then one begun from the menu. Continue takes the last played; with a pad alone, the
    // list of saves shows the newest first, the stick reaches the older one and A loads it; Y then A deletes it, then the other, and the
    // list, with no game left, closes.
    [Fact]
    public void SavedGamesAreContinuedAndWithAPadListedLoadedAndDeletedFromTheMainMenu()
    {
        NewGame();
        string id = GameManager.GameId;
        Money(4321f);
        var cheats = Cheats(); // talent points and tickets too, as the developers' console sets them
        Click(cheats, "TabPlayerProgress");
        foreach (var box in cheats.GetComponentsInChildren<UICheatsBoxNumeric>().Where(b => b.textName.text is "TalenPoints" or "TubiTickets"))
        {
            box.inputField.text = "7";
            Click(box.leftButton, 10);
        }
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        EndDay(); // the night saves the game
        float money = DataManager.get.saveGame.money;
        Creator.NewGameAtHome();
        string newest = GameManager.GameId;
        var menu = ToMainMenu();
        Assert.True(menu.but_continue.interactable);
        Click(menu.but_continue, 600); // the last game played
        Assert.Equal((newest, nameof(SceneType.Home_Basic)), (GameManager.GameId, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name));
        var pad = Plug();
        try
        {
            void Down() => Stick(0f, -1f);
            LoadGameSlot Older() // the list opened from the menu, the stick down from the newest slot to the older
            {
                menu = ToMainMenu();
                Down();
                Down();
                Frames(60, () => Press(InputManager.inputs.UI.Submit));
                var slots = menu.loadGamePanel.GetComponentsInChildren<LoadGameSlot>();
                Assert.Same(slots[0].gameObject, Selected());
                Down();
                Assert.Same(slots[^1].gameObject, Selected());
                return slots[^1];
            }
            var slot = Older();
            Assert.Equal(LocaleManager.formatNumber(money, 0), Get<TMPro.TextMeshProUGUI>(slot, "_textMoney").text);
            Frames(600, () => Press(InputManager.inputs.UI.Submit)); // loaded from its slot
            Assert.Equal((id, nameof(SceneType.Home_Basic), money), (GameManager.GameId, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, DataManager.get.saveGame.money));
            Assert.Equal((7, 7), (DataManager.get.saveGame.current_talent_points, DataManager.get.saveGame.tubi_tickets)); // kept, not migrated as an older version's
            void Delete()
            {
                Frames(30, () => Press(InputManager.inputs.UI.AlternateButton1));
                Frames(60, () => Press(InputManager.inputs.UI.Submit)); // yes
            }
            Older();
            Delete();
            Assert.Equal(new[] { newest }, SaveGamedataManagerBase.get.GetAllSavegames());
            Assert.Same(Assert.Single(menu.loadGamePanel.GetComponentsInChildren<LoadGameSlot>()).gameObject, Selected());
            Delete();
            Assert.False(SaveGamedataManagerBase.get.ExistsAnySavegame());
            Assert.False(menu.loadGamePanel.gameObject.activeSelf); // no game left to list
            Assert.False(menu.but_continue.interactable);
        }
        finally { InputSystem.RemoveDevice(pad); }
    }

    [Fact]
    public void LogosTitleAndMainMenuForAKeyboardPlayerOnAFirstStart()
    {
        string root = Boot.FindRoot(AppContext.BaseDirectory);
        EngineHost.Reset("Splashscreen_logos");
        (EngineHost.DataFolder, EngineHost.PersistentDataFolder) = (Path.Combine(root, "assets"), folder);
        (EngineHost.StreamingAssetsFolder, EngineHost.ResourcesFolder) = (Path.Combine(root, "assets", "StreamingAssets"), Path.Combine(root, "assets", "Resources"));
        var keyboard = InputSystem.AddDevice<Keyboard>();
        try
        {
            BootAssets.Register();
            BootAssets.Splash();
            Frames(120); // the logos (no video decoder here: their video ends at once), then the title
            var title = Find<Splashscreen>();
            Assert.Equal("Splashscreen", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.True(SteamHelper.IsInitialized); // the platform came up and its side joined
            var tap = Get<Inputs>(title, "inputs").UI.TapClick;
            Frames(600, () => { tap.Trigger(1f, keyboard.TryGetChildControl("enter")); tap.Trigger(0f); });
            Assert.Equal(GameSettings.GameController.Keyboard, SettingsManager.GameSettings.CurrentController); // no pad: the keyboard plays
            var menu = Find<UIMainMenu>();
            Assert.True(NorsatixController.Instance.IsInitialized);
            Assert.Equal("v" + Application.version, menu.versionText.text);
            Assert.False(menu.but_continue.interactable); // no game saved yet
            Assert.True(menu.but_newgame.interactable);
            Assert.True(menu.newUpdateInfoGO.gameObject.activeSelf); // what's new, on the first start of this version
            Assert.Single(menu.newUpdateInfoGO.GetComponentsInChildren<VersionUpdateDotButton>()); // a dot for its one video
            var next = Get<GameObject>(menu.newUpdateInfoGO, "_nextButton").GetComponent<UIButtonBase>(); // past its one video: closed
            next.OnPointerEnter(new UnityEngine.EventSystems.PointerEventData(null));
            Click(next);
            Assert.False(menu.newUpdateInfoGO.gameObject.activeSelf);
            Click(menu.but_newUpdateInfo); // shown again from the menu
            Assert.True(menu.newUpdateInfoGO.gameObject.activeSelf);
            Assert.False(ReportLog.instance.exception_found);
        }
        finally
        {
            InputSystem.RemoveDevice(keyboard);
        }
    }

    // The game's settings, from the pause menu.
    static UISettings Settings()
    {
        Frames(30, () => Press(InputManager.inputs.Walking.ShowPause));
        Click(Get<UIButtonBase>(Assert.IsType<UIMobileMenu>(UIManager.get.currentScreen), "m_buttonSettings"));
        return Assert.IsType<UISettings>(UIManager.get.currentScreen);
    }

    // The program started anew in the same folder: the locale's statics as a new process has them, then the start's boot.
    void Restart()
    {
        (LocaleManager.currentLanguage, LocaleManager.localLanguageLoaded, LocaleManager.isInitialized) = ("", false, false);
        NewGame();
    }

    [Fact]
    public void LanguageChosenInSettingsTranslatesTextsAndNumbersAndIsKeptAcrossARestart()
    {
        NewGame();
        var label = new GameObject("Year");
        label.SetActive(false);
        var text = label.AddComponent<TMPro.TextMeshProUGUI>();
        Get<LocaleKey>(label.AddComponent<LocaleTextReplacerTMP>(), "locale").key = "_ui_common_year";
        Frames(2, () => label.SetActive(true));
        Assert.Equal("Year", text.text);
        Assert.Equal("Needs 12,345 subscribers", LocaleManager.getLiteral("_ui_album_card_needs_subs", LocaleManager.formatNumber(12345)));
        Assert.Equal("1,234.5", LocaleManager.formatNumber(1234.5f, 1));
        var language = Get<UISlider>(Settings().GetComponentInChildren<UISettingsGameplay>(), "_sliderLanguage");
        Assert.Equal(0, (int)language.Slider.value);
        Choose(language, 1); // Español, the second language
        Frames(2, () => Press(InputManager.inputs.UI.TapClick));
        Frames(30, Confirm);
        Assert.IsType<UIMobileMenu>(UIManager.get.currentScreen); // back to the pause menu the settings opened from
        Assert.Equal("es", LocaleManager.currentLanguage);
        Frames(2, () => { label.SetActive(false); label.SetActive(true); });
        Assert.Equal("Año", text.text);
        Assert.Equal("Necesita 12.345 suscriptores", LocaleManager.getLiteral("_ui_album_card_needs_subs", LocaleManager.formatNumber(12345)));
        Assert.Equal("1.234,5", LocaleManager.formatNumber(1234.5f, 1));
        Assert.Equal("Port station", LocaleManager.getLiteral("_ui_common_port_station")); // not translated yet: the English text
        try
        {
            Restart();
            Assert.Equal("es", LocaleManager.currentLanguage);
            Assert.Equal("1.234,5", LocaleManager.formatNumber(1234.5f, 1));
            language = Get<UISlider>(Settings().GetComponentInChildren<UISettingsGameplay>(), "_sliderLanguage");
            Assert.Equal(1, (int)language.Slider.value); // the settings show the language chosen
        }
        finally { (LocaleManager.currentLanguage, LocaleManager.localLanguageLoaded, LocaleManager.isInitialized) = ("", false, false); } // the next test's process
    }

    [Fact]
    public void CheatsConsoleOnlyForTheDevelopersChannel()
    {
        NewGame();
        var data = DataManager.get;
        Frames(3, () => Input.SetKey(KeyCode.F12, true));
        Input.SetKey(KeyCode.F12, false);
        Assert.Equal(GameState.GameStateIdle, GameStateManager.get.currentState.name); // not for a player's channel
        var cheats = Cheats();
        Assert.DoesNotContain(cheats.cheatPanels, p => p.activeSelf);
        Click(cheats, "TabPlayerProgress");
        Assert.Null(cheats.GetComponentInChildren<UICheatsBoxXlsModifier>()); // a box each of the panel's cheats, none a table's
        var boxes = cheats.GetComponentsInChildren<UICheatsBoxNumeric>();
        var money = boxes.First(b => b.textName.text == "Money");
        float before = data.saveGame.money;
        void Enter(string text, UnityEngine.UI.Button button) => Frames(2, () => { money.inputField.text = text; button.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null)); });
        Enter("500", money.rightButton);
        Assert.Equal(before + 500f, data.saveGame.money);
        Enter("42", money.leftButton);
        Assert.Equal(42f, data.saveGame.money);
        Enter("lots", money.rightButton); // not a number: nothing
        Assert.Equal(42f, data.saveGame.money);
        foreach (var panel in new[] { "GameSetup", "Network", "Relations", "Unlocks" })
        {
            Click(cheats, "Tab" + panel);
            Assert.Equal("UICheats" + panel, Assert.Single(cheats.cheatPanels, p => p.activeSelf).name);
        }
        Assert.NotEmpty(cheats.GetComponentsInChildren<UICheatsBoxRelation>(true)); // a box for each contact
        Assert.Equal(0, data.db.Variable.GetVariable("intro_phone_app_newtube_installed"));
        Click(cheats, "UnlockOnboarding"); // past the intro
        Assert.Equal(1, data.db.Variable.GetVariable("intro_phone_app_newtube_installed"));
        Assert.Equal(1, data.db.Variable.GetVariable("tutorial_setup_home_done"));
        Click(cheats, "UnlockCard"); // the list's first card, Cry
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Assert.Equal(GameState.GameStateIdle, GameStateManager.get.currentState.name);
        var won = UIManager.get.uiHUD.GetComponentInChildren<UICommonUnlockReaction>();
        var (cardPanel, card) = (Get<GameObject>(won, "cardPanel"), Get<UIDeckCard>(won, "cardObject"));
        Assert.Equal("Cry", cardPanel.activeSelf ? card.Reaction.name : null); // the HUD shows the card won, then puts it away
        Frames(240);
        Assert.False(cardPanel.activeSelf);
        cheats = Cheats();
        Click(cheats, "TabUnlocks");
        Click(cheats, "UnlockAllScreenplays"); // each screenplay known, at its last level
        Assert.All(Resources.LoadAll<Screenplay>("Screenplays/"), s => Assert.Equal(s.levels[^1].level, data.db.ScreenplayDiscovery.GetByID(s.name).level));
        Click(cheats, "UnlockPCComponents"); // a USB stick in the bag
        Assert.NotNull(data.db.Inventory.GetData(i => i.id_item == "usb_basic" && i.space == InventorySpace.Bag));
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Travel(SceneType.Home_Basic);
        cheats = Cheats();
        Click(cheats, "TabGameSetup");
        Click(cheats.GetComponentInChildren<UICheatsGameSetup>().talentsButton, 60); // the talents' list (at home): its talent comes by
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        RunUntil(() => NPCManager.get.GetTalentNPCByID(YoutuberID.Crainer) != null);
        Assert.Equal(0, Boot.Exceptions);
    }

    [Fact]
    public void ErrorReportKeepsTheNewestLinesUpToTheFirstException()
    {
        Assert.Equal(0, Run(10));
        var report = ReportLog.instance;
        Assert.False(report.exception_found);
        string[] Lines() => Get<CircularBuffer<string>>(report, "logs").ToArray();
        for (int i = 0; i < 100; i++) Debug.Log("line " + i);
        Debug.LogWarning("a warning");
        Assert.Equal(80, Lines().Length);
        Assert.Equal("Log line 20", Lines()[0]);
        Assert.Equal("Log line 99", Lines()[^1]); // warnings are left out
        void SetDrawRangeToContainCaretPosition() => throw new InvalidOperationException("known engine fault");
        try { SetDrawRangeToContainCaretPosition(); } catch (InvalidOperationException e) { Debug.LogException(e); }
        Assert.False(report.exception_found); // a known engine fault, in its own stack trace: no report
        Debug.LogException(new InvalidOperationException("game fault"));
        Assert.True(report.exception_found);
        Assert.Equal(ReportLog.Reason.Exception, report.currentReason);
        Assert.EndsWith("InvalidOperationException: game fault", Lines()[^2]); // then its stack trace
        Debug.Log("after");
        Assert.DoesNotContain("Log after", Lines()); // the report holds the lines up to the exception
        Frames(5); // sent (no server here: the request fails)
    }

    [Fact]
    public void TheNightSendsTheQueuedAnalyticsInOneReport()
    {
        NewGame();
        var sent = new System.Collections.Generic.List<UnityEngine.Networking.UnityWebRequest>();
        EngineHost.RequestSent += sent.Add;
        var queue = (System.Collections.Generic.List<string>)typeof(AnalyticsTracker).GetField("pendingEvents", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        Assert.Contains("Features,SceneVisited,GameStart,1", queue); // what the player did
        string played = string.Join("|", queue);
        var cheats = Cheats();
        Click(cheats, "TabUnlocks");
        Click(cheats, "JumpNextDay");
        RunUntil(() => sent.Exists(r => r.url.EndsWith("analytics.php")));
        var form = System.Web.HttpUtility.ParseQueryString(System.Text.Encoding.UTF8.GetString(Assert.Single(sent, r => r.url.EndsWith("analytics.php")).uploadHandler.data));
        Assert.Equal(Application.productName, form["game"]);
        Assert.Equal(played, form["data"]); // the events of the day, in one report
        Assert.Empty(queue);
        using var store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
        store.Open(OpenFlags.ReadOnly);
        var root = store.Certificates.First(c => { using var chain = new X509Chain(); return chain.Build(c); }); // valid, but not the report server's
        var validate = typeof(UnityEngine.Networking.CertificateHandler).GetMethod("ValidateCertificate", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.False((bool)validate.Invoke(sent.Single(r => r.url.EndsWith("analytics.php")).certificateHandler, new object[] { root.RawData }));
    }

    // The player's choice on a slider, as the slider control reports it.
    static void Choose(UISlider slider, int index) => Frames(2, () => slider.Slider.value = index);

    // The label a slider of choices shows for its value: its choice's text, in the chosen colour.
    static string Label(UISlider slider)
    {
        Frames(10); // the colours' tweens
        var label = Get<System.Collections.Generic.List<TMPro.TextMeshProUGUI>>(slider, "_textValues").SingleOrDefault(t => t.gameObject.activeInHierarchy && t.color == Get<Color>(slider, "_selectedColor"))?.text;
        Assert.False(string.IsNullOrEmpty(label));
        return label;
    }

    // The player's choice on a slider of choices, whose label follows it.
    static void Relabel(UISlider slider, int index)
    {
        string before = Label(slider);
        Choose(slider, index);
        Assert.NotEqual(before, Label(slider));
    }

    [Fact]
    public void SettingsFromTheMainMenuAreSavedOrDiscarded()
    {
        NewGame();
        var menu = ToMainMenu();
        Click(menu.but_settings);
        var screen = Assert.IsType<UISettings>(UIManager.get.currentScreen);
        var gameplay = screen.GetComponentInChildren<UISettingsGameplay>(true);
        var settings = SettingsManager.GameSettings;
        Assert.Equal(GameSettings.TextSpeed.Normal, settings.CurrentTextSpeed);
        Assert.Equal("8:30pm", GameDateTime.GetHourString(20.5f));
        Relabel(Get<UISlider>(gameplay, "_sliderTextSpeed"), (int)GameSettings.TextSpeed.Fast);
        Relabel(Get<UISlider>(gameplay, "_sliderFormatHour"), (int)GameSettings.FormatHour.Format24h);
        var tabs = screen.GetComponentsInChildren<UnityEngine.UI.Toggle>(); // gameplay, sounds, graphics (the main menu's alone)
        Frames(2, () => tabs[2].OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null)));
        var graphics = screen.GetComponentInChildren<UISettingsGraphics>();
        Relabel(Get<UISlider>(graphics, "_sliderQuality"), 0);
        Relabel(Get<UISlider>(graphics, "_sliderMode"), 0); // windowed
        Frames(2, () => Press(InputManager.inputs.UI.TapClick)); // save: asks first
        Frames(30, Confirm);
        Assert.Equal("GameStateUIMainMenu", GameStateManager.get.currentState.name);
        Assert.Equal(GameSettings.TextSpeed.Fast, settings.CurrentTextSpeed);
        Assert.Equal(0.5f, settings.TextMultiplier);
        Assert.Equal("20:30", GameDateTime.GetHourString(20.5f));
        Assert.False(Screen.fullScreen);
        string prefs = File.ReadAllText(Path.Combine(folder, "PlayerPrefs.txt"));
        Assert.Contains("Settings_TextSpeed\t2", prefs);
        Assert.Contains("Settings_Quality\t0", prefs);
        Click(Assert.IsType<UIMainMenu>(UIManager.get.currentScreen).but_settings); // the menu shown anew
        var sounds = UIManager.get.currentScreen.GetComponentInChildren<UISettingsSounds>(true);
        Frames(2, () => Get<UnityEngine.UI.Slider>(sounds, "m_sliderMaster").value = 0.25f);
        Assert.Equal(0.25f, SoundManager.get.GeneralVolume); // heard at once
        Frames(30, () => Press(InputManager.inputs.UI.Cancel)); // left without saving
        Assert.Equal("GameStateUIMainMenu", GameStateManager.get.currentState.name);
        Assert.Equal(1f, SoundManager.get.GeneralVolume);
        Click(Assert.IsType<UIMainMenu>(UIManager.get.currentScreen).but_settings);
        gameplay = UIManager.get.currentScreen.GetComponentInChildren<UISettingsGameplay>();
        Assert.False(Get<GameObject>(gameplay, "_gamepadOption").activeSelf);
        var pad = Plug();
        try
        {
            Frames(30); // a pad plugged in: the controller setting offers it, and the pad's selection is on the panel
            Assert.True(Get<GameObject>(gameplay, "_gamepadOption").activeSelf);
            Assert.NotNull(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
            Stick(0f, -1f, 4); // down the panel to its last option, the controller's
            Assert.Equal("_sliderController", Selected().name);
            string controller = Label(Get<UISlider>(gameplay, "_sliderController"));
            Stick(1f, 0f); // the keyboard instead, its label shown
            Assert.NotEqual(controller, Label(Get<UISlider>(gameplay, "_sliderController")));
            Assert.True(Get<UnityEngine.UI.Image>(Get<UICommonTopNavigation>(UIManager.get.currentScreen, "m_topNavigation"), "m_padImageRight").gameObject.activeSelf); // the tabs' shoulder marks
        }
        finally { InputSystem.RemoveDevice(pad); }
        Frames(30);
        Assert.False(Get<GameObject>(gameplay, "_gamepadOption").activeSelf);
    }

    // A pad plugged in on the main menu's settings: its shoulders turn the tabs; unplugged again, the keyboard's save is heard.
    [Fact]
    public void SettingsHearAPadPluggedInAndOutOnTheirScreen()
    {
        NewGame();
        Click(ToMainMenu().but_settings);
        var sounds = UIManager.get.currentScreen.GetComponentInChildren<UISettingsSounds>(true);
        var pad = Plug();
        try
        {
            Frames(30);
            Button("rightShoulder"); // the next tab: the sounds
            Assert.True(sounds.gameObject.activeInHierarchy);
        }
        finally { InputSystem.RemoveDevice(pad); }
        Frames(30);
        Frames(2, () => Get<UnityEngine.UI.Slider>(sounds, "m_sliderMaster").value = 0.25f);
        Frames(2, () => Press(InputManager.inputs.UI.TapClick)); // save: asks first
        Assert.True(Find<UIAlertPopup>().gameObject.activeSelf);
        Assert.Equal(0, Boot.Exceptions);
    }

    [Fact]
    public void PhoneShowsProfileCardCollectionAndContacts()
    {
        NewGame();
        var data = DataManager.get;
        bool Social() => Get<MobileButtonData[]>(Get<UIMobileMenuPanel>(UIManager.get.currentScreen, "m_menuPanel"), "_buttons").Single(a => a.GameStateUI == "GameStateUIUSocial").Button.gameObject.activeInHierarchy;
        RunUntil(() => State == GameState.GameStateIdle && !UILoading.Get.IsActive);
        var cheats = Cheats(); // past the first day's intro alone: the social app not installed yet, nor shown
        Click(cheats, "TabUnlocks");
        Click(cheats, "UnlockOnboardingFirstDay");
        NextMorning(TimeManager.get.Time.Value);
        Frames(30, () => Press(InputManager.inputs.Walking.ShowMobile));
        Assert.False(Social());
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Onboarded();
        cheats = Cheats(); // followers, as the console adds them
        Click(cheats, "TabPlayerProgress");
        var subs = cheats.GetComponentsInChildren<UICheatsBoxNumeric>().First(b => b.textName.text == "Subs");
        Frames(2, () => { subs.inputField.text = "1234"; subs.rightButton.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null)); });
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Frames(30, () => Press(InputManager.inputs.Walking.ShowMobile));
        Assert.True(Social()); // installed with the intro
        var panel = App("GameStateUIProfile").GetComponentInChildren<UIProfilePlayerPanel>();
        Assert.Equal(data.youtuber.name, Get<TMPro.TextMeshProUGUI>(panel, "m_name").text);
        Assert.Equal(data.utubeChannel.followers.ToString(), Get<TMPro.TextMeshProUGUI>(panel, "m_followers").text);
        Assert.Empty(panel.GetComponentsInChildren<UIProfilePlayerPanelItem>()); // no blank video entry
        Frames(30, () => Press(InputManager.inputs.UI.CancelClick)); // back to the phone
        var cards = App("GameStateUIReactionsDeck").GetComponentsInChildren<UIDeckCard>().Where(c => c.Reaction != null).ToList();
        Assert.Equal(new[] { "Laugh", "Wow", "Cry" }, cards.Select(c => c.Reaction.name)); // start, middle and end cards, in that order
        Assert.Equal("Laugh", Get<TMPro.TextMeshProUGUI>(cards[0], "name").text);
        Assert.Equal("Needs 1,000 subscribers", Get<TMPro.TextMeshProUGUI>(cards[2], "requeriments").text); // still locked
        Click(cards[1].GetComponent<UIButtonBase>()); // a card clicked shows close up, till Escape
        Assert.Equal((true, "Wow"), (Get<GameObject>(UIManager.get.currentScreen, "cardCloseUpGO").activeSelf, Get<UIDeckCard>(UIManager.get.currentScreen, "closeUpCard").Reaction?.name));
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Assert.Equal((false, "GameStateUIReactionsDeck"), (Get<GameObject>(UIManager.get.currentScreen, "cardCloseUpGO").activeSelf, State));
        Assert.DoesNotContain(new Component[] { Get<UIDeckCard>(UIManager.get.currentScreen, "closeUpCard"), Get<TMPro.TextMeshProUGUI>(UIManager.get.currentScreen, "closeUpCardEffectDesc") }, c => c.gameObject.activeInHierarchy); // nor its card
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        var friends = (UIFriendsList)App("GameStateUIFriendsList");
        var contacts = data.relations.GetContactsList().Where(y => y.id != YoutuberID.Kathia && y.relation_level >= y.min_level_visibility).Select(y => y.id);
        Assert.NotEmpty(contacts);
        Assert.Equal(contacts, friends.GetComponentsInChildren<UIFriendsListBox>().Select(b => b.youtuber.id));
        foreach (var back in new[] { InputManager.inputs.UI.Cancel, InputManager.inputs.UI.CancelClick }) // the key and the back shortcut's click: once back to the phone
        {
            Frames(30, () => Press(back));
            Assert.Equal("GameStateUIMobile", State);
            App("GameStateUIFriendsList");
        }
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        foreach (var app in new[] { "GameStateUIChallenges", "GameStateUISkills", "GameStateUIOnlineStoreSelection", "GameStateUIDroneMemory" }) // Escape in each: once back to the phone
        {
            App(app);
            Frames(30, () => Press(InputManager.inputs.UI.Cancel));
            Assert.Equal("GameStateUIMobile", State);
        }
        Click(App("GameStateUIOnlineStoreSelection").GetComponentInChildren<UIOnlineStoreBttn>().GetComponent<UIButtonBase>()); // a store: back to the choice, then the phone
        foreach (string state in new[] { "GameStateUIOnlineStoreSelection", "GameStateUIMobile" })
        {
            Frames(30, () => Press(InputManager.inputs.UI.Cancel));
            Assert.Equal(state, State);
        }
    }
}
