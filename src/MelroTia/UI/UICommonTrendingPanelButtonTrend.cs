/*
 * A trend box that adds a button and a selection image, and colors its background from
 * SettingsManager's popularity color table. It keeps the trend id so selecting and deselecting can
 * recolor it later, with selection using the next level up.
 */
using DB;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI {
	public class UICommonTrendingPanelButtonTrend : UICommonTrendingPanelTrend {
		public UIButtonBase trendButton;
		[SerializeField] private Image trendSelectedImage;

		private TrendName currentTrend;

		public override int SetTrend(TrendName trendId, bool show_combo = true, int forced_popularity = -1, bool showCapturedAsWasted = false) {
			currentTrend = trendId;

			// Stays 0 when the trend has no data.
			TrendPopularity = 0;
			TrendData trendData = DataManager.get.db.TrendData.GetByTrend(currentTrend);
			if(trendData != null) {
				m_name.text = "#" + trendData.GetTrendLiteral();

				// Popularity is clamped into the color table range, so with 5 colors a popularity
				// of 7 becomes 4; a forced_popularity of 0 or more replaces it without clamping.
				int p = Mathf.Clamp(trendData.GetPopularity(true), 0, SettingsManager.get.trendingPopularityColors.Length - 1);
				if(forced_popularity >= 0) {
					p = forced_popularity;
				}

				if(SettingsManager.get.trendingPopularityColors[p] != null) {
					background.color = SettingsManager.get.trendingPopularityColors[p].color2;
				}
				TrendPopularity = p;

				return p;
			}
			return 0;
		}

		public void SelectButton()
		{
			trendSelectedImage.enabled = true;

			TrendData trendData = DataManager.get.db.TrendData.GetByTrend(currentTrend);
			if (trendData != null)
			{
				// Selected shows the color one level above the popularity, clamped so the top
				// stays at the last entry: with 5 colors, popularity 4 gives 5, which clamps to 4.
				int p = Mathf.Clamp(trendData.GetPopularity(true) + 1, 0, SettingsManager.get.trendingPopularityColors.Length - 1);
				
				if (SettingsManager.get.trendingPopularityColors[p] != null)
				{
					background.color = SettingsManager.get.trendingPopularityColors[p].color2;
				}			
			}
		}

		public void DeSelectButton()
		{
			trendSelectedImage.enabled = false;

			TrendData trendData = DataManager.get.db.TrendData.GetByTrend(currentTrend);
			if (trendData != null)
			{
				int p = Mathf.Clamp(trendData.GetPopularity(true), 0, SettingsManager.get.trendingPopularityColors.Length - 1);

				if (SettingsManager.get.trendingPopularityColors[p] != null)
				{
					background.color = SettingsManager.get.trendingPopularityColors[p].color2;
				}
			}
		}
	}
}
