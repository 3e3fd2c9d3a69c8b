/*
 * Builds a promotion order whose applicant is either a youtuber with a profession trend or a new
 * brand dealer, with each choice saved as a params row. It then picks required trends, dates and a
 * reward scaled from the trends' score. Rewards are money plus bonus, and brand score when a brand
 * was chosen. Loading restores the applicant or brand from the row that carries one, and the
 * trends from the rest.
 */
using System.Collections.Generic;
using UnityEngine;

public class PromotionLogic : OrderLogic
{
	[SerializeField]
	public ChannelType channelType;

	/// <summary>
	/// Money includes the investigated-trend bonus; brand score is granted only when a brand was
	/// chosen as applicant.
	/// </summary>
	public override void ApplyRewards()
	{
		if (MoneyReward > 0f)
		{
			ManagerSingleton<DataManager>.Get.money.AddMoney(GetTotalMoneyReward());
		}
		if (BrandIdReward != BrandID.None)
		{
			ManagerSingleton<DataManager>.Get.network.AddBrandScore(BrandIdReward, BrandXPScore);
		}
	}

	public override bool CanBeGenerated()
	{
		return false;
	}

	protected override void InitializeOrderImpl()
	{
		// The applicant comes first, so its row precedes the trend rows. The rewards computed here
		// replace the value from the base CalculateReward and are then written to missionState.
		ChannelType channel = channelType;
		InitializeApplicant();
		List<DB.TrendData> trends = InitializeTrends(channel);
		InitializeDates(trends);
		InitializeRewards(trends);
		missionState.nda = IsNDA;
		missionState.reward_currency = MoneyReward;
		missionState.reward_brand_score = BrandXPScore;
	}

	protected override void LoadOrderImpl()
	{
		if (missionState != null && missionStateParams != null && missionStateParams.Count > 0 && missionState != null)
		{
			// Only the applicant row written by InitializeApplicant sets youtuber or brand; trend
			// rows set just trend and mission_id.
			DB.MissionStateParams missionStateParams = this.missionStateParams.Find((DB.MissionStateParams x) => x.youtuber != YoutuberID.None || x.brand != BrandID.None);
			if (missionStateParams != null)
			{
				Applicant = missionStateParams.youtuber;
				BrandIdReward = missionStateParams.brand;
			}
			else
			{
				Debug.LogError("No found MissionStateParams with target data");
			}
			LoadTrends(this.missionStateParams.FindAll((DB.MissionStateParams x) => x.trend != TrendName.None));
			MoneyReward = missionState.reward_currency;
			BrandXPScore = missionState.reward_brand_score;
		}
	}

	/// <summary>
	/// Gives two entries when an applicant or brand is set, otherwise only the NDA entry, which is
	/// empty for non-NDA orders.
	/// </summary>
	protected override List<string> GetParametersTitle()
	{
		List<string> titleParameters = new List<string>();
		if (Applicant != YoutuberID.None)
		{
			titleParameters.Add(LocaleManager.getLiteral(ManagerSingleton<DataManager>.Get.db.Youtuber.GetByID(Applicant).name));
		}
		else if (BrandIdReward != BrandID.None)
		{
			titleParameters.Add(LocaleManager.getLiteral(ManagerSingleton<DataManager>.Get.db.Brand.GetByID(BrandIdReward).brand_name));
		}
		titleParameters.Add(IsNDA ? LocaleManager.getLiteral("_quest_promo_nda") : string.Empty);
		return titleParameters;
	}

	/// <summary>
	/// One trend token per required trend, or an empty list before trends are set.
	/// </summary>
	protected override List<string> GetParametersDescription()
	{
		List<string> descriptionParameters = new List<string>();
		if (trendsRequired != null)
		{
			foreach (TrendName item in trendsRequired)
			{
				descriptionParameters.Add("{trend:" + item.ToString() + "}");
			}
			return descriptionParameters;
		}
		return descriptionParameters;
	}

	/// <summary>
	/// One uniform index spans both lists, so each NPC and each dealer slot is equally likely.
	/// Example: 3 NPCs and 2 dealers roll 0 to 4, and 3 or 4 picks a brand. The dealer slot only
	/// decides the kind; the brand itself comes from AddBrandDealer. With neither available, no
	/// applicant row is saved.
	/// </summary>
	private void InitializeApplicant()
	{
		List<YoutuberID> availableNPCs = GetAvailableNPCs();
		List<BrandID> brandDealers = (ManagerSingleton<DataManager>.Get.network.CanAddBrandDealer() ? GetAvailableBrandDealers() : new List<BrandID>());
		if (availableNPCs.Count <= 0 && brandDealers.Count <= 0)
		{
			Debug.LogError("No available YoutuberID neither BrandID");
			return;
		}
		int applicantIndex = Random.Range(0, availableNPCs.Count + brandDealers.Count);
		if (applicantIndex < availableNPCs.Count)
		{
			Applicant = availableNPCs[applicantIndex];
			DB.MissionStateParams missionStateParams = new DB.MissionStateParams
			{
				youtuber = Applicant,
				mission_id = missionState.id
			};
			ManagerSingleton<DataManager>.Get.db.MissionStateParams.Save(missionStateParams, true);
			this.missionStateParams.Add(missionStateParams);
			return;
		}
		BrandIdReward = ManagerSingleton<DataManager>.Get.network.AddBrandDealer();
		DB.MissionStateParams brandStateParams = new DB.MissionStateParams
		{
			brand = BrandIdReward,
			mission_id = missionState.id
		};
		ManagerSingleton<DataManager>.Get.db.MissionStateParams.Save(brandStateParams, true);
		missionStateParams.Add(brandStateParams);
	}

	/// <summary>
	/// Money is the trend score times the currency factor; brand score is computed only when a
	/// brand is the applicant.
	/// </summary>
	private void InitializeRewards(List<DB.TrendData> usedTrends)
	{
		float scoreValueTotal = GetScoreValueTotal(usedTrends);
		MoneyReward = scoreValueTotal * ManagerSingleton<DataManager>.Get.db.MissionBalance.RewardCurrencyFactor.value;
		if (BrandIdReward != BrandID.None)
		{
			BrandXPScore = (int)(scoreValueTotal * ManagerSingleton<DataManager>.Get.db.MissionBalance.RewardBrandFactor.value);
		}
	}

	/// <summary>
	/// Youtubers with a profession trend, except that Ziggy is dropped outside spring and summer.
	/// </summary>
	private List<YoutuberID> GetAvailableNPCs()
	{
		List<DB.Youtuber> youtubers = ManagerSingleton<DataManager>.Get.db.Youtuber.FillData((DB.Youtuber x) => x.profession_trend != TrendName.None, null, -1, isShuffle: false);
		if (youtubers.Exists((DB.Youtuber x) => x.id == YoutuberID.Ziggy) && ManagerSingleton<TimeManager>.Get.Time.Season != ESeasonOfYear.Spring && ManagerSingleton<TimeManager>.Get.Time.Season != ESeasonOfYear.Summer)
		{
			youtubers.RemoveAll((DB.Youtuber x) => x.id == YoutuberID.Ziggy);
		}
		List<YoutuberID> youtuberIds = new List<YoutuberID>();
		foreach (DB.Youtuber item in youtubers)
		{
			youtuberIds.Add(item.id);
		}
		return youtuberIds;
	}

	private List<BrandID> GetAvailableBrandDealers()
	{
		return ManagerSingleton<DataManager>.Get.network.GetAvailableBrandDealers();
	}
}
