/*
 * Player profile panel that fills in the name, the channel name and the channel's followers, views
 * and money on Start, and opens a contextual menu for a chosen video. While that menu is open, the
 * owning profile's cancel handling is turned off, so a cancel press closes only the menu; closing
 * turns it back on. The last chosen video is remembered, so re-enabling the panel reselects it.
 */
using DB;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UIProfilePlayerPanel : UIScreen
    {
        [SerializeField] private UIProfileData data;
        [HideInInspector] public UIProfile uiProfile;
        [SerializeField] private ChannelType channelType;

        [Header("Player Image")]
        [SerializeField] private RawImage m_rawImagePlayer;

        [Header("Video List")]
        [SerializeField] private Transform m_videosParent;
        [SerializeField] private UIProfilePlayerPanelItem m_videosItem;

        [Header("Shorcuts")]
        [SerializeField] private UICommonShortcuts m_shorcuts;

        [SerializeField] private UICommonContextualMenu m_contextualMenuPrefab;
        private UICommonContextualMenu contextualMenu;

        [Header("Player Info")]
        [SerializeField] private TextMeshProUGUI m_name;
        [SerializeField] private TextMeshProUGUI m_customTitle;
        [SerializeField] private TextMeshProUGUI m_channelName;
        [SerializeField] private TextMeshProUGUI m_followers;
        [SerializeField] private TextMeshProUGUI m_views;
        [SerializeField] private TextMeshProUGUI m_money;

        private UIProfilePlayerPanelItem lastVideoButton;
        
        protected override void OnEnable()
        {
            base.OnEnable();
            
            // Clears the UI map's shoulder and trigger handlers each time the panel becomes
            // active.
            ManagerSingleton<InputManager>.instance.RemoveInputAction(InputManager.inputs.UI.LeftShoulder, OnLeftShoulder, true);
            ManagerSingleton<InputManager>.instance.RemoveInputAction(InputManager.inputs.UI.RightShoulder, OnRightShoulder, true);
            
            ManagerSingleton<InputManager>.instance.RemoveInputAction(InputManager.inputs.UI.LeftTrigger, OnLeftTrigger, true);
            ManagerSingleton<InputManager>.instance.RemoveInputAction(InputManager.inputs.UI.RightTrigger, OnRightTrigger, true);
            
            // Returning to the panel puts focus back on the video whose menu was last opened.
            if (lastVideoButton)
            {
                SetFirstSelected(lastVideoButton.gameObject);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        void Start()
        {
            IsActiveCancelCallback = false;
            LoadPlayerInfo();
        }

        private void SelectVideo(UIProfilePlayerPanelItem panelItem)
        {
            lastVideoButton = panelItem;
            
            // The menu is created once, parented to the first item chosen, and reused; later calls
            // only move it to the new item's position.
            if (contextualMenu == null)
            {
                contextualMenu = Instantiate(m_contextualMenuPrefab, panelItem.transform);
            }
            
            // CloseContextualMenu sets this back to true; the two must stay paired, or the profile
            // stops reacting to cancel.
            uiProfile.IsActiveCancelCallback = false;
            contextualMenu.OpenMenu(this, null, panelItem.ItemActionInfoVideo, CloseContextualMenu);

            contextualMenu.transform.position = panelItem.transform.position;
        }

        private void LoadPlayerInfo()
        {
            m_name.text = data.youtuber.name;
            // The custom title is always left blank here.
            m_customTitle.text = string.Empty;

            m_channelName.text = data.channel.name;

            // The statistics come from the data manager's live channel, not from the serialized
            // data asset used for the names above.
            Channel channel = ManagerSingleton<DataManager>.instance.utubeChannel;
            m_followers.text = channel.followers.ToString();
            m_views.text = channel.views.ToString();
            m_money.text = channel.money.ToString();
        }

        private void CloseContextualMenu()
        {
            contextualMenu.CloseMenu();
            uiProfile.IsActiveCancelCallback = true;
        }

        protected override void OnCancel(InputAction.CallbackContext context)
        {
            // Cancel first closes an open menu, and reaches the base screen behaviour only when no
            // menu is open.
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
