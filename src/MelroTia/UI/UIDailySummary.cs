using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MelroTia.UI
{
    // The end of the day: the night's videos one after another, then the followers, ranking and
    // setup worth goals filling from the day's start values, then the new day and a continue shortcut.
    public class UIDailySummary : UIScreen
    {
        [SerializeField] private UIDailySummaryGoal _followers;
        [SerializeField] private UIDailySummaryGoal _ranking;
        [SerializeField] private UIDailySummaryGoal _setupWorth;
        [SerializeField] private UINewtubeVideoInfo _prefabVideo;
        [SerializeField] private Transform _anchorVideos;
        [SerializeField] private float _videoDelay = 0.3f;
        [SerializeField] private GameObject _nextDayPanel;
        [SerializeField] private TextMeshProUGUI _nextDayDate;
        [SerializeField] private UICommonShortcuts _shortcuts;

        private readonly List<UINewtubeVideoInfo> _videos = new List<UINewtubeVideoInfo>();

        public void Init()
        {
            foreach (UINewtubeVideoInfo video in _videos)
            {
                Destroy(video.gameObject);
            }
            _videos.Clear();
            _nextDayPanel.SetActive(false);
            _shortcuts.ClearAll();
        }

        public void ShowGoals(float followers, float ranking, float setupWorth)
        {
            _followers.Init(followers, GoalMilestone.Subs, (current, goal) => LocaleManager.formatNumber(current) + " / " + LocaleManager.formatNumber(goal));
            _ranking.Init(ranking, GoalMilestone.RankTrend, (current, goal) => LocaleManager.getLiteral("_ui_ranking_top_position", current.ToString()) + " / " + LocaleManager.getLiteral("_ui_ranking_top_position", goal.ToString()));
            _setupWorth.Init(setupWorth, GoalMilestone.SetupWorth, (current, goal) => LocaleManager.formatNumber(current) + " / " + LocaleManager.formatNumber(goal));
        }

        public void ShowVideos(List<DB.Video> videos, Action onComplete)
        {
            StartCoroutine(cShowVideos(videos, onComplete));
        }

        private IEnumerator cShowVideos(List<DB.Video> videos, Action onComplete)
        {
            foreach (DB.Video video in videos)
            {
                UINewtubeVideoInfo info = Instantiate(_prefabVideo, _anchorVideos);
                info.Init(video);
                _videos.Add(info);
                yield return Yielder.Seconds(_videoDelay, nameof(UIDailySummary));
            }
            onComplete?.Invoke();
        }

        // The goals play one after another; onComplete follows the last.
        public void PlayGoals(float followers, float ranking, float setupWorth, Action onComplete)
        {
            _followers.Play(followers, a => _ranking.Play(ranking, b => _setupWorth.Play(setupWorth, c => onComplete?.Invoke())));
        }

        public void ShowNextDay(Action onContinue)
        {
            _nextDayPanel.SetActive(true);
            _nextDayDate.text = ManagerSingleton<TimeManager>.get.Time.GetfullDateString();
            _shortcuts.ShowShortcut(InputManager.inputs.UI.Submit, "_ui_shortcuts_continue", () =>
            {
                _shortcuts.ClearAll();
                onContinue?.Invoke();
            });
        }
    }
}
