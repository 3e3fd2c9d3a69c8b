using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

namespace MelroTia.UI
{
    /// <summary>
    /// Creates a button with a given icon and label and triggers a given action.
    /// </summary>
    public class UICommonShortcutsButton : MonoBehaviour, IGameEventListener
    {
        /// <summary>
        /// The label text component.
        /// </summary>
        [Space]
        [SerializeField]
        protected LocaleTextReplacerBase _text;

        /// <summary>
        /// The icon image component.
        /// </summary>
        [SerializeField]
        protected Image _icon;

        /// <summary>
        /// The callback to trigger when clicking.
        /// </summary>
        protected Action _onClickAction;

        protected InputAction _inputAction;

        bool invertbuttonsprites;

        public InputAction InputAction { get {  return _inputAction; } }

        /// <summary>
        /// Initializes the button with a given label and input action and registers the action to trigger when it is clicked.
        /// </summary>
        /// <param name="label">The name of the button.</param>
        /// <param name="inputAction">The input action shown by the button.</param>
        /// <param name="onClick">The callback to trigger when clicking.</param>
        public virtual void Init(string label, InputAction inputAction, Action onClick, bool invertButtonSprites = false, bool addInputAction = true)
        {
            if (_inputAction != null && ManagerSingleton<InputManager>.get != null)
                ManagerSingleton<InputManager>.get.RemoveInputAction(_inputAction, OnInteract);

            if (onClick != null)
                ManagerSingleton<InputManager>.get.RegisterInputAction(inputAction, OnInteract);

            invertbuttonsprites = invertButtonSprites;

            _inputAction = inputAction;
            _text.SetLocale(label);
            _icon.sprite = ManagerSingleton<IconsManager>.get.GetGamepadIcon(inputAction, invertButtonSprites);
            _onClickAction = onClick;

            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// Triggers the callback when the button is clicked.
        /// </summary>
        public void OnClick()
        {
            if (_onClickAction != null)
            {
                _onClickAction();
            }
        }

        public void ChangeTxt(string txt)
        {
            _text.SetLocale(txt);
        }

        protected void OnInteract(InputAction.CallbackContext context)
        {
            if (context.phase != InputActionPhase.Disabled)
                OnClick();
        }

        private void OnEnable()
        {
            ManagerSingleton<InputManager>.get.currentDeviceChanged.AddListener(this);
        }

        private void OnDisable()
        {
            if (ManagerSingleton<InputManager>.get != null)
            {
                ManagerSingleton<InputManager>.get.currentDeviceChanged.RemoveListener(this);
            }

            Unsetup();
        }

        protected virtual void Unsetup()
        {
            if (_onClickAction != null)
            {
                if (_inputAction != null && ManagerSingleton<InputManager>.get != null)
                    ManagerSingleton<InputManager>.get.RemoveInputAction(_inputAction, OnInteract);

                _onClickAction = null;
            }
        }

        public void OnBroadcast(GameEventData data)
        {
            if (_icon != null && data.GetEvent() == ManagerSingleton<InputManager>.get.currentDeviceChanged)
            {
                _icon.sprite = ManagerSingleton<IconsManager>.get.GetGamepadIcon(_inputAction, invertbuttonsprites);
            }
        }

        public string GetObjectName()
        {
            return name;
        }
    }
}
