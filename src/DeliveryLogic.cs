/*
 * Builds a delivery order: it picks one story NPC at Friend relation or better and a shop scene
 * other than that NPC's preferred store. It saves both in one MissionStateParams row and pushes
 * them into the graph's scene and youtuber value nodes. The money reward comes from the base
 * CalculateReward and is restored from missionState on load. Generation is blocked on Sundays and
 * forced while the player's money is below a threshold.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeliveryLogic : OrderLogic
{
	private DB.MissionStateParams msp;

	/// <summary>
	/// Strict threshold: with the default 1000, a balance of 999 forces generation and 1000 does
	/// not.
	/// </summary>
	public int forcedWithLessThanMoney = 1000;

	public override bool IsGenerationForced()
	{
		return ManagerSingleton<DataManager>.Get.money.GetMoney() < forcedWithLessThanMoney;
	}

	public override void ApplyRewards()
	{
		if (MoneyReward <= 0f)
		{
			return;
		}
		Debug.Log("Apply money rewards for \"" + base.name + "\": " + GetTotalMoneyReward());
		ManagerSingleton<DataManager>.Get.money.AddMoney(GetTotalMoneyReward());
	}

	public override bool CanBeGenerated()
	{
		if (ManagerSingleton<TimeManager>.Get.Time.DayOfWeek == (int)EDayOfWeek.Sunday)
		{
			return false;
		}
		// InitializeOrderImpl relies on this check, because it takes the first Friend-level NPC
		// from the same list.
		return GetAvailableNPC().Exists((DB.Youtuber you) => you.relation_level >= SocialRelationLevel.Friend);
	}

	protected override void InitializeOrderImpl()
	{
		List<DB.Youtuber> availableYoutubers = GetAvailableNPC();
		availableYoutubers.Shuffle();
		// Shuffling first makes Find return a random qualifying NPC rather than always the same
		// one; a null result would fail on the next lines.
		DB.Youtuber character = availableYoutubers.Find((DB.Youtuber you) => you.relation_level >= SocialRelationLevel.Friend);
		List<DB.Scene> availableScenes = GetAvailableScenes();
		// Excludes the NPC's own store, so the delivery always targets a different shop.
		availableScenes.RemoveAll((DB.Scene s) => s.id == character.preferred_store);
		SceneType scene = availableScenes[UnityEngine.Random.Range(0, availableScenes.Count)].id;
		// This local shadows the msp field; LoadData copies it into the field.
		DB.MissionStateParams msp = new DB.MissionStateParams
		{
			mission_id = missionState.id,
			youtuber = character.id,
			scene = scene
		};
		ManagerSingleton<DataManager>.Get.db.MissionStateParams.Save(msp, true);
		missionStateParams.Add(msp);
		LoadData(msp);
		InitializeDates();
	}

	/// <summary>
	/// Shared by initialize and load; it restores Applicant, the map spot and the graph node values
	/// from one params row. If the scene has no map spot, worldMapSpot keeps its previous value.
	/// </summary>
	private void LoadData(DB.MissionStateParams _msp)
	{
		msp = _msp;
		Applicant = msp.youtuber;
		DB.WorldMapSpot worldMapSpot = ManagerSingleton<DataManager>.Get.db.WorldMapSpot.GetByScene(msp.scene);
		if (worldMapSpot != null)
		{
			base.worldMapSpot = worldMapSpot.id;
		}
		GetNodes<SceneValueNode>().ForEach(delegate(SceneValueNode sv)
		{
			sv.value = msp.scene;
		});
		GetNodes<YoutuberIDValueNode>().ForEach(delegate(YoutuberIDValueNode sv)
		{
			sv.value = msp.youtuber;
		});
	}

	protected override List<string> GetParametersTitle()
	{
		return new List<string>
		{
			LocaleManager.getLiteral(ManagerSingleton<DataManager>.Get.db.Youtuber.GetByID(Applicant).name)
		};
	}

	protected override List<string> GetParametersDescription()
	{
		return new List<string>
		{
			LocaleManager.getLiteral(ManagerSingleton<DataManager>.Get.db.Scene.GetByID(msp.scene).locale_name),
			LocaleManager.getLiteral(ManagerSingleton<DataManager>.Get.db.Youtuber.GetByID(Applicant).name)
		};
	}

	protected override void LoadOrderImpl()
	{
		// Only the first params row is read, since InitializeOrderImpl saves exactly one row for
		// this order type.
		if (missionState != null && missionStateParams.Count != 0)
		{
			DB.MissionStateParams _msp = missionStateParams[0];
			if (_msp != null)
			{
				LoadData(_msp);
				MoneyReward = missionState.reward_currency;
			}
		}
	}

	private void InitializeRewards(List<DB.TrendData> usedTrends)
	{
		MoneyReward = ManagerSingleton<DataManager>.Get.db.MissionBalance.DeliveryMoney.value;
	}
}
