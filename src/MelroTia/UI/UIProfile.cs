using UnityEngine;

namespace MelroTia.UI
{
    // The player's profile: the player panel, the channel's tier and goals, and the key items
    // (their info is toggled from a shortcut).
    public class UIProfile : UIScreen
    {
        [SerializeField] private UIProfilePlayerPanel _playerPanel;
        [SerializeField] private UIProfileRanking _ranking;
        [SerializeField] private UIProfileKeyItems _keyItems;
        [SerializeField] private UICommonShortcuts _shortcuts;

        private void Awake()
        {
            _playerPanel.uiProfile = this;
        }

        private void Start()
        {
            DB.Channel channel = ManagerSingleton<DataManager>.get.utubeChannel;
            _ranking.Init(channel.youtuber_level, channel.followers);
            _keyItems.Init(() => _keyItems.SetFirstSelected(go => SetFirstSelected(go)));
            _shortcuts.ShowShortcut(InputManager.inputs.UI.AlternateButton1, "_ui_shortcuts_more_info", _keyItems.ToggleKeyInfo);
            _shortcuts.ShowShortcut(InputManager.inputs.UI.CancelClick, "_ui_shortcuts_back", OnDoCancelAction);
        }
    }
}
