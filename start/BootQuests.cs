// Progress as the project's assets hold it: the missions under Missions/ (the hackers' final mission and the terminals that open it
// and count its steps, a video order, the challenges), the quests, challenges, orders and goals screens, the skills screen with its
// trees, the network agency's coach, and the states whose presence the platform shows.
using System.Collections.Generic;
using System.Linq;
using MelroTia.Dialogues;
using MelroTia.UI;
using UnityEngine;
using UnityEngine.UI;
using XNode;

public static partial class BootAssets
{
    static void Quests()
    {
        var hacked = Asset<GenericEvent>("HackersLeagueTerminalHacked");
        hackersTerminal = HackersLeague(hacked);
        Challenges(hacked);
        VideoOrder();
        Resources.Load<GameStateUIGeneric>("GameStates/GameStateUIQuests").LaunchScreen = QuestsScreen();
        PhoneApp("GameStateUIChallenges", ChallengesScreen(), "_ui_mobile_app_challenges");
        PhoneApp("GameStateUINetworkOrders", OrdersScreen(), "_ui_mobile_app_delivery");
        SkillTrees();
        PhoneApp("GameStateUISkills", SkillsScreen(), "_ui_mobile_app_skills");
        State<GameStateUIGeneric>("GameStateUIGoals", s => { UI(s, null); s.IsFullScreenUI = true; });
        PhoneApp("GameStateUIGoals", GoalsScreen(), "_ui_mobile_app_goals");
        NetworkScreens();
        NetworkCheats();
        networkCoach = NetworkCoachDialogue();
        Presences();
    }

    // The network agency's terminals' screens: its upgrades (a box each, made from its prefab), its creators' videos, the cosmetics sold
    // for tickets.
    static void NetworkScreens()
    {
        var upgrades = Screen<UINetworkUpgrades>();
        ShortcutButtons(Get<UICommonShortcuts>(upgrades, "_shortcuts"));
        Get<UINetworkUpgradesBox>(upgrades, "_prefabBox").gameObject.AddComponent<UnityEngine.UI.Image>();
        Get<UINetworkUpgradesBox>(upgrades, "_prefabBox").gameObject.AddComponent<UIButtonBase>(); // each box selected as the pointer presses it
        Column(Set(upgrades, "_anchorBox", Child<RectTransform>(upgrades, "Boxes")), Get<UINetworkUpgradesBox>(upgrades, "_prefabBox"), 120f); // the boxes in a column, as the stick moves
        var creators = Screen<UINetworkCreators>();
        Set(Get<UINetworkCreatorsBox>(creators, "_prefabBox").gameObject.AddComponent<UIButtonBase>(), "_waitForAnimation", false); // no click animation that pauses the input: a pad's A is also the video shortcut, which makes the boxes anew (the pressed one gone)
        Column(Get<RectTransform>(creators, "_anchorBoxes"), Get<UINetworkCreatorsBox>(creators, "_prefabBox"), 120f); // the collaborators' boxes in a column, as the stick moves
        ShortcutButtons(Get<UICommonShortcuts>(creators, "_shortcuts"));
        var tickets = Screen<UINetworkTubiticketsTerminal>();
        ShortcutButtons(tickets.shortcuts);
        Child<TMPro.TextMeshProUGUI>(Get<UIButtonBase>(Get<UITubiTicketsCosmetics>(tickets, "cosmeticsScreen"), "_prefabButton"), "Label");
        foreach (var (state, screen) in new (string, UIScreen)[] { (NetworkTerminals[0], upgrades), (NetworkTerminals[1], creators), (NetworkTerminals[2], tickets) })
            State<GameStateUIGeneric>(state, s => { UI(s, null); (s.LaunchScreen, s.IsFullScreenUI) = (screen, true); });
    }

    // The cheats console's network panel: the room's, collaborator's and brand dealer's cheats, then the upgrades' (a button each, made from
    // its prefab), in a column as the stick moves.
    static void NetworkCheats()
    {
        var network = ((UICheats)Resources.Load<GameStateUIGeneric>("GameStates/GameStateCheats").LaunchScreen).cheatPanels[2].GetComponent<UICheatsNetwork>();
        Column(Get<RectTransform>(network, "_anchorButtonUpgrade"), Get<Button>(network, "_prefabButtonUpgrade"), 100f);
        Stack(new Component[] { Get<Button>(network, "_buttonImproveRoomLevel"), Get<Button>(network, "_buttonHireCollaborator"), Get<Button>(network, "_buttonAddBrandDealer"), Get<RectTransform>(network, "_anchorButtonUpgrade") });
    }

    // The goals app: a bar per kind of goal (followers, trend ranking, the network's and the setup's worth), a mark per goal of its kind.
    static UIGoals GoalsScreen()
    {
        var screen = Screen<UIGoals>();
        foreach (var (field, goals, row) in new[] { ("sliderSubs", 6, 0), ("sliderRank", 1, 1), ("sliderNetwork", 1, 2), ("sliderSetup", 3, 3) })
        {
            var bar = Get<object>(screen, field);
            var panel = Child<RectTransform>(screen, field);
            panel.localPosition = new Vector3(0f, -200f * row, 0f); // the bars in a column, their buttons as the stick moves
            Set(bar, "localeKey", new LocaleKey { key = "_ui_goals_" + field.Substring(6).ToLowerInvariant() });
            foreach (var text in new[] { "title", "value", "remainMessage" }) Set(bar, text, Child<TMPro.TextMeshProUGUI>(panel, text));
            Set(bar, "valueFormat", "");
            Set(bar, "button", Parts(Child<UIButtonBase>(panel, "Button"), 1));
            Unreached(Set(bar, "slide", Child<Slider>(panel, "Slide"))); // a bar shown
            var marks = System.Array.CreateInstance(Get<System.Array>(bar, "goals").GetType().GetElementType(), goals);
            for (int i = 0; i < goals; i++)
            {
                object mark = marks.GetValue(i);
                Set(mark, "enable", Child<TMPro.TextMeshProUGUI>(panel, "Met" + i).gameObject);
                Set(mark, "diasable", Child<TMPro.TextMeshProUGUI>(panel, "Ahead" + i).gameObject);
                Set(mark, "messageLocaleKey", new LocaleKey { key = "_ui_goal_remain" });
                marks.SetValue(mark, i);
            }
            Set(bar, "goals", marks);
        }
        return screen;
    }

    // The network agency's coach (Xavier, named as he speaks): asked at the agency, he has its brand sofa built (which adds to the network's
    // worth) or its next room.
    static DialogueGraph networkCoach;

    static DialogueGraph NetworkCoachDialogue()
    {
        var graph = Dialogue("NetworkCoach", YoutuberID.Xavier);
        var offer = graph.nodes.OfType<DialogueChatQuestion>().First();
        var sofa = graph.AddNode<DialogueActionAddNetworkUpgrade>();
        Set(sofa, "_upgradeId", NetworkUpgradeId.BrandSofa);
        foreach (var (answer, action) in new (string, DialogueAction)[] { ("_sofa", sofa), ("_room", graph.AddNode<DialogueActionUpgradeNetworkLevel>()), ("_bye", null) })
        {
            var chat = Chat<DialogueChatAnswer>(graph, "_dialogue_networkcoach" + answer);
            offer.GetOutputPort("_next").Connect(chat.GetInputPort("_previous"));
            if (action != null) chat.GetOutputPort("_next").Connect(action.GetInputPort("_previous"));
        }
        return graph;
    }

    static readonly string[] NetworkTerminals = { "GameStateUINetworkUpgrades", "GameStateUINetworkCreators", "GameStateUINetworkTubiticketsTerminal" };

    // The DataManager prefab's trees.
    static void Trees(DataManager m)
    {
        Set(m.ScreenplayTrees, "screenplayTrees", new[] { screenplayTree });
        Set(m.WorkbenchTrees, "workbenchTrees", new[] { workbenchTree, cookingTree });
    }

    static UnlockableTrees.ScreenplayTreeData screenplayTree;
    static UnlockableTrees.WorkbenchTreeData workbenchTree, cookingTree;

    // The skills' trees: the screenplays' (the unboxing screenplay, learnt for 3 points, then its bonus level for 2; the gameplay one, which
    // recording looks up) and the workbenches' (the gaming workbench for 1 point, then its first tier for 1 more; the kitchen for 100, with
    // room for six foods); both tell the skills screen when a node is bought.
    static void SkillTrees()
    {
        var changed = Asset<GenericEvent>(EventName("onTreeNodeChanged", typeof(GenericEvent)));
        var unboxing = Asset<Screenplay>("Unboxing");
        (unboxing.discoveryType, unboxing.channelType, unboxing.screenplayName) = (ScreenplayDiscoveryType.NeedsLearning, ChannelType.utube, new LocaleKey { key = "_screenplay_unboxing" });
        unboxing.levels = new List<ScreenplayLevel> { new ScreenplayLevel { level = 1, subsEngagement = new SubsEngageIncrement() } }; // its one level
        EngineHost.RegisterResource("Screenplays/" + unboxing.name, unboxing);
        var bonus = Asset<UnlockableTrees.ScreenplayEffectData>("UnboxingBonus");
        JsonUtility.FromJsonOverwrite("""{"talentPointsCost": 2, "title": {"key": "_skills_unboxing_bonus"}, "description": {"key": "_skills_unboxing_bonus_description"}}""", bonus);
        var node = Asset<UnlockableTrees.ScreenplayNodeData>("UnboxingNode");
        JsonUtility.FromJsonOverwrite("""{"talentPointsCost": 3, "title": {"key": "_skills_unboxing"}, "description": {"key": "_skills_unboxing_description"}}""", node);
        Set(node, "screenplayUnlock", unboxing);
        Set(node, "bonusEffectsPerLvl", new UnlockableTrees.BaseUnlockEffectData[] { bonus });
        var gameplay = Asset<UnlockableTrees.ScreenplayNodeData>("GameplayNode"); // the recording's screenplay, known from the start
        Set(gameplay, "screenplayUnlock", Resources.Load<Screenplay>("Screenplays/Gameplay"));
        screenplayTree = Asset<UnlockableTrees.ScreenplayTreeData>("ScreenplayTree");
        Set(screenplayTree, "rootNodes", new UnlockableTrees.NodeData[] { node, gameplay });
        Set(screenplayTree, "onNodesChange", changed);

        var tier = Asset<UnlockableTrees.WorkbenchNodeData>("GamingWorkbenchTier");
        JsonUtility.FromJsonOverwrite("""{"talentPointsCost": 1, "title": {"key": "_skills_gaming_tier"}, "description": {"key": "_skills_gaming_tier_description"}}""", tier);
        workbenchTree = Asset<UnlockableTrees.WorkbenchTreeData>("WorkbenchTreeGaming");
        JsonUtility.FromJsonOverwrite("""{"workbenchID": {"val": "workbench_gaming"}, "unlockCondition": {"talentPointsCost": 1}, "title": {"key": "_skills_gaming_workbench"}, "description": {"key": "_skills_gaming_workbench_description"}}""", workbenchTree);
        Set(workbenchTree, "rootNodes", new UnlockableTrees.NodeData[] { tier });
        Set(workbenchTree, "onNodesChange", changed);

        cookingTree = Asset<UnlockableTrees.WorkbenchTreeData>("WorkbenchTreeCooking");
        JsonUtility.FromJsonOverwrite("""{"workbenchID": {"val": "workbench_cooking"}, "unlockCondition": {"moneyCost": 100}, "title": {"key": "_skills_cooking_workbench"}, "description": {"key": "_skills_cooking_workbench_description"}}""", cookingTree);
        cookingTree.parameters[WorkbenchParamKey.CookingStorageSpace] = 6;
        Set(cookingTree, "rootNodes", new UnlockableTrees.NodeData[0]);
        Set(cookingTree, "onNodesChange", changed);
    }

    // The skills app: a tab per tree (screenplays, workbenches), each a panel of its nodes' buttons beside the selected node's details;
    // the intro's first lesson points at the workbench.
    static UISkills SkillsScreen()
    {
        var screen = Screen<UISkills>();
        Tabs(Get<UICommonTopNavigation>(screen, "topNavigation"), 2);
        var shortcuts = Get<UICommonShortcuts>(screen, "shortcuts");
        ShortcutButtons(shortcuts);
        var selector = Get<UISkillsTreePanelSelector>(screen, "uISkillsTreePanelSelector");
        var shared = new Dictionary<System.Type, Component> { [typeof(UICommonShortcuts)] = shortcuts };

        var details = Parts(Child<UIScreenplayTreeNodePanel>(selector, "ScreenplayTree"), 2, shared);
        Set(details, "nodeBonusPanels", new[] { Parts(Child<UIScreenplayNodeBonusPanel>(details, "Bonus"), 1) });
        var node = (UnlockableTrees.ScreenplayNodeData)screenplayTree.FirstRootNode();
        var button = Parts(Node(Child<UITreeNodeVerticalBttn>(details, node.name)), 1);
        Set(button, "nodeData", node);
        Set(button, "effectsNodes", new[] { Parts(Child<UIUnlockablePanel>(button, "BonusLevel"), 1) });
        var screenplays = TreePanel(details, screenplayTree, button);

        var workbench = Parts(Child<UIWorkbenchTreeNodePanel>(selector, "WorkbenchTree"), 1, shared);
        Set(workbench, "icons", new[] { Child<UnityEngine.UI.Image>(workbench, "Icon") });
        Set(workbench, "unlockTypePanels", System.Enum.GetValues<UIWorkbenchTreeNodePanel.WorkbencUnlockType>().Select(t => new UIWorkbenchTreeNodePanel.WorkbenchUnlockTypeData
            { unlockType = t, horizontalBonusPanel = Parts(Child<UIHorizontalBonusPanel>(workbench, t.ToString()), 0) }).ToList());
        var root = Parts(Node(Child<UITreeNodeHorizontalRootBttn>(workbench, workbenchTree.name)), 1);
        Set(root, "treeData", workbenchTree);
        var tier = Parts(Node(Child<UITreeNodeHorizontalTierBttn>(workbench, workbenchTree.FirstRootNode().name)), 1);
        Set(tier, "nodeData", workbenchTree.FirstRootNode());
        var kitchen = Parts(Node(Child<UITreeNodeHorizontalRootBttn>(workbench, cookingTree.name)), 1);
        Set(kitchen, "treeData", cookingTree);
        var workbenches = TreePanel(workbench, workbenchTree, root, tier, kitchen);
        Set(workbenches, "treeData", new UnlockableTrees.TreeData[] { workbenchTree, cookingTree });

        Set(selector, "panels", new[] { screenplays, workbenches });
        Set(selector, "onTreeNodeChanged", Get<GenericEvent>(screenplayTree, "onNodesChange"));
        screen.focusTutorialGO = root.gameObject;
        Get<GameObject>(screen, "tutorialInstantiableArrow").transform.SetParent(null, false); // the intro's arrow, a prefab the screen copies beside the install shortcut
        Set(screen, "tutorialToggleIndex", 1);
        return screen;
    }

    // A tree's panel of node buttons (the first one focused first), inside the details panel its selected node shows in.
    static UITreePanel TreePanel(UITreeNodePanel details, UnlockableTrees.TreeData tree, params UITreeNodeBttn[] buttons)
    {
        var panel = Child<UITreePanel>(details, "Nodes");
        for (int i = 0; i < buttons.Length; i++) // in a column, as the stick moves
        {
            buttons[i].transform.SetParent(panel.transform, false);
            buttons[i].transform.localPosition = new Vector3(0f, -150f * i, 0f);
        }
        Set(panel, "treeNodeBttns", buttons);
        Set(panel, "initBttnFocus", buttons[0]);
        Set(panel, "treeData", new[] { tree });
        return panel;
    }

    // A tree node: its button on its root, which the tree selects; no click animation that pauses the input (a pad's A, its Submit, also unlocks).
    static T Node<T>(T node) where T : UITreeNodeBttn
    {
        Set(Set(node, "bttn", node.gameObject.AddComponent<UIButtonBase>()), "_waitForAnimation", false);
        return node;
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
        Set(item, "button", item.gameObject.AddComponent<UIButtonBase>()); // the box is its button, which the screen selects
        Parts(item, 0);
        Column(Get<Transform>(screen, "m_anchorInProgressQuest"), item, 100f); // the boxes in a column, as the stick moves
        Column(Get<Transform>(screen, "m_anchorCompletedQuest"), item, 100f); // the completed ones too, under those in progress
        Get<Transform>(screen, "m_anchorCompletedQuest").localPosition = new Vector3(0f, -1000f, 0f);
        Set(item, "_normalAnim", new RuntimeAnimatorController { name = "QuestNormal" });
        Set(item, "_completedAnim", new RuntimeAnimatorController { name = "QuestCompleted" });
        Set(screen, "m_questItem", item);
        Unreached(Get<Slider>(Get<UIQuestInformation>(screen, "m_questInformation"), "m_progressSlider")); // the selected one's progress, only shown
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
        // A challenge box's animator, on the box: idle, then its swap (a challenge discarded) shows the new challenge drawn and gives the input back.
        var box = Get<UIChallengesBox>(Get<UIChallengesPanel>(screen, "challengesScreen"), "challengeBoxPrefab");
        box.boxAnimator = box.gameObject.AddComponent<Animator>();
        Column(Get<Transform>(Get<UIChallengesPanel>(screen, "challengesScreen"), "BoxesParent"), box, 150f); // the boxes in a column, as the stick moves
        Get<UIButtonBase>(box, "deleteChallengeButton_keyboard").gameObject.SetActive(false); // shown for the mouse (a pad discards by its shortcut)
        box.boxAnimator.runtimeAnimatorController = new RuntimeAnimatorController { name = "ChallengeBox", animationClips = new[] { new AnimationClip { name = "idle" },
            new AnimationClip { name = "swap", length = 0.5f, events = new[] { new UnityEngine.AnimationEvent { functionName = nameof(box.ShowInfoNewChallenge), time = 0.25f },
                new UnityEngine.AnimationEvent { functionName = nameof(box.OnEndDiscardAnimation), time = 0.5f } } } } };
        Set(Get<UITubiticketBadges>(screen, "badgeScreen"), "_tickets", Get<TMPro.TextMeshProUGUI>(screen, "currentTubiTickets")); // the screen's tickets, as a badge bought leaves them
        Column(Get<Transform>(Get<UITubiticketBadges>(screen, "badgeScreen"), "_anchor"), Get<UIButtonBase>(Get<UITubiticketBadges>(screen, "badgeScreen"), "_prefabButton"), 100f); // the badges in a column, as the stick moves
        foreach (var shop in new MonoBehaviour[] { Get<UITubiticketBadges>(screen, "badgeScreen"), Get<UITubiTicketsCosmetics>(screen, "cosmeticsScreen") })
            Child<TMPro.TextMeshProUGUI>(Get<UIButtonBase>(shop, "_prefabButton"), "Label");
        return screen;
    }

    // The orders app: the day's orders offered and those taken, a box each (made from its prefab, its button taking the order), the
    // selected one's trends and reward.
    static UINetworkOrders OrdersScreen()
    {
        var screen = Screen<UINetworkOrders>();
        Get<GameObject>(screen, "_noMoreOrders").SetActive(false); // shown when the day offers no order
        ShortcutButtons(Get<UICommonShortcuts>(screen, "_shortcuts"));
        var box = Get<UINetworkOrdersBox>(screen, "_prefabBox");
        var button = Get<UIButtonBase>(box, "_uIbuttonBase");
        UnityEditor.Events.UnityEventTools.AddPersistentListener(button.onEnter, box.OnSelect_keyboard);
        UnityEditor.Events.UnityEventTools.AddPersistentListener(button.onExit, box.OnExit_keyboard); // left, its info hides again
        UnityEditor.Events.UnityEventTools.AddPersistentListener(button.onClick, box.OnClick_keyboard);
        return screen;
    }

    // The HUD's box of a tracked mission (a copy each, in a column): its own button, which opens the mission on the quests screen, and its progress,
    // which answers the missions' updates.
    static void QuestBox(UIHUDQuests quests)
    {
        var box = Get<UIHUDQuestsBox>(quests, "m_questBox");
        Column(Get<Transform>(quests, "m_anchor"), box, 100f);
        Set(box, "openMissionBttn_keyboard", Child<UIButtonBase>(box, "OpenMission"));
        Get<Slider>(box, "timeSlider").transform.SetParent(Get<TMPro.TextMeshProUGUI>(box, "m_timeLeft").transform, false); // the time's bar with its text, shown for a mission given a time
        UnityEditor.Events.UnityEventTools.AddPersistentListener(Listen(box, "MissionUpdated", Asset<MissionEvent>(EventName("updatedMissionEvent", typeof(MissionEvent)))), box.UpdateMission);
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
            toggle.isOn = i == 0; // the first tab chosen, as the screen opens on it
            Unreached(toggle); // changed with the pad's shoulders
            Parts(tab.AddComponent<UICommonToggle>(), 0);
            return toggle;
        }).ToList());

    // A screen's shortcut bar: the button prefab it makes a shortcut of (its label and icon).
    static void ShortcutButtons(UICommonShortcuts shortcuts)
    {
        var button = ShortcutButton();
        Set(shortcuts, "buttonPrefab", Set(shortcuts, "buttonPrefab_keyboard", button));
    }

    // The hackers' final mission (its end stops the hackers' attacks): each hacked terminal is a step; once two are hacked it pays
    // its reward, selfless karma and the mission achievement. The terminals' logic opens it the first time the player reaches one, then hacks that terminal.
    static VisualLogic hackersTerminal;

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
        LinkPorts(reached, "next", state, "Previous");
        LinkPorts(state, "notStarted", open, "Previous");
        LinkPorts(reached, "next", raise, "Previous"); // once the mission is open, so that its step hears the first terminal too
        return logic;
    }

    // The challenges of the phone's app, one more than it deals: hack a terminal, travel, end a day, publish a video.
    static void Challenges(GenericEvent hacked)
    {
        foreach (var (name, step) in new (string, GameEvent)[] { ("ChallengeHackTerminal", hacked), ("ChallengeTravel", Asset<GenericEvent>("SceneChanged")),
            ("ChallengeEndDay", Asset<TimeEvent>("DayEnds")), ("ChallengePublishVideo", Asset<VideoStatusChangedEvent>(EventName("videoPublishedEvent", typeof(VideoStatusChangedEvent)))) })
            Step(Mission<ChallengeLogic>(name, MissionType.Challenge), step);
    }

    // The daily order: a video about one popular trend, paid 300 once a video with that trend is published within the time it gives
    // (the day it is taken, to the day's end, as the offer shows; the order taken holds it).
    static void VideoOrder()
    {
        var order = Mission<VideoRequestLogic>("OrderVideoRequest", MissionType.Order);
        (order.orderType, order.channelType, order.orderRequirements, order.completionTimeMin, order.CompletionTime) = (OrderType.VideoRequest, ChannelType.utube, 1, 2, 1);
        (order.minMoneyReward, order.maxMoneyReward) = (300, 300);
        var trend = order.AddNode<TrendValueNode>();
        var video = order.AddNode<ExposeVideoParamsNode>();
        var check = order.AddNode<TrendListCondition>();
        var set = Step(order, Asset<VideoStatusChangedEvent>(EventName("videoPublishedEvent", typeof(VideoStatusChangedEvent))), check);
        order.nodes.OfType<EntryEventNode>().Single().AddDynamicOutput(typeof(DB.Video), fieldName: nameof(VideoStatusChangedEventData.video)).Connect(video.GetInputPort(nameof(video.video)));
        LinkPorts(video, nameof(video.trends), check, nameof(check.trends));
        LinkPorts(trend, nameof(trend.value), check, nameof(check.requiredTags));
        LinkPorts(check, nameof(check.allTrends), set, "Previous");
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

    // A step of a mission: the event it waits for (through the gate, where one is given) adds one to its progress (the mission completes
    // at its goal); gives the setting node.
    static SetMissionProgressAction Step(MissionLogic m, GameEvent step, Node gate = null)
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
        LinkPorts(entry, "next", gate ?? set, "Previous");
        return set;
    }

    static void LinkPorts(Node from, string output, Node to, string input) => from.GetOutputPort(output).Connect(to.GetInputPort(input));

    // The scenes' progress objects: the network agency's terminals, each opening its screen when the player reaches it; the hackers'
    // terminals in the city centre.
    static void QuestPlaces(SceneConfig config)
    {
        if (config.sceneType == SceneType.Shop_Network)
            for (int i = 0; i < NetworkTerminals.Length; i++)
            {
                var terminal = new GameObject(NetworkTerminals[i].Replace("GameStateUI", ""));
                terminal.SetActive(false);
                terminal.transform.position = new Vector3(4f * i - 4f, 0f, 6f);
                terminal.AddComponent<BoxCollider>().isTrigger = true;
                Set(terminal.AddComponent<InteractiveGameState>(), "_nextState", NetworkTerminals[i]);
                terminal.SetActive(true);
            }
        if (config.sceneType == SceneType.Shop_Network)
        {
            var coach = Interactive<InteractiveContextualMultipleDialogue>("NetworkCoach", new Vector3(-8f, 0f, 0f), "_ui_shortcuts_talk");
            Set(coach, "_dialogue", networkCoach);
            Set(coach, "character", YoutuberID.Xavier);
        }
        if (config.sceneType != SceneType.Street_CityCenter) return;
        foreach (var (name, x) in new[] { ("HackersLeagueTerminal1", 10f), ("HackersLeagueTerminal2", -10f) })
        {
            var terminal = new GameObject(name);
            terminal.SetActive(false);
            terminal.transform.position = new Vector3(x, 0f, 10f);
            terminal.AddComponent<BoxCollider>().isTrigger = true;
            terminal.AddComponent<InteractiveLogicInteraction>().logic = hackersTerminal;
            terminal.SetActive(true);
        }
    }
}
