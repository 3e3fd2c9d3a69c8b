/*
 * Keeps one instantiated trend button per TrendName under m_anchor, keyed in _trends, so trends
 * can be added, removed or reconciled against a list without duplicates. AddTrend reuses a live
 * entry and returns its popularity. UpdateTrends compares the current keys with a wanted list and
 * then calls RemoveTrend and AddTrend.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MelroTia.UI {
	public class UICommonTrendingButtonsPanel : MonoBehaviour {
		[Header("Trending Panel")]
		[SerializeField] 
		private Transform m_anchor = null;

		[SerializeField] 
		private UICommonTrendingPanelButtonTrend m_trendBox = null;

		/// <summary>
		/// Maps each shown trend to its button; an entry may point to a destroyed object, and
		/// AddTrend replaces such an entry.
		/// </summary>
		public readonly Dictionary<TrendName, UICommonTrendingPanelButtonTrend> _trends = new Dictionary<TrendName, UICommonTrendingPanelButtonTrend>();

		public List<TrendName> GetTrends() {
			return _trends.Keys.ToList();
		}

		/// <summary>
		/// Adds every active trend from DataManager, then recalculates the wrap layout on the
		/// anchor once after all the additions.
		/// </summary>
		public void AddActiveTrens() {
			DataManager.get.trends.GetActiveTrends(false).ForEach(t => {
				AddTrend(t.trend);
			});

			HorizontalWrapLayoutGroup wrapLayout = m_anchor.GetComponent<HorizontalWrapLayoutGroup>();
			if(wrapLayout != null) {
				wrapLayout.Recalc();
			}
		}

		public void AddTrends(List<TrendName> trends) {
			foreach(var trend in trends) {
				AddTrend(trend);
			}
		}

		public int AddTrend(TrendName trend, bool show_combo = true) {
			// A key whose button was destroyed falls through, and a fresh instance is stored over
			// it.
			if(_trends.ContainsKey(trend) && _trends[trend] != null && _trends[trend].gameObject != null) {
				return _trends[trend].TrendPopularity;
			}

			UICommonTrendingPanelButtonTrend newTrend = Instantiate(m_trendBox, m_anchor);
			int popularity = newTrend.SetTrend(trend, show_combo);
			if(_trends.ContainsKey(trend)) {
				_trends[trend] = newTrend;
			} else {
				_trends.Add(trend, newTrend);
			}

			return popularity;
		}

		public void RemoveTrend(TrendName trend) {
			if(_trends.ContainsKey(trend)) {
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
		}

		public void UpdateTrends(List<TrendName> activeTrends) {
			List<TrendName> toRemove = new List<TrendName>();
			foreach(var kv in _trends) {
				if(!activeTrends.Contains( kv.Key )) {
					toRemove.Add(kv.Key);
				}
			}

			// For example, shown {A,B} and wanted {B,C} gives a removal of A and an addition of C.
			List<TrendName> toAdd = activeTrends.FindAll(t => { return !_trends.ContainsKey(t) ;});
			toRemove.ForEach( t => RemoveTrend(t) );
			toAdd.ForEach( t => AddTrend(t) );
		}
	}
}
