/*
 * Displays one video clip as a clickable tile with its thumbnail, one status badge, a trend marker
 * tinted by popularity, its score and three input and three output connection markers. init wires
 * the click handler and, once the clip's images have loaded, calls SetClip. SetClip in turn drives
 * LoadImage, ApplyTrend and SetOriginalScore. SetActiveLinks and ResetLinks animate the connection
 * markers as a chain, where each reset step starts only after the previous tween completes.
 */
using DB;
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
	public class UICommonClip : MonoBehaviour
	{
		/// <summary>
		/// Tint for the points background when the clip's audio_postproduced flag is true;
		/// otherwise SetClip paints it white.
		/// </summary>
		[SerializeField]
		private Color improvedClipColor = Color.green;
		[HideInInspector]
		public Color activeLink = Color.white;
		[HideInInspector]
		public Color inactiveLink = Color.red;
		[HideInInspector]
		public VideoClip VideoClip;
		/// <summary>
		/// SetClip reads indices 0 to 2 of both lists, so each list needs at least three entries.
		/// </summary>
		public List<GameObject> LeftConnections = new List<GameObject>();
		public List<GameObject> RightConnections = new List<GameObject>();
		[SerializeField]
		private Image m_clipImage;
		[SerializeField]
		private Image m_clipImage_corrupt;
		[SerializeField]
		private Image m_clipImage_copyright;
		[SerializeField]
		private Image m_clipImage_nomonetizable;
		[SerializeField]
		private TextMeshProUGUI m_textScore;
		[SerializeField]
		private Image m_clipImage_trend;
		[SerializeField]
		private Image m_points_background;

		/// <summary>
		/// RemoveAllListeners comes before AddListener so a reused tile swaps its handler instead
		/// of stacking a second one. When a clip is given, the handler is wired only after
		/// LoadImages calls back, so the tile cannot be clicked before its clip is shown.
		/// </summary>
		public void init(Action<UICommonClip> onClick, VideoClip clip = null)
		{
			if (clip == null)
			{
				UIButtonBase clipButton = GetComponent<UIButtonBase>();
				clipButton.onClick.RemoveAllListeners();
				clipButton.onClick.AddListener(() => onClick(this));
				return;
			}
			clip.LoadImages(() =>
			{
				UIButtonBase button = GetComponent<UIButtonBase>();
				button.onClick.RemoveAllListeners();
				button.onClick.AddListener(() => onClick(this));
				SetClip(clip);
			});
		}

		public void SetClip(VideoClip clip)
		{
			// The field is set first because ApplyTrend and SetOriginalScore read VideoClip rather
			// than the parameter.
			VideoClip = clip;
			LoadImage(clip, null);
			// Every badge is hidden first so a reused tile never keeps a badge from its previous
			// clip; the else-if chain then turns on at most one.
			m_clipImage_nomonetizable.gameObject.SetActive(false);
			m_clipImage_copyright.gameObject.SetActive(false);
			m_clipImage_corrupt.gameObject.SetActive(false);
			m_clipImage_trend.gameObject.SetActive(false);
			if (clip.state == VideoClipState.Corrupt)
			{
				m_clipImage_corrupt.gameObject.SetActive(true);
			}
			else if (clip.state == VideoClipState.Copyright)
			{
				m_clipImage_copyright.gameObject.SetActive(true);
			}
			else if (clip.state == VideoClipState.NotMonetization)
			{
				m_clipImage_nomonetizable.gameObject.SetActive(true);
			}
			// This hacker effect shows the corrupt badge whatever the clip's own state is, on top
			// of any badge already shown.
			if (ManagerSingleton<DataManager>.get.hackerEffects.currentHackerEffect == HackerEffect.AllClipsCorrupt)
			{
				m_clipImage_corrupt.gameObject.SetActive(true);
			}
			ApplyTrend();
			// Each flag string holds one character per slot, where "1" means present; for example,
			// connections_in "101" shows left markers 0 and 2 and hides marker 1. Strings shorter
			// than three characters make Substring throw.
			for (int i = 0; i < 3; i++)
			{
				LeftConnections[i].SetActive(clip.connections_in.Substring(i, 1) == "1");
				RightConnections[i].SetActive(clip.connections_out.Substring(i, 1) == "1");
			}
			SetOriginalScore();
			if (clip.audio_postproduced)
			{
				m_points_background.color = improvedClipColor;
				return;
			}
			m_points_background.color = Color.white;
		}


		/// <summary>
		/// Shows a score other than the clip's own; SetOriginalScore puts the stored score back.
		/// </summary>
		public void SetScore(int score)
		{
			m_textScore.text = score.ToString();
		}

		public void SetOriginalScore()
		{
			m_textScore.text = VideoClip.score.ToString();
		}

		/// <summary>
		/// If the first sprite is already available, onComplete runs at once. Otherwise the images
		/// are loaded and the sprite is read again, and onComplete still runs after the load even
		/// if the sprite is missing.
		/// </summary>
		public void LoadImage(VideoClip clip, Action onComplete = null)
		{
			m_clipImage.sprite = clip.GetSprite(0);
			if (m_clipImage.sprite == null)
			{
				clip.LoadImages(() =>
				{
					m_clipImage.sprite = clip.GetSprite(0);
					if (m_clipImage.sprite == null)
					{
						Debug.LogError("ERROR!!!! No clip image for VideoClip " + clip.id.ToString());
					}
					onComplete?.Invoke();
				});
				return;
			}
			onComplete?.Invoke();
		}

		private void ApplyTrend()
		{
			TrendName trendName = VideoClip.trendName;
			if (trendName == TrendName.None)
			{
				m_clipImage_trend.gameObject.SetActive(false);
				return;
			}
			m_clipImage_trend.gameObject.SetActive(true);
			TrendData trendData = ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(trendName);
			if (trendData != null)
			{
				// The popularity is clamped into the color table, so with five colors a popularity
				// of 7 uses index 4 and a negative one uses index 0. If no TrendData is found, the
				// marker stays visible with its current color.
				int index = Mathf.Clamp(trendData.GetPopularity(true), 0, ManagerSingleton<SettingsManager>.get.trendingPopularityColors.Length - 1);
				if (ManagerSingleton<SettingsManager>.get.trendingPopularityColors[index] != null)
				{
					m_clipImage_trend.color = ManagerSingleton<SettingsManager>.get.trendingPopularityColors[index].color2;
				}
			}
		}

		/// <summary>
		/// The first count markers start their color tweens without waiting, and ResetLinks then
		/// fades the rest in turn. For example, with three markers and links "1", marker 0 turns
		/// active while markers 1 and 2 fade to inactive one after another, and onComplete fires
		/// after the last of them.
		/// </summary>
		public void SetActiveLinks(List<GameObject> connections, string links, Action onComplete = null)
		{
			int count = Mathf.Min(connections.Count, links.Length);
			for (int i = 0; i < count; i++)
			{
				SetActiveLink(connections[i], links[i] == '1', null);
			}
			ResetLinks(connections, count, onComplete);
		}

		/// <summary>
		/// Recurses through tween callbacks, so the marker at startIndex+1 starts only when the
		/// previous fade finishes; past the end, onComplete runs immediately.
		/// </summary>
		public void ResetLinks(List<GameObject> connections, int startIndex = 0, Action onComplete = null)
		{
			if (startIndex < connections.Count)
			{
				SetActiveLink(connections[startIndex], false, () =>
				{
					startIndex++;
					ResetLinks(connections, startIndex, onComplete);
				});
				return;
			}
			onComplete?.Invoke();
		}

		/// <summary>
		/// Tweens the marker's Image color, taking 0.25 s toward activeLink or a shorter fade
		/// toward inactiveLink, and fires onComplete when the sequence completes.
		/// </summary>
		private void SetActiveLink(GameObject goConnection, bool active, Action onComplete = null)
		{
			Image image = goConnection.GetComponent<Image>();
			if (active)
			{
				DOTween.Sequence().Append(image.DOColor(activeLink, 0.25f)).OnComplete(() => onComplete?.Invoke());
			}
			else
			{
				DOTween.Sequence().Append(image.DOColor(inactiveLink, 0.04347826f)).OnComplete(() => onComplete?.Invoke());
			}
		}
	}
}
