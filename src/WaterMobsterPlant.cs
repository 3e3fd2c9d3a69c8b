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
		int num = Mathf.FloorToInt(ManagerSingleton<TimeManager>.@get.Time.Value);
		int variable = ManagerSingleton<DataManager>.@get.db.Variable.GetVariable(wateredTodayGlobalVar.ToString());
		if (num != variable)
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
		int num = Mathf.FloorToInt(ManagerSingleton<TimeManager>.@get.Time.Value);
		int variable = ManagerSingleton<DataManager>.@get.db.Variable.GetVariable(wateredTodayGlobalVar.ToString());
		if (num != variable)
		{
			ManagerSingleton<DataManager>.@get.db.Variable.SetVariable(wateredTodayGlobalVar.ToString(), num);
			int variable2 = ManagerSingleton<DataManager>.@get.db.Variable.GetVariable(globalVar.ToString());
			int tooltipValue = variable2;
			ManagerSingleton<DataManager>.@get.db.Variable.SetVariable(globalVar.ToString(), ++variable2);
			if (variable2 >= 1 && ManagerSingleton<DataManager>.@get.db.Variable.GetVariable(GigiWateredCompleted.ToString()) == 0)
			{
				ManagerSingleton<DataManager>.@get.relations.ModifyRelation(YoutuberID.Gigi, upgradeRelation: true);
				ManagerSingleton<DataManager>.@get.db.Variable.SetVariable(GigiWateredCompleted.ToString(), (int)ManagerSingleton<TimeManager>.@get.Time.Value);
			}
			UIWorldTooltipsHeart worldHeart = ManagerSingleton<UIManager>.@get.WorldTooltips.GetWorldHeart(cosmetic.GetInstanceID(), cosmetic.transform.position);
			worldHeart.SetTooltipIcon(cosmetic, tooltipValue, variable2, 0, 10);
		}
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
