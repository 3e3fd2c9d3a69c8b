/*
 * Builds a video request order: it first picks required trends, then a youtuber applicant from
 * those trends' preferred assigners, then dates. The money reward from the base CalculateReward is
 * written to missionState, and rewards pay that money plus the bonus. Generation needs more
 * available tags than orderRequirements, and for ulive also needs a streaming variable to be
 * positive. Loading restores the applicant from the row that carries a youtuber, falls back to a
 * random youtuber, and reloads the trend rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class VideoRequestLogic : OrderLogic
{
	[SerializeField]
	public ChannelType channelType;

	public override void ApplyRewards()
	{
		if (MoneyReward > 0f)
		{
			ManagerSingleton<DataManager>.Get.money.AddMoney(GetTotalMoneyReward());
		}
	}

	public override bool CanBeGenerated()
	{
		// ulive requests stay off until the intro_interactives_streaming_enabled variable is above
		// zero.
		if (channelType == ChannelType.ulive && ManagerSingleton<DataManager>.Get.db.Variable.GetVariable("intro_interactives_streaming_enabled", 0) <= 0)
		{
			return false;
		}
		int itemTagCount = GetAvailableItemTags().Count;
		// Strictly more tags than requirements are needed. Example: orderRequirements 2 with 2
		// item tags fails here, but 1 location tag more makes 3 > 2 and passes.
		if (orderRequirements < itemTagCount)
		{
			return true;
		}
		int locationTagCount = GetAvailableTags(TrendType.Location).Count;
		if (orderRequirements < itemTagCount + locationTagCount)
		{
			return true;
		}
		return false;
	}

	protected override void InitializeOrderImpl()
	{
		// Trends come first because the applicant is drawn from their preferred assigners.
		List<DB.TrendData> usedTrends = InitializeTrends(channelType);
		InitializeApplicant(usedTrends);
		InitializeDates(usedTrends);
		missionState.reward_currency = MoneyReward;
	}

	protected override void LoadOrderImpl()
	{
		if (missionState == null || this.missionStateParams == null || this.missionStateParams.Count <= 0)
		{
			return;
		}
		// The applicant row is the only one with a youtuber; trend rows leave it unset.
		DB.MissionStateParams missionStateParams = this.missionStateParams.Find((DB.MissionStateParams x) => x.youtuber != YoutuberID.None);
		if (missionStateParams != null)
		{
			Applicant = missionStateParams.youtuber;
		}
		else
		{
			Debug.LogError("No found MissionStateParams with YoutuberID data");
		}
		// Also covers a row that exists but holds None, so the title and description lookups
		// always get a youtuber.
		if (Applicant == YoutuberID.None)
		{
			Applicant = ManagerSingleton<DataManager>.Get.db.Youtuber.PickRandomYoutuber(YoutuberID.you);
		}
		LoadTrends(this.missionStateParams.FindAll((DB.MissionStateParams x) => x.trend != TrendName.None));
		MoneyReward = missionState.reward_currency;
	}

	/// <summary>
	/// The layout is the name, an empty slot, then one token per trend; GetParametersDescription
	/// builds the same layout.
	/// </summary>
	protected override List<string> GetParametersTitle()
	{
		List<string> titleParameters = new List<string>();
		titleParameters.Add(LocaleManager.getLiteral(ManagerSingleton<DataManager>.Get.db.Youtuber.GetByID(Applicant).name));
		titleParameters.Add("");
		if (trendsRequired != null)
		{
			foreach (TrendName trend in trendsRequired)
			{
				titleParameters.Add("{trend:" + trend.ToString() + "}");
			}
			return titleParameters;
		}
		return titleParameters;
	}

	protected override List<string> GetParametersDescription()
	{
		List<string> descriptionParameters = new List<string>();
		descriptionParameters.Add(LocaleManager.getLiteral(ManagerSingleton<DataManager>.Get.db.Youtuber.GetByID(Applicant).name));
		descriptionParameters.Add("");
		if (trendsRequired != null)
		{
			foreach (TrendName trend in trendsRequired)
			{
				descriptionParameters.Add("{trend:" + trend.ToString() + "}");
			}
			return descriptionParameters;
		}
		return descriptionParameters;
	}

	/// <summary>
	/// Duplicate assigners are kept, so a youtuber named by two trends is twice as likely.
	/// YoutuberID.Random, whether used when no trend names an assigner or named by a trend itself,
	/// is replaced by PickRandomYoutuber before the row is saved.
	/// </summary>
	private void InitializeApplicant(List<DB.TrendData> usedTrends)
	{
		List<YoutuberID> preferredAssigners = new List<YoutuberID>();
		if (usedTrends != null)
		{
			for (int i = 0; i < usedTrends.Count; i++)
			{
				if (usedTrends[i].order_preferred_assigner != YoutuberID.None)
				{
					preferredAssigners.Add(usedTrends[i].order_preferred_assigner);
				}
			}
		}
		Applicant = (preferredAssigners.Count > 0) ? preferredAssigners[Random.Range(0, preferredAssigners.Count)] : YoutuberID.Random;
		if (Applicant == YoutuberID.Random)
		{
			Applicant = ManagerSingleton<DataManager>.Get.db.Youtuber.PickRandomYoutuber(YoutuberID.you);
		}
		DB.MissionStateParams missionStateParams = new DB.MissionStateParams
		{
			mission_id = missionState.id,
			youtuber = Applicant
		};
		ManagerSingleton<DataManager>.Get.db.MissionStateParams.Save(missionStateParams, true);
		this.missionStateParams.Add(missionStateParams);
	}

	private void InitializeRewards(List<DB.TrendData> usedTrends)
	{
		float scoreValueTotal = GetScoreValueTotal(usedTrends);
		MoneyReward = scoreValueTotal * ManagerSingleton<DataManager>.Get.db.MissionBalance.RewardCurrencyFactor.value;
	}
}
