using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DB;

namespace MelroTia.UI
{
    // One post of the social feed: author, text, likes, picture and trends.
    public class UIUSocialPostBox : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _author;
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private TextMeshProUGUI _likes;
        [SerializeField] private Image _image;
        [SerializeField] private UICommonTrendingPanel _trends;

        public void Init(USocialPostDB post)
        {
            DAO db = ManagerSingleton<DataManager>.get.db;
            _author.text = db.Youtuber.GetYoutuberName(post.youtuber, post.id);
            _text.text = LocaleManager.getLiteral(post.text, post.param1, post.param2, post.param3);
            _likes.text = LocaleManager.formatNumber(post.likes);
            _image.gameObject.SetActive(false);
            post.LoadPostImage(sprite =>
            {
                if (_image != null && sprite != null)
                {
                    _image.sprite = sprite;
                    _image.gameObject.SetActive(true);
                }
            });
            foreach (USocialTrend trend in db.USocialTrend.FillByPost(post.id))
            {
                _trends.AddTrend(trend.trend, false, -1, !post.show_gray_trends);
            }
        }
    }
}
