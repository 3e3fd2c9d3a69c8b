using System.Linq;
using MelroTia.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using Xunit;
using static Play;

// The player's actions through the start's InputManager: the callbacks the game registers run on them, and a popup freezes those under it.
public class InputTests : BootFixture
{
    [Fact]
    public void APopupFreezesTheCallbacksUnderItUntilItCloses()
    {
        Assert.Equal(0, Run(60));
        Frames(30, () => Press(InputManager.inputs.Walking.ShowPause));
        var pause = Assert.IsType<UIMobileMenu>(UIManager.get.currentScreen);
        Frames(60, () => Get<UIButtonBase>(pause, "m_buttonExitGame").OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null)));
        var popup = Object.FindObjectOfType<UIAlertPopup>();
        Assert.True(popup.gameObject.activeSelf);
        Frames(30, () => Press(InputManager.inputs.UI.Cancel)); // the popup's cancel alone: the pause menu's waits under it
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal("GameStateUIMobileMenu", State);
        Frames(30, () => Press(InputManager.inputs.UI.Cancel)); // the pause menu's again: back to free roam
        Assert.Equal(GameState.GameStateIdle, State);
        Assert.Equal(0, Boot.Exceptions);
    }

    // A pad player in the main menu: the pad's actions reach the selected button through the start's EventSystem, before and after the pad
    // is unplugged and plugged in again.
    [Fact]
    public void APadPlaysTheMainMenuThroughTheEventSystemAcrossAPadChange()
    {
        Assert.Equal(0, Run(60));
        EndDay(); // a game saved, for the list of saves
        var pad = Plug();
        try
        {
            Frames(30, () => Press(InputManager.inputs.Walking.ShowPause));
            Click(Get<UIButtonBase>(UIManager.get.currentScreen, "m_buttonExitGame"));
            Yes(Object.FindObjectOfType<UIAlertPopup>(), 600);
            var menu = Assert.IsType<UIMainMenu>(UIManager.get.currentScreen);
            Frames(30, () => Press(InputManager.inputs.UI.CancelClick)); // past what's new
            Assert.True(InputManager.get.ControllerActive); // the settings' controller, a pad plugged in
            Assert.Same(menu.but_continue.gameObject, Selected());
            Stick(1f, 0f); // what's new, beside continue: shown again, then closed
            Button("buttonSouth");
            Assert.True(menu.newUpdateInfoGO.gameObject.activeSelf);
            Button("buttonEast");
            Assert.Same(menu.but_continue.gameObject, Selected());
            Stick(0f, -1f, 2);
            Assert.Same(menu.but_loading.gameObject, Selected());
            Frames(60, () => Press(InputManager.inputs.UI.Submit)); // the list of saves
            Assert.True(menu.loadGamePanel.gameObject.activeSelf);
            Assert.All(menu.loadGamePanel.shortcuts.GetComponentsInChildren<UICommonShortcutsButton>(), b => Assert.NotNull(Get<UnityEngine.UI.Image>(b, "_icon").sprite)); // back, load, delete: the pad's buttons shown
            InputSystem.RemoveDevice(pad);
            Frames(30);
            pad = Plug();
            Frames(30);
            Frames(30, () => Press(InputManager.inputs.UI.Cancel)); // closed again
            Assert.False(menu.loadGamePanel.gameObject.activeSelf);
            Stick(0f, -1f, 4);
            Frames(60, () => Press(InputManager.inputs.UI.Submit)); // exit: asked first
            var question = Object.FindObjectOfType<UIAlertPopup>();
            Assert.True(question.gameObject.activeSelf);
            Stick(1f, 0f);
            Frames(60, () => Press(InputManager.inputs.UI.Submit)); // no
            Assert.False(question.gameObject.activeSelf);
            Assert.Same(menu.but_exitGame.gameObject, Selected());
            Stick(0f, 1f, 2);
            Frames(60, () => Press(InputManager.inputs.UI.Submit)); // the list of saves again, its slot selected
            Frames(600, () => Press(InputManager.inputs.UI.Submit)); // the slot's game loaded
            Assert.Equal(nameof(SceneType.Home_Basic), UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal(0, Boot.Exceptions);
        }
        finally { InputSystem.RemoveDevice(pad); }
    }

    // A pad player begins a new game from the main menu: yes to the landlord's question, the port's home chosen with the stick and confirmed,
    // his last words read, the first of the tops worn and the look kept, the name and channel typed (the keyboard types into the field that
    // the pad opened), the birthday's day moved on, to the first night at the chosen home; then its first day.
    [Fact]
    public void APadBeginsANewGameFromTheMainMenuToTheFirstNightAtHomeAndPlaysItsFirstDay()
    {
        Assert.Equal(0, Run(60));
        var pad = Plug();
        try
        {
            Frames(30, () => Press(InputManager.inputs.Walking.ShowPause));
            Click(Get<UIButtonBase>(UIManager.get.currentScreen, "m_buttonExitGame"));
            Yes(Object.FindObjectOfType<UIAlertPopup>(), 600);
            Button("buttonEast"); // past what's new
            Assert.Same(Assert.IsType<UIMainMenu>(UIManager.get.currentScreen).but_newgame.gameObject, Selected()); // no save to continue
            Button("buttonSouth", 600);
            var home = Assert.IsType<UISelectHome>(UIManager.get.currentScreen);
            RunUntil(() => Get<GameObject>(Get<UISelectHomePanelDialogue>(home, "PanelDialogue"), "buttonsPanel").activeSelf, 900);
            Button("buttonSouth"); // yes
            Stick(1f, 0f);
            Button("buttonSouth"); // the port's
            Button("buttonSouth", 300); // confirmed
            Button("buttonSouth"); // his last words read
            Assert.Equal((Town.Port, "GameStateUICharCreation"), (Data.saveGame.current_town, State));
            Button("buttonSouth"); // the tops
            Button("buttonSouth"); // the first worn
            Button("buttonEast"); // back to the sections
            Button("buttonNorth"); // the look kept? asked
            Button("buttonSouth", 120); // yes
            var register = Assert.IsType<UICharRegister>(UIManager.get.currentScreen);
            foreach (var (field, text) in new[] { ("inputName", "Ana"), ("inputChannel", "DEVCHANNEL") })
            {
                var input = Get<TMPro.TMP_InputField>(register, field);
                Button("buttonSouth"); // its button opens it
                Assert.True(input.isFocused);
                input.text = text; // typed
                Button("buttonSouth");
                Stick(0f, -1f);
            }
            Assert.Equal("m_buttonLeft", Selected().name); // under the channel's row: the birthday's day between its arrows
            Stick(1f, 0f);
            Button("buttonSouth"); // the day after
            Button("buttonNorth"); // registered
            RunUntil(() => UIManager.get.currentScreen is UIDailySummary, 3000);
            Assert.Equal((SceneType.Home_Basic, "GameStateDayEnds"), (MelroTia.Manager.SceneManager.get.currentScene, State));
            Assert.Equal(("Ana", "DEVCHANNEL", 2), (Data.youtuber.name, Data.utubeChannel.name, Data.youtuber.birthday_day)); // the developers' channel, which opens the console
            RunUntil(() => UIManager.get.currentScreen is UIDailySummary summary && summary.transform.Find("NextDayPanel").gameObject.activeSelf, 3000);
            Button("buttonSouth"); // the first morning
            RunUntil(() => State == GameState.GameStateIdle && !UILoading.Get.IsActive, 3000);
            Assert.Equal(LocaleManager.getLiteral("_ui_common_loading"), Get<TMPro.TextMeshProUGUI>(UILoading.Get, "m_label").text); // the loading screen on its way, with its label

            // Its first day: in the console (the left shoulder thrice) the stick reaches the progress' cheats and, under them, the house's
            // upgrade; beside them, the money's box, whose field its button opens for a number, set; the setup's
            // secondary missions' list (left of its load), its mission chosen and loaded; the relations' last contact; the
            // unlocks' trend, its list (left of it) opened for the second; at the bottom of the unlocks' column, the onboarding's, past
            // the intro; the phone opens on its first app, the stick moves to the contacts and, in
            // them, down to the second; the pause menu's settings are the stick's next button, opening on the top slider, and the sound
            // panel's volume, moved down with the stick, is kept; at a food stand the stick moves between the answers; in the bag the bought
            // food's menu of actions opens on A, the stick moving down it and back to take it in hand.
            for (int i = 0; i < 3; i++) Button("leftShoulder", 5);
            var cheats = Assert.IsType<UICheats>(UIManager.get.currentScreen);
            Frames(60); // the console takes input
            Button("buttonSouth", 2); // the progress
            Stick(0f, -1f, 5);
            Assert.Equal("upgradeHouseLevelButton", Selected().name);
            Stick(0f, 1f, 4);
            Assert.Equal("RecalculateRanking", Selected().name);
            Stick(1f, 0f); // beside it, the money's box
            var money = Selected().GetComponentInParent<UICheatsBoxNumeric>();
            Button("buttonSouth"); // its field's button opens it
            Assert.True(money.inputField.isFocused);
            money.inputField.text = "2000"; // typed
            Button("buttonEast"); // back to its button
            Stick(1f, 0f);
            Button("buttonSouth", 2); // set
            Assert.Equal(2000f, Data.money.GetMoney());
            Stick(0f, 1f); // the tabs
            Stick(-1f, 0f);
            Button("buttonSouth", 2); // the game's setup
            Stick(0f, -1f, 5);
            Assert.Equal("LoadsecondaryQuestDropdown", Selected().name);
            Stick(-1f, 0f); // its list
            Button("buttonSouth"); // shown
            Button("buttonSouth"); // its mission chosen
            Stick(1f, 0f);
            Button("buttonSouth", 2); // loaded
            Assert.True(MissionManager.get.IsActiveMission("MissionRepairDrone"));
            Stick(0f, 1f, 20); // up to the first tab
            Stick(1f, 0f, 3);
            Button("buttonSouth", 2); // the relations
            Stick(0f, -1f, 20);
            Assert.Same(cheats.GetComponentsInChildren<UICheatsBoxRelation>()[^1], Selected().GetComponentInParent<UICheatsBoxRelation>()); // down to the last contact's
            Stick(0f, 1f, 20); // up to the first tab
            Stick(1f, 0f, 4);
            Button("buttonSouth", 2); // the unlocks
            Stick(0f, -1f, 9);
            Assert.Equal("ActivateTrend", Selected().name);
            Stick(-1f, 0f); // its list
            Button("buttonSouth"); // shown
            Stick(0f, -1f);
            Button("buttonSouth"); // the second trend chosen
            Stick(1f, 0f);
            Button("buttonSouth", 2);
            var trend = cheats.GetComponentInChildren<UICheatsUnlocks>().activateTrendsDropDown.options[1].text.Split('/')[0];
            Assert.Equal(5, Db.TrendData.GetData(t => t.trend.ToString() == trend).GetVariation().forced_quality);
            Stick(0f, -1f, 3);
            Assert.Equal("UnlockOnboarding", Selected().name);
            Button("buttonSouth", 30);
            Button("buttonEast");
            Assert.Equal((GameState.GameStateIdle, 1), (State, Db.Variable.GetVariable("intro_interactives_bed_enabled")));
            Button("select");
            var apps = Get<MobileButtonData[]>(Get<UIMobileMenuPanel>(UIManager.get.currentScreen, "m_menuPanel"), "_buttons");
            Assert.Same(apps[0].Button.gameObject, Selected());
            Stick(1f, 0f);
            Assert.Same(apps[1].Button.gameObject, Selected());
            Button("buttonSouth"); // the contacts
            var contacts = Assert.IsType<UIFriendsList>(UIManager.get.currentScreen).GetComponentsInChildren<UIFriendsListBox>();
            Assert.Same(contacts[0].gameObject, Selected());
            Stick(0f, -1f);
            Assert.Same(contacts[1].gameObject, Selected());
            Button("buttonEast");
            Button("buttonEast");
            Assert.Equal(GameState.GameStateIdle, State);

            Button("start");
            Stick(0f, -1f);
            Button("buttonSouth"); // the settings
            Assert.IsType<UISettings>(UIManager.get.currentScreen);
            Assert.Equal("_sliderTextSpeed", Selected().name);
            Button("rightShoulder"); // the sound panel
            Assert.Equal("m_sliderMaster", Selected().name);
            float volume = SoundManager.get.GeneralVolume;
            Stick(-1f, 0f);
            Button("buttonSouth"); // saved? asked
            Button("buttonSouth"); // yes
            Assert.Equal(volume - 0.1f, SoundManager.get.GeneralVolume, 3);
            for (int i = 0; i < 2 && State != GameState.GameStateIdle; i++) Button("buttonEast");
            Assert.Equal(GameState.GameStateIdle, State);

            Travel(SceneType.Street_CityCenter);
            var stand = Object.FindObjectsOfType<InteractiveBuyItem>().First(s => s.gameObject.activeSelf && s.GetComponentInChildren<Item>() != null);
            var food = stand.GetComponentInChildren<Item>().id.ToString();
            Walk(Vector3.zero);
            Reach(stand);
            for (int n = 0; n < 5 && Selected()?.GetComponent<UITalkingButton>() == null; n++) Button("buttonSouth"); // buy it? asked, read on to the answers
            var answers = UIManager.get.currentScreen.GetComponentsInChildren<UITalkingButton>();
            Assert.Same(answers[0].gameObject, Selected());
            Stick(0f, -1f);
            Assert.Same(answers[1].gameObject, Selected());
            Stick(0f, 1f);
            Button("buttonSouth"); // yes
            RunUntil(() => State == GameState.GameStateIdle);

            Button("dpad/down");
            var slot = Assert.IsType<UIStorage>(UIManager.get.currentScreen).slots.Single(s => s.Item?.id.ToString() == food);
            Assert.Same(slot.gameObject, Selected());
            Button("buttonSouth"); // its actions
            var actions = slot.GetComponentsInChildren<UICommonContextualMenuButton>();
            Assert.Same(actions[0].gameObject, Selected());
            Stick(0f, -1f);
            Assert.Same(actions[1].gameObject, Selected());
            Stick(0f, 1f);
            Button("buttonSouth"); // take
            Assert.Equal(food, PlayerManager.get.EquippedItem?.id.ToString());
            Assert.Equal(0, Boot.Exceptions);
        }
        finally { InputSystem.RemoveDevice(pad); }
    }

    // A pad player in the phone's apps (the pad counts once the game is continued with it plugged in): in each list the first entry is
    // selected and the stick moves down to the next: the album's trends (its tab by the shoulder), the social feed's posts,
    // the challenges and the badges sold for tickets (their tab by the shoulder), the skill trees' nodes, the goals, the channels' ranking (the
    // player's rank focused by Y), the online store's offers (its store opened by A) and the drone's housings; B goes back to the phone.
    [Fact]
    public void APadMovesThroughThePhonesApps()
    {
        Assert.Equal(0, Run(60));
        Creator.NewGameAtHome();
        foreach (var (popular, popularity) in new[] { (TrendName.ArmoredNucleus, 2), (TrendName.PinneaplePizzaLover, 3) }) // a video order for the night to offer
            Db.TrendData.GetByTrend(popular).SetPopularityProgress(popularity, 0f, -1f);
        EndDay();
        var pad = Plug();
        try
        {
            ContinueOnThePad();
            Onboarded();
            Button("select");
            var apps = Get<MobileButtonData[]>(Get<UIMobileMenuPanel>(UIManager.get.currentScreen, "m_menuPanel"), "_buttons").Select(a => a.GameStateUI).ToList();
            var first = Selected();
            Stick(-1f, 0f);
            Stick(0f, 1f);
            Assert.Same(first, Selected()); // left of and above the first app: the stick stays there, the mouse's back out of its way
            UIScreen Open(string state) // its button reached from the first app's with the stick
            {
                Stick(1f, 0f, apps.IndexOf(state) % 4);
                Stick(0f, -1f, apps.IndexOf(state) / 4);
                Button("buttonSouth");
                Assert.Equal(state, State);
                return UIManager.get.currentScreen;
            }
            var deck = Open("GameStateUIReactionsDeck");
            Stick(1f, 0f, 2); // along the cards to the locked one, selected without a throw
            Assert.Equal(("Cry", 0), (Selected().GetComponent<UIDeckCard>().Reaction.name, Boot.Exceptions));
            Button("rightShoulder"); // the album
            Down(deck.GetComponentsInChildren<UIAlbumTrend>().Select(t => t.gameObject).ToArray());
            Button("buttonEast");
            Down(Open("GameStateUIUSocial").GetComponentsInChildren<UIUSocialPostBox>().Select(p => p.gameObject).ToArray());
            Button("buttonEast");
            var challenges = Open("GameStateUIChallenges");
            Down(challenges.GetComponentsInChildren<UIChallengesBox>().Select(b => b.button.gameObject).ToArray());
            Button("rightShoulder");
            Button("rightShoulder"); // the badges
            Down(challenges.GetComponentInChildren<UITubiticketBadges>().GetComponentsInChildren<UIButtonBase>().Select(b => b.gameObject).ToArray());
            Button("buttonEast");
            var skills = Open("GameStateUISkills");
            Assert.IsType<UITreeNodeVerticalBttn>(Selected().GetComponent<UITreeNodeBttn>());
            Button("rightShoulder"); // the workbenches' tree
            Down(skills.GetComponentsInChildren<UITreeNodeBttn>().Select(n => n.gameObject).ToArray());
            Button("buttonEast");
            Down(Open("GameStateUIGoals").GetComponentsInChildren<UIButtonBase>().Select(b => b.gameObject).ToArray());
            Button("buttonEast");
            Open("GameStateUINetworkOrders"); // the day's order: its box selected, taken with A
            Assert.NotNull(Selected().GetComponent<UINetworkOrdersBox>());
            Button("buttonSouth");
            Assert.Single(MissionManager.get.GetOpenedMissions(MissionType.Order));
            Button("buttonEast");
            var channel = Open("GameStateUIUTube");
            Button("rightShoulder"); // the ranking
            Button("buttonNorth"); // the player's rank
            var ranks = channel.GetComponentsInChildren<UINewtubeRank>().ToList();
            Assert.True(Selected().GetComponent<UINewtubeRank>().IsPlayerRank());
            Stick(0f, 1f, ranks.Count); // up to the top one, the tabs above going by the shoulders
            Assert.Same(ranks[0].gameObject, Selected());
            Button("buttonEast");
            Open("GameStateUIOnlineStoreSelection");
            Button("buttonSouth"); // its store
            Down(Assert.IsType<UIOnlineStore>(UIManager.get.currentScreen).GetComponentsInChildren<UIButtonBase>().Where(b => b.navigation.mode != UnityEngine.UI.Navigation.Mode.None).Select(b => b.gameObject).ToArray());
            Button("buttonEast");
            Button("buttonEast");
            Down(Open("GameStateUIDroneMemory").GetComponentsInChildren<UIButtonBase>().Where(b => b.navigation.mode != UnityEngine.UI.Navigation.Mode.None).Select(b => b.gameObject).ToArray());
            Button("buttonEast");
            Assert.Equal("GameStateUIMobile", State);
            Click(Get<UIButtonBase>(UIManager.get.currentScreen, "backButtonKeyboard")); // the mouse's back: the phone put away
            Assert.Equal(GameState.GameStateIdle, State);
            Assert.Equal(0, Boot.Exceptions);
        }
        finally { InputSystem.RemoveDevice(pad); }
    }

    // A list's entries: the first selected, staying so as the stick pushes up (the tabs above go by the shoulders), moving down to the second.
    static void Down(GameObject[] entries)
    {
        Assert.Same(entries[0], Selected());
        Stick(0f, 1f);
        Assert.Same(entries[0], Selected());
        Stick(0f, -1f);
        Assert.Same(entries[1], Selected());
    }
}
