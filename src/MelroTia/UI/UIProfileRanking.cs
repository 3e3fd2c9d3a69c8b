/*
 * Fills the profile's ranking card: the tier bar colour, icon and name for the given level, the
 * current and next tier icons, and three daily goals for subscribers, ranking trend and setup
 * worth. Each goal takes its starting value from the unlocked-milestones data, along with a
 * formatter that writes "current / goal".
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
	public class UIProfileRanking : MonoBehaviour
	{
		[SerializeField] private GameObject _anchorTier;
		[SerializeField] private Image _barTier;
		[SerializeField] private Image _iconTier;
		[SerializeField] private TextMeshProUGUI _textTier;
		[SerializeField] private Image currentTier;
		[SerializeField] private Image nextTier;
		[SerializeField] private UIDailySummaryGoal subs;
		[SerializeField] private UIDailySummaryGoal setupWorth;
		[SerializeField] private UIDailySummaryGoal ranking;

		public void Init(YoutuberLevel level, int followers)
		{
			UpdateTierUI(level);

			subs.Init(ManagerSingleton<DataManager>.instance.db.GoalsMilestonesUnlocked.InitDayFollowers, GoalMilestone.Subs, (current, goal) => LocaleManager.formatNumber(current) + " / " + LocaleManager.formatNumber(goal));

			// Both sides use the localized top-position text, so a current value of 12 and a goal
			// of 5 read as two localized positions joined by " / ".
			ranking.Init(ManagerSingleton<DataManager>.instance.db.GoalsMilestonesUnlocked.InitDayRanking, GoalMilestone.RankTrend, (current, goal) => LocaleManager.getLiteral("_ui_ranking_top_position", current.ToString()) + " / " + LocaleManager.getLiteral("_ui_ranking_top_position", goal.ToString()));
			
			setupWorth.Init(ManagerSingleton<DataManager>.instance.db.GoalsMilestonesUnlocked.InitDaySetupW, GoalMilestone.SetupWorth, (current, goal) => LocaleManager.formatNumber(current) + " / " + LocaleManager.formatNumber(goal));
		}

		private void UpdateTierUI(YoutuberLevel level)
		{
			_barTier.color = ManagerSingleton<UIManager>.instance.GetTierColor(level);
			_iconTier.sprite = ManagerSingleton<IconsManager>.instance.GetYoutuberLevelIcon(level, true);
			// The icon is hidden when the level has no icon.
			_iconTier.gameObject.SetActive(_iconTier.sprite != null);
			// The locale key uses the lower-cased level name; level BlueDiamond reads
			// "_ui_youtubertier_bluediamond".
			_textTier.text = LocaleManager.getLiteral("_ui_youtubertier_" + level.ToString().ToLower());
			_anchorTier.SetActive(true);
			
			//Ranking Progression
			currentTier.sprite = ManagerSingleton<IconsManager>.instance.GetYoutuberLevelIcon(level, true);
			// BlueDiamond shows no next tier; for any other level the next icon belongs to the
			// following enum value.
			if (level == YoutuberLevel.BlueDiamond)
			{
				nextTier.enabled = false;
				return;
			}
			nextTier.enabled = true;
			nextTier.sprite = ManagerSingleton<IconsManager>.instance.GetYoutuberLevelIcon(level + 1, true);
		}

		private void UpdateSubsUI(YoutuberLevel level, int followers)
		{
		}
	}
}
