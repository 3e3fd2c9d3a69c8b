/*
 * Lets a plant be watered once per game day, with the day taken as the floor of TimeManager's time
 * value and compared with a stored variable. InitImpl enables the pre- or post-watering
 * interaction based on whether today matches. WaterPlant stores the day, increments a watering
 * count and shows a heart tooltip.
 */
using UnityEngine;
using MelroTia.Dialogues;

public class WaterMobsterPlant : NorsatixInitializer
{
	public GameObject cosmetic;

	public GlobalVars globalVar;

	public GlobalVars wateredTodayGlobalVar;

	public GlobalVars GigiWateredCompleted;

	public DialogueGraph noMoreWaterDialog;

	public InteractiveContextualPositionAnchor preWatering;

	public InteractiveMultipleContextualCustom postWatering;

	public bool testAnim;

	protected override void InitImpl()
	{
		// For example, a time value of 12.7 is day 12.
		int today = Mathf.FloorToInt(ManagerSingleton<TimeManager>.get.Time.Value);
		int lastWateredDay = ManagerSingleton<DataManager>.get.db.Variable.GetVariable(wateredTodayGlobalVar.ToString());
		if (today != lastWateredDay)
		{
			preWatering.enabled = true;
			postWatering.enabled = false;
		}
		else
		{
			preWatering.enabled = false;
			postWatering.enabled = true;
		}
	}

	public void WaterPlant()
	{
		int today = Mathf.FloorToInt(ManagerSingleton<TimeManager>.get.Time.Value);
		int lastWateredDay = ManagerSingleton<DataManager>.get.db.Variable.GetVariable(wateredTodayGlobalVar.ToString());
		if (today != lastWateredDay)
		{
			ManagerSingleton<DataManager>.get.db.Variable.SetVariable(wateredTodayGlobalVar.ToString(), today);
			int timesWatered = ManagerSingleton<DataManager>.get.db.Variable.GetVariable(globalVar.ToString());
			// Holds the count before the increment, so a count of 3 makes the tooltip go from 3 to
			// 4 on a 0 to 10 scale.
			int tooltipValue = timesWatered;
			ManagerSingleton<DataManager>.get.db.Variable.SetVariable(globalVar.ToString(), ++timesWatered);
			// The GigiWateredCompleted variable being zero lets the YoutuberID.Gigi relation
			// upgrade only once. The current time is then stored in that variable.
			if (timesWatered >= 1 && ManagerSingleton<DataManager>.get.db.Variable.GetVariable(GigiWateredCompleted.ToString()) == 0)
			{
				ManagerSingleton<DataManager>.get.relations.ModifyRelation(YoutuberID.Gigi, upgradeRelation: true);
				ManagerSingleton<DataManager>.get.db.Variable.SetVariable(GigiWateredCompleted.ToString(), (int)ManagerSingleton<TimeManager>.get.Time.Value);
			}
			UIWorldTooltipsHeart worldHeart = ManagerSingleton<UIManager>.get.WorldTooltips.GetWorldHeart(cosmetic.GetInstanceID(), cosmetic.transform.position);
			worldHeart.SetTooltipIcon(cosmetic, tooltipValue, timesWatered, 0, 10);
		}
		// Runs even when the plant was already watered today. testAnim keeps the pre-watering
		// interaction enabled so it can be repeated.
		if (!testAnim)
		{
			preWatering.enabled = false;
			postWatering.enabled = true;
		}
	}

	public void ShowDialogEnoughWater()
	{
		GameStateDialogue.LaunchDialogue(noMoreWaterDialog, YoutuberID.Drone, force_speaker: false, null, applyTalkInteraction: true);
	}
}
