/*
 * Shows the player's video channel: profile figures plus a list of videos, where each item opens a
 * contextual menu. Start enables list navigation, builds one item per non-deleted video and fills
 * in the channel info. Selecting an item turns off list navigation and the parent screen's cancel
 * callback while the shared menu is open, and CloseContextualMenu or Cancel restores both and
 * reselects the last item. lastVideoButton is where OnEnable, selection and closing all return
 * focus.
 */
using System.Collections.Generic;
using DB;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UIUTubePlayerPanel : UIScreen 
    {
        [SerializeField] private UIUTubeData data;
        /// <summary>
        /// Set by UIUTube before Start; SelectVideo and CloseContextualMenu use it to toggle the
        /// parent's cancel callback.
        /// </summary>
        [HideInInspector] public UIUTube uiUTube;
        [SerializeField] private ChannelType channelType;

        [Header("Player Image")]
        [SerializeField] private RawImage m_rawImagePlayer = null;

        [Header("Video List")]
        [SerializeField] private Transform m_videosParent = null;
        [SerializeField] private UIUTubePlayerPanelItem m_videosItem = null;

        [Header("Shorcuts")]
        [SerializeField] private UICommonShortcuts m_shorcuts = null;
        [SerializeField] private UICommonContextualMenu m_contextualMenuPrefab = null;
        /// <summary>
        /// Created on the first selection and reused afterwards.
        /// </summary>
        private UICommonContextualMenu contextualMenu = null;
        [Header("Player Info")]
        [SerializeField] private TMPro.TextMeshProUGUI m_name = null;
        [SerializeField] private TMPro.TextMeshProUGUI m_customTitle = null;
        [SerializeField] private TMPro.TextMeshProUGUI m_channelName = null;
        [SerializeField] private TMPro.TextMeshProUGUI m_followers = null;
        [SerializeField] private TMPro.TextMeshProUGUI m_views = null;
        [SerializeField] private TMPro.TextMeshProUGUI m_money = null;

        /// <summary>
        /// Item that receives focus on enable and after the menu closes; Unity's null check skips
        /// an item that has been destroyed.
        /// </summary>
        private UIUTubePlayerPanelItem lastVideoButton;
        
        private UINavigableGroup ngVideos;

        protected override void OnEnable()
        {
            base.OnEnable();

            InputManager.get.RemoveInputAction(InputManager.inputs.UI.LeftShoulder, OnLeftShoulder);
            InputManager.get.RemoveInputAction(InputManager.inputs.UI.RightShoulder, OnRightShoulder);
            InputManager.get.RemoveInputAction(InputManager.inputs.UI.LeftTrigger, OnLeftTrigger);
            InputManager.get.RemoveInputAction(InputManager.inputs.UI.RightTrigger, OnRightTrigger);
            
            // Restores focus to the last used item when the panel is re-enabled, for example after
            // UIUTube toggles it off and on.
            if (lastVideoButton)
            {
                SetFirstSelected(lastVideoButton.gameObject);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        private void Start()
        {
            ngVideos = m_videosParent.GetComponent<UINavigableGroup>();
            ngVideos.ActiveNavigation(true);
            IsActiveCancelCallback = false;

            LoadVideos();
            LoadPlayerInfo();
        }

        private void LoadVideos()
        {
            // The comparer sorts newest first, and items are created from the last index down,
            // with each Instantiate appending. Publish times 30, 20, 10 therefore give children
            // 10, 20, 30, and the first-selected item is the oldest video at the top of the list.
            List<Video> videoS = ManagerSingleton<DataManager>.get.db.Video.FillData(v => v.is_deleted ==  false, (a,b) => b.publish_time.CompareTo(a.publish_time), -1, false);
            if (videoS != null)
            {
                if (videoS.Count > 0)
                {
                    int lastIdx = videoS.Count - 1;
                    for (int i = lastIdx; i >= 0; i--)
                    {
                        UIUTubePlayerPanelItem item = Instantiate(m_videosItem, m_videosParent);
                        item.Init(videoS[i], SelectVideo);
                        item.ItemActionInfoVideo.videoID = videoS[i].id;
                        if (i == lastIdx)
                        {
                            SetFirstSelected(item.gameObject);
                            this.lastVideoButton = item;
                        }
                    }
                }
            }
        }

        private void SelectVideo(UIUTubePlayerPanelItem panelItem)
        {
            this.lastVideoButton = panelItem;

            if (contextualMenu == null)
            {
                // Parented to the first item selected; later selections only move it to the chosen
                // item's position.
                contextualMenu = Instantiate(m_contextualMenuPrefab, panelItem.transform);
            }

            uiUTube.IsActiveCancelCallback = false;
            ngVideos.ActiveNavigation(false);

            contextualMenu.OpenMenu(this, null, panelItem.ItemActionInfoVideo, CloseContextualMenu);
            contextualMenu.transform.position = panelItem.transform.position;
        }

        private void LoadPlayerInfo()
        {
            m_name.text = data.youtuber.name;
            m_customTitle.text = string.Empty;
            m_channelName.text = data.channel.name;

            Channel channel = ManagerSingleton<DataManager>.get.utubeChannel;

            m_followers.text = channel.followers.ToString();
            m_views.text = channel.views.ToString();
            m_money.text = channel.money.ToString();
        }

        private void CloseContextualMenu()
        {
            contextualMenu.CloseMenu();
            ngVideos.ActiveNavigation(true);
            uiUTube.IsActiveCancelCallback = true;

            // Focus returns only when the list is navigable and the last item still exists.
            if (ngVideos.Navigable && lastVideoButton)
            {
                SetFirstSelected(lastVideoButton.gameObject);
            }
        }

        protected override void OnCancel(InputAction.CallbackContext context)
        {
            // Cancel closes an open menu first; only when no menu is open does the base screen
            // handle it.
            if (contextualMenu != null && contextualMenu.IsOpened)
            {
                CloseContextualMenu();
            }
            else
            {
                base.OnCancel(context);
            }  
        }
    }
}
