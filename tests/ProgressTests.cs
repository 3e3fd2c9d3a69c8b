using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MelroTia.UI;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using static Play;
using Dance = MelroTia.UI.UIBeachDanceGame;

// Missions, orders, challenges, goals, the trees, the network agency, achievements and karma, through the booted game; the minigames.
public class ProgressTests : BootFixture
{
    void Start(Action assets = null) => Assert.Equal(0, Run(1, assets: assets));

    static T Event<T>(string name) where T : ScriptableObject
    {
        T e = ScriptableObject.CreateInstance<T>();
        e.name = name;
        return e;
    }

    // Engine frames alone, without the start's frame loop (Frames) that also runs the async continuations.
    static void Steps(int n)
    {
        for (int i = 0; i < n; i++) EngineHost.Step(1f / 60f);
    }

    static MissionManager Missions => MissionManager.get;

    // The player walks into the trigger of a scene object, and out again.
    static void Visit(string name)
    {
        Vector3 from = PlayerManager.get.Player.transform.position;
        Reach(name);
        Walk(from);
    }

    // The hackers' final mission opens at the first terminal the player reaches; each terminal reached, the first too, is a step; the second
    // completes it, which pays its money, selfless karma and the mission achievement. A terminal reached after opens
    // nothing again.
    [Fact]
    public void HackersFinalMissionOpensAtATerminalCountsItsStepsAndPaysItsReward()
    {
        Start();
        Travel(SceneType.Street_CityCenter);
        const string final = "MissionHackersLeagueFinal";
        float money = Data.money.GetMoney(), karma = Data.progress.KarmaLevel;
        Visit("HackersLeagueTerminal1");
        Assert.True(Missions.IsActiveMission(final));
        Assert.Equal(1, Missions.GetOpenMissionByName(final).value); // the first terminal is a step
        Assert.Contains(NotificationManager.get.GetNotifications(NotificationQueueType.StartedQuest), n => n.extra_data == final);
        Frames(30, () => Press(InputManager.inputs.Walking.OpenMission)); // the quests screen lists it
        Assert.Equal("GameStateUIQuests", State);
        var quest = Assert.Single(UIManager.get.currentScreen.GetComponentsInChildren<UIQuestsItem>());
        Assert.False(Get<GameObject>(quest, "_newMissionIcon").activeSelf); // selected, it is seen
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Assert.Equal(GameState.GameStateIdle, State);
        var box = Assert.Single(UIManager.get.uiHUD.GetComponentsInChildren<UIHUDQuestsBox>()); // the HUD's box of the tracked mission shows the step
        Assert.Equal("1/2", Get<TMPro.TextMeshProUGUI>(box, "m_progress").text);
        Assert.False(Get<UnityEngine.UI.Slider>(box, "timeSlider").gameObject.activeInHierarchy); // no bar of the time left, as the mission gives none
        Click(Get<UIButtonBase>(box, "openMissionBttn_keyboard")); // and opens it on the quests screen
        Assert.Equal("GameStateUIQuests", State);
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Assert.Equal(money, Data.money.GetMoney());

        Visit("HackersLeagueTerminal2");
        Assert.True(Missions.IsCompletedMission(final));
        Assert.Equal(money + 500f, Data.money.GetMoney());
        Assert.Equal(karma + 10f, Data.progress.KarmaLevel);
        Assert.Equal(1, Db.Variable.GetVariable("ACH_FINISH_MISSION_NPC"));
        Visit("HackersLeagueTerminal1");
        Assert.Single(Db.MissionState.FillData(s => s.mission_name == final));
        Assert.Equal(0, Boot.Exceptions);
    }


    // The phone's app of the given state, opened from free roam through the phone's menu.
    static UIScreen App(string state)
    {
        Onboarded();
        RunUntil(() => !UILoading.Get.IsActive);
        Frames(30, () => Press(InputManager.inputs.Walking.ShowMobile));
        return Play.App(state);
    }

    // The challenges app deals three of the four challenges; one done in play (travelling, or hacking a terminal) pays a ticket and
    // is replaced by one not dealt; the app lists them, swaps one discarded for one not dealt and sells its badges (the tickets it shows
    // as the purchase leaves them).
    [Fact]
    public void ChallengesAreDealtByTheAppAndOneDoneInPlayPaysATicketAndIsReplaced()
    {
        Start();
        Travel(SceneType.Home_Basic); // past the first night, which can meet a challenge
        var cheats = Cheats(); // 100 tickets, as the developers' console sets them
        Click(cheats, "TabPlayerProgress");
        var given = cheats.GetComponentsInChildren<UICheatsBoxNumeric>().First(b => b.textName.text == "TubiTickets");
        given.inputField.text = "100";
        Click(given.leftButton, 10);
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        var screen = (UIChallenges)App("GameStateUIChallenges");
        Frames(10);
        Assert.True(Get<List<UnityEngine.UI.Toggle>>(Get<UICommonTopNavigation>(screen, "topNavigation"), "m_optionToggles")[0].isOn); // opened on the challenges' tab, shown chosen
        var dealt = Missions.GetActiveChallenges().Select(m => m.name).ToList();
        Assert.Equal(3, dealt.Count);
        Assert.Equal(Missions.GetActiveChallenges().Select(m => m.GetTitle()), screen.GetComponentsInChildren<UIChallengesBox>().Select(b => b.title.text));
        Assert.Equal(1, Db.PresencesData.GetByPresence_Viewed(PresenceID.challenge).num_viewed);
        var four = new[] { "ChallengeTravel", "ChallengeHackTerminal", "ChallengeEndDay", "ChallengePublishVideo" };
        var box = screen.GetComponentsInChildren<UIChallengesBox>()[0]; // one discarded with its bin (yes to the question): the box swaps to the one not dealt
        string discarded = Missions.GetActiveChallenges().Single(m => m.GetTitle() == box.title.text).name, drawn = four.Single(n => !dealt.Contains(n));
        Click(Get<UIButtonBase>(box, "deleteChallengeButton_keyboard"));
        Yes(Assert.IsType<UIAlertPopup>(UIManager.get.popups.GetPopup(PopupType.UIConfirm)), 90);
        dealt = Missions.GetActiveChallenges().Select(m => m.name).ToList();
        Assert.Equal((false, true, Missions.GetOpenMissionByName(drawn).GetTitle()), (dealt.Contains(discarded), dealt.Contains(drawn), box.title.text));
        Assert.True(InputManager.inputs.UI.enabled);
        var tabs = Get<List<UnityEngine.UI.Toggle>>(Get<UICommonTopNavigation>(screen, "topNavigation"), "m_optionToggles");
        Frames(5, () => tabs[2].OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null)));
        Assert.Equal(Data.tubiTicketsManager.GetAllBadges().Count, screen.GetComponentInChildren<UITubiticketBadges>().GetComponentsInChildren<UIButtonBase>().Length);
        Click(screen.GetComponentInChildren<UITubiticketBadges>().GetComponentsInChildren<UIButtonBase>()[0]); // the first friendly badge, for its 100 tickets
        Assert.Equal((1, "0"), (Data.tubiTicketsManager.GetOwnedBadgeTier(BadgeType.Friendly), Get<TMPro.TextMeshProUGUI>(screen, "currentTubiTickets").text));
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Assert.Equal(GameState.GameStateIdle, State);

        float tickets = Data.tubiTicketsManager.GetTubiTickets();
        string done = dealt.Contains("ChallengeTravel") ? "ChallengeTravel" : "ChallengeHackTerminal";
        string spare = four.Single(n => !dealt.Contains(n));
        Travel(SceneType.Street_CityCenter);
        if (done == "ChallengeHackTerminal") Visit("HackersLeagueTerminal1");
        Assert.True(Missions.IsCompletedMission(done));
        Assert.Equal(tickets + 1, Data.tubiTicketsManager.GetTubiTickets());
        Assert.Equal(dealt.Where(n => n != done).Append(spare).OrderBy(n => n), Missions.GetActiveChallenges().Select(m => m.name).OrderBy(n => n));
        Assert.Equal(0, Boot.Exceptions);
    }

    // Two popular item trends with an applicant make a video order possible: the night offers it, the orders app takes it (its box
    // clicked) and a video published at the home's video desk delivers it if the video has its trend, which pays its reward (one without
    // it leaves the order open); it also completes the publishing
    // challenge if it is dealt (the challenges app deals them; each one met is replaced by a new draw). One not delivered expires.
    [Fact]
    public void DailyOrderIsOfferedAtNightTakenInTheAppAndPaidWhenDelivered()
    {
        Assert.NotEqual(1, Run(60));
        Creator.NewGameAtHome();
        foreach (var (popular, popularity) in new[] { (TrendName.ArmoredNucleus, 2), (TrendName.PinneaplePizzaLover, 3) })
            Db.TrendData.GetByTrend(popular).SetPopularityProgress(popularity, 0f, -1f);
        EndDay();
        OrderLogic offer = Assert.IsAssignableFrom<OrderLogic>(Assert.Single(Missions.NewDailyOrders));
        Assert.Equal(300f, offer.missionState.reward_currency);
        TrendName trend = Assert.Single(offer.TrendsRequired);
        Assert.Equal(Db.TrendData.GetByTrend(trend).order_preferred_assigner, offer.Applicant);

        var screen = (UINetworkOrders)App("GameStateUINetworkOrders");
        var box = Assert.Single(screen.GetComponentsInChildren<UINetworkOrdersBox>());
        Assert.False(Get<GameObject>(screen, "_noMoreOrders").activeSelf); // an order offered, no "no more orders" beside it
        Get<UIButtonBase>(box, "_uIbuttonBase").OnPointerEnter(new UnityEngine.EventSystems.PointerEventData(null)); // the mouse over the order shows its info, off it hides it
        Assert.True(Get<GameObject>(screen, "_ordersInfoPanel").activeSelf);
        Get<UIButtonBase>(box, "_uIbuttonBase").OnPointerExit(new UnityEngine.EventSystems.PointerEventData(null));
        Assert.False(Get<GameObject>(screen, "_ordersInfoPanel").activeSelf);
        Click(Get<UIButtonBase>(box, "_uIbuttonBase"));
        OrderLogic taken = (OrderLogic)Missions.GetOpenMissionByName("OrderVideoRequest");
        Assert.Equal(new[] { trend }, taken.TrendsRequired);
        Assert.Empty(Missions.NewDailyOrders);
        Assert.Empty(Db.DailyOrders.Fill());
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        App("GameStateUIChallenges");
        Frames(10);
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));

        BuyDrone();
        var video = Creator.Record();
        float money = Data.money.GetMoney();
        bool dealt = Missions.GetActiveChallenges().Any(m => m.name == "ChallengePublishVideo"); // by the app, or in place of one met since (the travels')
        bool ofTheTrend = video.LoadTrends(Db).Any(t => t.trend == trend); // the game's trends: the order's or the other popular one
        Creator.PublishAtTheVideoDesk(video);
        Assert.Equal(ofTheTrend, Missions.IsCompletedMission("OrderVideoRequest"));
        Assert.Equal(money + (ofTheTrend ? 300f : 0f), Data.money.GetMoney());
        Assert.Equal(dealt, Missions.IsCompletedMission("ChallengePublishVideo"));
        Frames(300);
        Frames(10, () => Press(InputManager.inputs.UI.TapClick)); // the result read

        // The order ends with its day (the offer's one day, to the day's end): one that no video fits expires unpaid (after a night in
        // bed, at the morning's first hour) and frees its slot, so the next night offers a new order; that one, taken and left without a
        // video while the day's hours pass, expires at the day's end, before the night offers the next.
        var ended = taken.missionState;
        EndDay();
        Assert.Equal((true, ofTheTrend), (ended.complete, ended.successful));
        if (!ofTheTrend) EndDay();
        screen = (UINetworkOrders)App("GameStateUINetworkOrders");
        Click(Get<UIButtonBase>(Assert.Single(screen.GetComponentsInChildren<UINetworkOrdersBox>()), "_uIbuttonBase"));
        ended = Missions.GetOpenMissionByName("OrderVideoRequest").missionState;
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        ToTheNight();
        Assert.Equal((true, false), (ended.complete, ended.successful));
        Assert.InRange(ended.date_completed, MathF.Floor(ended.date_created) + TimeManager.get.HourDayEnds / 24f, MathF.Floor(ended.date_created) + 1f);
        Assert.Single(((UINetworkOrders)App("GameStateUINetworkOrders")).GetComponentsInChildren<UINetworkOrdersBox>());
        Assert.Equal(0, Boot.Exceptions);
    }

    // Each night's summary animates the goals' bars and unlocks the goals met on the way: a new game's 10 followers meet only the
    // first followers' goal; a channel grown to 25000 followers, first in the ranking, then meets those up to 10000 (not 100000)
    // and the ranking's, whose reward is sent home with a note, read as the package is opened.
    [Fact]
    public void OnlyTheGoalsMetAreUnlockedAtTheNightsEndWithTheirRewards()
    {
        Start();
        int[] Unlocked() => Db.GoalsMilestonesUnlocked.Fill().Select(u => u.GoalMilestone_id).OrderBy(i => i).ToArray();
        EndDay();
        Assert.Equal(new[] { 1 }, Unlocked());
        var cheats = Cheats(); // the channel grown, as the developers' console sets its followers
        Click(cheats, "TabPlayerProgress");
        var subs = cheats.GetComponentsInChildren<UICheatsBoxNumeric>().First(b => b.textName.text == "Subs");
        subs.inputField.text = "25000";
        Click(subs.leftButton, 10);
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        float day = MathF.Floor(TimeManager.get.Time.Value) + 1f;
        Reach("single"); // the summary shows the ranking's goal met, and its reward, for ten seconds before the night goes on
        RunUntil(() => UIManager.get.currentScreen is UIDailySummary s && Get<TMPro.TextMeshProUGUI>(Get<UIDailySummaryGoal>(s, "_ranking"), "UnlockGoalTitle").text is { Length: > 0 }, 900);
        NextMorning(day);
        Assert.Equal(new[] { 1, 2, 3, 4, 7 }, Unlocked());
        DB.Inventory sent = Db.Inventory.GetData(i => i.space == InventorySpace.Ordered && i.id_item == "food_pizza");
        Assert.Equal("_ui_package_goal_message", sent.package_message);

        // At home that morning the package is opened: its note is read and accepted, and the pizza is in the bag.
        Reach("Package");
        Frames(2, () => Press(InputManager.inputs.Walking.Interact));
        Frames(400);
        var note = Assert.IsType<UIMessage>(UIManager.get.currentScreen);
        Assert.Equal(("_ui_package_goal_author", "_ui_package_goal_message"), (note.title.text, note.message.text));
        Frames(300, () => Press(InputManager.inputs.UI.Submit));
        Assert.Equal((GameState.GameStateIdle, true), (State, InputManager.inputs.Walking.enabled));
        Assert.NotNull(Data.inventory.GetItemInventory(new ItemID("food_pizza"), InventorySpace.Bag));
    }

    // The agency's upgrades terminal: the collaborator slot (1000) asked for with a new game's 500 is refused; once the hackers' mission
    // has paid its 500 it is paid for, and it is built overnight; then a friend given the collaborator's badge (which the key store refuses
    // without its price) joins the agency.
    [Fact]
    public void NetworkUpgradeIsRefusedWithoutTheMoneyPaidWithItAndBuiltOvernight()
    {
        Start();
        NetworkManager network = Data.network;
        Travel(SceneType.Shop_Network);
        Money(500f); // a new game's 500, less what its first night on the way took
        void AskForTheSlot()
        {
            Travel(SceneType.Shop_Network);
            Visit("NetworkUpgrades");
            Frames(30);
            var screen = Assert.IsType<UINetworkUpgrades>(UIManager.get.currentScreen);
            Assert.Equal(9, screen.GetComponentsInChildren<UINetworkUpgradesBox>().Length);
            var slot = screen.GetComponentsInChildren<UINetworkUpgradesBox>().Single(b => b.Id == NetworkUpgradeId.YoutuberSlot);
            Frames(5, () => slot.GetComponent<UIButtonBase>().OnPointerDown(new UnityEngine.EventSystems.PointerEventData(null))); // pressed, it is selected
            Frames(5, () => Press(InputManager.inputs.UI.TapClick));
            Frames(30, () => Press(InputManager.inputs.UI.Cancel));
            Assert.Equal(GameState.GameStateIdle, State);
        }
        Assert.Equal(500f, Data.money.GetMoney());
        AskForTheSlot();
        Assert.False(network.HasBeenUpgraded(NetworkUpgradeId.YoutuberSlot));
        Assert.Equal(500f, Data.money.GetMoney());

        Travel(SceneType.Street_CityCenter);
        foreach (string terminal in new[] { "HackersLeagueTerminal1", "HackersLeagueTerminal2", "HackersLeagueTerminal1" }) Visit(terminal);
        AskForTheSlot();
        Assert.Equal(0f, Data.money.GetMoney());
        Assert.True(network.IsAddingUpgrade(NetworkUpgradeId.YoutuberSlot));
        EndDay();
        Assert.True(network.HasNetworkUpgrade(NetworkUpgradeId.YoutuberSlot));
        Assert.True(network.CanAddCollaborator());

        // A collaborator's badge given to Blair, come by on Wednesday: refused while she is not a friend, taken from a good friend.
        Assert.Equal(EDayOfWeek.Wednesday, (EDayOfWeek)TimeManager.get.Time.DayOfWeek);
        StoryNPCController blair = NPCManager.get.GetStoryNPCByID(YoutuberID.Blair);
        RunUntil(() => blair.IsInscene(SceneType.Home_Basic));
        string GiveBadge()
        {
            Walk(Vector3.zero);
            Hold("key_collaborator_badge");
            WalkUpTo(blair);
            Frames(1, () => Press(InputManager.inputs.Walking.InteractionWest));
            RunUntil(() => UIManager.get.currentScreen is UITalking);
            Talk(0); // yes, give it
            RunUntil(() => UIManager.get.currentScreen is UITalking);
            string answer = ((UITalkingData)GameStateManager.get.GetGameState<GameStateDialogue>("GameStateUIDialogue").Data).DialogueGraph.name;
            Talk();
            return answer;
        }
        Travel(SceneType.Street_CityHall); // the key store's badge: refused with no money left, bought with its 100
        Walk(Vector3.zero);
        Reach(UnityEngine.Object.FindObjectsOfType<InteractiveBuyItem>().Single(s => s.GetComponentInChildren<Item>()?.id.ToString() == "key_collaborator_badge"));
        Frames(2, () => Press(InputManager.inputs.Walking.Interact));
        Assert.Equal((GameState.GameStateIdle, null), (State, Data.db.Inventory.GetData(i => i.id_item == "key_collaborator_badge")));
        Travel(SceneType.Home_Basic);
        Money(100f);
        Assert.Equal("DialogueRejectCollaborator", GiveBadge());
        Assert.Equal(0f, Data.money.GetMoney());
        var cheats = Cheats(); // a good friend, as the developers' console makes her: points raised till a level waits, which is committed
        Click(cheats, "TabRelations");
        DB.Youtuber youtuber = Db.Youtuber.GetByID(YoutuberID.Blair);
        var box = cheats.GetComponentsInChildren<UICheatsBoxRelation>().First(b => b.textName.text == LocaleManager.getLiteral(youtuber.name));
        void Cheat(string name) => Click(box.GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.name == name));
        for (int i = 0; i < 40 && youtuber.relation_level != SocialRelationLevel.GoodFriend; i++) Cheat(youtuber.next_relation_level == SocialRelationLevel.Unknown ? "IncreaseRelationship" : "SkipMission");
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Assert.Equal("DialogueAddCollaborator", GiveBadge());
        Assert.True(network.IsCollaborator(YoutuberID.Blair));
        Assert.Null(Data.db.Inventory.GetData(i => i.id_item == "key_collaborator_badge" && i.space == InventorySpace.Bag)); // the refused one, given
        Travel(SceneType.Shop_Network); // the agency's other terminals show their screens
        foreach (var (terminal, screen) in new[] { ("NetworkCreators", typeof(UINetworkCreators)), ("NetworkTubiticketsTerminal", typeof(UINetworkTubiticketsTerminal)) })
        {
            Visit(terminal);
            Frames(30);
            Assert.IsType(screen, UIManager.get.currentScreen);
            if (terminal == "NetworkCreators") // Blair's box pressed, she makes a video for the agency
            {
                var creator = Assert.Single(UIManager.get.currentScreen.GetComponentsInChildren<UINetworkCreatorsBox>());
                var trends = Get<MelroTia.UI.UICommonTrendingPanel>(UIManager.get.currentScreen, "_trendings").GetComponentsInChildren<MelroTia.UI.UICommonTrendingPanelTrend>(); // the live trends, each at its own spot
                Assert.Equal(trends.Length, trends.Select(t => t.transform.position).Distinct().Count());
                Frames(5, () => creator.GetComponent<UIButtonBase>().OnPointerDown(new UnityEngine.EventSystems.PointerEventData(null)));
                Frames(10, () => Press(InputManager.inputs.UI.TapClick));
                Assert.Single(network.GetCurrentVideos(YoutuberID.Blair));
            }
            Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        }
        Assert.Equal(0, Boot.Exceptions);
    }

    // The agency's coach has its brand sofa built, which adds its price to the network's worth, and its next room; after the night the
    // goals app shows the network's goal met (beside the followers' bar); while the room builds the agency's door stays shut, and the room is
    // built the day after it is paid.
    [Fact]
    public void NetworkCoachBuildsTheSofaAndTheRoomAndTheGoalsAppShowsTheNetworksWorth()
    {
        Start();
        NetworkManager network = Data.network;
        Travel(SceneType.Shop_Network);
        Money(6000f);
        void Ask(int answer)
        {
            Walk(Vector3.zero);
            Reach("NetworkCoach");
            Frames(2, () => Press(InputManager.inputs.Walking.Interact));
            RunUntil(() => UIManager.get.currentScreen is UITalking);
            Assert.Equal(LocaleManager.getLiteral("_youtuber_xavier"), Get<TMPro.TextMeshProUGUI>(UIManager.get.currentScreen, "m_name").text); // named
            Talk(answer);
        }
        Ask(0); // the sofa
        Assert.Equal((5000f, 1000f), (Data.money.GetMoney(), Db.GoalsMilestonesUnlocked.NetworkWorth));
        Ask(1); // the room
        Assert.True(network.IsGoingToBeBuilt());
        Assert.Equal(0f, Data.money.GetMoney());
        EndDay();
        Assert.True(network.CanAddBrandDealer());
        Assert.Contains(8, Db.GoalsMilestonesUnlocked.Fill().Select(u => u.GoalMilestone_id));
        Frames(30, () => Press(InputManager.inputs.Walking.ShowMobile));
        var goals = Assert.IsType<UIGoals>(Play.App("GameStateUIGoals"));
        string Shown(string bar) => Get<TMPro.TextMeshProUGUI>(Get<object>(goals, bar), "value").text;
        Assert.Equal(("1.000", "10"), (Shown("sliderNetwork"), Shown("sliderSubs")));
        var rank = Get<object>(goals, "sliderRank"); // the rank on its way from the ranking's last (100) to the first goal's top 3
        Assert.Equal(Mathf.InverseLerp(100f, 3f, Db.GoalsMilestonesUnlocked.InitDayRanking) / Get<Array>(rank, "goals").Length, Get<UnityEngine.UI.Slider>(rank, "slide").value, 3);
        for (int i = 0; i < 2; i++) Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Travel(SceneType.Street_CityPort);
        Reach("Shop_NetworkDoor"); // shut while the room is building, as its tooltip says
        Frames(60);
        var closed = UnityEngine.Object.FindObjectsOfType<UIWorldTooltipsMessage>().Single(t => t.gameObject.activeSelf);
        string Said(string part) => Get<LocaleTextReplacerTMP>(closed, part).GetComponent<TMPro.TextMeshProUGUI>().text;
        Assert.Equal((LocaleManager.getLiteral("_scene_shop_network"), LocaleManager.getLiteral("_shop_closed") + " - " + LocaleManager.getLiteral("_shop_network_closed")), (Said("title"), Said("message")));
        Assert.Equal((true, SceneType.Street_CityPort), (network.IsBuilding(), MelroTia.Manager.SceneManager.get.currentScene));
        EndDay();
        Assert.Equal(2, network.NetworkRoomLevel);
        Assert.Equal(0, Boot.Exceptions);
    }

    static void Day(float day) => TimeManager.get.CheatForceSetTime(day);

    // The agency's second room is built the day after it is paid; brand dealers come with the brand sofa and leave at the night's end.
    [Fact]
    public void NetworkRoomIsBuiltAfterItsDayAndTheDayEndClearsBrandDealers()
    {
        Start();
        NetworkManager network = DataManager.get.network;
        Assert.Equal(1, network.NetworkRoomLevel);
        Assert.False(network.IsAvailableNextNetworkLevel());
        DataManager.get.money.SetMoney(6000f);
        Assert.True(network.IsAvailableNextNetworkLevel());
        Assert.True(network.UpgradeNetworkLevel());
        Assert.True(network.IsGoingToBeBuilt());
        Assert.Equal(1, DataManager.get.db.Variable.GetVariable("network_under_construction"));
        Day(1.5f);
        Assert.True(network.IsBuilding());
        Assert.Equal(1, network.NetworkRoomLevel);
        Day(2.4f);
        Assert.True(network.IsBuildingCompleted());
        Assert.Equal(2, network.NetworkRoomLevel);
        Assert.False(network.CanUpgradeNetworkLevel());

        Assert.False(network.CanAddBrandDealer());
        Assert.True(network.AddUpgradeToBuild(NetworkUpgradeId.BrandSofa));
        Assert.Equal(5000f, DataManager.get.money.GetMoney());
        Day(3.4f);
        Assert.True(network.CanAddBrandDealer());
        BrandID dealer = network.AddBrandDealer();
        Assert.NotEqual(BrandID.None, dealer);
        Assert.False(network.CanAddBrandDealer());
        network.AddBrandScore(dealer, 150);
        Assert.Equal(1, network.GetBrandLevel(dealer));
        network.AddBrandScore(dealer, 200);
        Assert.Equal(2, network.GetBrandLevel(dealer));

        bool ended = false;
        DataManager.get.ProcessEndDay(() => ended = true);
        for (int i = 0; !ended && i < 600; i++) EngineHost.Step(1f / 60f);
        Assert.True(ended);
        Assert.Empty(network.CurrentBrandDealers);
        Assert.True(network.CanAddBrandDealer());
    }

    // Karma stays within its range; a turn from one side to the other is dated; ranks follow the level and the highest is kept.
    [Fact]
    public void KarmaMovesWithinItsRangeRanksAndDatesATurn()
    {
        Start();
        ProgressManager progress = Data.progress;
        Day(2.5f);
        Assert.Equal(1f, progress.KarmaLevel); // a new game's
        progress.AddKarmaSelfless(30);
        Assert.Equal((31f, 1), (progress.KarmaLevel, progress.SelflessRank));
        Assert.Equal(0f, Data.saveGame.karma_change_date); // no turn yet
        progress.AddKarmaGreedy(50);
        Assert.Equal((-19f, 2.5f), (progress.KarmaLevel, Data.saveGame.karma_change_date));
        Assert.Equal((0, 0, 1), (progress.GreedyRank, progress.SelflessRank, progress.MaxSelflessRank));
        progress.AddKarmaGreedy(500);
        Assert.Equal((-100f, 3), (progress.KarmaLevel, progress.MaxGreedyRank));
    }

    // With the platform off the game keeps achievements' progress: added up, or set (a ranking's met from below), or completed at once;
    // a presence that is not repeatable counts its first view only.
    [Fact]
    public void AchievementProgressIsKeptByTheGameWithThePlatformOffAndPresencesCountViews()
    {
        Start();
        var achievements = AchievementsManagerBase<AchievementManagerStandalone>.Get;
        Assert.False(achievements.UpdateAchievementProgress(GameAchievement.ACH_TAKE_FIVE_PHOTOS, 2));
        Assert.False(achievements.UpdateAchievementProgress(GameAchievement.ACH_TAKE_FIVE_PHOTOS, 2));
        Assert.Equal(4, Db.Variable.GetVariable("ACH_TAKE_FIVE_PHOTOS"));
        Assert.True(achievements.UpdateAchievementProgress(GameAchievement.ACH_TAKE_FIVE_PHOTOS, 2));
        Assert.False(achievements.SetAchievementProgress(GameAchievement.ACH_TOP_50_YOTUBERS, 60));
        Assert.True(achievements.SetAchievementProgress(GameAchievement.ACH_TOP_50_YOTUBERS, 45));
        Assert.False(MelroTia.SteamHelper.IsUnlockedAchievement("ACH_TOP_50_YOTUBERS"));

        foreach (var p in new[] { PresenceID.ending_company, PresenceID.chat, PresenceID.ending_company, PresenceID.chat })
            PresenceManagerBase<PresenceManagerStandalone>.Get.ActivatePresence(p);
        Assert.Equal(1, Db.PresencesData.GetByPresence_Viewed(PresenceID.ending_company).num_viewed);
        Assert.Equal(2, Db.PresencesData.GetByPresence_Viewed(PresenceID.chat).num_viewed);
    }

    static string Now => GameStateManager.get.currentState?.name;

    // The player at a minigame's place in a scene: he travels there, walks up to it and, where it asks, interacts.
    static T At<T>(SceneType scene, bool interact = true) where T : Component
    {
        Travel(scene);
        var place = UnityEngine.Object.FindObjectOfType<T>();
        Reach(place.GetComponentInChildren<Interactive>() ?? (Component)place);
        if (interact) Frames(2, () => Press(InputManager.inputs.Walking.Interact));
        return place;
    }

    // The bar's fight arcade: the player plays the bot on the monitor until one is left standing, then is free again: a defence pressed
    // as the bot's blow comes blocks it; then he attacks.
    [Fact]
    public void AfkFightIsPlayedAtTheBarUntilTheLastOneStandingAndATimelyDefenceBlocks()
    {
        Start();
        var arcade = At<FightGameAFKController>(SceneType.Shop_Bar_Summoners);
        Assert.Equal("GameStateMinigameAFK", Now);
        var ended = new Listener();
        Get<BoolEvent>(arcade, "onPlayer1Win").AddListener(ended);
        var monitor = UnityEngine.Object.FindObjectOfType<UIMonitorAFK>();
        var game = Get<FightGameAFK>(arcade, "fightGame");
        int blocked = 0;
        bool windingUp = false; // the bot's blow, as the monitor shows it coming
        game.player1Controller.ownFighter.onDefenseSucceeded += () => blocked++;
        game.player2Controller.ownFighter.ActionAttack.onStartPerformAction += () => windingUp = true;
        for (int i = 0; i < 3000 && ended.Heard.Count == 0; i++)
            Frames(1, () =>
            {
                if (blocked == 0 && windingUp) Press(InputManager.inputs.UI.AlternateButton2); // defended first, then attacking
                else if (blocked > 0 && i % 10 == 0) Press(InputManager.inputs.UI.TapClick);
                windingUp = false;
            });
        Assert.True(blocked > 0);
        bool won = ended.Heard.Single().As<BoolEventData>().value;
        Assert.Equal(LocaleManager.getLiteral("_ui_afk_win", won ? "1" : "2"), Get<TMPro.TextMeshProUGUI>(monitor, "messageEnd").text);
        Frames(300);
        Assert.Equal("GameStateIdle", Now);
    }

    // The gym: taps fill the bar to count an exercise (the tenth raises the energy's maximum); a bar left to drain counts none.
    [Fact]
    public void ExerciseIsCountedWhenTappedFullAndLostWhenTheBarDrains()
    {
        Start();
        EnergyDataManager energy = DataManager.get.energy;
        Onboarded();
        float before = energy.CurrentEnergy, max = energy.GetCurrentMaxEnergy();
        DataManager.get.saveGame.AmountOfExercises = energy.exercisesToLevelUp - 1;
        var gym = At<InteractiveExercise>(SceneType.Shop_Gym_FitGym);
        Assert.Equal("GameStateExerciseMinigame", Now);
        Assert.True(energy.CurrentEnergy < before);
        Steps(30);
        var screen = Assert.IsType<UIExercise>(UIManager.get.currentScreen);
        Assert.DoesNotContain(screen.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("addPointEffect")); // no point's effect before a tap
        for (int i = 0; i < 20; i++) Press(InputManager.inputs.UI.TapClick);
        Assert.Equal(1f, screen.exerciseBarValue);
        Assert.Equal((0, max + energy.energyAugment), (energy.GetCurrentExercises(), energy.GetCurrentMaxEnergy()));
        Frames(90);
        Assert.Equal("GameStateIdle", Now);

        Walk(Vector3.zero);
        Reach(gym);
        Frames(2, () => Press(InputManager.inputs.Walking.Interact));
        Steps(30);
        screen = Assert.IsType<UIExercise>(UIManager.get.currentScreen);
        Press(InputManager.inputs.UI.TapClick);
        for (int i = 0; i < 60 * 4; i++)
        {
            Frames(1);
            Assert.DoesNotContain(screen.GetComponentsInChildren<Transform>(true), t => t.name.StartsWith("addPointEffect")); // a lost one shows no point won
        }
        Assert.True(screen.exerciseBarValue <= 0f);
        Assert.Equal("GameStateIdle", Now);
        Assert.Equal(0, energy.GetCurrentExercises());
        Assert.Equal(0, Boot.Exceptions); // the energy notice's bar grew as it played
    }

    // Darts: at the bar's darts spot, two presses aim and throw each of the six darts, which fly under gravity to the board; each
    // scores by its distance from the centre.
    [Fact]
    public void DartsFlyToTheBoardAndScoreByTheirDistanceFromTheCentre()
    {
        Start();
        At<InteractiveGameState>(SceneType.Shop_Bar_Summoners, interact: false); // the spot's state starts as the player steps on it
        Assert.Equal("GameStatePlayDarts", Now);
        var darts = UnityEngine.Object.FindObjectOfType<Darts>();
        Steps(2);
        var ui = Assert.IsType<UIMinigamesDarts>(UIManager.get.currentScreen);
        Assert.Equal("6 / 6", ui.darts.text); // darts left, the one in hand included
        Assert.False(ui.pointsPanel.activeSelf); // no dart's points before one scores
        for (int dart = 0; dart < 6; dart++)
        {
            Steps(7 + dart * 5);
            Press(InputManager.inputs.MinigameDarts.Interact); // fixes the sideways aim
            Steps(11 + dart * 3);
            Press(InputManager.inputs.MinigameDarts.Interact); // throws
            Steps(60);
        }
        var thrown = darts.GetComponentsInChildren<Rigidbody>().Select(r => r.transform.localPosition).ToList();
        Assert.Equal(6, thrown.Count);
        int expected = 0, bulls = 0;
        foreach (Vector3 p in thrown)
        {
            float d = new Vector2(p.x, p.y).magnitude;
            if (p.y >= -0.8f) Assert.Equal(darts.wallPosition, p.z, 3); // pinned on the board
            expected += d <= darts.dianaRadius ? darts.dianaScore : d <= darts.halfDianaRadius ? darts.halfDianaScore : d <= darts.fullDianaRadius ? darts.fullDianaScore : 0;
            if (d <= darts.dianaRadius) bulls++;
        }
        var result = Assert.IsType<DartsGameFinishedEventData>(darts.gameFinishEvent.data);
        Assert.Equal((expected, bulls), (result.score, result.dianas));
        Assert.True(expected > 0);
        Assert.Equal(LocaleManager.formatNumber(expected), ui.textFinalScore.text);
        Assert.False(ui.darts.gameObject.activeInHierarchy); // the darts left (none) go with the playing panel

        Steps(2);
        Press(InputManager.inputs.UI.Submit);
        Steps(2);
        Assert.Equal("GameStateIdle", Now);
        Assert.Empty(darts.GetComponentsInChildren<Rigidbody>());
    }

    // A pad player buys the kitchen in the skills app and installs it: its node reached with the stick, A unlocks it (its Submit pauses
    // no input), A again says yes, A once more installs it, the edit mode having it to put down.
    [Fact]
    public void KitchenIsBoughtAndInstalledOnThePad()
    {
        Assert.NotEqual(1, Run(60));
        Creator.NewGameAtHome();
        var pad = Plug();
        try
        {
            ContinueOnThePad();
            Onboarded();
            Money(100f);
            Button("select");
            Play.App("GameStateUISkills");
            Button("rightShoulder"); // the workbenches' tree
            Stick(0f, -1f, 2);
            Assert.Equal("WorkbenchTreeCooking", Selected().name);
            Button("buttonSouth");
            Assert.True(UIManager.get.popups.IsPopupActive(PopupType.UIConfirm));
            Button("buttonSouth");
            Assert.Equal((0f, 6), (Data.money.GetMoney(), DataManager.get.db.Inventory.GetCurrentStorageSize(InventorySpace.WorkbenchCooking)));
            Button("buttonSouth");
            RunUntil(() => State == "GameStateHouseEdit");
            Assert.Equal(0, Boot.Exceptions);
        }
        finally { InputSystem.RemoveDevice(pad); }
    }

    // A pad player's lists: two quests loaded by the developers' console share the quests screen's main tab (one completed at the hackers'
    // terminals, listed under the other), and two collaborators it hires (in the slots its upgrades add) have a box each at the agency's
    // creators' terminal; the first is selected, A makes a video of theirs, the stick moves down to the second.
    [Fact]
    public void APadMovesDownTheQuestsAndTheAgencysCreators()
    {
        Assert.NotEqual(1, Run(60));
        Creator.NewGameAtHome();
        var pad = Plug();
        try
        {
            ContinueOnThePad();
            Onboarded();
            Money(2000f); // the second slot's price
            var cheats = Cheats();
            Click(cheats, "TabGameSetup");
            Click(cheats, "LoadmainQuestDropdown");
            Click(cheats, "LoadmainQuestDropdown");
            Click(cheats, "TabNetwork");
            Stick(0f, -1f, 3); // the stick down the network's cheats: the room's, then the upgrades' first and second
            Assert.Same(cheats.GetComponentsInChildren<UnityEngine.UI.Button>().Where(b => b.name.StartsWith("_prefabButtonUpgrade")).ElementAt(1).gameObject, Selected());
            Click(cheats, "_buttonImproveRoomLevel"); // the room the second slot needs
            string slot = LocaleManager.getLiteral(Data.network.GetLocaleUpgrade(NetworkUpgradeId.YoutuberSlot));
            for (int i = 0; i < 2; i++) Click(cheats.GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.GetComponentInChildren<TMPro.TextMeshProUGUI>()?.text == slot));
            Click(cheats, "_buttonHireCollaborator");
            Click(cheats, "_buttonHireCollaborator");
            Frames(30, () => Press(InputManager.inputs.UI.Cancel));
            Assert.Equal(2, UIManager.get.uiHUD.GetComponentsInChildren<UIHUDQuestsBox>().Select(b => b.transform.position.y).Distinct().Count()); // the HUD's boxes of the two, one under the other
            void Down(Component[] entries)
            {
                Assert.Equal(2, entries.Length);
                Assert.Same(entries[0].gameObject, Selected());
                Stick(0f, -1f);
                Assert.Same(entries[1].gameObject, Selected());
                Button("buttonEast");
            }
            Travel(SceneType.Street_CityCenter); // one of the two completed at the hackers' terminals, listed under the other
            Visit("HackersLeagueTerminal1");
            Visit("HackersLeagueTerminal2");
            Frames(600); // the notice of the completed one shown, its HUD box gone
            Button("rightStickPress"); // the quests screen
            Stick(0f, 1f); Assert.NotNull(Selected().GetComponent<UIQuestsItem>()); // up from the top quest, the stick stays among the quests
            Down(UIManager.get.currentScreen.GetComponentsInChildren<UIQuestsItem>());
            Travel(SceneType.Shop_Network);
            Reach("NetworkCreators");
            Frames(30);
            var creator = UIManager.get.currentScreen.GetComponentsInChildren<UINetworkCreatorsBox>()[0].Youtuber;
            Button("buttonSouth"); // A on the selected creator's box: a video of theirs made (and the stick still moves the boxes made anew)
            Assert.Single(Data.network.GetCurrentVideos(creator));
            Down(UIManager.get.currentScreen.GetComponentsInChildren<UINetworkCreatorsBox>());
            Assert.Equal(0, Boot.Exceptions);
        }
        finally { InputSystem.RemoveDevice(pad); }
    }

    // The kitchen: bought in the skills app (room for six foods) and put down at home in the edit mode; the pizza, the cola and the pizza
    // recipe (refused without its price) bought in the online store; each food taken in hand from the bag and put in the kitchen. A food
    // of its store starts the cooking, which Cancel leaves; ingredients picked make the recipe they fit (or the plain dish); one cooking gives one dish,
    // which stays that dish in the storage and, eaten, gives the recipe's energy. Once a drone flies, the record shortcut's dish is recorded;
    // the stream shortcut's is streamed in the cooking's stream.
    [Fact]
    public void KitchenIsBoughtStockedAndCooksOneDishOfTheRecipeTheIngredientsFit()
    {
        Assert.NotEqual(1, Run(60));
        Creator.NewGameAtHome();
        Onboarded();
        DB.InventoryDAO inventory = DataManager.get.db.Inventory;
        Frames(30, () => Press(InputManager.inputs.Walking.ShowMobile));
        var skills = Play.App("GameStateUISkills");
        Assert.DoesNotContain(skills.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("tutorialInstantiableArrow")); // no intro's arrow out of the intro
        Frames(5, () => Get<List<UnityEngine.UI.Toggle>>(Get<UICommonTopNavigation>(skills, "topNavigation"), "m_optionToggles")[1].OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null)));
        var tree = skills.GetComponentsInChildren<UITreeNodeHorizontalRootBttn>().Single(b => b.GetData().name == "WorkbenchTreeCooking");
        Click(Get<UIButtonBase>(tree, "bttn"));
        Yes(Assert.IsType<UIAlertPopup>(UIManager.get.popups.GetPopup(PopupType.UIConfirm)));
        Assert.Equal(6, inventory.GetCurrentStorageSize(InventorySpace.WorkbenchCooking));
        Frames(5, () => tree.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null))); // installed: the edit mode has it to put down
        RunUntil(() => State == "GameStateHouseEdit");
        foreach (var step in Enumerable.Repeat(Vector2.up, 47)) // the marker moved to the back wall, which the kitchen faces
        {
            Frames(1, () => InputManager.inputs.UI.Navigate.Trigger(step));
            Frames(1, () => InputManager.inputs.UI.Navigate.Trigger(Vector2.zero));
        }
        Frames(2, () => Press(InputManager.inputs.UI.TapClick));
        Frames(2, () => Press(InputManager.inputs.UI.CancelClick));
        Assert.Equal(GameState.GameStateIdle, State);

        void Shop(float money, params string[] ids) // with the money, in the phone's online store
        {
            Money(money);
            Frames(30, () => Press(InputManager.inputs.Walking.ShowMobile));
            Click(Play.App("GameStateUIOnlineStoreSelection").GetComponentInChildren<UIOnlineStoreBttn>().GetComponent<UIButtonBase>());
            foreach (string id in ids)
                Click(UIManager.get.currentScreen.GetComponentsInChildren<UIButtonBase>().Single(b => b.GetComponentInChildren<TMPro.TextMeshProUGUI>()?.text == new ItemID(id).Locale));
            for (int i = 0; i < 3 && Now != "GameStateIdle"; i++) Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        }
        Shop(100f, "food_pizza", "food_cola");
        Shop(19f, "recipe_pizza"); // refused with less than its 20, then paid
        Assert.Equal((19f, null), (Data.money.GetMoney(), inventory.GetData(i => i.id_item == "recipe_pizza")));
        Shop(20f, "recipe_pizza");
        Assert.Equal(0f, Data.money.GetMoney());
        var workbench = UnityEngine.Object.FindObjectsOfType<Item>().Single(i => i.id.ToString() == "workbench_cooking").GetComponent<InteractiveMultipleContextual>();
        foreach (string id in new[] { "food_pizza", "food_cola" })
        {
            Frames(30, () => Press(InputManager.inputs.Walking.ShowInventory));
            var slot = ((UIStorage)UIManager.get.currentScreen).slots.Single(s => s.Item?.id.ToString() == id);
            slot.button.OnPointerEnter(new UnityEngine.EventSystems.PointerEventData(null));
            Click(slot.button);
            var take = slot.GetComponentsInChildren<UICommonContextualMenuButton>().Single(b => Get<TMPro.TextMeshProUGUI>(b, "m_nameText").text == LocaleManager.getLiteral("_ui_inventory_take"));
            Click(Get<UIButtonBase>(take, "m_button"));
            Creator.Use(workbench, 1); // into the kitchen
        }
        Assert.Equal("food_pizzax1,food_colax1", string.Join(",", Data.inventory.GetInventory(InventorySpace.WorkbenchCooking).Select(i => i.id_item + "x" + i.amount)));
        void Cook()
        {
            Creator.Use(workbench, 0);
            var kitchen = Assert.IsType<UIStorage>(UIManager.get.currentScreen);
            kitchen.storage[0].button.OnPointerEnter(new UnityEngine.EventSystems.PointerEventData(null));
            Click(kitchen.storage[0].button); // start cooking
        }
        Cook();
        Frames(30, () => Press(InputManager.inputs.UI.Cancel)); // left: back to free roam
        Assert.Equal("GameStateIdle", Now);
        Cook();
        var state = Assert.IsType<GameStateCookingSelectIngredients>(GameStateManager.get.currentState);
        var ui = Assert.IsType<UICooking>(UIManager.get.currentScreen);
        var boxes = ui.GetComponentsInChildren<UICookingItem>().ToList();
        Assert.Equal(2, boxes.Count); // a box for each food in the kitchen, none blank
        void Pick(string id)
        {
            boxes.Single(b => b.CookingItem.Item.id.ToString() == id).GetComponent<UIButtonBase>().OnPointerEnter(new UnityEngine.EventSystems.PointerEventData(null));
            Press(InputManager.inputs.UI.Submit);
        }
        Pick("food_cola");
        var shortcuts = Get<UICommonShortcuts>(ui, "UIshortcuts");
        Assert.True(shortcuts.GetExistingShortcutButton(InputManager.inputs.UI.AlternateButton1).activeSelf); // one in: it can be cooked
        Press(InputManager.inputs.UI.AlternateButton2); // taken out again: none in, nothing to cook, record or stream, nor to take out
        Assert.Empty(state.ingSelected);
        Assert.All(new[] { InputManager.inputs.UI.AlternateButton2, InputManager.inputs.UI.AlternateButton1, InputManager.inputs.UI.RightShoulder, InputManager.inputs.UI.LeftShoulder },
            a => Assert.False(shortcuts.GetExistingShortcutButton(a).activeSelf));
        Pick("food_cola");
        Assert.Null(state.RecipeSelected.recipe); // cola alone fits no recipe
        Pick("food_pizza");
        Assert.Equal(2, state.ingSelected.Count);
        Assert.Equal("_recipe_pizza", state.RecipeSelected.recipe.name.key);
        Assert.Equal((1f, 14), (state.RecipeSelected.adequacyScore, state.RecipeSelected.energy));
        Assert.Equal(5f, Get<UnityEngine.UI.Slider>(ui, "sliderAdecuacyPer").value); // the full fit, its five stars
        var bar = Get<UICommonShortcuts>(ui, "UIshortcuts")._buttons; // the four shortcuts shown, each with its label
        Assert.All(new[] { InputManager.inputs.UI.AlternateButton2, InputManager.inputs.UI.AlternateButton1, InputManager.inputs.UI.RightShoulder, InputManager.inputs.UI.LeftShoulder },
            a => Assert.NotEmpty(bar.GetValueOrDefault(a)?.GetComponentInChildren<TMPro.TextMeshProUGUI>()?.text ?? ""));
        Assert.Equal(2, inventory.FillData(i => i.space == InventorySpace.CurrentRecipe).Count);
        string name = state.RecipeSelected.nameGen;

        Press(InputManager.inputs.UI.AlternateButton1);
        Steps(2);
        Assert.Equal("GameStateIdle", Now);
        Assert.Empty(inventory.FillData(i => i.space == InventorySpace.CurrentRecipe || i.space == InventorySpace.WorkbenchCooking));
        DB.Inventory dish = Assert.Single(inventory.FillData(i => i.space == InventorySpace.Bag && new ItemID(i.id_item).IsDynamicItem()));
        Assert.Equal("food_pizza", new ItemID(dish.id_item).GetPrefID());
        Assert.Equal(1, dish.amount);

        // The dish moved to storage stays the dish, there after a way out and home; back in the bag it is shown in hand, and eaten, it gives
        // the recipe's energy and leaves the bag.
        Money(50f, "Energy");
        Frames(30, () => Press(InputManager.inputs.Walking.ShowInventory));
        HomeTests.Choose(Assert.IsType<UIStorage>(UIManager.get.currentScreen).slots.Single(s => s._inventorySlot == dish), "_ui_shortcuts_move");
        for (int i = 0; i < 3 && Now != "GameStateIdle"; i++) Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Travel(SceneType.Street_CityCenter); // out and home again
        Travel(SceneType.Home_Basic);
        Frames(30, () => Press(InputManager.inputs.Walking.ShowInventory));
        var shown = Assert.IsType<UIStorage>(UIManager.get.currentScreen);
        Assert.Equal((dish.id_item, name), (inventory.GetInventory(InventorySpace.Storage).Single().id_item, shown.storage[0].Item.id.Locale));
        HomeTests.Choose(shown.storage[0], "_ui_shortcuts_move");
        HomeTests.Choose(shown.slots.Single(s => s._inventorySlot?.id_item == dish.id_item), "_ui_inventory_take"); // shown in hand
        Assert.True(PlayerManager.get.HooksManager.EquippedItemInstance.activeSelf);
        Frames(30, () => Press(InputManager.inputs.Walking.ShowInventory));
        shown = Assert.IsType<UIStorage>(UIManager.get.currentScreen);
        HomeTests.Choose(shown.slots.Single(s => s._inventorySlot?.id_item == dish.id_item), "_ui_inventory_eat");
        Assert.Equal((64f, null), (Data.energy.CurrentEnergy, inventory.GetData(i => i.id_item == dish.id_item)));

        // Once a drone flies, the record shortcut makes the dish, which picked in the storage is recorded in the cooking screenplay.
        RunUntil(() => Now == "GameStateIdle");
        var unfound = new List<string>(); // screenplays the trees miss, as the log tells
        Application.logMessageReceived += (text, _, _) => { if (text.StartsWith("No found ScreenplayTreeData")) unfound.Add(text); };
        Money(300f);
        BuyDrone();
        workbench = UnityEngine.Object.FindObjectsOfType<Item>().Single(i => i.id.ToString() == "workbench_cooking").GetComponent<InteractiveMultipleContextual>();
        Shop(100f, "food_pizza");
        void CookA(string id, InputAction shortcut) // the food put in the kitchen, picked, and the shortcut pressed
        {
            Frames(30, () => Press(InputManager.inputs.Walking.ShowInventory));
            HomeTests.Choose(((UIStorage)UIManager.get.currentScreen).slots.Single(s => s.Item?.id.ToString() == id), "_ui_inventory_take");
            Creator.Use(workbench, 1);
            Cook();
            boxes = UIManager.get.currentScreen.GetComponentsInChildren<UICookingItem>().ToList();
            Pick(id);
            Frames(30, () => Press(shortcut));
        }
        CookA("food_pizza", InputManager.inputs.UI.RightShoulder);
        dish = Assert.Single(inventory.FillData(i => i.space == InventorySpace.Bag && new ItemID(i.id_item).IsDynamicItem()));
        HomeTests.Choose(Assert.IsType<UIStorage>(UIManager.get.currentScreen).slots.Single(s => s._inventorySlot == dish), "_ui_shortcuts_place_object");
        var drone = Assert.IsType<UICaptureVideo>(UIManager.get.currentScreen);
        Click(Get<List<UIScreenplayInfoPanel>>(drone.m_preparationPanel, "menuItemsList").Single().GetComponent<UIButtonBase>());
        RunUntil(() => Now == "GameStateCaptureVideoResults", 3000, 0.05f); // the situations' countdowns pass
        Frames(20);
        Frames(10, () => Press(InputManager.inputs.UI.Submit)); // the project kept
        Assert.Equal("Cooking", Assert.Single(Db.Video.FillData(v => v.state == VideoPublishState.Project)).screenplay);
        CookA(dish.id_item, InputManager.inputs.UI.LeftShoulder); // the dish cooked again: the stream shortcut's streams it in the cooking's stream
        drone = Assert.IsType<UICaptureVideo>(UIManager.get.currentScreen);
        Click(Get<List<UIScreenplayInfoPanel>>(drone.m_preparationPanel, "menuItemsList").Single().GetComponent<UIButtonBase>(), 1);
        RunUntil(() => Now == "GameStateChannelStream", 60);
        Assert.Equal(("StreamCooking", 0), (DataManager.get.streaming.videoCreator.data.screenplaySelected.name, Boot.Exceptions));
        Assert.Empty(unfound);
    }

    // The graffiti wall of the city centre: without a spray, an error and back to free roam; with one bought in the online store, the
    // player paints in the sprays' colours and uses a spray up; the painting ended shows the graffiti's trend, which a photo of it captures.
    [Fact]
    public void GraffitiIsPaintedAtTheWallAndUsesUpASpray()
    {
        Start();
        BuyDrone(); // for the photo at the end
        var wall = At<GraffitiPainter>(SceneType.Street_CityCenter);
        Frames(30);
        Assert.Equal("GameStateIdle", Now);
        Assert.Equal(LocaleManager.getLiteral("_error_no_graffiti_paint"), UIManager.get.uiHUD.GetComponentInChildren<MelroTia.UI.UICommonErrorMessage>(true).ErrorMessage); // on the HUD

        Onboarded(); // two red sprays bought in the phone's online store at 15 each, a third refused with the 10 left
        Money(40f);
        Frames(30, () => Press(InputManager.inputs.Walking.ShowMobile));
        Click(Play.App("GameStateUIOnlineStoreSelection").GetComponentInChildren<UIOnlineStoreBttn>().GetComponent<UIButtonBase>());
        UIButtonBase Spray() => UIManager.get.currentScreen.GetComponentsInChildren<UIButtonBase>().Single(b => b.GetComponentInChildren<TMPro.TextMeshProUGUI>()?.text == new ItemID("spray_red").Locale);
        Click(Spray());
        Click(Spray()); // the offers shown anew after a purchase
        Click(Spray());
        Assert.Equal((10f, 2), (DataManager.get.money.GetMoney(), DataManager.get.db.Inventory.GetData(i => i.id_item == "spray_red" && i.space == InventorySpace.Bag).amount));
        for (int i = 0; i < 3 && Now != "GameStateIdle"; i++) Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        var state = Resources.Load<GameStateGraffitiPaint>("GameStates/GameStateGraffitiPaint");
        var painted = new Listener();
        Get<GameEvent>(state, "finishedPaintingEvent").AddListener(painted);
        Walk(Vector3.zero);
        Reach(wall.GetComponentInParent<Interactive>());
        Frames(30, () => Press(InputManager.inputs.Walking.Interact));
        var ui = Assert.IsType<UIGrafiti>(UIManager.get.currentScreen);
        Assert.Equal(2, ui.GetComponentsInChildren<UIGrafitiToggle>().Length); // a spray opens every colour
        InputManager.inputs.UI.Point.Trigger(new Vector2(Screen.width * 0.3f, Screen.height * 0.5f));
        InputManager.inputs.UI.Click.Trigger(1f);
        Steps(3);
        InputManager.inputs.UI.Click.Trigger(0f);
        Press(InputManager.inputs.UI.RightShoulder);
        Assert.True(ui.GetComponentsInChildren<UIGrafitiToggle>()[1].toggle.isOn);
        ui.GetComponentsInChildren<UIGrafitiToggle>()[0].toggle.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null)); // red again, clicked
        Color red = Get<Color>(wall, "paintColor");
        Assert.Equal((1f, 0f, 0f), (red.r, red.g, red.b));
        Assert.False(wall.graffityTrend.activeSelf);
        Press(InputManager.inputs.UI.Cancel);
        Steps(5);
        Assert.Equal("GameStateIdle", Now);
        Assert.Single(painted.Heard);
        Assert.True(wall.graffityTrend.activeSelf); // the graffiti's trend shows once painted
        Assert.Equal(1, DataManager.get.db.Inventory.GetData(i => i.id_item == "spray_red" && i.space == InventorySpace.Bag).amount);
        Press(InputManager.inputs.Walking.TakePhoto); // a photo of it, published, captures its trend
        Frames(30);
        Assert.Contains(TrendName.Graffiti, Get<MelroTia.UI.UICommonTrendingPanel>(UIManager.get.currentScreen, "_trendsPanel").GetTrends());
        Frames(90, () => Press(InputManager.inputs.UI.Submit));
        Frames(10, () => Press(InputManager.inputs.UI.TapClick));
        Assert.Contains(TrendName.Graffiti, DataManager.get.trends.DailyTrends);
    }

    // The beach dance on the port's dance floor: each round the dancer shows a sequence one step longer, which the player repeats; the
    // last round won wins, a wrong step loses; the dancer says which.
    [Fact]
    public void BeachDanceIsWonByRepeatingEachLongerSequenceAndLostByAWrongStep()
    {
        Start();
        var pad = new Dictionary<Dance.ArrowType, InputAction> { [Dance.ArrowType.UP] = InputManager.inputs.UI.DPAdUp,
            [Dance.ArrowType.DOWN] = InputManager.inputs.UI.DPadDown, [Dance.ArrowType.LEFT] = InputManager.inputs.UI.DPadLeft, [Dance.ArrowType.RIGHT] = InputManager.inputs.UI.DpadRight };
        List<int> Play(int slipInRound)
        {
            var ui = Assert.IsType<Dance>(UIManager.get.currentScreen);
            var lengths = new List<int>();
            for (int f = 0; f < 30 * 120 && Now == "GameStateUIBeachDanceGame"; f++)
            {
                if (!Get<bool>(ui, "inputActivated")) { EngineHost.Step(1f / 30f); continue; }
                var shown = Get<List<Dance.ArrowType>>(ui, "actions"); // the steps the dancer has shown
                lengths.Add(shown.Count);
                foreach (var step in shown.ToList()) Press(pad[lengths.Count == slipInRound ? (Dance.ArrowType)(((int)step + 1) % 4) : step]);
            }
            return lengths;
        }
        var floor = At<InteractiveContextualChangeState>(SceneType.Street_CityPort);
        Assert.Equal("GameStateUIBeachDanceGame", Now);
        var steps = UIManager.get.currentScreen; // no step's effect before its hit or miss, and no tutorial
        Assert.DoesNotContain(Get<List<Dance.Arrow>>(steps, "arrows"), a => a.goodEffect.activeSelf || a.badEffect.activeSelf);
        Assert.False(Get<GameObject>(steps, "tutorialPanel").activeSelf);
        var state = Resources.Load<GameStateUIBeachDanceGame>("GameStates/GameStateUIBeachDanceGame");
        List<int> won = Play(slipInRound: 0);
        Assert.Equal(Enumerable.Range(state.initialSequenceButtonActions, state.initialRounds + TimeManager.get.Time.Year), won);
        string Said() => ((UITalkingData)Assert.IsType<GameStateDialogue>(GameStateManager.get.currentState).Data).DialogueGraph.name;
        Assert.Equal("DialogueZiggyDanceWon", Said());

        RunUntil(() => UIManager.get.currentScreen is UITalking);
        Talk(); // the dancer's last word
        Assert.Equal("GameStateIdle", Now);
        Walk(Vector3.zero);
        Reach(floor);
        Frames(2, () => Press(InputManager.inputs.Walking.Interact));
        Assert.Equal(new[] { state.initialSequenceButtonActions, state.initialSequenceButtonActions + 1 }, Play(slipInRound: 2));
        Assert.Equal("DialogueZiggyDanceLost", Said());
    }
}
