using System.Collections.Generic;
using DB;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI {
	// One trend badge: "#name" over the colour of its popularity, with the combo, photo-capture
	// (free or already used today) and Instalife marks.
	public class UICommonTrendingPanelTrend : MonoBehaviour {
		[SerializeField] protected TextMeshProUGUI m_name;
		[SerializeField] protected Image background;
		[SerializeField] private GameObject comboInfo;
		[SerializeField] private GameObject trendInfo;
		public GameObject bufoActive;
		public GameObject bufoUsed;
		public GameObject instalifeInfo;

		public TrendData Data { get; private set; }
		// Index into SettingsManager.trendingPopularityColors (0..5).
		public int TrendPopularity { get; protected set; }

		private TrendName _trend;
		private string _customName;

		public TrendName GetTrend() {
			return _trend;
		}

		// forceTrend shows a trend already captured today as still live.
		public int SetTrend(TrendName trendId, bool show_combo, bool forceTrend) {
			return SetTrend(trendId, show_combo, -1, !forceTrend);
		}

		public virtual int SetTrend(TrendName trendId, bool show_combo = true, int forced_popularity = -1, bool showCapturedAsWasted = false) {
			_trend = trendId;
			_customName = null;
			TrendPopularity = 0;
			Data = DataManager.get.db.TrendData.GetByTrend(trendId);
			if (Data == null) {
				return 0;
			}
			int p = forced_popularity >= 0 ? forced_popularity : Data.GetPopularity(true);
			SetPopularity(p);
			bool used = Data.capturable && DataManager.get.trends.IsUsedTrendToday(trendId);
			SetMark(comboInfo, show_combo && Data.HasCombo());
			SetMark(bufoActive, Data.capturable && !(used && showCapturedAsWasted));
			SetMark(bufoUsed, used && showCapturedAsWasted);
			SetMark(instalifeInfo, Data.instapost_author != YoutuberID.None);
			RefreshTrendText();
			return TrendPopularity;
		}

		// A trend drawn with a given popularity (None: the lowest colour) and, optionally, its own text.
		public void SetCustomTrend(TrendData data, global::TrendPopularity popularity, string customName = null) {
			Data = data;
			_trend = data != null ? data.trend : TrendName.None;
			_customName = customName;
			SetPopularity((int)popularity - 1);
			SetMark(comboInfo, false);
			SetMark(bufoActive, false);
			SetMark(bufoUsed, false);
			SetMark(instalifeInfo, false);
			RefreshTrendText();
		}

		// While the hackers scramble the trends, each name shows its letters out of order.
		public void RefreshTrendText() {
			if (m_name == null) {
				return;
			}
			if (_customName != null || Data == null) {
				m_name.text = _customName ?? "";
				return;
			}
			string literal = Data.GetTrendLiteral();
			if (DataManager.get.hackerEffects != null && DataManager.get.hackerEffects.currentHackerEffect == HackerEffect.HackedTrends) {
				List<char> letters = new List<char>(literal);
				letters.Shuffle();
				literal = new string(letters.ToArray());
			}
			m_name.text = "#" + literal;
		}

		public void ToggleTrendInfo() {
			if (trendInfo != null) {
				trendInfo.SetActive(!trendInfo.activeSelf);
			}
		}

		private void SetPopularity(int p) {
			TrendingColors[] colors = SettingsManager.get.trendingPopularityColors;
			TrendPopularity = Mathf.Clamp(p, 0, colors.Length - 1);
			if (background != null && colors[TrendPopularity] != null) {
				background.color = colors[TrendPopularity].color2;
			}
		}

		private static void SetMark(GameObject mark, bool active) {
			if (mark != null) {
				mark.SetActive(active);
			}
		}
	}
}
