/*
 * Base class for generated orders. InitializeOrder creates and saves a MissionState, resets the
 * params list, computes the money reward, then calls the subclass's InitializeOrderImpl. LoadOrder
 * rebuilds missionState and missionStateParams from the database before LoadOrderImpl, and
 * DeleteOrder removes both. Subclasses share missionState, missionStateParams, trendsRequired and
 * MoneyReward. Helpers pick scenes, NPCs and trend tags, persist one params row per chosen trend,
 * and add a money bonus drawn from investigated trends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XNode;

public abstract class OrderLogic : MissionLogic
{
	/// <summary>
	/// Lower bound on completion time; InitializeDates raises both ends of the balance range to at
	/// least this value.
	/// </summary>
	[SerializeField]
	public int completionTimeMin = 1;

	[SerializeField]
	public OrderType orderType;

	[SerializeField]
	public int minSubs;

	[SerializeField]
	public int maxSubs;

	public TimeFrame validDays;

	/// <summary>
	/// Expected number of TrendValueNodes in the graph; TrendNodes logs an error when the count
	/// differs, and VideoRequestLogic compares it with available tag counts.
	/// </summary>
	public int orderRequirements;

	[HideInInspector]
	public bool IsNDA;

	[SerializeField]
	public YoutuberID Applicant;

	/// <summary>
	/// Follower range that CalculateReward maps onto the money range below; both zero means a flat
	/// reward of maxMoneyReward.
	/// </summary>
	[SerializeField]
	public int minSubsReward;

	[SerializeField]
	public int maxSubsReward;

	[SerializeField]
	public int minMoneyReward;

	[SerializeField]
	public int maxMoneyReward;

	[SerializeField]
	public BrandID BrandIdReward;

	[SerializeField]
	public int BrandXPScore;

	[SerializeField]
	public float YoutuberXPReward;

	[SerializeField]
	public int RelationPointReward;

	/// <summary>
	/// Rows saved for this mission. Null until InitializeOrder or LoadOrder runs, and DeleteOrder
	/// clears and nulls it again.
	/// </summary>
	protected List<DB.MissionStateParams> missionStateParams;

	/// <summary>
	/// Null until InitializeTrends or LoadTrends runs; readers check for null.
	/// </summary>
	protected List<TrendName> trendsRequired;

	/// <summary>
	/// Runtime value only; it is persisted through missionState.reward_currency and read back in
	/// each LoadOrderImpl.
	/// </summary>
	[NonSerialized]
	public float MoneyReward;

	public abstract bool CanBeGenerated();

	protected abstract void InitializeOrderImpl();

	protected abstract void LoadOrderImpl();

	public abstract void ApplyRewards();

	public float GetTotalMoneyReward()
	{
		return MoneyReward + GetBonusMoneyReward();
	}

	/// <summary>
	/// Only required trends whose sub_type is VideoGame or RetroVideoGame and that have an item
	/// count. The bonus_orders of the investigation level for each of that item's up to three
	/// trends are summed as a percentage. Example: MoneyReward 250, levels giving 10 and 5 give
	/// floor(250 * 15 / 100) = 37.
	/// </summary>
	public int GetBonusMoneyReward()
	{
		int bonusPercent = 0;
		if (trendsRequired == null)
		{
			return 0;
		}
		foreach (TrendName item in trendsRequired)
		{
			DB.TrendData trendData = ManagerSingleton<DataManager>.Get.db.TrendData.GetByTrend(item);
			if (trendData == null || (trendData.sub_type != TrendSubType.VideoGame && trendData.sub_type != TrendSubType.RetroVideoGame))
			{
				continue;
			}
			DB.ItemData itemData = ManagerSingleton<DataManager>.Get.db.ItemData.GetByTrend(item);
			if (itemData == null)
			{
				continue;
			}
			List<TrendName> itemTrends = new List<TrendName>();
			itemTrends.Add(itemData.trend_0);
			itemTrends.Add(itemData.trend_1);
			itemTrends.Add(itemData.trend_2);
			foreach (TrendName itemTrend in itemTrends)
			{
				if (itemTrend != TrendName.None)
				{
					DB.TrendInvestigation trendInvestigation = ManagerSingleton<DataManager>.Get.db.TrendInvestigation.GetByTrend(itemTrend);
					if (trendInvestigation != null)
					{
						DB.TrendInvestigationLevels investigationLevel = ManagerSingleton<DataManager>.Get.db.TrendInvestigationLevels.GetByID(trendInvestigation.level);
						if (investigationLevel != null)
						{
							bonusPercent += investigationLevel.bonus_orders;
						}
					}
				}
			}
		}
		return Mathf.FloorToInt(MoneyReward * bonusPercent / 100f);
	}

	public virtual bool IsGenerationForced()
	{
		return false;
	}

	/// <summary>
	/// The order matters: missionState must exist before CalculateReward writes reward_currency to
	/// it, and the list must exist before the subclass adds rows that carry missionState.id.
	/// </summary>
	public void InitializeOrder()
	{
		missionState = new DB.MissionState(this);
		ManagerSingleton<DataManager>.Get.db.MissionState.Save(missionState, true);
		missionStateParams = new List<DB.MissionStateParams>();
		CalculateReward();
		InitializeOrderImpl();
	}

	/// <summary>
	/// With a follower range set, followers are clamped first and then scaled by the OnRoute badge,
	/// so the scaled value can pass maxSubsReward. Example: 5000 followers with a max of 1000 clamp
	/// to 1000, and a 0.2 badge value makes 1200.
	/// </summary>
	private void CalculateReward()
	{
		if (minSubsReward == 0 && maxSubsReward == 0)
		{
			MoneyReward = maxMoneyReward;
		}
		else
		{
			int followers = ManagerSingleton<DataManager>.Get.utubeChannel.followers;
			if (followers < minSubsReward)
			{
				followers = minSubsReward;
			}
			else if (followers > maxSubsReward)
			{
				followers = maxSubsReward;
			}
			float badgeFactor = 1f + ManagerSingleton<DataManager>.Get.db.Badges.GetBadgeValueAsDecimal(BadgeType.OnRoute);
			followers = (int)(followers * badgeFactor);
			MoneyReward = MathHelpers.RoundInt(MathHelpers.SetRange(followers, minSubsReward, maxSubsReward, minMoneyReward, maxMoneyReward), 10);
		}
		// Persisted so each subclass's LoadOrderImpl can restore MoneyReward later.
		missionState.reward_currency = MoneyReward;
	}

	public void LoadOrder(int missionstate_id)
	{
		missionState = ManagerSingleton<DataManager>.Get.db.MissionState.GetByID(missionstate_id);
		missionStateParams = ManagerSingleton<DataManager>.Get.db.MissionStateParams.FillByMission_Id(missionstate_id);
		LoadOrderImpl();
	}

	/// <summary>
	/// Params rows are deleted by mission id before the state itself. The null check makes a second
	/// call do nothing.
	/// </summary>
	public void DeleteOrder()
	{
		if (missionState != null)
		{
			ManagerSingleton<DataManager>.Get.db.MissionStateParams.DeleteData((DB.MissionStateParams msp) => msp.mission_id == missionState.id);
			ManagerSingleton<DataManager>.Get.db.MissionState.Delete(missionState);
			missionState = null;
			missionStateParams.Clear();
			missionStateParams = null;
		}
	}

	/// <summary>
	/// Enabled shop scenes; drone-restricted shops are included only once the drone's StealthMode
	/// feature is unlocked.
	/// </summary>
	public List<DB.Scene> GetAvailableScenes()
	{
		if (ManagerSingleton<DataManager>.Get.drone.IsFeatureUnlocked(DroneFeature.StealthMode))
		{
			return ManagerSingleton<DataManager>.Get.db.Scene.FillData((DB.Scene s) => s.enabled && s.is_shop && s.id != SceneType.None, null, -1, isShuffle: false);
		}
		return ManagerSingleton<DataManager>.Get.db.Scene.FillData((DB.Scene s) => s.enabled && s.is_shop && s.id != SceneType.None && !s.is_dron_restricted, null, -1, isShuffle: false);
	}

	/// <summary>
	/// Story NPCs flagged as available for orders, in table order; callers shuffle if they need
	/// randomness.
	/// </summary>
	public List<DB.Youtuber> GetAvailableNPC()
	{
		return ManagerSingleton<DataManager>.Get.db.Youtuber.FillData((DB.Youtuber y) => y.availableForOrders && y.isStoryNPC, null, -1, isShuffle: false);
	}

	/// <summary>
	/// Both branches raise the balance bounds to at least completionTimeMin. The NDA branch uses an
	/// exclusive upper bound and the other an inclusive one.
	/// </summary>
	public virtual void InitializeDates(List<DB.TrendData> trends = null)
	{
		int completionTime;
		if (IsNDA)
		{
			int balanceTimeMin = (int)ManagerSingleton<DataManager>.Get.db.MissionBalance.TimeMinOrder.value;
			int balanceTimeMax = (int)ManagerSingleton<DataManager>.Get.db.MissionBalance.TimeMaxOrder.value;
			int minCompletionTime = completionTimeMin;
			int minInclusive = Math.Max(balanceTimeMin, minCompletionTime);
			int maxExclusive = Math.Max(balanceTimeMax, minCompletionTime);
			completionTime = UnityEngine.Random.Range(minInclusive, maxExclusive);
			int fameLevel = ManagerSingleton<DataManager>.Get.progress.FameLevel;
			int maxFameLevel = ManagerSingleton<DataManager>.Get.progress.MaxFameLevel;
			// Scales time down as fame rises: |(fame/maxFame)^factor - 1|. Example: fame 5 of 10
			// with factor 1 gives 0.5, so a rolled 4 becomes 2 after the int cast, and at max fame
			// the time becomes 0.
			float fameTimeFactor = Mathf.Abs(Mathf.Pow(fameLevel * 1f / maxFameLevel, ManagerSingleton<DataManager>.Get.db.MissionBalance.NDATimeFactor.value) - 1f);
			completionTime = (int)(completionTime * fameTimeFactor);
		}
		else
		{
			int balanceTimeMin = (int)ManagerSingleton<DataManager>.Get.db.MissionBalance.TimeMinOrder.value;
			int balanceTimeMax = (int)ManagerSingleton<DataManager>.Get.db.MissionBalance.TimeMaxOrder.value;
			int minCompletionTime = completionTimeMin;
			int rangeMin = Mathf.Max(balanceTimeMin, minCompletionTime);
			int rangeMax = Mathf.Max(balanceTimeMax, minCompletionTime);
			// Adding 1 makes the upper bound inclusive. Example: balance 2..5 with
			// completionTimeMin 1 rolls 2 to 5.
			completionTime = UnityEngine.Random.Range(rangeMin, rangeMax + 1);
		}
		CompletionTime = completionTime;
	}

	/// <summary>
	/// Each trend adds (clamped popularity + 1) times the rarity factor, then the trend count times
	/// the trend factor and a base are added. Example: popularities 2 and 0, rarity 10, trend 5,
	/// base 20 give 40 + 10 + 20 = 70.
	/// </summary>
	public float GetScoreValueTotal(List<DB.TrendData> trends)
	{
		float scoreValue = 0f;
		foreach (DB.TrendData trend in trends)
		{
			int popularity = trend.GetPopularity(true);
			popularity = Mathf.Clamp(popularity, 0, ManagerSingleton<SettingsManager>.Get.trendingPopularityColors.Length);
			popularity++;
			scoreValue += popularity * ManagerSingleton<DataManager>.Get.db.MissionBalance.RewardRarityFactor.value;
		}
		float trendsScore = trends.Count * ManagerSingleton<DataManager>.Get.db.MissionBalance.RewardTrendFactor.value;
		return scoreValue + trendsScore + ManagerSingleton<DataManager>.Get.db.MissionBalance.RewardScoreValueBase.value;
	}

	/// <summary>
	/// Graph nodes of type TrendValueNode in graph order; a count mismatch is only logged, and the
	/// list is still returned.
	/// </summary>
	protected List<TrendValueNode> TrendNodes
	{
		get
		{
			List<TrendValueNode> result = (from x in nodes
				where x is TrendValueNode
				select x as TrendValueNode).ToList();
			if (result.Count != orderRequirements)
			{
				Debug.LogError("VisualLogic \"" + base.name + "\" :: orderRequirements has no valid value");
			}
			return result;
		}
	}

	protected List<IntValueNode> IntNodes => (from x in nodes
		where x is IntValueNode
		select x as IntValueNode).ToList();

	/// <summary>
	/// Consumes the caller's list from the front, so it is left shortened. Nodes are filled in
	/// order until either runs out, and any extra rows are ignored.
	/// </summary>
	protected virtual void LoadTrends(List<DB.MissionStateParams> msp)
	{
		trendsRequired = new List<TrendName>();
		List<TrendValueNode> trendNodes = TrendNodes;
		if (msp.Count < trendNodes.Count)
		{
			Debug.LogError("No enough TrendData = " + msp.Count + " for \"" + base.name + "\" orderRequirements = " + trendNodes.Count);
		}
		for (int i = 0; i < trendNodes.Count && msp.Count > 0; i++)
		{
			DB.MissionStateParams missionStateParams = msp[0];
			msp.RemoveAt(0);
			trendNodes[i].value = missionStateParams.trend;
			trendsRequired.Add(missionStateParams.trend);
		}
	}

	/// <summary>
	/// Candidates are item tags plus location tags, shuffled together. One trend is taken per trend
	/// node, each saved as its own params row and added to trendsRequired. missionStateParams must
	/// already exist, which InitializeOrder ensures.
	/// </summary>
	protected virtual List<DB.TrendData> InitializeTrends(ChannelType channel)
	{
		trendsRequired = new List<TrendName>();
		List<DB.TrendData> trends = new List<DB.TrendData>();
		List<DB.TrendData> candidateTrends = new List<DB.TrendData>();
		List<DB.TrendData> availableItemTags = GetAvailableItemTags();
		if (availableItemTags.Count > 0)
		{
			candidateTrends.AddRange(availableItemTags);
		}
		List<DB.TrendData> availableTags = GetAvailableTags(TrendType.Location);
		if (availableTags.Count > 0)
		{
			candidateTrends.AddRange(availableTags);
		}
		candidateTrends.Shuffle();
		List<TrendValueNode> trendNodes = TrendNodes;
		if (candidateTrends.Count < trendNodes.Count)
		{
			Debug.LogError("No enough TrendData = " + candidateTrends.Count + " for \"" + base.name + "\" orderRequirements = " + trendNodes.Count);
		}
		for (int i = 0; i < trendNodes.Count && candidateTrends.Count > 0; i++)
		{
			DB.TrendData trendData = candidateTrends[0];
			candidateTrends.RemoveAt(0);
			trendNodes[i].value = trendData.trend;
			trends.Add(trendData);
			DB.MissionStateParams msp = new DB.MissionStateParams
			{
				trend = trendData.trend,
				mission_id = missionState.id
			};
			ManagerSingleton<DataManager>.Get.db.MissionStateParams.Save(msp, true);
			missionStateParams.Add(msp);
			trendsRequired.Add(trendData.trend);
		}
		return trends;
	}

	public List<TrendName> TrendsRequired => trendsRequired;

	/// <summary>
	/// Trends of the given type that have a variation with any positive quality and that name a
	/// preferred assigner.
	/// </summary>
	protected virtual List<DB.TrendData> GetAvailableTags(TrendType type)
	{
		List<DB.TrendVariation> variations = ManagerSingleton<DataManager>.Get.db.TrendVariation.FillData((DB.TrendVariation tv) => tv.current_quality > 0 || tv.forced_quality > 0 || tv.increased_quality > 0, null, -1, isShuffle: false);
		return ManagerSingleton<DataManager>.Get.db.TrendData.FillData((DB.TrendData td) => td.type == type && variations.Exists((DB.TrendVariation tv) => tv.trend == td.trend) && td.order_preferred_assigner != YoutuberID.None, null, -1, isShuffle: false);
	}

	/// <summary>
	/// A null or empty subTypes list applies no filter.
	/// </summary>
	protected virtual List<DB.TrendData> GetAvailableTags(TrendType type, List<TrendSubType> subTypes)
	{
		List<DB.TrendData> availableTags = GetAvailableTags(type);
		if (subTypes != null && subTypes.Count > 0)
		{
			availableTags.RemoveAll((DB.TrendData x) => !subTypes.Contains(x.sub_type));
		}
		return availableTags;
	}

	/// <summary>
	/// Item trends with positive popularity and a preferred assigner.
	/// </summary>
	protected virtual List<DB.TrendData> GetAvailableItemTags()
	{
		return ManagerSingleton<DataManager>.Get.db.TrendData.FillData((DB.TrendData td) => td.type == TrendType.Item && td.GetPopularity(true) > 0 && td.order_preferred_assigner != YoutuberID.None, null, -1, isShuffle: false);
	}
}
