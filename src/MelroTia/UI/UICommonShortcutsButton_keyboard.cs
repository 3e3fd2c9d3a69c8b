using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

namespace MelroTia.UI
{
    /// <summary>
    /// Creates a button with a given icon and label and triggers a given action.
    /// </summary>
    public class UICommonShortcutsButton_keyboard : UICommonShortcutsButton
    {
        bool inputAdded;
        /// <summary>
        /// Initializes the button with a given label and input action and registers the action to trigger when it is clicked.
        /// </summary>
        /// <param name="label">The name of the button.</param>
        /// <param name="inputAction">The input action shown by the button.</param>
        /// <param name="onClick">The callback to trigger when clicking.</param>
        public override void Init(string label, InputAction inputAction, Action onClick, bool invertButtonSprites = false, bool addInputAction = true)
        {
            if (inputAdded &&_inputAction != null && ManagerSingleton<InputManager>.get != null)
            {
                ManagerSingleton<InputManager>.get.RemoveInputAction(_inputAction, OnInteract);
                inputAdded = false;
            }

            if (addInputAction)
            {
                if (onClick != null)
                {
                    ManagerSingleton<InputManager>.get.RegisterInputAction(inputAction, OnInteract);
                    inputAdded = true;
                }
            }
            else
                _icon?.gameObject.SetActive(false);

            _inputAction = inputAction;
            _text.SetLocale(label);

            if (_icon)
                _icon.sprite = ManagerSingleton<IconsManager>.get.GetGamepadIcon(inputAction, invertButtonSprites);

            _onClickAction = onClick;

            this.gameObject.SetActive(true);
        }

        protected override void Unsetup()
        {
            if (inputAdded && _onClickAction != null && _inputAction != null && ManagerSingleton<InputManager>.get != null)
            {
                ManagerSingleton<InputManager>.get.RemoveInputAction(_inputAction, OnInteract);
            }

            inputAdded = false;
            _onClickAction = null;
        }
    }
}
