/*
 * Holds serialized house configuration and answers house queries from it: random startup furniture
 * per town, upgrade requirements and companion furniture. The current level is read from and
 * written to DataManager's HomeUpgradeFlag, and NextLevel, HasNextLevel and the requirement
 * lookups all derive from it. IncrementHouse ties these together by charging money, advancing the
 * flag, notifying DataManager and broadcasting an event.
 */
using System;
using UnityEngine;
using DB;

[Serializable]
public class HouseDataManager
{
	/// <summary>
	/// Returns null for any town other than Port, CityHall and Center; each listed town draws a
	/// random set.
	/// </summary>
	public StartupFurniture[] GetStartupFurniture(Town currentTown)
	{
		switch (currentTown)
		{
		case Town.Port:
			return this.startupSetsPort.GetRandSet();
		case Town.CityHall:
			return this.startupSetsCityhall.GetRandSet();
		case Town.Center:
			return this.startupSetsCenter.GetRandSet();
		default:
			return null;
		}
	}

	public int PriceHomeLocation
	{
		get
		{
			return this.priceChangeHomeLocation;
		}
	}

	public HouseRequeriments[] HouseRequeriments
	{
		get
		{
			return this.houseRequeriments;
		}
	}

	public HouseLevel CurrentLevel
	{
		get
		{
			return ManagerSingleton<DataManager>.get.HomeUpgradeFlag;
		}
	}

	public HouseLevel NextLevel
	{
		get
		{
			// HouseD is the top level, so NextLevel equals CurrentLevel there, which is what makes
			// HasNextLevel false.
			if (this.CurrentLevel == HouseLevel.HouseD)
			{
				return HouseLevel.HouseD;
			}
			// Levels act as single bit flags; shifting left by one moves to the next, so a value
			// of 2 becomes 4.
			return (HouseLevel)((int)this.CurrentLevel << 1);
		}
	}

	public bool HasNextLevel
	{
		get
		{
			return this.CurrentLevel != this.NextLevel;
		}
	}

	public HouseRequeriments GetNextReq()
	{
		return Array.Find<HouseRequeriments>(this.houseRequeriments, (HouseRequeriments hr) => hr.level == this.NextLevel);
	}

	public HouseRequeriments GetHomeActiveReq()
	{
		// Matches on the saved house_level rather than on HomeUpgradeFlag.
		return Array.Find<HouseRequeriments>(this.houseRequeriments, (HouseRequeriments hr) => hr.level == ManagerSingleton<DataManager>.get.saveGame.house_level);
	}

	public HouseRequeriments GetLastPurchaseReq()
	{
		return Array.Find<HouseRequeriments>(this.houseRequeriments, (HouseRequeriments hr) => hr.level == this.CurrentLevel);
	}

	public int GetNumWorkbenches()
	{
		HouseRequeriments homeActiveReq = this.GetHomeActiveReq();
		if (homeActiveReq == null)
		{
			return 0;
		}
		return homeActiveReq.numWorkbenches;
	}

	public bool IncrementHouse()
	{
		if (this.HasNextLevel)
		{
			HouseRequeriments homeActiveReq = this.GetHomeActiveReq();
			if (homeActiveReq != null)
			{
				// The price comes from the active requirement, reduced by the Handyman badge
				// fraction: money 1000 with a badge value of 0.25 gives 750.
				int upgradePrice = Mathf.RoundToInt(homeActiveReq.money * (1f - ManagerSingleton<DataManager>.get.db.Badges.GetBadgeValueAsDecimal(BadgeType.Handyman)));
				if (ManagerSingleton<DataManager>.get.money.SpendMoney(upgradePrice))
				{
					// Setting the flag advances CurrentLevel, which every level property reads.
					ManagerSingleton<DataManager>.get.HomeUpgradeFlag = this.NextLevel;
					ManagerSingleton<DataManager>.get.NewHouseLevelPurchased(this.NextLevel);
					GameEvent gameEvent = this.houseUpgradeRequest;
					if (gameEvent != null)
					{
						gameEvent.Broadcast();
					}
					return true;
				}
				// Only a failed payment raises this error; the notification expires one time unit
				// after now.
				DB.Notification notification = new DB.Notification
				{
					expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1f,
					extra_data = string.Empty,
					notification_queue = NotificationQueueType.GameError,
					text = LocaleManager.getLiteral("_error_not_enough_money", Array.Empty<string>())
				};
				ManagerSingleton<NotificationManager>.get.AddNotification(notification, true);
			}
		}
		// Also reached when there is no next level or no requirement for the saved level, without
		// any notification.
		return false;
	}

	public CompanionFurnitures GetCompanionFurnitures(YoutuberID youtuberID)
	{
		// None gets null, while a companion with no entry falls back to defCompanionFurnitures.
		if (youtuberID == YoutuberID.None)
		{
			return null;
		}
		for (int i = 0; i < this.companionFurnitures.Length; i++)
		{
			if (this.companionFurnitures[i].companion == youtuberID)
			{
				return this.companionFurnitures[i];
			}
		}
		return this.defCompanionFurnitures;
	}

	[SerializeField]
	private GameEvent houseUpgradeRequest;

	[SerializeField]
	private HouseDataManager.StartupSets startupSetsCenter;

	[SerializeField]
	private HouseDataManager.StartupSets startupSetsPort;

	[SerializeField]
	private HouseDataManager.StartupSets startupSetsCityhall;

	[SerializeField]
	private CompanionFurnitures[] companionFurnitures;

	[SerializeField]
	private CompanionFurnitures defCompanionFurnitures;

	[SerializeField]
	private int priceChangeHomeLocation;

	[SerializeField]
	private HouseRequeriments[] houseRequeriments;

	[Serializable]
	private struct StartupSet
	{
		public StartupFurniture[] GetSetup()
		{
			return this.startupFurniture;
		}

		[SerializeField]
		private StartupFurniture[] startupFurniture;
	}

	[Serializable]
	private struct StartupSets
	{
		public StartupFurniture[] GetRandSet()
		{
			// Random.Range with integer bounds excludes the upper bound, so any set index can be
			// chosen.
			return this.startupSets[UnityEngine.Random.Range(0, this.startupSets.Length)].GetSetup();
		}

		public StartupFurniture[] GetSet(int numSet)
		{
			// Out-of-range numbers clamp to the nearest set: 5 with three sets gives index 2, and
			// -1 gives 0.
			numSet = Mathf.Clamp(numSet, 0, this.startupSets.Length - 1);
			return this.startupSets[numSet].GetSetup();
		}

		[SerializeField]
		private HouseDataManager.StartupSet[] startupSets;
	}
}
