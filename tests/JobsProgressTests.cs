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

// Missions, goals, the network agency, minigames, achievements and karma, through the booted game.
public class JobsProgressTests : BootFixture
{
    void Start(Action assets = null) => Assert.Equal(0, Run(1, assets: assets));

    static T Event<T>(string name) where T : ScriptableObject
    {
        T e = ScriptableObject.CreateInstance<T>();
        e.name = name;
        return e;
    }

    // A mission asset under Resources/Missions: the event it waits for sets its progress to 1 (its goal).
    static T Mission<T>(string name, string trigger, MissionType type) where T : MissionLogic
    {
        T m = ScriptableObject.CreateInstance<T>();
        m.name = name;
        m.missionType = type;
        EntryEventNode entry = m.AddNode<EntryEventNode>();
        entry.eventTriggered = Event<GenericEvent>(trigger);
        SetMissionProgressAction set = m.AddNode<SetMissionProgressAction>();
        set.mission = m;
        set.progress = 1;
        entry.GetOutputPort("next").Connect(set.GetInputPort("Previous"));
        EngineHost.RegisterResource("Missions/" + name, m);
        return m;
    }

    // Engine frames alone, without the start's frame loop (Frames) that also runs the async continuations.
    static void Steps(int n)
    {
        for (int i = 0; i < n; i++) EngineHost.Step(1f / 60f);
    }

    static void Day(float day) => TimeManager.get.CheatForceSetTime(day);

    static DB.MissionState State(string mission) => DataManager.get.db.MissionState.GetData(s => s.mission_name == mission);

    // Runs a coroutine of the game on the given object as the engine would, frame by frame.
    static void Play(MonoBehaviour host, IEnumerator routine)
    {
        bool done = false;
        host.StartCoroutine(Then(routine, () => done = true));
        for (int i = 0; !done && i < 600; i++) EngineHost.Step(1f / 60f);
        Assert.True(done);
    }

    [Fact]
    public void MissionIsAddedCompletedByItsEventAndExpiresOnTheHour()
    {
        Start(() =>
        {
            Mission<MissionLogic>("TestQuestDone", "TestQuestEvent", MissionType.Secondary);
            Mission<MissionLogic>("TestQuestLate", "TestQuestNever", MissionType.Secondary).CompletionTime = 0.25f;
        });
        MissionManager missions = MissionManager.get;
        missions.AddMission(missions.GetMissionByName("TestQuestDone"));
        missions.AddMission(missions.GetMissionByName("TestQuestLate"));
        Assert.True(missions.IsActiveMission("TestQuestDone"));
        Assert.Equal(2, missions.GetTrackedMissions().Count);
        Assert.Contains(NotificationManager.get.GetNotifications(NotificationQueueType.StartedQuest), n => n.extra_data == "TestQuestDone");

        Event<GenericEvent>("TestQuestEvent").Broadcast();
        Assert.False(missions.IsActiveMission("TestQuestDone"));
        Assert.True(missions.IsCompletedMission("TestQuestDone"));
        Assert.True(State("TestQuestDone").successful);

        DB.MissionState late = State("TestQuestLate");
        Assert.True(late.date_expiry > TimeManager.get.Time.Value);
        TimeManager.get.TimeLeap(late.date_expiry - TimeManager.get.Time.Value + 0.05f);
        Assert.False(missions.IsActiveMission("TestQuestLate"));
        Assert.True(late.complete);
        Assert.False(late.successful);
    }

    [Fact]
    public void ChallengesAreDealtAndACompletedOnePaysTicketsAndIsReplaced()
    {
        Start(() =>
        {
            foreach (string n in new[] { "A", "B", "C", "D" }) Mission<ChallengeLogic>("TestChallenge" + n, "TestChallengeEvent" + n, MissionType.Challenge);
        });
        MissionManager missions = MissionManager.get;
        Play(missions, missions.GenerateInitialChallenges());
        Assert.Equal(1, DataManager.get.db.Variable.GetVariable("ChallengesInitialized"));
        var dealt = missions.GetActiveChallenges();
        Assert.Equal(3, dealt.Count);
        string spare = new[] { "A", "B", "C", "D" }.Select(n => "TestChallenge" + n).Single(n => !dealt.Exists(m => m.name == n));
        MissionLogic done = dealt[0];
        missions.GetChallengeState(done.missionState.id).screen_index = 2;
        float tickets = DataManager.get.tubiTicketsManager.GetTubiTickets();

        Event<GenericEvent>("TestChallengeEvent" + done.name.Substring(done.name.Length - 1)).Broadcast();
        Assert.True(missions.IsCompletedMission(done.name));
        Assert.Equal(tickets + 1, DataManager.get.tubiTicketsManager.GetTubiTickets());
        DB.CurrentChallenges closed = DataManager.get.db.CurrentChallenges.GetData(c => c.mission_name == done.name);
        Assert.True(closed.is_completed && closed.is_collected && closed.is_closed);
        var now = missions.GetActiveChallenges();
        Assert.Equal(3, now.Count);
        MissionLogic replacement = now.Single(m => m.name == spare);
        Assert.Equal(2, missions.GetChallengeState(replacement.missionState.id).screen_index);
        Assert.Contains(NotificationManager.get.GetNotifications(NotificationQueueType.NotificationApp), n => n.param1 == "GameStateUIChallenges");
    }

    [Fact]
    public void DailyOrderIsOfferedAtDayEndAcceptedAndPaysOnCompletion()
    {
        Start(() =>
        {
            VideoRequestLogic order = Mission<VideoRequestLogic>("TestOrderVideo", "TestOrderEvent", MissionType.Order);
            order.orderRequirements = 1;
            order.AddNode<TrendValueNode>();
            order.completionTimeMin = 2;
            order.minMoneyReward = order.maxMoneyReward = 300;
        });
        MissionManager missions = MissionManager.get;
        DataManager.get.db.Variable.SetVariable("intro_phone_app_delivery_installed", 1);
        foreach (DB.TrendData t in DataManager.get.db.TrendData.Fill())
        {
            t.SetPopularityProgress(t.trend == TrendName.ArmoredNucleus ? 2 : 0, 0f, -1f);
            if (t.GetVariation() != null) t.GetVariation().increased_quality = 0;
        }
        DB.TrendData pizza = DataManager.get.db.TrendData.GetByTrend(TrendName.PinneaplePizzaLover);
        Assert.False(Assert.IsType<VideoRequestLogic>(missions.GetMissionByName("TestOrderVideo")).CanBeGenerated()); // one popular item trend is no choice
        pizza.SetPopularityProgress(3, 0f, -1f);
        Play(missions, missions.ProcessEndDay());
        OrderLogic offer = Assert.IsAssignableFrom<OrderLogic>(Assert.Single(missions.NewDailyOrders));
        Assert.Equal(offer.missionState.id, Assert.Single(DataManager.get.db.DailyOrders.Fill()).missionstate_id);
        Assert.Equal(300f, offer.missionState.reward_currency);
        TrendName trend = Assert.Single(offer.TrendsRequired);
        Assert.Equal(DataManager.get.db.TrendData.GetByTrend(trend).order_preferred_assigner, offer.Applicant);
        Assert.Contains(NotificationManager.get.GetNotifications(NotificationQueueType.NotificationApp), n => n.param1 == "GameStateUINetworkOrders");

        Assert.Equal(1, missions.MaxAppOrdersAmount);
        missions.AddMission(offer, true, offer.missionState);
        OrderLogic accepted = (OrderLogic)missions.GetOpenMissionByName("TestOrderVideo");
        Assert.Equal(new[] { trend }, accepted.TrendsRequired);
        float money = DataManager.get.money.GetMoney();
        Event<GenericEvent>("TestOrderEvent").Broadcast();
        Assert.True(missions.IsCompletedMission("TestOrderVideo"));
        Assert.Equal(money + 300f, DataManager.get.money.GetMoney());
    }

    [Fact]
    public void NetworkUpgradeIsPaidOnceBuiltOvernightAndGivesACollaboratorSlotForVideos()
    {
        Start();
        NetworkManager network = DataManager.get.network;
        DataManager.get.money.SetMoney(1500f);
        Assert.Equal(9, network.GetAvailableUpgrades().Count);
        var add = ScriptableObject.CreateInstance<MelroTia.Dialogues.DialogueActionAddNetworkUpgrade>();
        Set(add, "_upgradeId", NetworkUpgradeId.YoutuberSlot);
        Assert.True(add.IsAvailable());
        add.Execute();
        Assert.Equal(500f, DataManager.get.money.GetMoney());
        Assert.Equal(1000f, DataManager.get.db.GoalsMilestonesUnlocked.NetworkWorth);
        Assert.True(network.IsAddingUpgrade(NetworkUpgradeId.YoutuberSlot));
        Assert.False(network.CanBeUpgraded(NetworkUpgradeId.YoutuberSlot));
        DB.Youtuber blair = DataManager.get.db.Youtuber.GetByID(YoutuberID.Blair);
        blair.relation_level = SocialRelationLevel.Friend;
        Assert.False(network.AddCollaborator(YoutuberID.Blair)); // no slot until the upgrade is built

        Day(1.3f);
        Assert.True(network.HasNetworkUpgrade(NetworkUpgradeId.YoutuberSlot));
        Assert.False(network.CanBeUpgraded(NetworkUpgradeId.YoutuberSlot)); // its second level needs the second room
        DataManager.get.db.Youtuber.GetByID(YoutuberID.Adam).relation_level = SocialRelationLevel.Friend;
        Assert.False(network.AddCollaborator(YoutuberID.Adam)); // not among the contacts
        Assert.False(network.AddCollaborator(YoutuberID.Gigi)); // not close enough
        Assert.True(network.AddCollaborator(YoutuberID.Blair));
        Assert.Equal(1, blair.collaborator);
        Assert.False(network.CanAddCollaborator());

        network.MakeVideo(YoutuberID.Blair);
        Assert.Equal(1, network.GetAvailableVideos(YoutuberID.Blair));
        DB.NetworkVideo video = Assert.Single(network.GetCurrentVideos(YoutuberID.Blair));
        Assert.Equal(6f / TimeManager.get.HoursPerDay, video.finish_time - video.start_time, 3);
        Day(video.finish_time + 0.01f);
        EngineHost.Step(1f / 60f);
        Assert.Empty(DataManager.get.db.NetworkVideo.Fill());
        Assert.Contains(NotificationManager.get.GetNotifications(NotificationQueueType.VideoProgress), n => n.owner == YoutuberID.Drone);
    }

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

    [Fact]
    public void GoalMilestonesUnlockAtTheDayEndOnceEachWithTheirReward()
    {
        Start();
        DB.GoalsMilestonesUnlockedDAO goals = DataManager.get.db.GoalsMilestonesUnlocked;
        DB.Channel channel = DataManager.get.utubeChannel;
        channel.followers = 150;
        channel.ranking = 10;
        goals.NetworkWorth = 20000f;
        Assert.Equal(10000f, goals.NetworkWorth); // kept within the balance's range
        goals.UpdateEndDay();
        int[] Unlocked() => goals.Fill().Select(u => u.GoalMilestone_id).OrderBy(i => i).ToArray();
        Assert.Equal(new[] { 1, 2, 8 }, Unlocked());
        Assert.Equal(150f, goals.InitDayFollowers);

        channel.ranking = 2; // a ranking goal is met from below
        goals.UpdateEndDay();
        Assert.Equal(new[] { 1, 2, 7, 8 }, Unlocked());
        DB.Inventory sent = DataManager.get.db.Inventory.GetData(i => i.space == InventorySpace.Ordered && i.id_item == "food_pizza");
        Assert.Equal("_ui_package_goal_message", sent.package_message);
    }

    [Fact]
    public void KarmaActionsMoveTheLevelWithinItsRangeAndDateTheTurn()
    {
        Start();
        ProgressManager progress = DataManager.get.progress;
        void Karma(KarmaType type, int amount)
        {
            AddKarmaAction add = ScriptableObject.CreateInstance<AddKarmaAction>();
            add.karmaType = type;
            add.amount = amount;
            add.ExecuteNode();
        }
        TimeManager.get.CheatForceSetTime(2.5f);
        Assert.Equal(1f, progress.KarmaLevel); // a new game's
        Karma(KarmaType.Selfless, 30);
        Assert.Equal(31f, progress.KarmaLevel);
        Assert.Equal(1, progress.SelflessRank);
        Assert.Equal(0f, DataManager.get.saveGame.karma_change_date); // no turn yet
        Karma(KarmaType.Greedy, 50);
        Assert.Equal(-19f, progress.KarmaLevel);
        Assert.Equal(2.5f, DataManager.get.saveGame.karma_change_date);
        Assert.Equal((0, 0, 1), (progress.GreedyRank, progress.SelflessRank, progress.MaxSelflessRank));
        Karma(KarmaType.Greedy, 500);
        Assert.Equal(-100f, progress.KarmaLevel);
        Assert.Equal(3, progress.MaxGreedyRank);
    }

    [Fact]
    public void AchievementProgressIsKeptByTheGameWithSteamOffAndPresencesCountViews()
    {
        Start();
        int completed = 0, pending = 0;
        SetAchievementProgressAction Node(GameAchievement achievement, int progress, bool increase = false, bool instant = false)
        {
            var node = ScriptableObject.CreateInstance<SetAchievementProgressAction>();
            (node.achievement, node.progress, node.increaseProgress, node.instantComplete) = (achievement, progress, increase, instant);
            AddMoneyAction done = ScriptableObject.CreateInstance<AddMoneyAction>(), notYet = ScriptableObject.CreateInstance<AddMoneyAction>();
            done.amount = 1000;
            notYet.amount = 1;
            node.GetOutputPort("achivementCompleted").Connect(done.GetInputPort("Previous"));
            node.GetOutputPort("notCompleted").Connect(notYet.GetInputPort("Previous"));
            return node;
        }
        void Run(SetAchievementProgressAction node)
        {
            float before = DataManager.get.money.GetMoney();
            node.ExecuteNode();
            float paid = DataManager.get.money.GetMoney() - before;
            if (paid == 1000f) completed++; else if (paid == 1f) pending++;
        }
        var photos = Node(GameAchievement.ACH_TAKE_FIVE_PHOTOS, 2, increase: true);
        Run(photos);
        Run(photos);
        Assert.Equal((0, 2), (completed, pending));
        Assert.Equal(4, DataManager.get.db.Variable.GetVariable("ACH_TAKE_FIVE_PHOTOS"));
        Run(photos);
        Assert.Equal((1, 2), (completed, pending));
        Run(Node(GameAchievement.ACH_TOP_50_YOTUBERS, 60)); // a ranking goal is met from below
        Assert.Equal((1, 3), (completed, pending));
        Run(Node(GameAchievement.ACH_TOP_50_YOTUBERS, 45));
        Run(Node(GameAchievement.ACH_FIRST_WEDDING, 0, instant: true));
        Assert.Equal((3, 3), (completed, pending));
        Assert.Equal(1, DataManager.get.db.Variable.GetVariable("ACH_FIRST_WEDDING"));
        Assert.False(MelroTia.SteamHelper.IsUnlockedAchievement("ACH_FIRST_WEDDING"));

        var once = ScriptableObject.CreateInstance<MelroTia.Dialogues.DialogueActionActivatePresence>();
        Set(once, "_id", PresenceID.ending_company);
        var again = ScriptableObject.CreateInstance<MelroTia.Dialogues.DialogueActionActivatePresence>();
        Set(again, "_id", PresenceID.chat);
        foreach (var p in new[] { once, again, once, again }) p.Execute();
        Assert.Equal(1, DataManager.get.db.PresencesData.GetByPresence_Viewed(PresenceID.ending_company).num_viewed);
        Assert.Equal(2, DataManager.get.db.PresencesData.GetByPresence_Viewed(PresenceID.chat).num_viewed);
    }

    static FighterDataAFK Fighter() => new FighterDataAFK
    {
        lifeMaxAmount = 3f,
        attackData = new AttackDataAFK { coldDownDuration = 0.2f, delayDuration = 0.3f, effectData = new AttackEffectDataAFK { damege = 1f, stunDuration = 0.1f } },
        defenseData = new DefenseDataAFK { coldDownDuration = 1f, delayDuration = 0.1f, effectData = new DefenseEffectDataAFK { duration = 1f, percentValid = 0.5f } },
    };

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

    // The bar's fight arcade: the player plays the bot on the monitor until one is left standing, then is free again. A rival who cheats
    // cannot be touched, a frozen one falls to three hits, a defence in time blocks a hit.
    [Fact]
    public void AfkFightIsPlayedAtTheBarUntilTheLastOneStandingAndATimelyDefenceBlocks()
    {
        Start();
        var arcade = At<FightGameAFKController>(SceneType.Shop_Bar_Summoners);
        Assert.Equal("GameStateMinigameAFK", Now);
        var ended = new Listener();
        Get<BoolEvent>(arcade, "onPlayer1Win").AddListener(ended);
        var monitor = UnityEngine.Object.FindObjectOfType<UIMonitorAFK>();
        for (int i = 0; i < 3000 && ended.Heard.Count == 0; i++) Frames(1, () => { if (i % 10 == 0) Press(InputManager.inputs.UI.TapClick); });
        bool won = ended.Heard.Single().As<BoolEventData>().value;
        Assert.Equal(LocaleManager.getLiteral("_ui_afk_win", won ? "1" : "2"), Get<TMPro.TextMeshProUGUI>(monitor, "messageEnd").text);
        Frames(300);
        Assert.Equal("GameStateIdle", Now);

        bool? Fight(bool rivalCheats, bool playerCheats, out int hits)
        {
            var game = new FightGameAFK(Fighter(), new AIDataAFK());
            game.InitPlayervsAI(0.5f, rivalCheats, playerCheats);
            bool? p1Win = null;
            game.onGameEnded += w => p1Win = w;
            int landed = 0;
            game.player2Controller.ownFighter.onReceiveAttack += () => landed++;
            game.StartCombat();
            for (int i = 0; i < 1200 && p1Win == null; i++)
            {
                game.Attack();
                game.UpdateGame(0.05f);
            }
            Assert.False(game.IsActive);
            hits = landed;
            return p1Win;
        }
        Assert.False(Fight(rivalCheats: true, playerCheats: false, out int hits));
        Assert.Equal(0, hits);
        Assert.True(Fight(rivalCheats: false, playerCheats: true, out hits));
        Assert.Equal(3, hits);

        var a = new FighterAFK(Fighter(), "a");
        var b = new FighterAFK(Fighter(), "b");
        a.InitActions(b.OnReceiveAttack);
        b.InitActions(a.OnReceiveAttack);
        int blocked = 0;
        b.onDefenseSucceeded += () => blocked++;
        float life = 3f;
        b.onLifeChanged += l => life = l;
        a.Attack();
        b.Defense();
        for (int i = 0; i < 10; i++) { a.UpdateFighter(0.05f); b.UpdateFighter(0.05f); }
        Assert.Equal((1, 3f), (blocked, life));
        for (int i = 0; i < 20; i++) { a.Attack(); a.UpdateFighter(0.05f); b.UpdateFighter(0.05f); }
        Assert.True(life < 3f);
    }

    // The gym: taps fill the bar to count an exercise (the tenth raises the energy's maximum); a bar left to drain counts none.
    [Fact]
    public void ExerciseIsCountedWhenTappedFullAndLostWhenTheBarDrains()
    {
        Start();
        EnergyDataManager energy = DataManager.get.energy;
        DataManager.get.db.Variable.SetVariable("intro_energy_consume_enabled", 1); // past the tutorial, exercise costs energy
        float before = energy.CurrentEnergy, max = energy.GetCurrentMaxEnergy();
        DataManager.get.saveGame.AmountOfExercises = energy.exercisesToLevelUp - 1;
        var gym = At<InteractiveExercise>(SceneType.Shop_Gym_FitGym);
        Assert.Equal("GameStateExerciseMinigame", Now);
        Assert.True(energy.CurrentEnergy < before);
        Steps(30);
        var screen = Assert.IsType<UIExercise>(UIManager.get.currentScreen);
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
        Frames(60 * 4);
        Assert.True(screen.exerciseBarValue <= 0f);
        Assert.Equal("GameStateIdle", Now);
        Assert.Equal(0, energy.GetCurrentExercises());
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

        Steps(2);
        Press(InputManager.inputs.UI.Submit);
        Steps(2);
        Assert.Equal("GameStateIdle", Now);
        Assert.Empty(darts.GetComponentsInChildren<Rigidbody>());
    }

    // The kitchen at home: a food of its store starts the cooking; ingredients picked make the recipe they fit (or the plain dish); one
    // cooking gives one dish.
    [Fact]
    public void CookingMakesOneDishOfTheRecipeTheIngredientsFit()
    {
        Start();
        DB.InventoryDAO inventory = DataManager.get.db.Inventory;
        DataManager.get.db.WorkbenchConfig.SetConfigValue(WorkbenchParamKey.CookingStorageSpace, 6, true); // a kitchen with room for six
        foreach (string id in new[] { "food_pizza", "food_cola" }) inventory.AddItem(new ItemID(id), 1, InventorySpace.WorkbenchCooking);
        inventory.AddItem(new ItemID("recipe_pizza"), 1, InventorySpace.Bag);
        At<InteractiveContextualChangeState>(SceneType.Home_Basic);
        Frames(30);
        var kitchen = Assert.IsType<UIStorage>(UIManager.get.currentScreen);
        kitchen.storage[0].button.onEnter.Invoke();
        kitchen.storage[0].button.onClick.Invoke(); // start cooking
        Steps(30);
        var state = Assert.IsType<GameStateCookingSelectIngredients>(GameStateManager.get.currentState);
        var ui = Assert.IsType<UICooking>(UIManager.get.currentScreen);
        var boxes = ui.GetComponentsInChildren<UICookingItem>().Where(b => b.CookingItem != null).ToList();
        Assert.Equal(2, boxes.Count);
        void Pick(string id)
        {
            boxes.Single(b => b.CookingItem.Item.id.ToString() == id).OnEnterItem();
            Press(InputManager.inputs.UI.Submit);
        }
        Pick("food_cola");
        Assert.Null(state.RecipeSelected.recipe); // cola alone fits no recipe
        Pick("food_pizza");
        Assert.Equal(2, state.ingSelected.Count);
        Assert.Equal("_recipe_pizza", state.RecipeSelected.recipe.name.key);
        Assert.Equal((1f, 14), (state.RecipeSelected.adequacyScore, state.RecipeSelected.energy));
        Assert.Equal(2, inventory.FillData(i => i.space == InventorySpace.CurrentRecipe).Count);

        Press(InputManager.inputs.UI.AlternateButton1);
        Steps(2);
        Assert.Equal("GameStateIdle", Now);
        Assert.Empty(inventory.FillData(i => i.space == InventorySpace.CurrentRecipe || i.space == InventorySpace.WorkbenchCooking));
        DB.Inventory dish = Assert.Single(inventory.FillData(i => i.space == InventorySpace.Bag && new ItemID(i.id_item).IsDynamicItem()));
        Assert.Equal("food_pizza", new ItemID(dish.id_item).GetPrefID());
        Assert.Equal(1, dish.amount);
    }

    // The graffiti wall of the city centre: without a spray, an error and back to free roam; with one, the player paints in the sprays'
    // colours and uses a spray up.
    [Fact]
    public void GraffitiIsPaintedAtTheWallAndUsesUpASpray()
    {
        Start();
        var wall = At<GraffitiPainter>(SceneType.Street_CityCenter);
        Frames(30);
        Assert.Equal("GameStateIdle", Now);
        Assert.Contains(NotificationManager.get.GetNotifications(NotificationQueueType.GameError), n => n.text == LocaleManager.getLiteral("_error_no_graffiti_paint"));

        DataManager.get.db.Inventory.AddItem(new ItemID("spray_red"), 2, InventorySpace.Bag);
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
        Press(InputManager.inputs.UI.Cancel);
        Steps(5);
        Assert.Equal("GameStateIdle", Now);
        Assert.Single(painted.Heard);
        Assert.Equal(1, DataManager.get.db.Inventory.GetData(i => i.id_item == "spray_red" && i.space == InventorySpace.Bag).amount);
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
        var state = Resources.Load<GameStateUIBeachDanceGame>("GameStates/GameStateUIBeachDanceGame");
        List<int> won = Play(slipInRound: 0);
        Assert.Equal(Enumerable.Range(state.initialSequenceButtonActions, state.initialRounds + TimeManager.get.Time.Year), won);
        string Said() => ((UITalkingData)Assert.IsType<GameStateDialogue>(GameStateManager.get.currentState).Data).DialogueGraph.name;
        Assert.Equal("DialogueZiggyDanceWon", Said());

        GameStateManager.get.ChangeGameState("GameStateIdle"); // the dancer's last word (the talking screen)
        Walk(Vector3.zero);
        Reach(floor);
        Frames(2, () => Press(InputManager.inputs.Walking.Interact));
        Assert.Equal(new[] { state.initialSequenceButtonActions, state.initialSequenceButtonActions + 1 }, Play(slipInRound: 2));
        Assert.Equal("DialogueZiggyDanceLost", Said());
    }
}
