/*
 * Runs timed collaborator videos, network room and upgrade construction queries, collaborator
 * slots, daily brand dealer slots and brand score levels, mostly by reading and writing tables
 * reached through DataManager.get.db. Init loads pending videos from the NetworkVideo table into
 * an in-memory list. Update compares each video's finish_time with game time; a finished video
 * awards followers, posts a notification and has its row deleted. MakeVideo adds new videos to
 * both the table and the list, so Init should run before Update to pick up earlier rows.
 * ProcessEndDay clears the day's brand dealers, runs the mood pass and posts HUD notices for
 * completed rooms, affordable room levels and available upgrades.
 */
using DB;
using MelroTia.Dialogues;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class NetworkManager : IGameEventListener
{
	/// <summary>
	/// Event this object subscribes to in OnEnable and unsubscribes from in OnDisable; when it is
	/// null, both steps are skipped.
	/// </summary>
	[SerializeField] private GameEvent _fameLevelEvent;
	/// <summary>
	/// Minimum relation level a contact must have; it is passed to GetContactsList in
	/// CheckRequirementRelationToBeCollaborator.
	/// </summary>
	[SerializeField] private SocialRelationLevel _minLevelToBeCollaborator;

	public DialogueGraph DialogueAddCollaborator;
	public DialogueGraph DialogueRejectCollaborator;
	public DialogueGraph DialogueDismissCollaborator;
	public DialogueGraph DialogueNeverBeCollaborator;

	/// <summary>
	/// In-memory mirror of running NetworkVideo rows; Update removes entries at the same time as it
	/// deletes their rows, keeping the two in step.
	/// </summary>
	private readonly List<NetworkVideo> _currentVideos = new();
	/// <summary>
	/// One entry per dealer slot for the current day, with BrandID.None marking an empty slot;
	/// ProcessEndDay clears it and GetAvailableBrandDealers pads it up to MaxBrandDealerAmount.
	/// </summary>
	public List<BrandID> CurrentBrandDealers = new();

	public void Init()
	{
		// Clearing first stops a repeated Init from tracking the same video twice.
		_currentVideos.Clear();
		List<NetworkVideo> videos = DataManager.get.db.NetworkVideo.Fill();
		if (videos != null && videos.Count > 0)
		{
			_currentVideos.AddRange(videos);
		}
	}

	public void OnEnable()
	{
		if (_fameLevelEvent != null)
		{
			_fameLevelEvent.AddListener(this);
		}
	}

	public void OnDisable()
	{
		if (_fameLevelEvent != null)
		{
			_fameLevelEvent.RemoveListener(this);
		}
	}

	public void Update(float deltaTime)
	{
		if (_currentVideos.Count > 0)
		{
			// Finished videos are gathered first and removed in a second loop, because removing
			// from _currentVideos while enumerating it would throw.
			List<NetworkVideo> tobeRemoved = new();
			foreach (NetworkVideo video in _currentVideos)
			{
				// A video finishes on the first Update where game time has reached finish_time;
				// deltaTime plays no part in the check.
				if (video.finish_time <= TimeManager.get.Time.Value)
				{
					FinishVideo(video);
					tobeRemoved.Add(video);
				}
			}

			foreach (NetworkVideo video in tobeRemoved)
			{
				DataManager.get.db.NetworkVideo.Delete(video);
				_currentVideos.Remove(video);
			}
		}
	}

	private void FinishVideo(NetworkVideo video)
	{
		if (video == null) { return; }
		Debug.Log("<color=yellow>NetworkVideo of " + video.youtuber + " finished</color>"); // Debug
		// Followers are stored as a float and truncated toward zero here, so 12.9 adds 12.
		DataManager.get.utubeChannel.AddFollowers((int)video.followers);

		// The result of GetByID is dereferenced with no null check, so the video's youtuber row
		// must exist.
		string name = LocaleManager.getLiteral(DataManager.get.db.Youtuber.GetByID(video.youtuber).name);

		// The notice expires one game day after now, cast to int, so a time of 3.6 gives an expiry
		// of 4.
		NotificationManager.get.AddNotification
		(
			new DB.Notification() 
			{
				notification_queue = NotificationQueueType.VideoProgress, 
				expiry_date = (int)(TimeManager.get.Time.Value + 1f),
				text = LocaleManager.getLiteral("_ui_common_video_ended", name),
				owner = YoutuberID.Drone
			},
			addedCallback: true);
	}


	public void ProcessEndDay()
	{
		// Dealers are reset at each day end, so every day starts with no dealer slots until
		// GetAvailableBrandDealers pads the list again.
		CurrentBrandDealers.Clear();

		UpdateCollaboratorMood(TimeManager.get.Time); 

		// Day-start notices are checked after the reset and the mood pass have run.
		CheckNotificationsByStartDay();
	}

	public void OnBroadcast(GameEventData data) { }



	public string GetObjectName()
	{
		return "NetworkManager";
	}
	#region NetworkRoom 
	public int NetworkRoomLevel => DataManager.get.db.NetworkRoomUnlocked.NetworkRoomLevel;

	public NetworkRoom GetMaxNetworkRoom()
	{
		return DataManager.get.db.NetworkRoomUnlocked.GetMaxNetworkRoom();
	}

	public NetworkRoomUnlocked GetMaxNetworkRoomUnlocked(bool onlyCompleted = false)
	{
		return DataManager.get.db.NetworkRoomUnlocked.GetMaxNetworkRoomUnlocked(onlyCompleted);
	}

	/// <summary>
	/// When no room is given, this check and the two below use the highest unlocked room.
	/// </summary>
	public bool IsGoingToBeBuilt(NetworkRoomUnlocked room = null)
	{
		if (room == null)
		{
			room = GetMaxNetworkRoomUnlocked();
		}

		return DataManager.get.db.NetworkRoomUnlocked.IsGoingToBeBuilt(room);
	}

	public bool IsBuilding(NetworkRoomUnlocked room = null)
	{
		if (room == null)
		{
			room = GetMaxNetworkRoomUnlocked();
		}

		return DataManager.get.db.NetworkRoomUnlocked.IsBuilding(room);
	}

	public bool IsBuildingCompleted(NetworkRoomUnlocked room = null)
	{
		if (room == null)
		{
			room = GetMaxNetworkRoomUnlocked();
		}

		return DataManager.get.db.NetworkRoomUnlocked.IsBuildingCompleted(room);
	}

	public bool UpgradeNetworkLevel()
	{
		return DataManager.get.db.NetworkRoomUnlocked.UpgradeNetwork();
	}

	public bool CanUpgradeNetworkLevel()
	{
		// Rooms are sorted by room_level in descending order and the first is taken, giving the
		// highest level defined; an empty table makes ToList()[0] throw.
		NetworkRoom last_network = DataManager.get.db.NetworkRoom.GetListData().OrderByDescending(x => x.room_level).ToList()[0];

		// For example, level 2 with a highest defined level of 3 gives true, and level 3 gives
		// false.
		return NetworkRoomLevel < last_network.room_level;
	}

	/// <summary>
	/// Every condition must hold, and they short-circuit in order; the mission is checked only when
	/// includeMission is true. For example, money 500 against a required 400, but fame 3 against a
	/// required 5, gives false.
	/// </summary>
	public bool IsAvailableNextNetworkLevel(bool includeMission = false)
	{
		float currency = DataManager.get.money.GetMoney();
		int fameLevel = DataManager.get.progress.FameLevel;

		return CanUpgradeNetworkLevel()
			&& !IsBuilding()
			&& RequiredNetworkRoomMoney() <= currency
			&& RequiredNetworkRoomFame() <= fameLevel
			&& (!includeMission || MissionManager.get.IsCompletedMission(GetMaxNetworkRoom().mission_name))
			;
	}

	public float RequiredNetworkRoomMoney()
	{
		return DataManager.get.db.NetworkRoomUnlocked.GetNextRoomCurrency();
	}

	public int RequiredNetworkRoomFame()
	{
		return DataManager.get.db.NetworkRoomUnlocked.GetNextRoomFame();
	}

	public MissionLogic RequiredNetworkRoomMission()
	{
		// The mission is the one named on the highest unlocked room, as GetMaxNetworkRoom returns
		// it.
		NetworkRoom room = GetMaxNetworkRoom();

		return MissionManager.get.GetMissionByName(room.mission_name);
	}

	#endregion
	#region NetworkUpgrade
	/// <summary>
	/// The key is built from the lowercased enum name, so YoutuberSlot gives
	/// "_network_upgrade_youtuberslot_name".
	/// </summary>
	public string GetLocaleUpgrade(NetworkUpgradeId id)
	{
		return "_network_upgrade_" + id.ToString().ToLower() + "_name";
	}

	public string GetLocaleUpgradeDescription(NetworkUpgradeId id)
	{
		return "_network_upgrade_" + id.ToString().ToLower() + "_description";
	}

	public string GetLocaleUpgradeLocation(NetworkUpgradeId id, int level)
	{
		// Only a row matching both the upgrade id and the level is used, the first if there are
		// several; with no match the result is null.
		List<NetworkUpgradeLevel> levels = DataManager.get.db.NetworkUpgradeLevel.FillData(x => { return x.upgrade_id == id && x.level_id == level; });

		if (levels.Count <= 0)
		{
			return null;
		}

		return levels[0].location;
	}

	public bool IsGoingToBeAddedUpgrade(NetworkUpgradeId id)
	{
		return DataManager.get.db.NetworkUpgradeUnlocked.IsGoingToBeBuilt(id);
	}

	public bool IsAddingUpgrade(NetworkUpgradeId id)
	{
		return DataManager.get.db.NetworkUpgradeUnlocked.IsBuilding(id);
	}

	public bool IsUpgradeCompleted(NetworkUpgradeId id)
	{
		return DataManager.get.db.NetworkUpgradeUnlocked.IsBuildingCompleted(id);
	}

	/// <summary>
	/// True once the upgrade is queued, under construction or finished.
	/// </summary>
	public bool HasBeenUpgraded(NetworkUpgradeId id)
	{
		return IsGoingToBeAddedUpgrade(id) || IsAddingUpgrade(id) || IsUpgradeCompleted(id);
	}

	public bool AddUpgradeToBuild(NetworkUpgradeId id)
	{
		return DataManager.get.db.NetworkUpgradeUnlocked.AddUpgradeToBuild(id);
	}

	public bool CanBeUpgraded(NetworkUpgradeId id)
	{
		// An upgrade that is queued or under construction is refused here before the table's own
		// CanBeUpgraded check runs.
		return !IsGoingToBeAddedUpgrade(id) && !IsAddingUpgrade(id) && DataManager.get.db.NetworkUpgradeUnlocked.CanBeUpgraded(id);
	}

	public int GetNetworkUpgradeLevel(NetworkUpgradeId id)
	{
		// The current level comes from the table with its second argument set to true; the
		// one-argument cost overloads below add 1 to get the next level.
		return DataManager.get.db.NetworkUpgradeUnlocked.GetMaxUpgradeLevel(id, true);
	}

	public bool HasNetworkUpgrade(NetworkUpgradeId id, int level = 1)
	{
		return DataManager.get.db.NetworkUpgradeUnlocked.HasUpgradeLevel(id, level);
	}

	public int RequiredNetworkUpgradeLevel(NetworkUpgradeId id, int level)
	{
		// Returns the room level the upgrade level needs, or 0 when no row exists.
		List<NetworkUpgradeLevel> levels = DataManager.get.db.NetworkUpgradeLevel.FillData(x => { return x.upgrade_id == id && x.level_id == level; });

		if (levels.Count <= 0)
		{
			return 0;
		}

		return levels[0].room_level;
	}

	public float RequiredNetworkUpgradeMoney(NetworkUpgradeId id)
	{
		// For example, a current level of 2 prices level 3; if level 3 has no row, the cost is 0.
		int level = GetNetworkUpgradeLevel(id) + 1;
		return RequiredNetworkUpgradeMoney(id, level);
	}

	public float RequiredNetworkUpgradeMoney(NetworkUpgradeId id, int level)
	{
		List<NetworkUpgradeLevel> levels = DataManager.get.db.NetworkUpgradeLevel.FillData(x => { return x.upgrade_id == id && x.level_id == level; });

		if (levels.Count <= 0)
		{
			return 0;
		}

		return levels[0].currency;
	}

	public int RequiredNetworkUpgradeFame(NetworkUpgradeId id)
	{
		int level = GetNetworkUpgradeLevel(id) + 1;
		return RequiredNetworkUpgradeFame(id, level);
	}

	public int RequiredNetworkUpgradeFame(NetworkUpgradeId id, int level)
	{
		List<NetworkUpgradeLevel> levels = DataManager.get.db.NetworkUpgradeLevel.FillData(x => { return x.upgrade_id == id && x.level_id == level; });

		if (levels.Count <= 0)
		{
			return 0;
		}

		return levels[0].fame_level;
	}

	public List<NetworkUpgradeId> GetAvailableUpgrades()
	{
		List<NetworkUpgradeId> items = new();

		// Each enum name is parsed back to its value; None is skipped, and a value is kept only if
		// CanBeUpgraded allows it.
		string[] names = Enum.GetNames(typeof(NetworkUpgradeId));
		foreach (string name in names)
		{
			Enum.TryParse(name, out NetworkUpgradeId id);

			if (id != NetworkUpgradeId.None && CanBeUpgraded(id))
			{
				items.Add(id);
			}
		}

		return items;
	}

	public List<NetworkUpgradeId> GetAvailableAndCompletedUpgrades()
	{
		List<NetworkUpgradeId> items = new();

		// Same walk as GetAvailableUpgrades, but it also keeps upgrades that are queued, being
		// built or finished.
		string[] names = Enum.GetNames(typeof(NetworkUpgradeId));
		foreach (string name in names)
		{
			Enum.TryParse(name, out NetworkUpgradeId id);

			if (id != NetworkUpgradeId.None)
			{
				if (CanBeUpgraded(id) || HasBeenUpgraded(id))
				{
					items.Add(id);
				}
			}
		}

		return items;
	}
	#endregion
	#region NetworkCollaborator 
	public bool CanAddCollaborator()
	{
		// The YoutuberSlot upgrade level is the collaborator capacity: at level 2 with 2
		// collaborators this gives false, and level 0 allows none.
		return GetAllCollaborators().Count < GetNetworkUpgradeLevel(NetworkUpgradeId.YoutuberSlot);
	}

	public bool IsAvailableAsCollaborator(YoutuberID id)
	{
		return DataManager.get.db.Youtuber.FillByCan_Be_Collaborator(true).Exists(x => x.id == id);
	}

	public bool CheckRequirementRelationToBeCollaborator(YoutuberID id)
	{
		return DataManager.get.relations.GetContactsList(_minLevelToBeCollaborator).Exists(x => x.id == id);
	}

	public bool ChecksRequirementsToBeCollaborator(YoutuberID id)
	{
		// An existing collaborator passes before capacity is checked, so someone already on a full
		// roster still gets true.
		if (IsCollaborator(id))
		{
			Debug.LogWarning(id + " is already collaborator");
			return true;
		}

		if (!IsAvailableAsCollaborator(id))
		{
			Debug.LogWarning(id + " cannot be collaborator");
			return false;
		}

		if (!CanAddCollaborator())
		{
			Debug.LogWarning("No collaborator can be added because the max collaborator amount is already done for this network level " + NetworkRoomLevel);
			return false;
		}

		if (!CheckRequirementRelationToBeCollaborator(id))
		{
			Debug.LogWarning("No enough SocialRelationLevel");
			return false;
		}

		return true;
	}

	public bool AddCollaborator(YoutuberID id)
	{
		if (!ChecksRequirementsToBeCollaborator(id))
		{
			Debug.LogWarning(id + " cannot be collaborator"); 
			return false;
		}

		DB.Youtuber youtuber = DataManager.get.db.Youtuber.GetByID(id);

		// Slot numbers start at 1, because collaborator 0 means "not a collaborator"; -1 means
		// every slot up to the capacity is taken.
		int index = GetValidCollaboratorId();
		if (index <= 0)
		{
			Debug.LogWarning("No found valid collaborator id");
			return false;
		}

		Debug.Log("<color=yellow>" + id + " is now collaborator in position " + index +"</color>");
		youtuber.collaborator = index;
		return true;
	}

	public bool RemoveCollaborator(YoutuberID id)
	{
		// Removing someone who is not a collaborator does nothing and still returns true.
		if (!IsCollaborator(id))
		{
			return true;
		}

		DB.Youtuber youtuber = DataManager.get.db.Youtuber.GetByID(id);
		// Setting the slot to 0 frees its number for GetValidCollaboratorId and removes the
		// youtuber from GetAllCollaborators.
		youtuber.collaborator = 0;
		Debug.Log("<color=yellow>" + id + " is removed as collaborator</color>");
		return true;
	}

	public bool IsCollaborator(YoutuberID id)
	{
		return DataManager.get.db.Youtuber.IsCollaborator(id);
	}

	public int GetCollaboratorId(YoutuberID id)
	{
		DB.Youtuber youtuber = DataManager.get.db.Youtuber.GetByID(id);
		return youtuber.collaborator;
	}

	public void UpdateCollaboratorMood(GameDateTime time)
	{
		// The pass is skipped when karma_change_date is zero within Mathf.Epsilon.
		if (Mathf.Abs(DataManager.get.saveGame.karma_change_date) <= Mathf.Epsilon)
		{
			return;
		}

		// It is also skipped once the Leadership skill is unlocked.
		if (DataManager.get.progress.IsUnlockedSkill(SkillId.Leadership))
		{

			return;
		}

		foreach (Youtuber collaborator in GetAllCollaborators())
		{
			Debug.LogError(new NotImplementedException("Youtuber.Karma"));
		}
	}

	public void UpdateCollaboratorMood(YoutuberID id, Mood mood)
	{
		Youtuber youtuber = DataManager.get.db.Youtuber.GetByID(id);
		UpdateCollaboratorMood(youtuber, mood);
	}

	public void UpdateCollaboratorMood(Youtuber youtuber, Mood mood)
	{
		// A null youtuber is ignored; otherwise the mood and the game time of the change are
		// stored on the row.
		if (youtuber != null)
		{
			youtuber.mood = mood;
			youtuber.mood_last_update = TimeManager.get.Time.Value;
			Debug.Log("<color=orange>Updated youtuber \"" + youtuber.id + "\" mood = " + mood + "</color>");
		}
	}

	public List<Youtuber> GetAllCollaborators()
	{
		// Any row with collaborator above 0 counts as a collaborator.
		return DataManager.get.db.Youtuber.FillData(x => { return x.collaborator > 0; });
	}

	public NetworkCCBalance GetCollaboratorBalance(YoutuberID id)
	{
		return GetCollaboratorBalance(DataManager.get.db.Youtuber.GetByID(id));
	}

	public NetworkCCBalance GetCollaboratorBalance(Youtuber youtuber)
	{
		int level = DataManager.get.progress.GetFameLevel(youtuber);

		// Picks the balance row for the youtuber's tier whose inclusive fame range holds the
		// youtuber's fame level. For example, tier 1 at level 4 matches a tier-1 row with a
		// minimum of 3 and a maximum of 5; a null result means no row covers that level.
		return DataManager.get.db.NetworkCCBalance.GetData 
		(
			x => x.tier == youtuber.tier && x.min_fame_level <= level && level <= x.max_fame_level,
			isShuffle: false
		);
	}

	public void MakeVideo(YoutuberID id)
	{
		MakeVideo(DataManager.get.db.Youtuber.GetByID(id));
	}

	public void MakeVideo(Youtuber youtuber)
	{
		int informationAmount = GetAvailableVideos(youtuber);
		// MakeVideo does nothing when no video slots are free, which includes having no balance
		// row.
		if (informationAmount <= 0)
		{
			Debug.LogWarning("No available videos for " + youtuber.id);
			return;
		}

		NetworkCCBalance balance = GetCollaboratorBalance(youtuber);
		if (balance == null)
		{
			Debug.LogWarning("No NetworkCCBalance can be found for " + youtuber.id);
			return;
		}

		int level = DataManager.get.progress.GetFameLevel(youtuber);
		// Rewards scale linearly with fame level: xp_reward 10 at level 3 gives 30 XP to both the
		// player and the youtuber.
		float playerXp = balance.xp_reward * level;
		float youtuberXp = balance.xp_reward * level;
		float followers = balance.followers_reward * level;
		// Hours become game days through HoursPerDay: 6 hours at 24 hours per day adds 0.25 to the
		// current time.
		float duration = balance.duration_in_hours / TimeManager.get.HoursPerDay;

		NetworkVideo data = new() 
		{ 
			finish_time = TimeManager.get.Time.Value + duration, 
			followers = followers, 
			player_xp = playerXp, 
			start_time = TimeManager.get.Time.Value, 
			youtuber = youtuber.id, 
			youtuber_xp = youtuberXp
		};

		// The row is saved with an auto-incremented key and also added to _currentVideos, so
		// Update will finish it.
		DataManager.get.db.NetworkVideo.Save(data, autoinc: true);
		_currentVideos.Add(data);
	}

	public List<NetworkVideo> GetCurrentVideos(YoutuberID id)
	{
		return GetCurrentVideos(DataManager.get.db.Youtuber.GetByID(id));
	}

	public List<NetworkVideo> GetCurrentVideos(Youtuber youtuber)
	{
		if (youtuber == null)
		{
			return new();
		}

		// Without a balance row this returns an empty list, even if video rows exist.
		NetworkCCBalance balance = GetCollaboratorBalance(youtuber);
		if (balance == null)
		{
			Debug.LogWarning("No NetworkCCBalance can be found for " + youtuber.id);
			return new();
		}

		List<NetworkVideo> videos = DataManager.get.db.NetworkVideo.FillByYoutuber(youtuber.id);

		// Only videos whose finish_time is still ahead count; finished rows not yet deleted by
		// Update are left out.
		return videos.FindAll(x => x.finish_time > TimeManager.get.Time.Value);
	}

	public int GetAvailableVideos(YoutuberID id)
	{
		return GetAvailableVideos(DataManager.get.db.Youtuber.GetByID(id));
	}

	public int GetAvailableVideos(Youtuber youtuber)
	{
		if (youtuber == null)
		{
			return 0;
		}

		NetworkCCBalance balance = GetCollaboratorBalance(youtuber);
		if (balance == null)
		{
			Debug.LogWarning("No NetworkCCBalance can be found for " + youtuber.id);
			return 0;
		}

		List<NetworkVideo> currentVideos = GetCurrentVideos(youtuber);
		// Free slots are the maximum minus running videos, clamped: a maximum of 3 with 1 running
		// gives 2, and more running than the maximum gives 0.
		return Mathf.Clamp(balance.max_video_amount - currentVideos.Count, 0, balance.max_video_amount);
	}

	public int GetMaxVideosAmount(YoutuberID id)
	{
		return GetMaxVideosAmount(DataManager.get.db.Youtuber.GetByID(id));
	}

	public int GetMaxVideosAmount(Youtuber youtuber)
	{
		if (youtuber == null)
		{
			return 0;
		}

		NetworkCCBalance balance = GetCollaboratorBalance(youtuber);
		if (balance == null)
		{
			Debug.LogWarning("No NetworkCCBalance can be found for " + youtuber.id);
			return 0;
		}

		return balance.max_video_amount;
	}

	/// <summary>
	/// Returns the lowest free slot number from 1 up to the YoutuberSlot level; with slots 1 and 3
	/// taken at level 3 it gives 2. With no collaborators it returns 1 without checking the level.
	/// </summary>
	public int GetValidCollaboratorId()
	{
		int firstIndex = 1;
		List<DB.Youtuber> collaborators = DataManager.get.db.Youtuber.FillData(x => { return x.collaborator > 0; });
		if (collaborators.Count <= 0)
		{
			return 1;
		}

		List<int> indexes = new();
		for (int i = 0; i < collaborators.Count; i++)
		{
			indexes.Add(collaborators[i].collaborator);
		}

		int maxIndex = GetNetworkUpgradeLevel(NetworkUpgradeId.YoutuberSlot);
		for (int i = firstIndex; i <= maxIndex; i++)
		{
			if (!indexes.Contains(i))
			{
				return i;
			}
		}

		return -1;

	}

	#endregion
	#region Brand Dealers 
	/// <summary>
	/// Dealer capacity equals the BrandSofa upgrade level.
	/// </summary>
	public int MaxBrandDealerAmount => GetNetworkUpgradeLevel(NetworkUpgradeId.BrandSofa);

	public bool CanAddBrandDealer()
	{
		// At least BrandSofa level 1 is required; after that, a dealer can be added while the list
		// is shorter than capacity or still holds a None slot.
		if (!HasNetworkUpgrade(NetworkUpgradeId.BrandSofa))
		{
			return false;
		}

		if (CurrentBrandDealers.Count < GetNetworkUpgradeLevel(NetworkUpgradeId.BrandSofa))
		{
			return true;
		}

		return CurrentBrandDealers.Exists(x => x == BrandID.None);
	}

	public List<BrandID> GetAvailableBrandDealers()
	{
		// Padding with None changes CurrentBrandDealers itself; AddBrandDealer relies on this to
		// find an empty slot to fill.
		for (int i = CurrentBrandDealers.Count; i < MaxBrandDealerAmount; i++)
		{
			CurrentBrandDealers.Add(BrandID.None);
		}

		List<BrandID> ids = new();
		List<BrandID> validList = CurrentBrandDealers.FindAll(x => x != BrandID.None);

		string[] names = Enum.GetNames(typeof(BrandID));
		foreach (string name in names)
		{
			// The result is every brand except None and those already in a slot.
			if (Enum.TryParse(name, out BrandID id) && id != BrandID.None && !validList.Contains(id))
			{
				ids.Add(id);
			}
		}

		return ids;
	}

	public BrandID AddBrandDealer()
	{
		if (!CanAddBrandDealer())
		{
			Debug.LogError("No brand dealer can be added");
			return BrandID.None;
		}

		List<BrandID> brands = GetAvailableBrandDealers();

		// Random.Range with ints excludes the maximum, so any index of brands can be picked; an
		// empty list would make brands[0] throw.
		int index = Random.Range(0, brands.Count);
		BrandID id = brands[index];

		// The chosen brand goes into the first None slot.
		for (int j = 0; j < CurrentBrandDealers.Count; j++)
		{
			if (CurrentBrandDealers[j] == BrandID.None)
			{
				CurrentBrandDealers[j] = id;
				return id;
			}
		}

		Debug.LogError(new System.MethodAccessException());
		return BrandID.None;
	}
	#endregion
	#region BrandProgress 
	public int GetBrandLevel(BrandID id)
	{
		if (id == BrandID.None)
		{
			return 0;
		}

		BrandProgress brandProgress = DataManager.get.db.BrandProgress.GetByBrand(id);
		if (brandProgress == null)
		{
			return 0;
		}
		return GetBrandLevel(brandProgress.score);
	}

	public int GetBrandLevel(int score)
	{
		int fameLevel = DataManager.get.progress.GetFameLevel(YoutuberID.you);

		// Rows qualify when both their score threshold and their fame threshold are met, using the
		// player's fame level. For example, score 120 at fame 2 with rows (100, 1, level 2) and
		// (150, 1, level 3) gives level 2.
		List<DB.BrandBalance> levels = DataManager.get.db.BrandBalance.FillData(x => { return x.score <= score && x.fame_level <= fameLevel; });

		if (levels == null || levels.Count <= 0)
		{
			return 0;
		}

		return levels.OrderByDescending(x => x.brand_level).ToList()[0].brand_level;
	}

	public void AddBrandScore(BrandID id, int score)
	{
		// Negative scores and None are ignored; a score of zero is accepted.
		if (id == BrandID.None || score < 0) { return; }

		BrandProgress brandProgress = DataManager.get.db.BrandProgress.GetByBrand(id);
		if (brandProgress != null)
		{
			int oldLevel = GetBrandLevel(brandProgress.score);

			brandProgress.score += score;

			int newLevel = GetBrandLevel(brandProgress.score);
			if (oldLevel != newLevel)
			{
				// Every level crossed is rewarded, not only the last one: going from 1 to 3 passes
				// {2, 3}.
				int levelDifference = (newLevel - oldLevel);
				int[] levels = new int[levelDifference];
				for (int i = 0; i < levels.Length; i++)
				{
					levels[i] = oldLevel + i + 1;
				}

				Debug.Log("<color=brown>Brand \"" + id + "\" has reached new level/s!</color>");

				ApplyLevelReward(id, levels);
			}
		}
		else
		{
			// The first score for a brand creates its row. Every level from 1 up to the new level
			// is then rewarded, so reaching level 2 passes {1, 2}.
			DataManager.get.db.BrandProgress.Save
			(
				new BrandProgress()
				{
					brand = id,
					score = score
				},
				autoinc: true
			);

			int newLevel = GetBrandLevel(score);
			if (newLevel > 0)
			{
				int[] levels = new int[newLevel];
				for (int i = 0; i < levels.Length; i++)
				{
					levels[i] = i + 1;
				}

				Debug.Log("<color=brown>Brand \"" + id + "\" has reached new level/s!</color>");

				ApplyLevelReward(id, levels);
			}
		}
	}

	public void ApplyLevelReward(BrandID id, params int[] levels)
	{
		// Null or empty level arrays and None are ignored; otherwise levels are handled in the
		// order given.
		if (levels == null || levels.Length == 0 || id == BrandID.None)
		{
			return;
		}

		for (int i = 0; i < levels.Length; i++)
		{
			switch (levels[i])
			{
				case 1:
					Debug.LogWarning(new NotImplementedException("BrandID " + id + " - Level = " + levels[i]).Message);
					break;
				case 2:
					Debug.LogWarning(new NotImplementedException("BrandID " + id + " - Level = " + levels[i]).Message);
					break;
				case 3:
					Debug.LogWarning(new NotImplementedException("BrandID " + id + " - Level = " + levels[i]).Message);
					break;
				case 4:
					Debug.LogWarning(new NotImplementedException("BrandID " + id + " - Level = " + levels[i]).Message);
					break;
				default:
					Debug.LogWarning(new NotImplementedException("BrandID " + id + " - Level = " + levels[i]).Message);
					break;
			}
		}
	}
	#endregion
	#region Notifications 
	public void NotifyBrandDealer()
	{
		string literal = LocaleManager.getLiteral("_network_notification_available_brand_dealer");
		// A notice is posted only if no HUD notice with the same localized text has an expiry_date
		// at or before now; the new notice expires one game day later.
		if (!NotificationManager.get.GetNotifications(NotificationQueueType.NotificationHUD).Exists(x => x.text.CompareTo(literal) == 0 && x.expiry_date <= TimeManager.get.Time.Value))
		{
			NotificationManager.get.AddNotification
			(
				new DB.Notification()
				{
					text = literal,
					expiry_date = TimeManager.get.Time.Value + 1,
					notification_queue = NotificationQueueType.NotificationHUD,
					owner = YoutuberID.Xavier
				},
				addedCallback : true
			);
		}
	}

	private void CheckNotificationsByFameLevel()
	{
		// Network Room Notifications
		if (IsAvailableNextNetworkLevel())
		{
			NotifyAvailableNextRoomLevel();
		}
	}

	private void CheckNotificationsByStartDay()
	{
		// Network Room Notifications
		NetworkRoomUnlocked unlockedRoom = GetMaxNetworkRoomUnlocked(true);
		// Whole-day parts are compared, so a finish time of 5.3 matches a current time of 5.9, and
		// the notice fires on the day the room was completed.
		if (unlockedRoom != null && (int)unlockedRoom.finish_building_time == (int)TimeManager.get.Time.Value)
		{
			NotifyBuiltRoomLevel();
		}

		if (IsAvailableNextNetworkLevel())
		{
			NotifyAvailableNextRoomLevel();
		}

		// Network Upgrade Notifications
		int upgradeAmount = 0;
		// This counts the upgrades that CanBeUpgraded allows, using the same enum walk as
		// GetAvailableUpgrades.
		string[] names = Enum.GetNames(typeof(NetworkUpgradeId));
		foreach (string name in names)
		{
			Enum.TryParse(name, out NetworkUpgradeId upgradeId);

			if (upgradeId != NetworkUpgradeId.None && CanBeUpgraded(upgradeId))
			{
				upgradeAmount++;
			}
		}

		NotifyAvailableUpgrades(upgradeAmount);
	}

	private void NotifyAvailableNextRoomLevel()
	{
		string literal = LocaleManager.getLiteral("_network_notification_available_next_level");
		if (!NotificationManager.get.GetNotifications(NotificationQueueType.NotificationHUD).Exists(x => x.text.CompareTo(literal) == 0 && x.expiry_date <= TimeManager.get.Time.Value))
		{
			NotificationManager.get.AddNotification
			(
				new DB.Notification()
				{
					text = literal,
					expiry_date = TimeManager.get.Time.Value + 1,
					notification_queue = NotificationQueueType.NotificationHUD,
					owner = YoutuberID.Xavier
				},
				addedCallback : true
			);
		}
	}

	private void NotifyBuiltRoomLevel()
	{
		string literal = LocaleManager.getLiteral("_network_notification_completed_level");
		if (!NotificationManager.get.GetNotifications(NotificationQueueType.NotificationHUD).Exists(x => x.text.CompareTo(literal) == 0 && x.expiry_date <= TimeManager.get.Time.Value))
		{
			NotificationManager.get.AddNotification
			(
				new DB.Notification()
				{
					text = literal,
					expiry_date = TimeManager.get.Time.Value + 1,
					notification_queue = NotificationQueueType.NotificationHUD,
					owner = YoutuberID.Xavier
				},
				addedCallback : true
			);
		}

		// These variables are set even when the notice was skipped as already present.
		DataManager.get.db.Variable.SetVariable("network_under_construction", 0);
		DataManager.get.db.Variable.SetVariable("network_construction_complete", 1);
	}

	private void NotifyAvailableUpgrades(int amount)
	{
		if (amount <= 0)
		{
			return;
		}

		// A count of 1 picks the singular key, and 2 or more picks the plural key.
		string literal = LocaleManager.getLiteral(amount > 1 ? "_network_notification_available_upgrades" : "_network_notification_available_upgrade");
		if (!NotificationManager.get.GetNotifications(NotificationQueueType.NotificationHUD).Exists(x => x.text.CompareTo(literal) == 0 && x.expiry_date <= TimeManager.get.Time.Value))
		{
			NotificationManager.get.AddNotification
			(
				new DB.Notification()
				{
					text = literal,
					expiry_date = TimeManager.get.Time.Value + 1,
					notification_queue = NotificationQueueType.NotificationHUD,
					owner = YoutuberID.Xavier
				},
				addedCallback : true
			);
		}
	}
	#endregion
}
