/*
 * Lists the day's trends through the shared trending panel, refreshed on enable or through
 * UpdateTrends. When the panel shows fewer trends than exist, a "+N" badge gives the count left
 * out.
 */
using TMPro;
using UnityEngine;

namespace MelroTia.UI
{
	public class UIHUDTrendsPanel : MonoBehaviour
	{
		[SerializeField]
		private UICommonTrendingPanel trendingPanel;

		[SerializeField]
		private GameObject extraTrendsHidden;

		[SerializeField]
		private TextMeshProUGUI extraTrendsHiddenText;

		private void OnEnable()
		{
			UpdateTrends();
		}

		public void UpdateTrends()
		{
			trendingPanel.ClearTrends();
			trendingPanel.AddTrends(ManagerSingleton<DataManager>.get.trends.DailyTrends, false, 3, false);
			if (extraTrendsHidden != null)
			{
				// With 5 daily trends and 3 shown, the badge reads "+2"; a count of zero or less
				// hides it.
				int hiddenCount = ManagerSingleton<DataManager>.get.trends.DailyTrends.Count - trendingPanel.GetNumTrends();
				if (hiddenCount > 0)
				{
					extraTrendsHidden.SetActive(value: true);
					if (extraTrendsHiddenText != null)
					{
						extraTrendsHiddenText.text = "+" + hiddenCount;
					}
				}
				else
				{
					extraTrendsHidden.SetActive(value: false);
				}
			}
		}
	}
}
