/*
 * Shows one saved game's metadata as a selectable slot and sends confirm, focus and delete actions
 * back to whoever called Init. Init stores the meta and fills the texts and portrait through
 * SetSlotInfo. It then rewires the confirm button's click and enter listeners, and shows the
 * delete button only in keyboard mode. Confirming removes the confirm listeners and passes the
 * game id to GameManager with the caller's callback. The prefab's portrait sprite is remembered in
 * Awake so that OnDisable destroys only sprites assigned later.
 */
using MelroTia.SavedataSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class LoadGameSlot : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _textTitle;

        [SerializeField] private TextMeshProUGUI _textTimeInGame;

        [SerializeField] private TextMeshProUGUI _textModification;

        [SerializeField] private TextMeshProUGUI _textMoney;

        [SerializeField] private Image _playerPortrait;

        [SerializeField] private UIButtonBase bttnDelete_keyboard; //Button to delete the slot in 'keyboad mode'

        [SerializeField] private UIButtonBase bttnConfirm;

        /// <summary>
        /// Set only by Init; SetSlotInfo, SetGameToLoad and DeleteSlot all read it, so Init must
        /// run first.
        /// </summary>
        private SavegameMeta _meta;

        /// <summary>
        /// The prefab's own portrait sprite, captured in Awake before any portrait is loaded.
        /// </summary>
        private Sprite _spriteAsset;

        private System.Action onClick;

        private System.Action<LoadGameSlot> onFocus;

        private System.Action<LoadGameSlot> delete_keyboard;

        private void Awake()
        {
            if (_spriteAsset == null)
            {
                _spriteAsset = _playerPortrait.sprite;
            }
        }

        private void OnDisable()
        {
            // Only a sprite that differs from the prefab's one is destroyed, such as one assigned
            // by LoadPlayerPortrait; the prefab sprite is left alone.
            if (_playerPortrait != null && _playerPortrait.sprite != null && _playerPortrait.sprite != _spriteAsset)
            {
                Destroy(_playerPortrait.sprite);
            }
        }

        public void Init(SavegameMeta newMeta, System.Action onClick, System.Action<LoadGameSlot> onFocus, System.Action<LoadGameSlot> delete_keyboard)
        {
            _meta = newMeta;

            SetSlotInfo();

            this.onClick = onClick;
            this.onFocus = onFocus;
            this.delete_keyboard = delete_keyboard;

            // Clearing before adding keeps a reused slot from also firing the callbacks of an
            // earlier Init.
            bttnConfirm.onClick.RemoveAllListeners();
            bttnConfirm.onClick.AddListener(OnClick);
            bttnConfirm.onEnter.RemoveAllListeners();
            bttnConfirm.onEnter.AddListener(OnFocus);

            // Keyboard mode needs an InputManager that reports no active controller; if the
            // manager is missing, the delete button is hidden.
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
            {
                bttnDelete_keyboard.gameObject.SetActive(true);
                bttnDelete_keyboard.onClick.RemoveAllListeners();
                bttnDelete_keyboard.onClick.AddListener(OnDelete);
            }
            else
            {
                bttnDelete_keyboard.gameObject.SetActive(false);
            }
        }

        public void SetSlotInfo()
        {
            _textTitle.text = _meta.Title ?? string.Empty;
            _textTimeInGame.text = new GameDateTime(_meta.GameTime).GetfullDateSeasonString() + " - " + GetPlayedTimeString(_meta.PlayedTime);
            _textMoney.text = LocaleManager.formatNumber(_meta.Money, decimals: 0);
            // FileDateTime is read as DateTime ticks and shown as a short date.
            _textModification.text = new System.DateTime(_meta.FileDateTime).ToShortDateString();

            if (ManagerSingleton<MelroTia.SavedataSystem.Internal.SaveGamedataManagerBase>.get != null)
            {
                ManagerSingleton<MelroTia.SavedataSystem.Internal.SaveGamedataManagerBase>.get.LoadPlayerPortrait(_playerPortrait, _meta.GameId);
            }
        }

        public void SetGameToLoad(System.Action onFinish)
        {
            GameManager.SetGameId(_meta.GameId, onFinish);
        }

        private void OnClick()
        {
            // After the first click the button has no listener, so further clicks start no second
            // load until Init rewires it.
            bttnConfirm.onClick.RemoveAllListeners();
            SetGameToLoad(onClick);
        }

        private void OnFocus()
        {
            onFocus?.Invoke(this);
        }

        private void OnDelete()
        {
            delete_keyboard?.Invoke(this);
        }

        /// <summary>
        /// Same as SetGameToLoad, for callers that hold a meta but no slot.
        /// </summary>
        public static void LoadGame(SavegameMeta meta, System.Action onFinish)
        {
            GameManager.SetGameId(meta.GameId, onFinish);
        }

        public void DeleteSlot(System.Action onFinish)
        {
            ManagerSingleton<MelroTia.SavedataSystem.Internal.SaveGamedataManagerBase>.get.RemoveGamedata(_meta.GameId, onFinish);
            // The slot object is destroyed right after RemoveGamedata returns, without waiting for
            // onFinish.
            Destroy(gameObject);
        }

        private string GetPlayedTimeString(long ticks)
        {
            // Example: 37,250,000,000 ticks is 3725 s, which gives seconds 5, totalMinutes 62,
            // minutes 2 and hours 1, shown as "1:02:05". Hours never wrap, so 100 hours prints as
            // "100:00:00".
            long seconds = ticks / System.TimeSpan.TicksPerSecond;
            long remainingSeconds = seconds % 60;
            long totalMinutes = seconds / 60;
            long remainingMinutes = totalMinutes % 60;
            long hours = totalMinutes / 60;
            return string.Format("{0}:{1:00.}:{2:00.}", hours, remainingMinutes, remainingSeconds);
        }
    }
}
