/*
 * One entry in the profile's video list. Init copies a video's title and figures into text,
 * requests a preview sprite, and wires the button so that a click hands this item to the panel's
 * callback. Preview sprites it received are destroyed along with the item, unless one is the
 * shared hacked-miniature sprite.
 */
using System;
using DB;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UIProfilePlayerPanelItem : MonoBehaviour
    {
        [Header("Video Info")]
        [SerializeField] private Image m_videoImage;
        [SerializeField] private TextMeshProUGUI m_videoTitleText;
        [SerializeField] private TextMeshProUGUI m_followersText;
        [SerializeField] private TextMeshProUGUI m_viewersText;
        [SerializeField] private TextMeshProUGUI m_cashText;

        [Header("Contextual Menu")]
        [SerializeField] private UICommonContextualMenu m_contextualMenu;
        [SerializeField] private ItemActionInfoVideo itemActionInfoVideo;
        public ItemActionInfoVideo ItemActionInfoVideo { get { return itemActionInfoVideo; }}
        private Action<UIProfilePlayerPanelItem> onClick;
        private bool _spriteUpdated;
        
        void OnDestroy()
        {
            // Only sprites delivered through the Init callback are destroyed; the shared sprite
            // held by IconsManager is kept so other items can still use it.
            if(_spriteUpdated && m_videoImage != null && m_videoImage.sprite != null)
            {
                if(ManagerSingleton<IconsManager>.instance == null || m_videoImage.sprite != ManagerSingleton<IconsManager>.instance.hackedMiniature)
                {
                    Destroy(m_videoImage.sprite);
                }
            }
        }

        public void Init(Video video, Action<UIProfilePlayerPanelItem> onClick)
        {
            this.onClick = onClick;
            
            // Whenever the preview callback runs, the flag records that the current sprite belongs
            // to this item and must be freed in OnDestroy.
            video.GetClipPrevisualization(sprite =>
            {
                m_videoImage.sprite = sprite;
                _spriteUpdated = true;
            });
            
            m_videoTitleText.text = $"{video.title}";

            m_followersText.text = video.followers.ToString();
            m_viewersText.text = video.views.ToString();
            m_cashText.text = video.money.ToString();

            UIButtonBase button = GetComponent<UIButtonBase>();

            // Clearing the listeners first keeps repeated Init calls from stacking click handlers.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(OnClick);
        }

        public void OnClick()
        {
            onClick.Invoke(this);
        }
    }
}
