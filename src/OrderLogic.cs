using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XNode;

public abstract class OrderLogic : MissionLogic
{
	[SerializeField]
	public int completionTimeMin = 1;

	[SerializeField]
	public OrderType orderType;

	[SerializeField]
	public int minSubs;

	[SerializeField]
	public int maxSubs;

	public TimeFrame validDays;

	public int orderRequirements;

	[HideInInspector]
	public bool IsNDA;

	[SerializeField]
	public YoutuberID Applicant;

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

	protected List<DB.MissionStateParams> missionStateParams;

	protected List<TrendName> trendsRequired;

	[NonSerialized]
	public float MoneyReward;

	public abstract bool CanBeGenerated();

	protected abstract void InitializeOrderImpl();

	protected abstract void LoadOrderImpl();

	public abstract void ApplyRewards();

	public float GetTotalMoneyReward()
	{
		return MoneyReward + (float)GetBonusMoneyReward();
	}

	public int GetBonusMoneyReward()
	{
		int num = 0;
		if (trendsRequired == null)
		{
			return 0;
		}
		foreach (TrendName item in trendsRequired)
		{
			DB.TrendData byTrend = ManagerSingleton<DataManager>.Get.db.TrendData.GetByTrend(item);
			if (byTrend == null || (byTrend.sub_type != TrendSubType.VideoGame && byTrend.sub_type != TrendSubType.RetroVideoGame))
			{
				continue;
			}
			DB.ItemData byTrend2 = ManagerSingleton<DataManager>.Get.db.ItemData.GetByTrend(item);
			if (byTrend2 == null)
			{
				continue;
			}
			List<TrendName> list = new List<TrendName>();
			list.Add(byTrend2.trend_0);
			list.Add(byTrend2.trend_1);
			list.Add(byTrend2.trend_2);
			foreach (TrendName item2 in list)
			{
				if (item2 != 0)
				{
					DB.TrendInvestigation byTrend3 = ManagerSingleton<DataManager>.Get.db.TrendInvestigation.GetByTrend(item2);
					if (byTrend3 != null)
					{
						DB.TrendInvestigationLevels byID = ManagerSingleton<DataManager>.Get.db.TrendInvestigationLevels.GetByID(byTrend3.level);
						if (byID != null)
						{
							num += byID.bonus_orders;
						}
					}
				}
			}
		}
		return Mathf.FloorToInt(MoneyReward * (float)num / 100f);
	}

	public virtual bool IsGenerationForced()
	{
		return false;
	}

	public void InitializeOrder()
	{
		missionState = new DB.MissionState(this);
		ManagerSingleton<DataManager>.Get.db.MissionState.Save(missionState, true);
		missionStateParams = new List<DB.MissionStateParams>();
		CalculateReward();
		InitializeOrderImpl();
	}

	private void CalculateReward()
	{
		if (minSubsReward == 0 && maxSubsReward == 0)
		{
			MoneyReward = maxMoneyReward;
		}
		else
		{
			int val = ManagerSingleton<DataManager>.Get.utubeChannel.followers;
			if (val < minSubsReward)
			{
				val = minSubsReward;
			}
			else if (val > maxSubsReward)
			{
				val = maxSubsReward;
			}
			float num = 1f + ManagerSingleton<DataManager>.Get.db.Badges.GetBadgeValueAsDecimal(BadgeType.OnRoute);
			val = (int)((float)val * num);
			MoneyReward = MathHelpers.RoundInt(MathHelpers.SetRange(val, minSubsReward, maxSubsReward, minMoneyReward, maxMoneyReward), 10);
		}
		missionState.reward_currency = MoneyReward;
	}

	public void LoadOrder(int missionstate_id)
	{
		missionState = ManagerSingleton<DataManager>.Get.db.MissionState.GetByID(missionstate_id);
		missionStateParams = ManagerSingleton<DataManager>.Get.db.MissionStateParams.FillByMission_Id(missionstate_id);
		LoadOrderImpl();
	}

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

	public List<DB.Scene> GetAvailableScenes()
	{
		if (ManagerSingleton<DataManager>.Get.drone.IsFeatureUnlocked(DroneFeature.StealthMode))
		{
			return ManagerSingleton<DataManager>.Get.db.Scene.FillData((DB.Scene s) => s.enabled && s.is_shop && s.id != 0, null, -1, isShuffle: false);
		}
		return ManagerSingleton<DataManager>.Get.db.Scene.FillData((DB.Scene s) => s.enabled && s.is_shop && s.id != 0 && !s.is_dron_restricted, null, -1, isShuffle: false);
	}

	public List<DB.Youtuber> GetAvailableNPC()
	{
		return ManagerSingleton<DataManager>.Get.db.Youtuber.FillData((DB.Youtuber y) => y.availableForOrders && y.isStoryNPC, null, -1, isShuffle: false);
	}

	public virtual void InitializeDates(List<DB.TrendData> trends = null)
	{
		int val;
		if (IsNDA)
		{
			int num = (int)ManagerSingleton<DataManager>.Get.db.MissionBalance.TimeMinOrder.value;
			int num2 = (int)ManagerSingleton<DataManager>.Get.db.MissionBalance.TimeMaxOrder.value;
			int val2 = completionTimeMin;
			int minInclusive = Math.Max(num, val2);
			int maxExclusive = Math.Max(num2, val2);
			val = UnityEngine.Random.Range(minInclusive, maxExclusive);
			int fameLevel = ManagerSingleton<DataManager>.Get.progress.FameLevel;
			int maxFameLevel = ManagerSingleton<DataManager>.Get.progress.MaxFameLevel;
			float x = Mathf.Abs(Mathf.Pow((float)fameLevel * 1f / (float)maxFameLevel, ManagerSingleton<DataManager>.Get.db.MissionBalance.NDATimeFactor.value) - 1f);
			val = (int)((float)val * x);
		}
		else
		{
			int num3 = (int)ManagerSingleton<DataManager>.Get.db.MissionBalance.TimeMinOrder.value;
			int num4 = (int)ManagerSingleton<DataManager>.Get.db.MissionBalance.TimeMaxOrder.value;
			int val3 = completionTimeMin;
			int a = Mathf.Max(num3, val3);
			int b = Mathf.Max(num4, val3);
			val = UnityEngine.Random.Range(a, b + 1);
		}
		CompletionTime = val;
	}

	public float GetScoreValueTotal(List<DB.TrendData> trends)
	{
		float num = 0f;
		foreach (DB.TrendData trend in trends)
		{
			int num2 = trend.GetPopularity(true);
			num2 = Mathf.Clamp(num2, 0, ManagerSingleton<SettingsManager>.Get.trendingPopularityColors.Length);
			num2++;
			num += (float)num2 * ManagerSingleton<DataManager>.Get.db.MissionBalance.RewardRarityFactor.value;
		}
		float num3 = (float)trends.Count * ManagerSingleton<DataManager>.Get.db.MissionBalance.RewardTrendFactor.value;
		return num + num3 + ManagerSingleton<DataManager>.Get.db.MissionBalance.RewardScoreValueBase.value;
	}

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

	protected virtual void LoadTrends(List<DB.MissionStateParams> msp)
	{
		trendsRequired = new List<TrendName>();
		List<TrendValueNode> list = TrendNodes;
		if (msp.Count < list.Count)
		{
			Debug.LogError("No enough TrendData = " + msp.Count + " for \"" + base.name + "\" orderRequirements = " + list.Count);
		}
		for (int i = 0; i < list.Count && msp.Count > 0; i++)
		{
			DB.MissionStateParams missionStateParams = msp[0];
			msp.RemoveAt(0);
			list[i].value = missionStateParams.trend;
			trendsRequired.Add(missionStateParams.trend);
		}
	}

	protected virtual List<DB.TrendData> InitializeTrends(ChannelType channel)
	{
		trendsRequired = new List<TrendName>();
		List<DB.TrendData> list = new List<DB.TrendData>();
		List<DB.TrendData> list2 = new List<DB.TrendData>();
		List<DB.TrendData> availableItemTags = GetAvailableItemTags();
		if (availableItemTags.Count > 0)
		{
			list2.AddRange(availableItemTags);
		}
		List<DB.TrendData> availableTags = GetAvailableTags(TrendType.Location);
		if (availableTags.Count > 0)
		{
			list2.AddRange(availableTags);
		}
		list2.Shuffle();
		List<TrendValueNode> list3 = TrendNodes;
		if (list2.Count < list3.Count)
		{
			Debug.LogError("No enough TrendData = " + list2.Count + " for \"" + base.name + "\" orderRequirements = " + list3.Count);
		}
		for (int i = 0; i < list3.Count && list2.Count > 0; i++)
		{
			DB.TrendData trendData = list2[0];
			list2.RemoveAt(0);
			list3[i].value = trendData.trend;
			list.Add(trendData);
			DB.MissionStateParams msp = new DB.MissionStateParams
			{
				trend = trendData.trend,
				mission_id = missionState.id
			};
			ManagerSingleton<DataManager>.Get.db.MissionStateParams.Save(msp, true);
			missionStateParams.Add(msp);
			trendsRequired.Add(trendData.trend);
		}
		return list;
	}

	public List<TrendName> TrendsRequired => trendsRequired;

	protected virtual List<DB.TrendData> GetAvailableTags(TrendType type)
	{
		List<DB.TrendVariation> variations = ManagerSingleton<DataManager>.Get.db.TrendVariation.FillData((DB.TrendVariation tv) => tv.current_quality > 0 || tv.forced_quality > 0 || tv.increased_quality > 0, null, -1, isShuffle: false);
		return ManagerSingleton<DataManager>.Get.db.TrendData.FillData((DB.TrendData td) => td.type == type && variations.Exists((DB.TrendVariation tv) => tv.trend == td.trend) && td.order_preferred_assigner != YoutuberID.None, null, -1, isShuffle: false);
	}

	protected virtual List<DB.TrendData> GetAvailableTags(TrendType type, List<TrendSubType> subTypes)
	{
		List<DB.TrendData> availableTags = GetAvailableTags(type);
		if (subTypes != null && subTypes.Count > 0)
		{
			availableTags.RemoveAll((DB.TrendData x) => !subTypes.Contains(x.sub_type));
		}
		return availableTags;
	}

	protected virtual List<DB.TrendData> GetAvailableItemTags()
	{
		return ManagerSingleton<DataManager>.Get.db.TrendData.FillData((DB.TrendData td) => td.type == TrendType.Item && td.GetPopularity(true) > 0 && td.order_preferred_assigner != YoutuberID.None, null, -1, isShuffle: false);
	}
}
