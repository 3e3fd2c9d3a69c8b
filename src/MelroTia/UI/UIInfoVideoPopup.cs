/*
 * Fills the video info popup's text fields once in Start, using the queued video found by
 * data.videoID. Because Start runs once per object, later changes to the video or to videoID are
 * not shown again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MelroTia.Manager;

namespace MelroTia.UI
{
    public class UIInfoVideoPopup : UIScreen
    {
        [SerializeField] UIInfoVideoData data;

        [Header("Video Information")]
        [SerializeField] TextMeshProUGUI m_nameText;
        [SerializeField] TextMeshProUGUI m_scriptsText;
        [SerializeField] TextMeshProUGUI m_scoreText;
        [SerializeField] TextMeshProUGUI m_viewsText;
        [SerializeField] TextMeshProUGUI m_followersText;
        [SerializeField] TextMeshProUGUI m_incomeText;
        [SerializeField] Image m_videoImage;

        [Header("Trending")]
        [SerializeField] UICommonTrendingPanel m_trandingPanel;

		
		private void Start()
        {
            // The video must be in the queue, since its fields are read without a null check.
            var video = DataManager.get.videosQueue.GetByID(data.videoID);
            m_nameText.text = video.title.ToString();
            m_scoreText.text = video.score.ToString();
            m_viewsText.text = video.views.ToString();
            m_followersText.text = video.followers.ToString();
            m_incomeText.text = video.money.ToString();
        }

    }

}
