// Progress as the project's assets hold it: the missions under Missions/ (the hackers' final mission and the terminals that open it
// and count its steps, a video order, the challenges), the quests, challenges and orders screens, the skills screen with its trees,
// and the states whose presence the platform shows.
using System.Collections.Generic;
using System.Linq;
using MelroTia.UI;
using UnityEngine;
using XNode;

public static partial class BootAssets
{
    static void Quests()
    {
        var hacked = Asset<GenericEvent>("HackersLeagueTerminalHacked");
        Terminal = HackersLeague(hacked);
        Challenges(hacked);
        VideoOrder();
        Resources.Load<GameStateUIGeneric>("GameStates/GameStateUIQuests").LaunchScreen = QuestsScreen();
        PhoneApp("GameStateUIChallenges", ChallengesScreen(), "_ui_mobile_app_challenges");
        PhoneApp("GameStateUINetworkOrders", OrdersScreen(), "_ui_mobile_app_delivery");
        Presences();
    }

    // The states the platform's presence list names: the video editor, the stores, the dialogues and the challenges app.
    static void Presences()
    {
        foreach (var (state, presence) in new[] { ("GameStateVideoEditor", PresenceID.TubiEditor), ("GameStateUIStore", PresenceID.shop),
            ("GameStateUIDialogue", PresenceID.chat), ("GameStateUIChallenges", PresenceID.challenge) })
        {
            var s = Resources.Load<GameStateBase>("GameStates/" + state);
            (s.activatePresence, s.presenceId) = (true, presence);
        }
    }

    // The quests screen (opened from free roam or the HUD's quests): a tab per kind of mission, a box per mission (made from its
    // box prefab) in progress or completed, the selected one's information.
    static UIQuests QuestsScreen()
    {
        var screen = Screen<UIQuests>();
        Tabs(Get<UICommonTopNavigation>(screen, "m_topNavigation"), 4);
        ShortcutButtons(Get<UICommonShortcuts>(screen, "m_shortcuts"));
        Object.DestroyImmediate(Get<UIQuestsItem>(screen, "m_questItem").gameObject, true);
        var item = Prefab<UIQuestsItem>("QuestItem");
        item.gameObject.AddComponent<RectTransform>();
        item.gameObject.AddComponent<UISelectableAudio>();
        Parts(item, 0);
        Set(item, "_normalAnim", new RuntimeAnimatorController { name = "QuestNormal" });
        Set(item, "_completedAnim", new RuntimeAnimatorController { name = "QuestCompleted" });
        Set(screen, "m_questItem", item);
        foreach (var sprites in new[] { "m_completedSprites", "m_activeSprites" }) Set(screen, sprites, new[] { new Sprite { name = sprites + "Back" }, new Sprite { name = sprites + "Selected" } });
        Set(screen, "topNavig_newMission", Enumerable.Range(1, 4).Select(i => Child<RectTransform>(screen, "NewMission" + i).gameObject).ToArray());
        return screen;
    }

    // The challenges app: the challenges dealt (a box each, made from its prefab), the cosmetics and the badges sold for tickets, a tab each.
    static UIChallenges ChallengesScreen()
    {
        var screen = Screen<UIChallenges>();
        Tabs(Get<UICommonTopNavigation>(screen, "topNavigation"), 3);
        ShortcutButtons(Get<UICommonShortcuts>(screen, "shortcuts"));
        Get<UIChallengesPanel>(screen, "challengesScreen").parentScreen = screen;
        foreach (var shop in new MonoBehaviour[] { Get<UITubiticketBadges>(screen, "badgeScreen"), Get<UITubiTicketsCosmetics>(screen, "cosmeticsScreen") })
            Child<TMPro.TextMeshProUGUI>(Get<UIButtonBase>(shop, "_prefabButton"), "Label");
        return screen;
    }

    // The orders app: the day's orders offered and those taken, a box each (made from its prefab, its button taking the order), the
    // selected one's trends and reward.
    static UINetworkOrders OrdersScreen()
    {
        var screen = Screen<UINetworkOrders>();
        ShortcutButtons(Get<UICommonShortcuts>(screen, "_shortcuts"));
        var box = Get<UINetworkOrdersBox>(screen, "_prefabBox");
        var button = Get<UIButtonBase>(box, "_uIbuttonBase");
        UnityEditor.Events.UnityEventTools.AddPersistentListener(button.onEnter, box.OnSelect_keyboard);
        UnityEditor.Events.UnityEventTools.AddPersistentListener(button.onClick, box.OnClick_keyboard);
        return screen;
    }

    // A phone app: its state shows the screen, back to the phone on cancel; the phone's menu gets its button.
    static void PhoneApp(string state, UIScreen screen, string name)
    {
        var s = Resources.Load<GameStateUIGeneric>("GameStates/" + state);
        (s.LaunchScreen, s.PlayerStateOnCancel) = (screen, "back");
        var mobile = (UIMobile)Resources.Load<GameStateUIGeneric>("GameStates/GameStateUIMobile").LaunchScreen;
        var menu = Get<UIMobileMenuPanel>(mobile, "m_menuPanel");
        var button = Parts(Child<UIMobileButton>(menu, state), 1, new Dictionary<System.Type, Component> { [typeof(UIMobile)] = mobile });
        Set(menu, "_buttons", Get<MobileButtonData[]>(menu, "_buttons").Append(new MobileButtonData { Button = button.bttn, UIMobileButton = button, GameStateUI = state, appName = new LocaleKey { key = name } }).ToArray());
    }

    // A top navigation's tabs: a toggle each, which selects its tab when clicked.
    static void Tabs(UICommonTopNavigation navigation, int count) =>
        Set(navigation, "m_optionToggles", Enumerable.Range(0, count).Select(i =>
        {
            var tab = Child<RectTransform>(navigation, "Tab" + i).gameObject;
            var toggle = tab.AddComponent<UnityEngine.UI.Toggle>();
            Parts(tab.AddComponent<UICommonToggle>(), 0);
            return toggle;
        }).ToList());

    // A screen's shortcut bar: the button prefab it makes a shortcut of (its label and icon).
    static void ShortcutButtons(UICommonShortcuts shortcuts)
    {
        var button = Prefab<UICommonShortcutsButton>("ShortcutButton");
        Set(button, "_text", Child<TMPro.TextMeshProUGUI>(button, "Text").gameObject.AddComponent<LocaleTextReplacerTMP>());
        Parts(button, 0);
        Set(shortcuts, "buttonPrefab", Set(shortcuts, "buttonPrefab_keyboard", button));
    }

    // The hackers' final mission (its end stops the hackers' attacks): each hacked terminal is a step; once two are hacked it pays
    // its reward, selfless karma and the mission achievement. The terminals' logic opens it the first time the player reaches one.
    static VisualLogic Terminal;

    static VisualLogic HackersLeague(GenericEvent hacked)
    {
        var final = Mission<MissionLogic>("MissionHackersLeagueFinal", MissionType.Main, 2);
        var done = final.AddNode<MissionCondition>();
        done.mission = final;
        LinkPorts(Step(final, hacked), "next", done, "Previous");
        var money = final.AddNode<AddMoneyAction>();
        money.amount = 500;
        var karma = final.AddNode<AddKarmaAction>();
        (karma.karmaType, karma.amount) = (KarmaType.Selfless, 10);
        var achievement = final.AddNode<SetAchievementProgressAction>();
        (achievement.achievement, achievement.progress, achievement.increaseProgress) = (GameAchievement.ACH_FINISH_MISSION_NPC, 1, true);
        LinkPorts(done, "isComplete", money, "Previous");
        LinkPorts(money, "next", karma, "Previous");
        LinkPorts(karma, "next", achievement, "Previous");

        var logic = Asset<VisualLogic>("HackersLeagueTerminal");
        var reached = logic.AddNode<EntryInteractionNode>();
        reached.interactionType = InteractionType.Enter;
        var raise = logic.AddNode<RaiseEventAction>();
        raise.gameEvent = hacked;
        var state = logic.AddNode<MissionCondition>();
        state.mission = final;
        var open = logic.AddNode<CreateMissionAction>();
        open.mission = final;
        LinkPorts(reached, "next", raise, "Previous");
        LinkPorts(raise, "next", state, "Previous");
        LinkPorts(state, "notStarted", open, "Previous");
        return logic;
    }

    // The challenges of the phone's app, one more than it deals: hack a terminal, travel, end a day, publish a video.
    static void Challenges(GenericEvent hacked)
    {
        foreach (var (name, step) in new (string, GameEvent)[] { ("ChallengeHackTerminal", hacked), ("ChallengeTravel", Asset<GenericEvent>("SceneChanged")),
            ("ChallengeEndDay", Asset<TimeEvent>("DayEnds")), ("ChallengePublishVideo", Asset<VideoStatusChangedEvent>(EventName("videoPublishedEvent", typeof(VideoStatusChangedEvent)))) })
            Step(Mission<ChallengeLogic>(name, MissionType.Challenge), step);
    }

    // The daily order: a video about one popular trend, paid 300 once published, within two days of being taken.
    static void VideoOrder()
    {
        var order = Mission<VideoRequestLogic>("OrderVideoRequest", MissionType.Order);
        (order.orderType, order.channelType, order.orderRequirements, order.completionTimeMin) = (OrderType.VideoRequest, ChannelType.utube, 1, 2);
        (order.minMoneyReward, order.maxMoneyReward) = (300, 300);
        order.AddNode<TrendValueNode>();
        Step(order, Asset<VideoStatusChangedEvent>(EventName("videoPublishedEvent", typeof(VideoStatusChangedEvent))));
    }

    // A mission asset under Missions/: its goal (the steps to complete it) and its texts' keys.
    static T Mission<T>(string name, MissionType type, int goal = 1) where T : MissionLogic
    {
        var m = Asset<T>(name);
        m.missionType = type;
        m.defaultLocalVariables["goal"] = goal;
        var key = "_mission_" + name.ToLowerInvariant();
        JsonUtility.FromJsonOverwrite($$$"""{"localeGoal": {"key": "{{{key}}}_goal"}, "localeDescription": {"key": "{{{key}}}_description"}}""", m);
        EngineHost.RegisterResource("Missions/" + name, m);
        return m;
    }

    // A step of a mission: the event it waits for adds one to its progress (the mission completes at its goal); gives the setting node.
    static SetMissionProgressAction Step(MissionLogic m, GameEvent step)
    {
        var entry = m.AddNode<EntryEventNode>();
        entry.eventTriggered = step;
        var progress = m.AddNode<MissionProgressValueNode>();
        var add = m.AddNode<ArithmeticOpNode>();
        add.inputBInt = 1;
        var set = m.AddNode<SetMissionProgressAction>();
        set.mission = m;
        LinkPorts(progress, "progressValue", add, "inputAInt");
        LinkPorts(add, "outputInt", set, "progress");
        LinkPorts(entry, "next", set, "Previous");
        return set;
    }

    static void LinkPorts(Node from, string output, Node to, string input) => from.GetOutputPort(output).Connect(to.GetInputPort(input));

    // The scenes' progress objects: the hackers' terminals in the city centre, which the player reaches.
    static void QuestPlaces(SceneConfig config)
    {
        if (config.sceneType != SceneType.Street_CityCenter) return;
        foreach (var (name, x) in new[] { ("HackersLeagueTerminal1", 10f), ("HackersLeagueTerminal2", -10f) })
        {
            var terminal = new GameObject(name);
            terminal.SetActive(false);
            terminal.transform.position = new Vector3(x, 0f, 10f);
            terminal.AddComponent<BoxCollider>().isTrigger = true;
            terminal.AddComponent<InteractiveLogicInteraction>().logic = Terminal;
            terminal.SetActive(true);
        }
    }
}
