/*
 * Shows a filtered set of trend boxes under m_anchor, one per TrendName, optionally sorted by
 * popularity. Text is refreshed when endedHackingEvent is broadcast while the panel is enabled.
 * AddTrend is the single gate: it skips None, duplicates, missing data and, unless a combo is
 * flagged, grey or low-popularity trends. It enforces an optional count limit by evicting a weaker
 * box, and it can cap how many trends share one icon. RemoveTrend and ClearTrends undo those icon
 * counts and destroy boxes, and UpdateTrends reconciles the panel with a wanted list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MelroTia.UI {
	public class UICommonTrendingPanel : MonoBehaviour, IGameEventListener {
		[Header("Trending Panel")]
		[SerializeField] 
		private Transform m_anchor = null;

		[SerializeField] 
		private UICommonTrendingPanelTrend m_trendBox = null;

		/// <summary>
		/// Overwritten on every AddTrend from its showtrendAsWasted argument, which defaults to
		/// true, so the serialized value holds only until the first add.
		/// </summary>
		[SerializeField]
		private bool showCapturedAsWasted;

		[SerializeField] 
		private bool sorted = true;

		/// <summary>
		/// Maximum number of boxes that share one trend icon name; zero or less turns the check
		/// off.
		/// </summary>
		[SerializeField] private int limitReapeatedTrendType = -1;

		[SerializeField] private bool m_removeGrayTrends = true;

		[SerializeField]
		private GenericEvent endedHackingEvent;


		/// <summary>
		/// Listening only while enabled means OnBroadcast cannot fire for a disabled panel.
		/// </summary>
		private void OnEnable()
		{
			if (endedHackingEvent != null)
			{
				endedHackingEvent.AddListener(this);
			}						
		}

		private void OnDisable()
		{
			if (endedHackingEvent != null)
			{
				endedHackingEvent.RemoveListener(this);
			}
		}

		public void ToggleTrendsInfo() {
			foreach(var kv in _trends) {
				kv.Value.ToggleTrendInfo();
			}
		}

		public DB.TrendData GetTrendData(TrendName trend) {
			if(_trends.ContainsKey(trend)) {
				return _trends[trend].Data;
			}

			return null;
		}

		public List<TrendName> GetTrends() {
			return _trends.Keys.ToList();
		}

		/// <summary>
		/// Passes each active trend's HasCombo, so combo trends bypass the popularity filters, and
		/// applies m_removeGrayTrends with a default limit of 10.
		/// </summary>
		public void AddActiveTrens(int limit = 10) {
			DataManager.get.trends.GetActiveTrends(false).ForEach(t => {
				AddTrend(t.trend, false, limit, m_removeGrayTrends, t.HasCombo(), true, -1, true);
			});

			HorizontalWrapLayoutGroup wrapLayout = m_anchor.GetComponent<HorizontalWrapLayoutGroup>();
			if(wrapLayout != null) {
				wrapLayout.Recalc();
			}
		}

		public void AddTrends(List<TrendName> trends, bool onlyTop = false, int limit = -1, bool removeGreys = true) {
			if(trends == null) {
				return;
			}

			// Sorts the caller's list in place, most popular first and trends without data last,
			// so under a limit the popular ones are added first.
			if(sorted) {
				trends.Sort((a,b) => {
					DB.TrendData A = DataManager.get.db.TrendData.GetByTrend(a);
					DB.TrendData B = DataManager.get.db.TrendData.GetByTrend(b);
					if(A == null || B == null) {
						return (A == null ? 1 : 0) - (B == null ? 1 : 0);
					}

					return B.GetPopularity(true).CompareTo(A.GetPopularity(true));
				})	;
			}

			foreach(var trend in trends) {
				if(trend == TrendName.None)
					continue;
				
				AddTrend(trend, onlyTop, limit, removeGreys);
			}
		}

		public int GetNumTrends()
		{
			return _trends.Count;
		}

		public int AddTrend(TrendName trend, bool onlyTop = false, int limit = -1, bool removeGreys = true, bool has_combo = false, bool show_combo = true, int forced_popularity = -1, bool showtrendAsWasted = true) {
			if(trend == TrendName.None) {
				return 0;
			}

			if(_trends.ContainsKey(trend) && _trends[trend] != null && _trends[trend].gameObject != null) {
				return _trends[trend].TrendPopularity;
			}

			DB.TrendData trendData = DataManager.get.db.TrendData.GetByTrend(trend);
			if(trendData == null) {
				return 0;
			}

			// Popularity 0 or below is grey and is dropped when removeGreys is set, while onlyTop
			// needs popularity 3 or more; has_combo skips both checks.
			if(!has_combo) {
				if(removeGreys && trendData.GetPopularity(true) <= 0) {
					return 0;
				}

				if(onlyTop && trendData.GetPopularity(true) <= 2) {
					return 0;
				}
			}

			// When full, the box with the lowest TrendPopularity below the new trend's is evicted,
			// and if none is weaker the new trend is refused. With limit 2 holding popularities 4
			// and 1, a new 3 evicts the 1, while a new 1 is refused.
			if(limit > 0 && _trends.Count >= limit) {
				UICommonTrendingPanelTrend toRemove = null;
				foreach(var kv in _trends) {
					UICommonTrendingPanelTrend t = kv.Value;
					if(trendData.GetPopularity(true) > t.TrendPopularity) {
						if(toRemove == null || toRemove.TrendPopularity > t.TrendPopularity) {
							toRemove = t;
						}
					}
				}

				if(toRemove != null) {
					_trends.Remove(toRemove.GetTrend());
					Destroy(toRemove.gameObject);
				} else {
					return 0;
				}
			}

			// Counts boxes per icon sprite name, using an empty name when there is no icon. Once a
			// name reaches the cap, further non-capturable trends with it are refused, while
			// capturable ones still pass and raise the count; with a cap of 2, a third
			// non-capturable is refused.
			if(limitReapeatedTrendType > 0) {
				string iconName = "";
				Sprite trendIcon = IconsManager.get.GetTrendIcon(trendData);
				if(trendIcon != null) {
					iconName = trendIcon.name;
				}

				if(_repeatedTrendType.ContainsKey(iconName)) {
					if(_repeatedTrendType[iconName] >= limitReapeatedTrendType && !trendData.capturable) {
						return 0;
					} else {
						_repeatedTrendType[iconName]++;	
					}
				} else {
					_repeatedTrendType[iconName] = 1;
				}
			}

			this.showCapturedAsWasted = showtrendAsWasted;

			UICommonTrendingPanelTrend resultTrend = Instantiate(m_trendBox, m_anchor);
			int popularity = resultTrend.SetTrend(trend, show_combo, forced_popularity, showCapturedAsWasted);
			if(_trends.ContainsKey(trend)) {
				_trends[trend] = resultTrend;
			} else {
				_trends.Add(trend, resultTrend);
			}

			// Reorders the sibling indexes after each add so the highest TrendPopularity shows
			// first.
			if(sorted) {
				List<UICommonTrendingPanelTrend> sortTrends = new List<UICommonTrendingPanelTrend>( _trends.Values );
				sortTrends.Sort((a,b) => {
					return b.TrendPopularity.CompareTo(a.TrendPopularity);
				})	;

				for(int i = 0; i < sortTrends.Count; i++) {
					sortTrends[i].transform.SetSiblingIndex(i);
				}
			}

			return popularity;
		}
			
		public void RemoveTrend(TrendName trend) {
			if(_trends.ContainsKey(trend)) {
				// Gives back the icon-name slot that AddTrend counted.
				if(limitReapeatedTrendType > 0 && _trends[trend] != null) {
					Sprite trendIcon = IconsManager.get.GetTrendIcon(_trends[trend].Data);
					string iconName = trendIcon != null ? trendIcon.name : "";
					if(_repeatedTrendType.ContainsKey(iconName) && _repeatedTrendType[iconName] > 0) {
						_repeatedTrendType[iconName]--;
					}
				}
				if(_trends[trend] != null && _trends[trend].gameObject != null) {
					Destroy(_trends[trend].gameObject);
				}
				_trends.Remove(trend);
			}
		}

		public void ClearTrends() {
			foreach(var kv in _trends) {
				if(kv.Value != null && kv.Value.gameObject) {
					Destroy(kv.Value.gameObject);
				}
			}
			_trends.Clear();
			_repeatedTrendType.Clear();
		}

		public void UpdateTrends(List<TrendName> activeTrends, bool onlyTop = false, int limit = -1, bool removeGreys = true) {
			List<TrendName> toRemove = new List<TrendName>();
			foreach(var kv in _trends) {
				if(!activeTrends.Contains( kv.Key )) {
					toRemove.Add(kv.Key);
				}
			}

			List<TrendName> toAdd = activeTrends.FindAll(t => { return !_trends.ContainsKey(t) ;});
			// Removals run before additions, so slots freed under a limit can take new trends.
			for(int i = toRemove.Count; i-- > 0; ) {
				RemoveTrend( toRemove[i] );
			}

			for(int i = 0; i < toAdd.Count; i++) {
				AddTrend( toAdd[i], onlyTop, limit, removeGreys );
			}
		}

		private readonly Dictionary<TrendName, UICommonTrendingPanelTrend> _trends = new Dictionary<TrendName, UICommonTrendingPanelTrend>();
		private readonly Dictionary<string, int> _repeatedTrendType = new Dictionary<string, int>();

		/// <summary>
		/// Recalculates the wrap layout on this object, unlike AddActiveTrens, which uses the one
		/// on m_anchor.
		/// </summary>
		public void Complete() {
			HorizontalWrapLayoutGroup wrapLayout =  GetComponent<HorizontalWrapLayoutGroup>();
			if(wrapLayout != null) {
				wrapLayout.Recalc();
			}
		}

		public bool HasAnyTrendWithInstalifeIcon() {
			foreach(var kv in _trends) {
				if(kv.Value.instalifeInfo != null && kv.Value.instalifeInfo.activeSelf) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// True when any box shows its bufoActive or bufoUsed object.
		/// </summary>
		public bool HasAnyTrendWithCapturableIcon() {
			foreach(var kv in _trends) {
				bool availableForCapture = kv.Value.bufoActive != null && kv.Value.bufoActive.activeSelf;
				bool usedForCapture = kv.Value.bufoUsed != null && kv.Value.bufoUsed.activeSelf;
				if(availableForCapture || usedForCapture) {
					return true;
				}
			}

			return false;
		}

		private void RefreshTrendsText() {
			foreach(var kv in _trends) {
				if(kv.Value != null) {
					kv.Value.RefreshTrendText();
				}
			}
		}

		public void OnBroadcast(GameEventData data)
		{
			// Only endedHackingEvent is acted on; every other event is ignored.
			if (endedHackingEvent != null && data.GetEvent() == endedHackingEvent)
			{
				RefreshTrendsText();
			}
		}

		public string GetObjectName()
		{
			return gameObject.name;
		}
	}
}
