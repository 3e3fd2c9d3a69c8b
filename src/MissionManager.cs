/*
 * Manages the game's missions. It loads every MissionLogic asset under the Resources "Missions/"
 * folder as templates, hands out copies, and tracks which copies are open, closed or offered as
 * daily orders, with each one backed by a DB.MissionState row. Initialization creates the lists,
 * preloads the templates, and then rebuilds Opened, Closed and NewDailyOrders from the database;
 * this order matters because every loader resolves missions by name against the template table.
 * AddMission and FinishMission move copies between the lists, stamp creation, expiry and
 * completion times, manage quest tracking, queue notifications and broadcast events, while an
 * hourly TimeEvent drives the expiry check. End of day regenerates the daily order offer and can
 * spread the work over several frames, and the challenge methods keep a fixed number of challenges
 * running through CurrentChallenges rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using MelroTia;

/// <summary>
/// OnBroadcast and GetObjectName implement IGameEventListener so that the hour TimeEvent can call
/// back into this manager.
/// </summary>
public class MissionManager : ManagerSingleton<MissionManager>, IGameEventListener
{
    /// <summary>
    /// Cap on tracked missions. It is checked before auto-tracking a newly added mission and again
    /// inside SetTrackingMission.
    /// </summary>
    public const int MAX_QUEST_TRACKING = 3;

    /// <summary>
    /// Running missions. Each entry is a copy from GetMissionByName with its missionState assigned;
    /// FinishMission moves entries from here to Closed.
    /// </summary>
    public List<MissionLogic> Opened { get; private set; }
	public List<MissionLogic> Closed { get; private set; }

	/// <summary>
	/// Orders offered for the current day but not yet accepted. They are kept out of Opened, and
	/// ClearDailyOrders destroys these instances whenever the offer is regenerated.
	/// </summary>
	[HideInInspector] public List<MissionLogic> NewDailyOrders = new List<MissionLogic>();
	/// <summary>
	/// Template assets keyed by asset name. The getters here return copies of them, so the
	/// templates themselves are never given missionState or added to a list.
	/// </summary>
	private readonly Dictionary<string, MissionLogic> _loadedMissionAssets = new Dictionary<string, MissionLogic>();
    /// <summary>
    /// Hour tick that triggers CheckMissionStatus. The manager listens to it only while enabled, so
    /// a disabled manager runs no expiry checks.
    /// </summary>
    [SerializeField] private TimeEvent _hourEvent;

	/// <summary>
	/// newMissionStartedEvent is raised at the end of AddMission, and finishedMissionStartedEvent
	/// is raised by FinishMission along with its success flag.
	/// </summary>
	public MissionEvent newMissionStartedEvent;
    public MissionEvent updatedMissionEvent;
	public MissionEvent finishedMissionStartedEvent;

	/// <summary>
	/// Snapshot of TimeManager time taken once per CheckMissionStatus, so every open mission is
	/// compared against the same instant.
	/// </summary>
	private float _currentTimeValue;

    #region Managers

    private void OnEnable() {
        if (_hourEvent != null) _hourEvent.AddListener(this);
    }

    private void OnDisable() {
        if (_hourEvent != null) _hourEvent.RemoveListener(this);
    }

    /// <summary>
    /// Coroutine run at day end. It regenerates the order offer in frame-spread mode, then queues a
    /// delivery app notification if the new offer is large enough.
    /// </summary>
    public IEnumerator ProcessEndDay()
	{
		yield return GenerateDailyOrders(true);
		// Both conditions must hold: at least MinNewOrdersForNotification orders were generated,
		// and the delivery app variable equals 1. An empty offer never notifies unless that
		// minimum is zero or less.
		if (NewDailyOrders.Count >= ManagerSingleton<DataManager>.get.db.MissionBalance.MinNewOrdersForNotification.value &&
			ManagerSingleton<DataManager>.get.db.Variable.GetVariable("intro_phone_app_delivery_installed") == 1)
		{
			// The notification expires one time unit after now, which is the same expiry every
			// notification in this manager uses.
			ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
			{
				expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1,
				notification_queue = NotificationQueueType.NotificationApp,
				param1 = "GameStateUINetworkOrders"
			});
		}
	}

	public void OnBroadcast(GameEventData data)
    {
        // Any other event that reaches this listener is ignored.
        if (data.GetEvent() == _hourEvent) CheckMissionStatus();
	}

	public string GetObjectName() {
		return gameObject.name;
	}

    /// <summary>
    /// Lists must exist before the loaders add to them, and PreloadMissionAssets must run first
    /// because all three loaders resolve missions through GetMissionByName.
    /// </summary>
    protected override void InitializeImpl(Action _onFinished)
    {
        Opened = new List<MissionLogic>();
		Closed = new List<MissionLogic>();
        PreloadMissionAssets();
        LoadOpenMissions();
        LoadCloseMissions();
        LoadOrders();

		base.InitializeImpl(_onFinished);
	}

	public override void FinishInit(Action _onFinished)
	{
		base.FinishInit(_onFinished);
	}

	public override void EndManager() {
        UnloadMissionAssets();
        base.EndManager();
	}

	/// <summary>
	/// Rebuilds Opened from the incomplete MissionState rows without creating new rows.
	/// </summary>
	private void LoadOpenMissions()
    {
		var missionStates = ManagerSingleton<DataManager>.get.db.MissionState.FillByComplete(false);

		for (int i = 0; i < missionStates.Count; ++i)
		{
			// Rows with a negative date_created are skipped and never become open missions.
			if (missionStates[i].date_created >= 0)
			{
				var logic = GetMissionByName(missionStates[i].mission_name);
                
                if (logic != null)
                {
					// An order whose state is referenced by a DailyOrders row is still only on
					// offer, so LoadOrders restores it into NewDailyOrders instead. The Contains
					// check keeps a duplicate reference out of Opened.
					if(!Opened.Contains(logic) && (logic.missionType != MissionType.Order || ManagerSingleton<DataManager>.get.db.DailyOrders.GetByMissionstate_Id(missionStates[i].id) == null))
					{
						// sendNotif is false so that reloading neither notifies nor auto-tracks.
						// Passing the existing row makes AddMission restore progress from ms.value
						// instead of saving a new state.
						AddMission(logic, false, missionStates[i]);
					}
				}
                else Debug.LogError("Mission " + missionStates[i].mission_name + " not found");
			}
		}
	}

	/// <summary>
	/// Closed missions only receive their stored state. They are not run and do not listen to
	/// events.
	/// </summary>
	private void LoadCloseMissions()
	{
		var missionStates = ManagerSingleton<DataManager>.get.db.MissionState.FillByComplete(true);

		for (int i = 0; i < missionStates.Count; ++i)
		{
			var logic = GetMissionByName(missionStates[i].mission_name);
                
			if (logic != null)
			{
				if (!Closed.Contains(logic))
				{
					logic.missionState = missionStates[i];
					Closed.Add(logic);
				}
			}
			else Debug.LogError("Mission " + missionStates[i].mission_name + " not found");
		}
	}
    
    /// <summary>
    /// Rebuilds NewDailyOrders from the DailyOrders table. A row whose mission state no longer
    /// exists is deleted instead of loaded.
    /// </summary>
    private void LoadOrders()
    {
		NewDailyOrders.Clear();

		var orders = ManagerSingleton<DataManager>.get.db.DailyOrders.Fill();
		for (int i = 0; i < orders.Count; ++i)
		{
			var missionState = ManagerSingleton<DataManager>.get.db.MissionState.GetByID(orders[i].missionstate_id);
			if(missionState != null)
			{
				var logic = GetMissionByName(orders[i].mission_name);
				NewDailyOrders.Add(logic);
				if(logic is OrderLogic orderLogic)
				{
					// OrderLogic copies reload their order data from the linked mission state id.
					orderLogic.LoadOrder(orders[i].missionstate_id);
				}
			}
			else
			{
				ManagerSingleton<DataManager>.get.db.DailyOrders.Delete(orders[i]);
			}
		}
	}

	private void PreloadMissionAssets()
	{
		// Every MissionLogic asset under Resources "Missions/" is loaded once here and kept for
		// the manager's lifetime.
		var missions = Resources.LoadAll<MissionLogic>("Missions/");

		for (int i = 0; i < missions.Length; ++i)
		{
			// If two assets share a name, the first one loaded is kept and the later one is
			// ignored.
			if (!_loadedMissionAssets.ContainsKey(missions[i].name)) _loadedMissionAssets.Add(missions[i].name, missions[i]);
		}
	}

    private void UnloadMissionAssets()
    {
    }

    #endregion

    #region CLASS LOGIC
    /// <summary>
    /// Returns a fresh copy of the named template, or null for a blank or unknown name. Each call
    /// yields a separate instance.
    /// </summary>
    public MissionLogic GetMissionByName(string missionName)
	{
		if ((string.IsNullOrEmpty(missionName) || string.IsNullOrWhiteSpace(missionName))) return null;
		if (!_loadedMissionAssets.ContainsKey(missionName))
        {
            return null;
        }

		// The name is reset to the lookup key so that later name comparisons against Opened and DB
		// rows match. missionState is cleared so the copy carries no state from the template.
		var notOriginalReference = _loadedMissionAssets[missionName].Copy() as MissionLogic;
		notOriginalReference.name = missionName;
		notOriginalReference.missionState = null;

		return notOriginalReference;
	}

	/// <summary>
	/// Scans open missions that have a state and queries MissionStateParams for each one, so the
	/// cost grows with the number of open missions. A mission matches if any of its params carries
	/// the trend.
	/// </summary>
	public List<MissionLogic> GetMissionsByTrend(TrendName trend)
	{
		var missions = new List<MissionLogic>();
		foreach(var mission in Opened)
		{
			if(mission.missionState != null)
			{
				var queryParams = ManagerSingleton<DataManager>.get.db.MissionStateParams.FillByMission_Id(mission.missionState.id);
				if(queryParams != null && queryParams.Count > 0)
				{
					if (queryParams.Exists(x => x.trend == trend))
					{
						missions.Add(mission);
					} 
				}
			}
		}

		return missions;
	}

	public bool ExistsMissionWithTrend(TrendName trend)
	{
		var missions = GetMissionsByTrend(trend);
		return missions.Count > 0;
	}

	/// <summary>
	/// The channel counts as a case-insensitive substring of the mission name. For example, a
	/// channel value named Gaming matches a mission named "trend_gaming_01".
	/// </summary>
	public bool ExistsMissionWithTrend(TrendName trend, ChannelType channelType)
	{
		var missions = GetMissionsByTrend(trend);
		foreach(var mission in missions)
		{
			if(mission.name.ToLower().Contains(channelType.ToString().ToLower()))
			{
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// Add a new opened mission.
    /// </summary>
    /// <param name="missionLogic">Must be non-null and its reference cannot be used, because there is another new very similar instance that takes its place.</param>
	public void AddMission(MissionLogic missionLogic, bool sendNotif = true, DB.MissionState ms = null)
	{
		if (missionLogic == null)
		{
			Debug.LogError("missionLogic cannot be null to be added");
			return;
		}

		bool isNew = false;
		// A fresh copy replaces the caller's instance, which is why the caller's reference is not
		// the one added to Opened.
		var logic = GetMissionByName(missionLogic.name);
		if(logic == null)
		{
			Debug.LogError(missionLogic.name + " cannot be added because its instance is null");
			return;
		}

		// With no stored row, a new MissionState is built from the copy and saved, and the mission
		// counts as new. Otherwise the existing row is attached and its value restores progress.
		if(ms == null)
		{
			ms = new DB.MissionState(logic);
			ManagerSingleton<DataManager>.get.db.MissionState.Save(ms);
			logic.missionState = ms;
			isNew = true;
		} else {
			logic.missionState = ms;
			logic.SetProgress(ms.value);
		}

		// OrderLogic and ChallengeLogic subclasses are matched with IsAssignableFrom, so derived
		// types also take these branches.
		if (typeof(OrderLogic).IsAssignableFrom(logic.GetType())) {
			((logic as OrderLogic)).LoadOrder(logic.missionState.id);
		}

		// A challenge first makes sure a not-completed CurrentChallenges row exists for this state
		// before loading. NPC state initialization runs only for non-challenge missions.
		if (typeof(ChallengeLogic).IsAssignableFrom(logic.GetType())) {
			CheckIfChallengeCreated(ms);	
			(logic as ChallengeLogic).LoadChallenge();
		} else {
			if (logic is NPCMissionLogic npcMission) {
				npcMission.InitMissionState();
			}
		}

		// The creation time is restamped for a new mission and for an order taken from the daily
		// offer, which still has a DailyOrders row at this point.
		if (isNew || ManagerSingleton<DataManager>.get.db.DailyOrders.GetByMissionstate_Id(ms.id) != null) logic.missionState.date_created = ManagerSingleton<TimeManager>.get.Time.Value;
		// Expiry is set only when the mission has a completion time and no expiry yet, so
		// reloading a mission keeps its saved deadline.
		if (logic.CompletionTime >= 0 && logic.missionState.date_expiry <= 0)
		{
			float completionTime = logic.CompletionTime;
			// This ratio is the fraction of a day at which the day ends. For example, with
			// HourDayEnds 22 and HoursPerDay 24 it is about 0.9167.
			float currentfractionanl = (float)ManagerSingleton<TimeManager>.get.HourDayEnds / ManagerSingleton<TimeManager>.get.HoursPerDay;
			float currentpartofday = completionTime - Mathf.Floor(completionTime);
			// A whole-day completion time is treated as one day fewer plus a full final day. For
			// example, 2.0 becomes 1 day with a final part of 1.
			if(Mathf.Approximately(currentpartofday,0)) {
				currentpartofday = 1;
				completionTime--;	
			}
			// A final part later than the end of day is clamped to it. The 2.0 example becomes 1 +
			// 0.9167 = 1.9167, while 1.5 stays 1.5 because 0.5 is below the limit.
			if(currentpartofday > currentfractionanl) {
				completionTime = Mathf.Floor(completionTime) + currentfractionanl;
			}
			// The deadline counts from the start of the current day, since Time.Value is floored.
			// With time 10.4 and 1.9167, expiry becomes 11.9167.
			logic.missionState.date_expiry = Mathf.Floor(ManagerSingleton<TimeManager>.get.Time.Value) + completionTime; 
		}
		
		Debug.Log("<color=yellow>" + missionLogic.name + " mission added</color>", missionLogic);
		// The mission is added to Opened before it starts listening and runs, so anything it
		// triggers on start can already find it as active.
		Opened.Add(logic);
		logic.StartListeningEvents();
		logic.Run(isNew);

		if(newMissionStartedEvent != null) newMissionStartedEvent.Broadcast(new MissionEventData{mission = logic});

		if (sendNotif)
		{

			// Only quests and other auto-trackable types are tracked, and only while fewer than
			// MAX_QUEST_TRACKING are tracked. SetTrackingMission checks the limit again.
			if(CanMissionBeTrackedAuto(logic) && GetTrackedMissions().Count < MAX_QUEST_TRACKING)
			{
				SetTrackingMission(logic, true, CanMissionBeTrackedAuto);
			}

			// Achievements and challenges get no started-quest notification.
			if(missionLogic.missionType != MissionType.Achievement && missionLogic.missionType != MissionType.Challenge) {
				//sending notification
				ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
				{
					notification_queue = NotificationQueueType.StartedQuest,
					expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1.0f,
					extra_data = ms.mission_name.ToString(),
					param1 = ms.id.ToString(),
					text = logic.GetTitle()
				});
			}

			// The quests app notification is queued only once the app variable equals 1.
			// FinishMission removes one of these the first time a mission is seen.
			if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable("intro_phone_app_newtube_installed") == 1)
			{
				if (missionLogic.missionType != MissionType.Achievement && missionLogic.missionType != MissionType.Challenge)
				{
					ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
					{
						expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1,
						extra_data = string.Empty,
						notification_queue = NotificationQueueType.NotificationApp,
						param1 = "GameStateUIQuests",
						text = ""
					});
				}
			}
		}

		// Refreshes the HUD quests panel when the UI chain exists, which can also happen during
		// load.
		if(ManagerSingleton<UIManager>.get != null && ManagerSingleton<UIManager>.get.uiHUD != null && ManagerSingleton<UIManager>.get.uiHUD.m_questsPanel != null)
		{
			ManagerSingleton<UIManager>.get.uiHUD.m_questsPanel.Initialize();
		}
	}

	/// <summary>
	/// Resolves the name to a copy first, so an unknown or blank name yields null and therefore
	/// false.
	/// </summary>
	public bool IsCompletedMission(string missionName)
	{
		var mission = GetMissionByName(missionName);
		return IsCompletedMission(mission);
	}

	public bool IsActiveMission(string missionName)
	{
		return Opened.Exists(m => m.name == missionName);
	}

	public bool IsActiveMission(MissionLogic mission)
	{
		if (mission == null)
			return false;

		return IsActiveMission(mission.name);
	}

	/// <summary>
	/// True if any completed MissionState row carries this name, whether the mission succeeded or
	/// failed.
	/// </summary>
	public bool IsCompletedMission(MissionLogic missionLogic)
	{
		if (missionLogic == null)
			return false;
		var startedMission = ManagerSingleton<DataManager>.get.db.MissionState.FillData(delegate (DB.MissionState x)
		{
			return x.mission_name.CompareTo(missionLogic.name) == 0 && x.complete == true;
		});

		return startedMission.Count > 0;
	}

    /// <summary>
    /// Finish an opened mission
    /// </summary>
    /// <param name="missionLogic">Must be non-null and its reference can be used, because is the same value that was used for AddMission.</param>
	public void FinishMission(MissionLogic missionLogic, bool success = true)
	{
		if (missionLogic == null)
		{
			Debug.LogError("missionLogic cannot be null to be completed");
			return;
		}

		// Matches by missionState id rather than by reference, so the caller's instance must have
		// missionState set.
		var ml = Opened.Find(x => missionLogic.missionState.id == x.missionState.id);
        
        if (ml == null)
		{
			var debugLog = "missionLogic " + missionLogic.name + " is not opened so it cannot be completed. Opened missions list:";
			for (int i = 0; i < Opened.Count; ++i) debugLog += "\n" + (Opened[i] != null ? Opened[i].name : "null");
			Debug.Log(debugLog);
			return;
		} else {

			// A challenge always has its row marked completed. Collection, closing, the ticket
			// reward and a replacement happen only on success.
			if(ml.missionType == MissionType.Challenge)
			{
				var currentState = ManagerSingleton<DataManager>.get.db.CurrentChallenges.GetByMissionstate_Id(missionLogic.missionState.id);
				if(currentState != null)
				{
					currentState.is_completed = true;
					if(success) {
						currentState.is_collected = true;
						currentState.is_closed = true;
						ManagerSingleton<DataManager>.get.tubiTicketsManager.AddTubiTickets(((ChallengeLogic)missionLogic).GetTubiTicketsReward());
						// The old row is already closed at this point, so GetNewChallenge excludes
						// this name explicitly. The replacement's row, created during AddMission,
						// inherits the old screen_index.
						MissionLogic newChallenge = GetNewChallenge(currentState.mission_name);
						GetChallengeState(newChallenge.missionState.id).screen_index = currentState.screen_index;
						ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
						{
							expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1,
							extra_data = string.Empty,
							notification_queue = NotificationQueueType.NotificationApp,
							param1 = "GameStateUIChallenges",
							text = ""
						});
					}
				}
			}
		}

		var missionState = missionLogic.missionState;
		if (missionState != null) {
			// The first finish of an unseen mission also removes one pending quests app
			// notification.
			if (!missionState.mission_seen)
			{
				missionState.mission_seen = true;
				ManagerSingleton<NotificationManager>.get.RemoveOneNotificationOfType(NotificationQueueType.NotificationApp, (x) => x.param1 == "GameStateUIQuests");
			}
			// The state is finalized with progress 1 even on failure. The successful flag is what
			// tells the two outcomes apart.
			missionState.complete = true;
			missionState.date_completed = ManagerSingleton<TimeManager>.get.Time.Value;
			missionState.progress = 1f;
			missionState.successful = success;
		} else {
			Debug.LogError("MissionState cannot be found for MissionLogic " + ml.name);
			return;
		}

		// Rewards are applied only for successful orders. Other mission types get no reward here.
		if (success && ml.missionType == MissionType.Order)
		{
			ApplyRewards(ml);
		}

		// Passing a null predicate clears tracking, and the mission is then moved from Opened to
		// Closed.
		SetTrackingMission(ml, false, null);
		Opened.Remove(ml);
		Closed.Add(ml);

		if(finishedMissionStartedEvent != null) finishedMissionStartedEvent.Broadcast(new MissionEventData{mission = ml, success = success});

		// Close challenge var
		if(ml.missionType == MissionType.Challenge)
		{
			// Deletes every Variable row whose id contains the challenge's name, so any variable
			// id sharing that substring is removed as well.
			ManagerSingleton<DataManager>.get.db.Variable.DeleteData(x => x.id.Contains(ml.name));
		}

		ml.StopListeningEvents();

		// Every finished mission except an achievement queues a finished-quest notification.
		if(missionLogic.missionType != MissionType.Achievement) {
			//sending notification
			ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
			{
				notification_queue = (missionLogic.missionType == MissionType.Challenge ? NotificationQueueType.FinishedQuest : NotificationQueueType.FinishedQuest),
				expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1.0f,
				extra_data = ml.name,
				param1 = ml.missionState.id.ToString(),
				text = ml.GetTitle()
			});
		}

		// Analytics records either MissionComplete or MissionFailed under the mission's name.
		if (success)
        {
            AnalyticsTracker.TrackEvent(AnalyticsCategoty.Features, "MissionComplete", ml.name);
        }
        else
		{
			AnalyticsTracker.TrackEvent(AnalyticsCategoty.Features, "MissionFailed", ml.name);
		}
	}

	/// <summary>
	/// Unlike the manual rule, automatic tracking also excludes orders.
	/// </summary>
	public bool CanMissionBeTrackedAuto(MissionLogic missionLogic)
	{
		return missionLogic != null &&
			missionLogic.missionType != MissionType.Achievement &&
			missionLogic.missionType != MissionType.Challenge &&
			!(missionLogic.missionType == MissionType.Order); // Order mission have custom notification logic
	}

	public bool CanMissionBeTrackedManually(MissionLogic missionLogic)
	{
		return missionLogic != null &&
			missionLogic.missionType != MissionType.Achievement &&
			!(missionLogic.missionType == MissionType.Challenge);
	}

	/// <summary>
	/// Tracked states are matched to open missions by name, so any tracked row with that name marks
	/// every open mission of that name as tracked.
	/// </summary>
	public List<MissionLogic> GetTrackedMissions()
	{
		var mss = ManagerSingleton<DataManager>.get.db.MissionState.FillData(delegate (DB.MissionState x)
		{
			return x.tracking == true;
		});

		return Opened.FindAll(x => mss.Exists(y => y.mission_name.CompareTo(x.name) == 0));
	}

	/// <summary>
	/// Tracking becomes true only when activeTracking is set and the predicate approves the
	/// mission. A null predicate always sets it to false and still returns true when the mission
	/// has a state.
	/// </summary>
	public bool SetTrackingMission(MissionLogic missionLogic, bool activeTracking, Func<MissionLogic, bool> canMissionBeTracked = null)
	{
		if (missionLogic == null)
		{
			return false;
		}

		var canMissionBeTrackedFlag = false;
		if (canMissionBeTracked != null) canMissionBeTrackedFlag = canMissionBeTracked(missionLogic);

		// The cap is enforced only for a request that would actually turn tracking on.
		if (activeTracking && canMissionBeTrackedFlag && GetTrackedMissions().Count >= MAX_QUEST_TRACKING)
		{
			return false;
		}

		if (missionLogic.missionState != null)
		{
			missionLogic.missionState.tracking = activeTracking && canMissionBeTrackedFlag;
			return true;
		}

		Debug.Log("No found MissionState for \"" + (missionLogic.name ?? "null") + "\"");
		return false;
	}
    #endregion

    public void Finish() {
    }

	#region Getters

	public List<MissionLogic> GetOpenedMissions(MissionType type)
    {
		return Opened.FindAll(x => { return x.missionType == type; });
	}

	/// <summary>
	/// Filters templates by type and returns copies. It does not consult Opened; callers such as
	/// GetAvailableChallenges remove active entries themselves.
	/// </summary>
	public List<MissionLogic> GetNoStartedMissions(MissionType type)
	{
		var notBegunMissions = new List<MissionLogic>();

		foreach (var mission in _loadedMissionAssets)
		{
			var logic = mission.Value;

			if (logic.missionType == type)
            {
                if (logic is OrderLogic order)
                {
                    // An order passes if the follower count lies within minSubs and maxSubs and
                    // its validDays include the current time, where a bound of 0 means no bound. A
                    // forced order passes regardless of these checks.
                    if (((order.minSubs == 0 || ManagerSingleton<DataManager>.get.utubeChannel.followers >= order.minSubs) && (order.maxSubs == 0 || ManagerSingleton<DataManager>.get.utubeChannel.followers <= order.maxSubs) && (order.validDays.IsActiveIn(ManagerSingleton<TimeManager>.get.Time))) || order.IsGenerationForced())
                    {
                        notBegunMissions.Add(logic);
                    }
                }
                else
                {
                    notBegunMissions.Add(logic);
                }
            }
		}

		var notOriginalMissions = new List<MissionLogic>();
		foreach (var mission in notBegunMissions)
		{
			// The copies keep the template name but do not have their missionState cleared.
			var notOriginalReference = mission.Copy() as MissionLogic;
			notOriginalReference.name = mission.name;
			notOriginalMissions.Add(notOriginalReference);
		}

		return notOriginalMissions;
	}

	/// <summary>
	/// Returns a copy of every template of the given type, with no further filtering.
	/// </summary>
	public List<MissionLogic> GetMissions(MissionType type)
	{
		var allSideQuests = new List<MissionLogic>();
		foreach (var mission in _loadedMissionAssets)
		{
			var logic = mission.Value;

			if (logic.missionType == type)
			{
				var notOriginalReference = logic.Copy() as MissionLogic;
				notOriginalReference.name = logic.name;
				allSideQuests.Add(notOriginalReference);
			}
		}

		return allSideQuests;
	}
	#endregion

	public void CheckMissionStatus()
	{
		_currentTimeValue = ManagerSingleton<TimeManager>.get.Time.Value;

		// Iterates over a snapshot of Opened, because FinishMission removes entries from it during
		// the loop.
		var opened = new List<MissionLogic>(Opened);

		for (var i = 0; i < opened.Count; ++i)
		{
			var missionState = opened[i].missionState;
			if(missionState == null) {
				Debug.LogError("MissionState cannot be found for MissionLogic " + opened[i].name);
			} else {
				// A mission expires when it is still incomplete, has an expiry above zero and that
				// expiry is at or before now; it is then finished as failed.
				if (!missionState.complete && missionState.date_expiry > 0 && missionState.date_expiry <= _currentTimeValue)
				{
					Debug.Log("MissionLogic " + opened[i].name + " has expired");
					FinishMission(opened[i], false);
				}
			}
		}
	}

	public int MaxAppOrdersAmount
	{
		get
		{
			var fameLevel = ManagerSingleton<DataManager>.get.progress.FameLevel;
			var maxFameLevel = ManagerSingleton<DataManager>.get.progress.MaxFameLevel;
			var max = (int)ManagerSingleton<DataManager>.get.db.MissionBalance.AppOrdersMax.value;
			var min = (int)ManagerSingleton<DataManager>.get.db.MissionBalance.AppOrdersMin.value;
			// Scales the maximum by fame progress and adds the minimum. For example, with fame 5
			// of 10, max 20 and min 2, the value is 5*20*1.05/10 + 2 = 12.5, truncated to 12.
			return (int)(fameLevel * max * 1.05f / maxFameLevel + min);
		}
	}

	public int MaxTerminalOrdersGapAmount
	{
		get
		{
			if(ManagerSingleton<DataManager>.get == null) return 0;
			int min = (int)ManagerSingleton<DataManager>.get.db.MissionBalance.TerminalGapsMin.value;
			int max = (int)ManagerSingleton<DataManager>.get.db.MissionBalance.TerminalGapsMax.value;

			// Passes the follower count, the fixed range 0 to 500000 and the TerminalGapsMin and
			// TerminalGapsMax balance values to MathHelpers.SetRange, then rounds the result.
			return Mathf.RoundToInt(MathHelpers.SetRange(ManagerSingleton<DataManager>.get.utubeChannel.followers, 0, 500000,
				min, max));
		}
	}

	/// <summary>
	/// With async set, the routine yields until end of frame once more than 0.04347826 seconds of
	/// real time have passed since the last yield. Without it, the routine never yields, and the
	/// nested iterators are drained inline.
	/// </summary>
	public IEnumerator GenerateDailyOrders(bool async)
	{
		var checkTime = Time.realtimeSinceStartup;
		var endFrame = new WaitForEndOfFrame();

		// Destroys the previous offer before anything else, so an early exit leaves NewDailyOrders
		// empty while the stored DailyOrders rows stay untouched.
		ClearDailyOrders();
		if (async && Time.realtimeSinceStartup - checkTime > 0.04347826f)
		{
			yield return endFrame;
			checkTime = Time.realtimeSinceStartup;
		}

		// Free gaps are the terminal gap limit minus the orders already open. For example, a limit
		// of 5 with 2 open orders leaves 3 picks.
		var freeGaps = MaxTerminalOrdersGapAmount - GetOpenedMissions(MissionType.Order).Count;
		if (freeGaps <= 0)
			yield break;
		if (async && Time.realtimeSinceStartup - checkTime > 0.04347826f)
		{
			yield return endFrame;
			checkTime = Time.realtimeSinceStartup;
		}

		var availableOrders = new List<MissionLogic>();
		if (async) yield return GetAvailableOrders((ordersList) =>
			{
				if (ordersList != null)
					availableOrders.AddRange(ordersList);
			}, true);
		else
		{
			var getOrders = GetAvailableOrders((ordersList) =>
			{
				if (ordersList != null)
					availableOrders.AddRange(ordersList);
			}, false);
			// In sync mode the iterator is stepped until it ends, which runs GetAvailableOrders to
			// completion within this call.
			while (getOrders.MoveNext()) { }
		}

		if (availableOrders.Count <= 0)
			yield break;
		if (async && Time.realtimeSinceStartup - checkTime > 0.04347826f)
		{
			yield return endFrame;
			checkTime = Time.realtimeSinceStartup;
		}

		// Picks are random and without replacement, and stop when the gaps or the candidates run
		// out.
		for (var i = 0; i < freeGaps && availableOrders.Count > 0; ++i)
		{
			var range = UnityEngine.Random.Range(0, availableOrders.Count);
			var selected = availableOrders[range];
			availableOrders.RemoveAt(range);
			// A fresh copy is fetched by name, so the offer holds instances separate from the
			// candidate list.
			NewDailyOrders.Add(GetMissionByName(selected.name));
			if (async && Time.realtimeSinceStartup - checkTime > 0.04347826f)
			{
				yield return endFrame;
				checkTime = Time.realtimeSinceStartup;
			}
		}

		// Orders must be initialized before the rows are saved below, because saving reads
		// missionState.id. GetMissionByName hands out copies with missionState set to null.
		if (async)
		{
			yield return InitializeDailyOrders(true);
			checkTime = Time.realtimeSinceStartup;
		}
		else
		{
			var initOrders = InitializeDailyOrders(false);
			while (initOrders.MoveNext()) { }
		}

		// The old table contents are wiped, and one row linking name and state id is saved per
		// offered order.
		ManagerSingleton<DataManager>.get.db.DailyOrders.Clean();
		for (var i = 0; i < NewDailyOrders.Count; ++i)
		{
			var newOrder = new DB.DailyOrders();
			newOrder.mission_name = NewDailyOrders[i].name;
			newOrder.missionstate_id = NewDailyOrders[i].missionState.id;
			ManagerSingleton<DataManager>.get.db.DailyOrders.Save(newOrder);
			if (async && Time.realtimeSinceStartup - checkTime > 0.04347826f)
			{
				yield return endFrame;
				checkTime = Time.realtimeSinceStartup;
			}
		}
	}
	
	/// <summary>
	/// Removes every stored inventory entry of the delivery key item through the gifting removal
	/// path, with no recipient.
	/// </summary>
	private void ClearDeliveryItems()
	{
		// delete delivery items if there are any left
		var deliveryId = ManagerSingleton<DataManager>.get.relations.key_item_delivery_mission.ToString();
		var storedDeliveryItems = ManagerSingleton<DataManager>.get.db.Inventory.FillData((i) => i.id_item == deliveryId);
		foreach (var deliveryItem in storedDeliveryItems)
		{
			ManagerSingleton<DataManager>.get.inventory.RemoveItemByGifting(new ItemID(deliveryItem.id_item), deliveryItem, YoutuberID.None);
		}
	}
	
	/// <summary>
	/// Deletes each offered order's data and destroys its instance. These objects must not be used
	/// after this call.
	/// </summary>
	private void ClearDailyOrders()
	{
		ClearDeliveryItems();
		
		for (var i = 0; i < NewDailyOrders.Count; ++i)
		{
			if (NewDailyOrders[i] is OrderLogic orderLogic)
			{
				orderLogic.DeleteOrder();
			}

			Destroy(NewDailyOrders[i]);
		}

		NewDailyOrders.Clear();
	}

	/// <summary>
	/// Reports the candidates that pass CanBeGenerated through the callback. An empty result is
	/// reported as null rather than as an empty list.
	/// </summary>
	private IEnumerator GetAvailableOrders(Action<List<MissionLogic>> onCompleted, bool async)
	{
		var frameTime = Time.realtimeSinceStartup;
		var endFrame = new WaitForEndOfFrame();

		List<MissionLogic> orders = GetNoStartedMissions(MissionType.Order);
		var noValidOrders = new List<MissionLogic>();

		for (int i = 0; i < orders.Count; ++i)
		{
			MissionLogic m = orders[i];
			// Non-order entries are never removed here. Only an OrderLogic that refuses generation
			// is dropped.
			if (m as OrderLogic != null && (m as OrderLogic).CanBeGenerated() == false)
			{
				noValidOrders.Add(m);
			}

			if (async && Time.realtimeSinceStartup - frameTime > 0.04347826f)
			{
				yield return endFrame;
				frameTime = Time.realtimeSinceStartup;
			}
		}

		foreach (MissionLogic o in noValidOrders)
		{
			orders.Remove(o);
			if (async && Time.realtimeSinceStartup - frameTime > 0.04347826f)
			{
				yield return endFrame;
				frameTime = Time.realtimeSinceStartup;
			}
		}
		
		if (orders.Count > 0)
		{
			onCompleted(orders);
		}
		else
		{
			onCompleted(null);
		}
	}

	/// <summary>
	/// Marks a share of promotion orders as NDA, then initializes every order in the offer.
	/// </summary>
	private IEnumerator InitializeDailyOrders(bool async)
	{
		var frameTime = Time.realtimeSinceStartup;
		var endFrame = new WaitForEndOfFrame();

		var promoOrders = NewDailyOrders.FindAll(x => (x as OrderLogic != null && (x as OrderLogic).orderType == OrderType.Promotion));
		// The count is truncated. For example, 7 promotion orders at an NDAPercentage of 30 gives
		// 7*30*0.01 = 2.1, so the first two promotion orders in the list become NDA.
		var promoNDA = (int)(promoOrders.Count * ManagerSingleton<DataManager>.get.db.MissionBalance.NDAPercentage.value * 0.01f);
		for (var i = 0; i < promoNDA; ++i)
		{
			(promoOrders[i] as OrderLogic).IsNDA = true;
		}

		foreach (var order in NewDailyOrders)
		{
			if (order as OrderLogic != null) (order as OrderLogic).InitializeOrder();
			if (async && Time.realtimeSinceStartup - frameTime > 0.04347826f)
			{
				yield return endFrame;
				frameTime = Time.realtimeSinceStartup;
			}
		}
	}

	/// <summary>
	/// Applies rewards only to orders and logs an error for anything else. Non-OrderLogic instances
	/// are skipped silently.
	/// </summary>
	private void ApplyRewards(MissionLogic logic)
    {
		if(logic == null) {
            Debug.LogError("MissionLogic cannot be null to apply rewards");
			return;
		}

		if(logic.missionType != MissionType.Order) {
            Debug.LogError("MissionLogic must be type " + MissionType.Order + " to apply rewards, but its " + logic.missionType);
			return;
		}

        var order = logic as OrderLogic;
		if(order != null)
		{
			order.ApplyRewards();
		}
	}

    /// <summary>
    /// Returns the first open NPC mission given by this youtuber, in the order of Opened.
    /// </summary>
    public NPCMissionLogic GetOpenMissionFromNPC(YoutuberID youtuber)
    {
        for (int i = 0; i < Opened.Count; i++)
        {
			var mission = Opened[i] as NPCMissionLogic;
			if (mission == null)
				continue;

			if(mission.youtuberGiver == youtuber)
            {
				return mission;
			}
		}
        return null;
    }

	public MissionLogic GetOpenMissionByName(string _mname)
	{
		foreach (var m in Opened)
		{
			if (m.name == _mname)
			{
				return m;
			}
		}
		return null;
	}

    /// <summary>
    /// Returns the first dialogue graph that any open NPC mission offers for this NPC and optional
    /// item, or null if none does.
    /// </summary>
    public MelroTia.Dialogues.DialogueGraph IsThereADialogueForMe(YoutuberID npc, ItemID item = null)
    {
        foreach (var m in Opened)
        {
            var npcMission = m as NPCMissionLogic;
            if (npcMission == null) continue;

            var graph = npcMission.HasDialogueForMe(npc, item);
            if (graph != null) return graph;
        }

        return null;
    }

    /// <summary>
    /// True if any open delivery order has its youtuber parameter node equal to the given id.
    /// </summary>
    public bool IsThisDeliveryForMe(YoutuberID youtuberID)
    {
        foreach (var m in Opened)
        {
            var confirmation = m as OrderLogic;
            if (confirmation != null && m.missionType == MissionType.Order && confirmation.orderType == OrderType.Delivery &&
                m.GetYoutuberIDParamNode() == youtuberID) return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the youtuber of the first open NPC mission that requires the item, or
    /// YoutuberID.None if none does.
    /// </summary>
    public YoutuberID ItemRequiredByNPC(ItemID item)
    {
        foreach (var m in Opened)
        {
            if (m is NPCMissionLogic npc && npc.HasRequiredItem(item))
            {
                return npc.GetYoutuberWhoRequiresItem(item);
            }
        }

        return YoutuberID.None;
    }

	#region CHALLENGES
	/// <summary>
	/// Lists challenge templates whose names have no open, that is not closed, CurrentChallenges
	/// row. Names are compared exactly.
	/// </summary>
	private List<MissionLogic> GetAvailableChallenges()
	{
		var allChallenges = GetNoStartedMissions(MissionType.Challenge);

		// remove challenges that are already active
		var dbChallenges = ManagerSingleton<DataManager>.get.db.CurrentChallenges.FillData((x) => !x.is_closed);
		var challengesToRemove = new List<MissionLogic>();
		for(int i = 0; i < dbChallenges.Count; ++i)
		{
			for(int j = 0; j < allChallenges.Count; ++j)
			{
				if(dbChallenges[i].mission_name == allChallenges[j].name)
				{
					challengesToRemove.Add(allChallenges[j]);
				}
			}
		}

		for(int i = 0; i < challengesToRemove.Count; ++i)
		{
			allChallenges.Remove(challengesToRemove[i]);
		}

		return allChallenges;
	}

	/// <summary>
	/// Fills the challenge slots up to MaxNumOfChallenges minus the open rows. For example, 3 slots
	/// with 1 open row adds 2 random challenges without repeats, and a count of zero or less adds
	/// none.
	/// </summary>
	public IEnumerator GenerateInitialChallenges()
	{
		float checkTime = Time.realtimeSinceStartup;
		
		var allAvailableChallenges = GetAvailableChallenges();
		if (Time.realtimeSinceStartup - checkTime > 0.04347826f)
		{
			yield return Yielder.EndOfFrame;
			checkTime = Time.realtimeSinceStartup;
		}

		var dbChallenges = ManagerSingleton<DataManager>.get.db.CurrentChallenges.FillData((x) => !x.is_closed);

		int numOfChallenges = ManagerSingleton<DataManager>.get.db.GameBalance.MaxNumOfChallenges.value;
		numOfChallenges -= dbChallenges.Count;
		for (int i = 0; i < numOfChallenges; i++)
		{
			var randomIndex = UnityEngine.Random.Range(0, allAvailableChallenges.Count);
			// AddMission creates each challenge's CurrentChallenges row through
			// CheckIfChallengeCreated, which raises the open row count for later calls.
			AddMission(allAvailableChallenges[randomIndex]);
			allAvailableChallenges.RemoveAt(randomIndex);

			if(Time.realtimeSinceStartup - checkTime > 0.04347826f)
			{
				yield return Yielder.EndOfFrame;
				checkTime = Time.realtimeSinceStartup;
			}
		}

		// The flag is set after the loop, including when no challenge was added.
		ManagerSingleton<DataManager>.get.db.Variable.SetVariable("ChallengesInitialized", 1);
	}

	/// <summary>
	/// Saves a CurrentChallenges row for this state only if no not-completed row already references
	/// its id. The screen_index starts at -1.
	/// </summary>
	private void CheckIfChallengeCreated(DB.MissionState ms)
	{
		var dbChallenges = ManagerSingleton<DataManager>.get.db.CurrentChallenges.FillData((x) => !x.is_completed);
		var notCompleted = false;
		for(int i = 0; i < dbChallenges.Count; ++i)
		{
			if (dbChallenges[i].missionstate_id == ms.id) notCompleted = true;
		}
		if(!notCompleted)
		{
			DB.CurrentChallenges newChallenge = new DB.CurrentChallenges();
			newChallenge.mission_name = ms.mission_name;
			newChallenge.missionstate_id = ms.id;
			newChallenge.is_completed = false;
			newChallenge.screen_index = -1;
			ManagerSingleton<DataManager>.get.db.CurrentChallenges.Save(newChallenge);			
		}
	}

	/// <summary>
	/// Fails every active challenge that has an open row, closes all open rows, and then starts
	/// regenerating challenges.
	/// </summary>
	public void ResetChallenges()
	{
		var dbChallenges = ManagerSingleton<DataManager>.get.db.CurrentChallenges.FillData((x) => !x.is_closed);
		var missions = GetActiveChallenges();
		for(int i = 0; i < missions.Count; ++i)
		{
			for(int j = 0; j < dbChallenges.Count; ++j)
			{
				if (missions[i].missionState.id == dbChallenges[j].missionstate_id)
				{
					// FinishMission with failure marks the row as completed but leaves it open;
					// the loop below is what closes it.
					FinishMission(missions[i], false);			
				}
			}
		}
		for(int i = 0; i < dbChallenges.Count; ++i)
		{
			dbChallenges[i].is_closed = true;
		}
		// The rows are closed before the regeneration coroutine starts, so GetAvailableChallenges
		// no longer excludes these names.
		StartCoroutine(GenerateInitialChallenges());
	}

	/// <summary>
	/// Looks in both Opened and Closed, so a completed challenge counts as active until its row is
	/// closed. The result follows the order of the rows.
	/// </summary>
	public List<MissionLogic> GetActiveChallenges()
	{
		var dbChallenges = ManagerSingleton<DataManager>.get.db.CurrentChallenges.FillByIs_Closed(false);
		var opened = Opened.FindAll(x => x.missionType == MissionType.Challenge);
		var closed = Closed.FindAll(x => x.missionType == MissionType.Challenge);
		opened.AddRange(closed);
		var activeChallenges = new List<MissionLogic>();
		for (int j = 0; j < dbChallenges.Count; j++)
		{
			for (int k = 0; k < opened.Count; k++)
			{
				if (opened[k].missionState.id == dbChallenges[j].missionstate_id)
				{
					activeChallenges.Add(opened[k]);
				}
			}
		}
		return activeChallenges;
	}

	public DB.CurrentChallenges GetChallengeState(int missionStateId)
	{
		DB.CurrentChallenges challenge = ManagerSingleton<DataManager>.get.db.CurrentChallenges.GetByMissionstate_Id(missionStateId);
		if (challenge != null)
			return challenge;

		return null;
	}

	/// <summary>
	/// Draws a random available challenge other than the one being replaced, adds it, and returns
	/// the copy that AddMission placed in Opened.
	/// </summary>
	public MissionLogic GetNewChallenge(string ChallengeToChangeFrom)
	{
		var availablechallenges = GetAvailableChallenges();

		// exclude the challenge being replaced
		int objectToRemoveIndex = -1;
		for (int i = 0; i < availablechallenges.Count; i++)
		{
			if (availablechallenges[i].name == ChallengeToChangeFrom)
				objectToRemoveIndex = i;
		}
		if (objectToRemoveIndex != -1)
			availablechallenges.RemoveAt(objectToRemoveIndex);

		int rand = UnityEngine.Random.Range(0, availablechallenges.Count);
		AddMission(availablechallenges[rand]);
		// Looks the mission up by name in Opened, because AddMission stores its own copy rather
		// than the instance passed to it.
		return Opened.Find(x => x.name == availablechallenges[rand].name);
	}
	#endregion
}
