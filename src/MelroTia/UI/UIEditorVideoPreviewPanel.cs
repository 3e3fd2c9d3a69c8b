/*
 * Shows the selected clip in the editor preview. It passes the clip to an animated image and shows
 * the trend widget only when the clip has a trend.
 */
using DB;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UIEditorVideoPreviewPanel : MonoBehaviour
    {
        [SerializeField] private UIAnimatedImage _animImage = null;

        [HeaderAttribute("Corrections Panel")]
        [SerializeField] private Transform m_correctionsPanel = null;
        [SerializeField] private GameObject m_correctionImage = null;
        [SerializeField] private UICommonTrendingPanelTrend m_trend = null;

        private VideoClip _selectedClip;

        public void UpdatePreviewClip(VideoClip clip)
        {
            _selectedClip = clip;

            _animImage.SetVideoClip(_selectedClip, true);

            // A clip with no trend hides the trend widget and skips SetTrend.
            if (_selectedClip.trendName == TrendName.None)
            {
                m_trend.gameObject.SetActive(false);

                return;
            }

            m_trend.gameObject.SetActive(true);
            m_trend.SetTrend(_selectedClip.trendName, true, -1, true);

        }
    }
}
