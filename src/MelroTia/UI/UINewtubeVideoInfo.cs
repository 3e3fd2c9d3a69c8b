/*
 * Fills read-only score sliders and a trend list for one DB.Video when Init is called. Trends are
 * loaded from the database and listed from highest to lowest score.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DB;

namespace MelroTia.UI
{
    public class UINewtubeVideoInfo : MonoBehaviour
    {
        [SerializeField]
        Slider m_sliderRecording;
        [SerializeField]
        Slider m_sliderEditing;
        [SerializeField]
        Slider m_sliderTrends;
        [SerializeField]
        Slider m_sliderItemScore;
        [SerializeField]
        GameObject m_boxItemScore;
        [SerializeField]
        Slider m_sliderFinalScore;

        [SerializeField]
        UICommonTrendingPanel m_trendPanel;

        public void Init(DB.Video video)
        {
            m_sliderRecording.value = video.score_recording;
            // Editor and trend scores are mapped through their range helpers before display, while
            // the recording, item and final scores are shown as stored.
            m_sliderEditing.value = video.GetScoreRangeEditor(video.score_editor);
            m_sliderTrends.value = Video.GetScoreRangeTrends(video.score_trending);

            // A negative item score hides the whole item-score box instead of showing the slider.
            if (video.score_item < 0)
            {
                m_boxItemScore.SetActive(false);
            }
            else
            {
                m_boxItemScore.SetActive(true);
                m_sliderItemScore.value = video.score_item;
            }
            m_sliderFinalScore.value = video.score;

            List<VideoTrend> trends = video.LoadTrends(DataManager.instance.db);
            // The comparison is reversed (b before a), so the list ends up in descending score
            // order.
            trends.Sort(delegate (VideoTrend a, VideoTrend b) { return b.score.CompareTo(a.score); });
            for (int i = 0; i < trends.Count; i++)
            {
                // Null entries in the loaded list are skipped and not added to the panel.
                if (trends[i] != null)
                {
                    m_trendPanel.AddTrend(trends[i].trend, false, 6, false, false, true, trends[i].score);
                }
            }
        }
    }
}
