/*
 * Renders one video row with its preview, title and figures, and reports clicks to the callback
 * passed to Init. Init must run before any click, because OnClick invokes the stored callback.
 */
using System;
using DB;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UIUTubePlayerPanelItem : MonoBehaviour
    {
        [Header("Video Info")]
        [SerializeField] private Image m_videoImage = null;
        [SerializeField] private TMPro.TextMeshProUGUI m_videoTitleText = null;
        [SerializeField] private TMPro.TextMeshProUGUI m_followersText = null;
        [SerializeField] private TMPro.TextMeshProUGUI m_viewersText = null;
        [SerializeField] private TMPro.TextMeshProUGUI m_cashText = null;

        [Header("Contextual Menu")]
        [SerializeField] private UICommonContextualMenu m_contextualMenu = null;
        [SerializeField] private ItemActionInfoVideo itemActionInfoVideo;
        public ItemActionInfoVideo ItemActionInfoVideo => itemActionInfoVideo;

        Action<UIUTubePlayerPanelItem> onClick = null;
        public void Init(Video video, Action<UIUTubePlayerPanelItem> onClick)
        {
            this.onClick = onClick;
            // The preview arrives through a callback; receiving it marks the sprite to be
            // destroyed along with this row.
            video.GetClipPrevisualization(delegate(Sprite sprite){
                m_videoImage.sprite = sprite;
                _spriteUpdated = true;
            });
            m_videoTitleText.text = $"{video.title}";
            m_followersText.text = video.followers.ToString();
            m_viewersText.text = video.views.ToString();
            m_cashText.text = video.money.ToString();

            UIButtonBase btn = GetComponent<UIButtonBase>();
            // Clearing the listeners first stops a repeated Init from registering OnClick twice.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(OnClick);
        }
        
        private bool _spriteUpdated = false;
        private void OnDestroy()
        {
            if (_spriteUpdated && m_videoImage != null && m_videoImage.sprite != null)
            {
                // The shared hackedMiniature icon is never destroyed; any other delivered sprite
                // is, and when IconsManager is absent the sprite is destroyed without the
                // comparison.
                if(ManagerSingleton<IconsManager>.get == null || m_videoImage.sprite != ManagerSingleton<IconsManager>.get.hackedMiniature)
                {
                    Destroy(m_videoImage.sprite);
                }
            }
        }

        public void OnClick()
        {
            onClick.Invoke(this);
        }
    }
}
