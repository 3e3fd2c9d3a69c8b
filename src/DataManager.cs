/*
 * Loads, creates, migrates and saves the game's database, and makes it and its save row, player
 * youtuber and channel available to many sub-managers through the fields below. On start-up the
 * main menu gets an empty database, while other scenes load the saved bytes and then either
 * migrate and read an existing save (LoadData) or build a new one (CreateDefaultData); both paths
 * end in InitializeComplete, which cleans data, initializes the sub-managers and invokes the
 * stored start-up callback. Home and divorce changes made during a day are held in flags and
 * committed by the end-of-day coroutine. DoAutoSaveGame serializes the database, saves it locally
 * and then uploads it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using MelroTia;
using MelroTia.Manager;
using MelroTia.UI;
using System.Reflection;
using System.Collections;
using UnityEngine.Events;
using UnlockableTrees;
using MelroTia.SavedataSystem;
using MelroTia.SavedataSystem.Internal;
using DB;

public class DataManager : ManagerSingleton<DataManager>, IGameEventListener
{
    [Tooltip("days from when Usocial posts will be deleted from the database")]
    [SerializeField] private int ObsolescenseDays = 7;
    /// <summary>
    /// Read from the database by the save's youtuber in LoadData, or created by
    /// db.Channel.Initialize in CreateDefaultData.
    /// </summary>
    public DB.Channel utubeChannel { get; private set; }
    public DateTime StartingDateTime;

    [HideInInspector]
    public DB.DAO db;
    [HideInInspector]
    public DB.SaveGame saveGame;
    [HideInInspector]
    public DB.Youtuber youtuber;
    /// <summary>
    /// Keyed by id; a value whose text contains "_trash_" counts as trash still lying around, and
    /// the value "Picked" marks it collected.
    /// </summary>
    readonly Dictionary<string, ItemID> pickedItems = new Dictionary<string, ItemID>();
    public bool DEBUG = false;

    //specific data
    public MoneyDataManager money;
    public EnergyDataManager energy;
    public VideosQueueManager videosQueue;
    public InventoryManager inventory;
    public HouseDataManager house;
    public TrendManager trends;
    public DroneDataManager drone;
    public ProgressManager progress;
    public NetworkManager network;
    public StoreCataloguesManager storeCatalogues;
    public TalentPointsDataManager talentPoints;
    public ScreenplayTreeDataManager ScreenplayTrees;
    public WorkbenchTreesDataManager WorkbenchTrees;
    public HomeSetupManager homeSetupManager;
    public SocialRelationsManager relations;
    public SubsManager subs;
    public StreamingManager streaming;
    public WorldMapManager worldMap;
    public EditorVideoDataManager editor;
    public HackersLeagueEffectsManager hackerEffects;
    public TubiTicketsManager tubiTicketsManager;

    /// <summary>
    /// Both reset by ClearPickedItems, which the end-of-day coroutine calls, so the trash challenge
    /// restarts daily.
    /// </summary>
    int trashPicked = 0;
    bool trashPickCompleted = false;

    /// <summary>
    /// Returns null for ids that were never set.
    /// </summary>
    public ItemID PickedItemGet(string id) {
        if (pickedItems.ContainsKey(id)) {
            return pickedItems[id];
        }
        return null;
    }

    /// <summary>
    /// A pickup counts only when the new value is "Picked" and the id already holds an uncollected
    /// trash item; an id set to "Picked" without a prior entry adds nothing to the count.
    /// </summary>
    public void PickedItemSet(string id, ItemID item) {
        bool isNewTrashPicked = false;
        if (item.ToString() == "Picked" &&
                pickedItems.ContainsKey(id) &&
                pickedItems[id].ToString() != "Picked" &&
                pickedItems[id].ToString().Contains("_trash_")) {
            trashPicked++;
            isNewTrashPicked = true;
        }
        pickedItems[id] = item;
        // Recounted after the store so the item just picked is no longer included.
        int numTrashLeft = 0;
        foreach (KeyValuePair<string, ItemID> keyPair in pickedItems) {
            if (keyPair.Value.ToString() != "Picked" && keyPair.Value.ToString().Contains("_trash_")) {
                numTrashLeft++;
            }
        }
        // Example: three trash items, one picked, gives trashPicked 1 and numTrashLeft 2, so the
        // tooltip reads "1/3". Once none are left the trend point is shown and the completed flag
        // stops further tooltips until the next clear.
        if (isNewTrashPicked && !trashPickCompleted) {
            UIManager.get.WorldTooltips.GetWorldText(PlayerManager.get.Player.GetInstanceID(), PlayerManager.get.Player.transform.position).SetTooltipText(YoutuberID.you, PlayerManager.get.Player, trashPicked.ToString() + "/" + (trashPicked + numTrashLeft).ToString(), null);
            if (numTrashLeft == 0) {
                trashPickCompleted = true;
                DataManager.get.trends.ShowTrendActivePoint(TrendName.TrashtagChallenge);
            }
        }
    }

    public void ClearPickedItems() {
        pickedItems.Clear();
        trashPicked = 0;
        trashPickCompleted = false;
    }

    //Listeners
    public GameEvent houseUpgrade; //Volcado desde inspector
    public GameEvent changeHouseStreet;

    public GenericEvent channelStatsChanged;
    public GenericEvent onAllReactionsUnlocked;

    [SerializeField] public List<ItemID> startupDressingFemale;
    [SerializeField] public List<ItemID> startupDressingMale;

    Action onFinished;
    /// <summary>
    /// In play mode, an invalid scene or one whose name contains "MainMenu" gets a fresh empty
    /// database and finishes at once without reading any save.
    /// </summary>
    protected override void InitializeImpl(Action _onFinished) {
        GetCurrentVersionNumber();
        UnityEngine.SceneManagement.Scene activeScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        if (Application.isPlaying && (!activeScene.IsValid() || activeScene.name.Contains("MainMenu"))) {
            db = DB.DAOLoader.CreateNewDB();
            _onFinished?.Invoke();
            return;
        }
        UpdateGameData(_onFinished);
    }

    /// <summary>
    /// The callback is kept in onFinished because InitializeComplete invokes it, either from
    /// LoadData or as the completion callback of CreateClothes.
    /// </summary>
    public void UpdateGameData(Action onComplete = null) {
        onFinished = onComplete;
        isNewGame = false;
        SaveGamedataManagerBase.get.LoadGamedata(GameManager.GameId, data => {
            // Non-empty data with save row 1 is loaded; data without that row gets default data on
            // top of it; null or empty data starts a brand new database.
            if (data != null && data.Length > 0) {
                Debug.Log("UpdateGameData :: callback data OK. GameManager.GameId = " + GameManager.GameId);
                db = DB.DAOLoader.LoadDB(data);
                saveGame = db.SaveGame.GetByID(1);
                if (saveGame == null) {
                    Debug.Log("UpdateGameData :: callback data OK. saveGame null -> CreateDefaultData");
                    CreateDefaultData();
                }
                else {
                    Debug.Log("UpdateGameData :: callback data OK. saveGame OK -> LoadData");
                    LoadData();
                }
            }
            else {
                db = DB.DAOLoader.CreateNewDB();
                CreateDefaultData();
            }

            // Runs after both branches and relies on them having set saveGame and utubeChannel.
            db.GoalsMilestonesUnlocked.SetInitDayValues(saveGame.Setup_worth, saveGame.Network_worth, utubeChannel.ranking, utubeChannel.followers);
            LocaleManager.resolveCustomVarsBalance();
        });
    }

    /// <summary>
    /// Compares the version written by the last DoAutoSaveGame with the thresholds below: a save
    /// from 1.2 runs both blocks, one from 1.3.0 runs only the second, and one with no version
    /// (value 0) runs both.
    /// </summary>
    void SaveGameMigration() {

        if (GetCurrentVersionNumber() < VERSION_NUMBER_SKILLTREE) {
            WorkbenchTrees.MigrateWorkbenchPCCompoenents();
            WorkbenchTrees.MigrateWorkbenchLevels();
            trends.MigrateTrendUses(db);
            inventory.MigrateUnlockedSets();
            db.ScreenplayDiscovery.MigrateScreenplayLevelToTier();
            talentPoints.MigratetalentPoints(new GameDateTime(saveGame.time));
            tubiTicketsManager.MigrateTubiTickets(new GameDateTime(saveGame.time));
            tubiTicketsManager.BuyBadge(BadgeType.Bait);
            db.YoutuberData.MigrateFriendshipPoints();
            MigrateUnlockReactionCards();

            //Si ha empezado Home ya no debe salir ese trend, sino aparece en la web el Addvertising
            var va = db.TrendVariation.GetData(x => x.trend == TrendName.Home);
            if (va != null) {
                va.forced_start_day = -1;
                va.forced_quality = 0;
            }
        }

        if (GetCurrentVersionNumber() < VERSION_NUMBER_CITYSTORIES) {
            db.USocialPostDB.MigrateInstalifePrivateMessages();
        }
    }

    /// <summary>
    /// Unlocks each reaction asset that is still locked, given by a youtuber and tied to a
    /// non-empty mission name whose mission state is complete, and queues two notifications for it.
    /// </summary>
    void MigrateUnlockReactionCards() {
        Reaction[] plantillas = Resources.LoadAll<Reaction>("Reactions");
        for (int i = 0; i < plantillas.Length; i++) {
            if (!db.ReactionUnlocked.IsUnlocked(plantillas[i].name) && plantillas[i].youtuberGiver != YoutuberID.None && plantillas[i].missionName != null && plantillas[i].missionName != "") {
                //Reaction IS BEING GIVEN BY A YOUTUBER
                //Check if is already completed and not unlocked
                DB.MissionState ms = db.MissionState.GetByMission_Name(plantillas[i].missionName);
                if (ms != null && ms.complete) {
                    db.ReactionUnlocked.UnlockReaction(plantillas[i]);
                    DB.Notification n = new DB.Notification();
                    n.expiry_date = 0;
                    n.extra_data = plantillas[i].name;
                    n.notification_queue = NotificationQueueType.ReactionObtained;
                    n.text = "";
                    DataManager.get.db.Notification.Save(n, true);

                    n = new DB.Notification();
                    // The app notification expires the day after the save's current time,
                    // truncated: a time of 12.6 gives 13.
                    n.expiry_date = (int)saveGame.time + 1;
                    n.extra_data = string.Empty;
                    n.notification_queue = NotificationQueueType.NotificationApp;
                    n.param1 = "GameStateUIReactionsDeck";
                    n.text = "";
                    DataManager.get.db.Notification.Save(n, true);
                }
            }
        }
    }




    /// <summary>
    /// Migration runs first so the reads and checks below see migrated data.
    /// </summary>
    void LoadData() {
        Debug.Log("START LoadData");
        SaveGameMigration();

        utubeChannel = db.Channel.GetByOwner(saveGame.youtuber);
        youtuber = db.Youtuber.GetByID(saveGame.youtuber);
        db.YoutuberData.Initialize();
        db.YoutuberHeartScene.Initialize();
        inventory.CheckInitialHardwareComponents();
        inventory.CheckNonInitialHardwareObsolescence();
        trends.InitInvestigations(DataManager.get.db);
        hackerEffects.currentHackerEffect = saveGame.hacker_effect;

        // Unlocks each mission-unlocked item collection not yet unlocked whose missionName equals,
        // by CompareTo, the name of any completed mission.
        var iUnlockables = db.ItemCollectionsData.FillData(x => { return x.unlock == UnlockType.Mission; });
        var complMissions = db.MissionState.FillByComplete(true);
        for (int i = 0; i < iUnlockables.Count; i++) {
            if (!inventory.HasCollectionUnlocked(iUnlockables[i].id)) {
                for (int j = 0; j < complMissions.Count; j++) {
                    if (iUnlockables[i].missionName.CompareTo(complMissions[j].mission_name) == 0) {
                        inventory.UnlockItemCollection(iUnlockables[i].id);
                        break;
                    }
                }
            }
        }

        InitializeComplete();
    }

    /// <summary>
    /// Reached directly from LoadData for existing saves, or as the completion callback of
    /// CreateClothes for new games.
    /// </summary>
    private void InitializeComplete() {
        Debug.Log("START InitializeComplete");
        LocaleManager.SetGameVar("player", youtuber.name);
        LocaleManager.SetGameVar("drone", drone.DroneName);

        //Safeguards against cases of people with some weird changes in farmework
        db.Inventory.DeleteData(inv => {
            return DB.Inventory.LoadItemData(new ItemID(inv.id_item)) == null;
        });
        db.VideoClip.DeleteData(vc => {
            return db.Video.GetByID(vc.video_id) == null;
        });
        // Married youtubers not living with the player: if nobody lives with the player the first
        // one moves in and the rest become Hater; if someone already does, all of them become
        // Hater.
        var yds = db.YoutuberData.FillData(x => { return x.relation_level == SocialRelationLevel.Married && !x.living_with_player; });
        var yd = db.YoutuberData.GetByLiving_With_Player(true);
        for (int i = 0; i < yds.Count; i++) {
            if (i == 0 && yd == null)
                yds[i].living_with_player = true;
            else yds[i].relation_level = SocialRelationLevel.Hater;
        }

        // Outside play mode only the data cleanup above runs; manager Init calls and listener
        // registration are skipped.
        if (!Application.isPlaying) {
            onFinished?.Invoke();
            return;
        }

        inventory.Init();
        trends.Init();

        money.Init();
        talentPoints.Init();
        energy.Init(db);
        videosQueue.Init(db, utubeChannel, saveGame);
        progress.Init();
        network.Init();
        storeCatalogues.Init();
        streaming.Init();
        tubiTicketsManager.Init();

        homeSetupManager.SetSaveGame(saveGame);
        WorkbenchTrees.Init(saveGame);
        ScreenplayTrees.Init(saveGame);

        inventory.CheckFurniture();

        InitFlags();

        // Registers for time events handled in OnBroadcast; EndManager removes both listeners.
        if (timeUpdateVideos != null)
            timeUpdateVideos.AddListener(this);
        if (modifiedVariableEvent != null)
            modifiedVariableEvent.AddListener(this);

        StartingDateTime = DateTime.UtcNow;
        // The stored callback is invoked and cleared here only when there is no scene manager or
        // the current scene is None; otherwise this method leaves it pending in onFinished.
        if(SceneManager.get == null || SceneManager.get.currentScene == SceneType.None) {
            onFinished?.Invoke();
            onFinished = null;
        }
    }

    /// <summary>
    /// Flags start from the saved house level and town; ApplyFlags commits any later change to them
    /// at the end of the day.
    /// </summary>
    void InitFlags() {
        DivorceFlag = false;
        HomeUpgradeFlag = saveGame.house_level;
        HomeTownFlag = saveGame.current_town;
    }

    /// <summary>
    /// Removes the listeners added in InitializeComplete and the tree bonuses before the base
    /// shutdown.
    /// </summary>
    public override void EndManager() {
        if (timeUpdateVideos != null)
            timeUpdateVideos.RemoveListener(this);
        if (modifiedVariableEvent != null)
            modifiedVariableEvent.RemoveListener(this);

        //Storecatalog reset settings
        storeCatalogues.ResetStoreSettings();
        ScreenplayTrees.RemoveBonuses();
        WorkbenchTrees.RemoveBonuses();

        streaming.End();

        base.EndManager();
    }

    public override void Reinit(Action _onFinished) {
        _onFinished?.Invoke();
    }

    /// <summary>
    /// The handler refreshes scene trends once when the controller finishes initializing and then
    /// unsubscribes itself.
    /// </summary>
    public override void FinishInit(Action _onFinished) {
        NorsatixController.Instance.OnInitialized += Instance_OnInitialized;
        _onFinished?.Invoke();
    }

    private void Instance_OnInitialized() {
        UpdateSceneTrends();
        NorsatixController.Instance.OnInitialized -= Instance_OnInitialized;
    }

    /// <summary>
    /// Forwards the frame's delta time to the network manager when one is assigned.
    /// </summary>
    public override void OnUpdate(float deltaTime) {
        base.OnUpdate(deltaTime);
        if (network != null)
            network.Update(deltaTime);

    }

    /// <summary>
    /// Forwards enable and disable to five sub-managers with no null checks, so these fields must
    /// be assigned.
    /// </summary>
    void OnEnable() {
        network.OnEnable();
        relations.OnEnable();
        subs.OnEnable();
        inventory.OnEnable();
        hackerEffects.OnEnable();
    }

    void OnDisable() {
        network.OnDisable();
        relations.OnDisable();
        subs.OnDisable();
        inventory.OnDisable();
        hackerEffects.OnDisable();
    }

    #region Events
    [SerializeField] TimeEvent timeUpdateVideos;
    public USocialPostEditEvent PostEditedEvent;
    public USocialPostPublishedEvent PostPublishedEvent;
    public ModifiedVariableEvent modifiedVariableEvent;

    /// <summary>
    /// Video progress is not advanced while game time is paused.
    /// </summary>
    private void UpdateChannels() {
        if (!TimeManager.get.TimeIsPaused())
            videosQueue.UpdateVideos(TimeManager.get.Time.Value);
    }

    /// <summary>
    /// Counters for waiting on item creation, shared by CreateClothes and SetStartupPreference;
    /// onItemsCreated holds the callback.
    /// </summary>
    int numItemsToCreate = 0;
    int numItemsCreated = 0;

    /// <summary>
    /// Each call counts one finished item; with four furniture pieces the fourth call fires the
    /// stored callback.
    /// </summary>
    void CheckAllItemsCreated() {
        numItemsCreated++;
        if (numItemsCreated >= numItemsToCreate) {
            FinishWaitForItemsCreation();
        }
    }

    /// <summary>
    /// Clears the callback after calling it so one wait fires it at most once, and resets the
    /// created count.
    /// </summary>
    void FinishWaitForItemsCreation() {
        void doCall() {
            onItemsCreated?.Invoke();
            onItemsCreated = null;
            numItemsCreated = 0;
        }

        doCall();
    }

    /// <summary>
    /// Items are added synchronously, so the wait is finished directly after the loop and
    /// onComplete runs once, also for an empty list.
    /// </summary>
    void CreateClothes(List<ItemID> itemsList, Action onComplete) {
        InitWaitForItemsCreation(itemsList.Count, onComplete);

        foreach (var item in itemsList) {
            DataManager.get.db.Inventory.AddItem(item, 1, InventorySpace.CurrentDressing, true, -1, 0, ItemState.Fine, true, 0, true, false, false);
        }
        FinishWaitForItemsCreation();
    }

    void InitWaitForItemsCreation(int numTocreate, Action onComplete) {
        numItemsCreated = 0;
        numItemsToCreate = numTocreate;
        onItemsCreated = onComplete;
    }

    /// <summary>
    /// Because CreateClothes calls InitializeComplete synchronously, the manager Init calls there
    /// run before the reaction unlocks, trend setup and isNewGame flag below.
    /// </summary>
    void CreateDefaultData() {
        Debug.Log("Create default data");

        db.YoutuberData.Initialize();
        db.YoutuberHeartScene.Initialize();

        // The save row and energy data are created only when row 1 is missing, so a loaded
        // database that already has it keeps them.
        if (db.SaveGame.GetByID(1) == null) {
            saveGame = db.SaveGame.Initialize();

            energy.CreateDBData(db);
        }

        money.Init();

        youtuber = db.Youtuber.GetByID(saveGame.youtuber);
        // The channel is built from every youtuber flagged as is_youtuber except the player.
        utubeChannel = db.Channel.Initialize(db.Youtuber.FillData(x => { return x.is_youtuber && x.id != YoutuberID.you; }));

        talentPoints.Init();
        inventory.CreateDefaultData();
        numItemsCreated = 0;

        if (youtuber.sex == ESex.Female)
            CreateClothes(startupDressingFemale, InitializeComplete);
        else
            CreateClothes(startupDressingMale, InitializeComplete);

        var reactions = Resources.LoadAll<Reaction>("Reactions");
        foreach (var r in reactions) {
            if (r.availability == CardAvailability.OnStart) {
                db.ReactionUnlocked.UnlockReaction(r);
            }
        }

        temporaryValues.Clear();

        // Initial trends need the controller to be initialized; otherwise they are deferred to its
        // OnInitialized event, which CreateInitialTrends unsubscribes from.
        if (NorsatixController.Instance.IsInitialized)
            CreateInitialTrends();
        else
            NorsatixController.Instance.OnInitialized += CreateInitialTrends;
        trends.InitInvestigations(DataManager.get.db);
        isNewGame = true;
    }

    /// <summary>
    /// Loads the prefab asynchronously, buys the furniture and copies rotation and position from
    /// the startup entry before calling back; a null prefab calls back directly.
    /// </summary>
    void CreateFurniture(StartupFurniture spFurniture, Action callbackComplete) {
        DB.Inventory.LoadItemPrefab(spFurniture.item, (obj) => {
            if (obj != null) {
                Item pfItem = obj.GetComponent<Item>();
                if (pfItem != null) {
                    DataManager.get.inventory.PurchaseFurniture(pfItem, spFurniture.variant, (inv) => {
                        inv.rotation = spFurniture.rotation;
                        inv.x = spFurniture.x;
                        inv.y = spFurniture.y;
                        callbackComplete?.Invoke();
                    }, true, true);
                }
            }
            else {
                callbackComplete?.Invoke();
            }
        });
    }

    /// <summary>
    /// Unlocks the three town spots plus the chosen home spot, maps the home spot to a town (Center
    /// when none matches), and sets both the save and the flag so ApplyFlags sees no change.
    /// </summary>
    public void SetStartupPreference(EMapSpot preferredTown, Action onComplete) {
        DataManager.get.worldMap.AddMapSpot(EMapSpot.town_center, sendNotification: true);
        DataManager.get.worldMap.AddMapSpot(EMapSpot.town_hall, sendNotification: true);
        DataManager.get.worldMap.AddMapSpot(EMapSpot.town_port, sendNotification: true);
        DataManager.get.worldMap.AddMapSpot(preferredTown, sendNotification: true);

        var town = Town.Center;
        if (preferredTown == EMapSpot.home_center)
            town = Town.Center;
        else if (preferredTown == EMapSpot.home_port)
            town = Town.Port;
        else if (preferredTown == EMapSpot.home_hall)
            town = Town.CityHall;
        saveGame.current_town = town;
        HomeTownFlag = town;
        ScenePaths.get.LockOtherHomePaths(town);
        var sFiles = house.GetStartupFurniture(town);
        // The wait completes when every startup furniture piece has called CheckAllItemsCreated;
        // onComplete then runs once.
        InitWaitForItemsCreation(sFiles.Length, onComplete);
        foreach (var f in sFiles) {
            CreateFurniture(f, CheckAllItemsCreated);
        }
        AnalyticsTracker.TrackEvent(AnalyticsCategoty.GameSettings, "Town", town.ToString());
    }

    Action onItemsCreated;


    /// <summary>
    /// The unsubscribe is wrapped in a try with an empty catch, so any exception it throws is
    /// ignored.
    /// </summary>
    void CreateInitialTrends() {
        trends.UpdateVariations();
        trends.ResetDailyTrends();
        try {
            NorsatixController.Instance.OnInitialized -= CreateInitialTrends;
        } catch (Exception) {
        }

        var screenplays = Resources.LoadAll<Screenplay>("Screenplays");
        // Discovers every screenplay asset marked as always available.
        foreach (var sp in screenplays) {
            if (sp.discoveryType == ScreenplayDiscoveryType.AlwaysAvailable)
                db.ScreenplayDiscovery.Discover(sp.name);
        }
    }

    [HideInInspector]
    public bool DivorceFlag;
    [HideInInspector]
    public HouseLevel HomeUpgradeFlag;
    [HideInInspector]
    public Town HomeTownFlag;
    /// <summary>
    /// Set true at the end of CreateDefaultData and false at the start of UpdateGameData.
    /// </summary>
    private bool isNewGame = false;

    /// <summary>
    /// Heart scenes reload pending trends; other scenes show active ones; it returns early without
    /// a scene manager or trend manager.
    /// </summary>
    private void UpdateSceneTrends() {
        if (SceneManager.get == null || trends == null)
            return;

        if (SceneManager.get.IsActiveHeartScene()) {
            trends.ReloadPendingTrends();
        }
        else {
            trends.ShowActiveTrends();
        }
    }

    void OnDestroy() {
        if (NorsatixController.Instance != null)
            NorsatixController.Instance.OnInitialized -= CreateInitialTrends;
    }

    /// <summary>
    /// Only time events from timeUpdateVideos trigger a channel update; other broadcasts, including
    /// modifiedVariableEvent, do nothing here.
    /// </summary>
    public void OnBroadcast(GameEventData data) {
        if (data is TimeEventData) {
            if (data.GetEvent() == timeUpdateVideos)
                UpdateChannels();
        }
    }
    #endregion

    /// <summary>
    /// Strips all but digits and dots, then packs up to four parts in base 100: "1.3.1" gives
    /// ((1·100+3)·100+1)·100+0 = 1030100. Null or empty versions give 0, parts above 99 spill into
    /// the next slot, and an empty part such as in "1..2" makes int.Parse throw.
    /// </summary>
    int GetCurrentVersionNumber() {
        int currentVersionNumber = 0;
        if (string.IsNullOrEmpty(saveGame.version))
            return 0;
        string[] versionNumbers = Regex.Replace(saveGame.version, "[^0-9.]", "").Split('.');
        int m = 100;
        for (int i = 0; i < 4; i++) {
            currentVersionNumber *= m;
            if (i < versionNumbers.Length)
                currentVersionNumber += int.Parse(versionNumbers[i]);

        }
        return currentVersionNumber;
    }

    const int VERSION_NUMBER_SKILLTREE = 1_03_00_00;
    const int VERSION_NUMBER_CITYSTORIES = 1_03_01_00;

    /// <summary>
    /// Guarda el save.
    /// </summary>
    /// <param name="onFinish">Callback. Via parametro bool, retorna true si se ha guardado correctamente.</param>
    public void DoAutoSaveGame(Action<bool> onFinish = null) {
        // The app version stamped here is what the next load's migration compares against.
        saveGame.version = Application.version;
        if (Application.isEditor) {
            saveGame.cheated = true;
        }
        byte[] dbData = DB.DAOLoader.SaveDB(db);

        float time = TimeManager.get != null ? TimeManager.get.Time.Value : 0f;
        float money = DataManager.get.money.GetMoney();
        string gameTitle = DataManager.get.youtuber.name;
        // A blank or whitespace player name is replaced by a localized fallback title.
        if (string.IsNullOrEmpty(gameTitle) || string.IsNullOrWhiteSpace(gameTitle))
            gameTitle = LocaleManager.getLiteral("_ui_mainmenu_savegame_unknown");

        // string id, byte[] data, string title, float time, float money
        SaveGamedataManagerBase.get.SaveGamedata(GameManager.GameId, dbData, gameTitle, time, money, result => {
            SaveGamedataManagerBase.get.SaveGameToCloud(GameManager.GameId, (b) => {
                if (b) {
                    Debug.Log("Game \"" + gameTitle + "\" saved with GameId = \"" + GameManager.GameId + "\"");
                }
                else {
                    Debug.Log("Something was wrong with the save \"" + GameManager.GameId + "\"");

                    //MOSTRAR ERROR POPUP
                    var strTitulo = LocaleManager.getLiteral("_ui_error_savegame_title");
                    var strOk = LocaleManager.getLiteral("_common_accept");
                    var pUIAlert = UIManager.get.popups.ShowPopup(PopupType.UIAlert) as UIAlertPopup;
                    // On cloud failure the player gets an error popup whose accept button loads
                    // the main menu.
                    pUIAlert.Init(PopupType.UIAlert,
                        strTitulo,
                        strOk,
                        () => { Loader.LoadMainMenu(); });

                }
                onFinish?.Invoke(b);
            });
        });
    }

    /// <summary>
    /// Runs the end-of-day steps as a coroutine spread over several frames; onCompleted runs after
    /// the last step.
    /// </summary>
    public void ProcessEndDay(Action onCompleted) {
        StartCoroutine(LoadingNextDay(onCompleted));
    }

    IEnumerator LoadingNextDay(Action onCompleted) {
        // The game time is truncated to its whole day number.
        int day = (int)TimeManager.get.Time.Value;
        Debug.Log("DAY = " + day);
        // Flags are applied first so the day's house, town and divorce changes are committed
        // before the daily processing.
        ApplyFlags();
        db.Channel.ProcessDailyAI(true);
        yield return Yielder.EndOfFrame;
        ProcessYoutubersNPC(TimeManager.get.Time);
        db.USocialPostDB.ProcessDelayedPosts();
        relations.ActivateDelayedHeartScenes();
        yield return Yielder.EndOfFrame;
        yield return trends.cUpdateVariations();

        // Days 0 to 2 only update the ArmoredNucleus curve (first-call flag on day 1); from day 3
        // daily variations are checked, with the first-call flag on day 3.
        if (day >= 3) {
            yield return trends.cCheckDailyVariations(day, day == 3);
        } else {
            db.TrendData.GetByTrend(TrendName.ArmoredNucleus).UpdateDailyCurve(day, day == 1);
            yield return Yielder.EndOfFrame;
        }
        trends.ResetDailyTrends();
        yield return Yielder.EndOfFrame;
        yield return MissionManager.get.ProcessEndDay();
        network.ProcessEndDay();
        videosQueue.UpdateVideos(TimeManager.get.Time.Value);
        // Average of three rolls of 0 to 99 (Range's int upper bound is exclusive) with integer
        // division: 10, 50 and 90 give 50.
        saveGame.luck = (UnityEngine.Random.Range(0, 100) + UnityEngine.Random.Range(0, 100) + UnityEngine.Random.Range(0, 100)) / 3;
        yield return Yielder.EndOfFrame;
        // Uses the configured age limit; see ObsolescenseDays.
        yield return db.USocialPostDB.RemoveOldPosts((int)TimeManager.get.Time.Value - ObsolescenseDays);
        yield return db.Video.RemovePublishedVideoClips();
        yield return db.Video.RemoveEndedVideos();
        yield return db.USocialPostDB.RemoveObsoleteImages();
        yield return db.Video.RemoveObsoleteVideoClips();
        WeatherManager.get.ProcessNewDay();
        ClearPickedItems();
        yield return Yielder.EndOfFrame;
        yield return db.ReactionUnlocked.UnlockCardsBySubs(utubeChannel.followers);
        subs.ProcessEndDay();
        yield return Yielder.EndOfFrame;
        yield return CysaniaManager.get.ProcessEndDay();
        inventory.computerComponentBrokenFlag = false;//broken component flag reaches here and clears at the end of ProcessEndDay
        yield return db.ItemData.CheckReleaseDates();

        // The scooter permit is removed once the days since its purchase exceed one year's worth
        // of days from the time manager's calendar.
        var scooter = inventory.GetItemInventory(new ItemID("item_scooter_permit"), InventorySpace.Wallet);
        if (scooter != null && TimeManager.get.Time.Value - scooter.purchase_date >
            TimeManager.get.DaysPerWeek * TimeManager.get.WeeksPerSeason * TimeManager.get.SeasonsPerYear)
            inventory.RemoveItem(scooter, 1);
        yield return Yielder.EndOfFrame;
        
        // Do parsing at the end, as hardware checking depends on the channel level
        hackerEffects.RecalculateHackerEffect();
        yield return Yielder.EndOfFrame;

        homeSetupManager.DailyHomePointsRecalculation();
        yield return Yielder.EndOfFrame;

        // Analytics

        if (day % 7 == 0) {
            int week = day / 7;
            long minutesPlayed = GetMinutesPlayed();
            if (minutesPlayed >= 0) {
                AnalyticsTracker.TrackEvent(AnalyticsCategoty.GameProgress, "Week_" + week.ToString("0000"), "PlayedTime", minutesPlayed);
            }
            AnalyticsTracker.TrackEvent(AnalyticsCategoty.GameProgress, "Week_" + week.ToString("0000"), "HomeValue", homeSetupManager.GetSetupPoints());
            AnalyticsTracker.TrackEvent(AnalyticsCategoty.GameProgress, "Week_" + week.ToString("0000"), "Ranking", utubeChannel.ranking);
            AnalyticsTracker.TrackEvent(AnalyticsCategoty.GameProgress, "Week_" + week.ToString("0000"), "Subs", utubeChannel.followers);
            AnalyticsTracker.TrackEvent(AnalyticsCategoty.GameProgress, "Week_" + week.ToString("0000"), "Money", (int)saveGame.money);
            AnalyticsTracker.TrackEvent(AnalyticsCategoty.GameProgress, "Week_" + week.ToString("0000"), "SkillPoints", (int)talentPoints.GetTalentPoints());
            AnalyticsTracker.TrackEvent(AnalyticsCategoty.GameProgress, "Week_" + week.ToString("0000"), "TubiTickets", saveGame.tubi_tickets);
            AnalyticsTracker.TrackEvent(AnalyticsCategoty.GameProgress, "Week_" + week.ToString("0000"), "RenderPoints", inventory.RenderPoints);
            AnalyticsTracker.TrackEvent(AnalyticsCategoty.GameProgress, "Week_" + week.ToString("0000"), "HouseLevel", (int)saveGame.house_level);
            AnalyticsTracker.TrackEvent(AnalyticsCategoty.GameProgress, "Week_" + week.ToString("0000"), "Cards", db.ReactionUnlocked.GetAllUnlockedReactions().Count);
            AnalyticsTracker.TrackEvent(AnalyticsCategoty.GameProgress, "Week_" + week.ToString("0000"), "DressingsOwned", inventory.GetInventory(InventorySpace.CurrentDressing).Count);
        }
        // Queued events are sent every day, not only on weekly days.
        AnalyticsTracker.SendAllTrackEvents();
        onCompleted?.Invoke();
    }

    public void NewYoutuberLevelReached() {
        long minutesPlayed = GetMinutesPlayed();
        if (minutesPlayed >= 0) {
            AnalyticsTracker.TrackEvent(AnalyticsCategoty.GameProgress, "YoutuberLevel_" + utubeChannel.youtuber_level, "PlayedTime", minutesPlayed);
        }
    }

    /// <summary>
    /// Converts ticks to whole minutes: 36,000,000,000 ticks are 3600 seconds, so 60; -1 means no
    /// metadata for this game.
    /// </summary>
    private long GetMinutesPlayed() {
        SavegameMeta currentMeta = SaveGamedataManagerBase.get.GetSavegameMeta(GameManager.GameId);
        if (currentMeta != null)
            return currentMeta.PlayedTime / TimeSpan.TicksPerSecond / 60;
        return -1;
    }

    public void NewHouseLevelPurchased(HouseLevel houseLevel) {
        long minutesPlayed = GetMinutesPlayed();
        if (minutesPlayed >= 0) {
            AnalyticsTracker.TrackEvent(AnalyticsCategoty.GameProgress, "HouseLevel_" + houseLevel, "PlayedTime", minutesPlayed);
        }
    }

    /// <summary>
    /// Both broadcasts run while saveGame still holds the old town and house level; the flags are
    /// written into it afterwards.
    /// </summary>
    void ApplyFlags() {
        if (DivorceFlag) {
            DataManager.get.db.Youtuber.Divorce();
            DivorceFlag = false;
        }
        if (saveGame.current_town != HomeTownFlag) {
            changeHouseStreet.Broadcast();
            ScenePaths.get.LockOtherHomePaths(HomeTownFlag);
        }
        if (saveGame.house_level != HomeUpgradeFlag)
            houseUpgrade.Broadcast();

        saveGame.house_level = HomeUpgradeFlag;
        saveGame.current_town = HomeTownFlag;
    }

    /// <summary>
    /// Keeps home_companion in step with whoever lives with the player: set when empty and someone
    /// lives there, cleared when set and nobody does.
    /// </summary>
    public void ProcessYoutubersNPC(GameDateTime tdata) {
        //called from end day
        int day = Mathf.FloorToInt(tdata.Value);
        DataManager.get.db.Youtuber.ProcessDailyNPC(day, (EDayOfWeek)tdata.DayOfWeek);
        if (saveGame.home_companion == YoutuberID.None) {
            var yd = DataManager.get.db.Youtuber.GetByLiving_With_Player(true);
            if (yd != null) {
                saveGame.home_companion = yd.id;
            }
        } else {
            var yd = DataManager.get.db.Youtuber.GetByLiving_With_Player(true);
            if (yd == null) {
                saveGame.home_companion = YoutuberID.None;
            }
        }
    }

    public string GetObjectName() {
        return this.name;
    }

    /// <summary>
    /// Named integers kept on this manager rather than in db; missing names read as 0, and
    /// CreateDefaultData clears all of them.
    /// </summary>
    readonly Dictionary<string, int> temporaryValues = new Dictionary<string, int>();

    public void SetTemporaryValue(string name, int value) {
        temporaryValues[name] = value;
    }

    public int GetTemporaryValue(string name) {
        return temporaryValues.ContainsKey(name) ? temporaryValues[name] : 0;
    }

    public void ClearTemporaryValue(string name) {
        if (temporaryValues.ContainsKey(name)) {
            temporaryValues.Remove(name);
        }
    }
}
