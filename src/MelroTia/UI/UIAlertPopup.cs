/*
 * Shows a modal message with a success button and an optional cancel button, then runs the
 * matching callback when one is pressed. Init stores the type and callbacks, remembers the current
 * selection, sets the texts, the button visibility and the navigation, and queues selection of the
 * success button. OnEnable then, through Utils.DelayedFunction, freezes input actions, adds the
 * button listeners and registers Cancel when there is a cancel callback. Both button paths
 * unfreeze input, hide the popup, run their callback and restore the remembered selection, and
 * OnDisable undoes the registrations.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UIAlertPopup : UIPopup
    {
        [Serializable]
        private struct UIButtonData
        {
            public UIButtonBase Button;
            public TextMeshProUGUI Text;

            public UIButtonData(UIButtonBase button, TextMeshProUGUI text)
            {
                Button = button;
                Text = text;
            }
        }

        private Action<bool> regainControlAction;

        [SerializeField] private TextMeshProUGUI m_text;
        [SerializeField] private UIButtonData m_successButton;
        [SerializeField] private UIButtonData m_cancelButton;

        private PopupType _popupType;
        private Action _onSuccess;
        private Action _onCancel;

        /// <summary>
        /// Makes AddListeners and RemoveListeners idempotent, so each listener is added at most
        /// once and removed only if it was added.
        /// </summary>
        private bool _isListening;
        /// <summary>
        /// Captured in Init and reselected after either button closes the popup.
        /// </summary>
        private GameObject _prevSelectedGO;

        public void Init(PopupType type, string message, string label, Action onClick)
        {
            Init(type, message, label, string.Empty, onClick, null);
        }

        /// <summary>
        /// The cancel button is shown only for UIConfirm. UIConfirmDisconection shows a success
        /// button that cannot be clicked. Other types disable button navigation.
        /// </summary>
        public void Init(PopupType type, string message, string label_ok, string label_cancel, Action onSuccess,
            Action onCancel = null)
        {
            _popupType = type;
            _onSuccess = onSuccess;
            _onCancel = onCancel;
            // Needs UIManager and its EventSystem to exist; this line has no null check.
            _prevSelectedGO = ManagerSingleton<UIManager>.get.EventSystem.currentSelectedGameObject;

            InitText(m_text, message);

            InitButton(m_successButton, true, label_ok);
            // For example, type UIConfirm shows both buttons, while any other type shows only the
            // success button.
            InitButton(m_cancelButton, type == PopupType.UIConfirm, label_cancel);

            if (type == PopupType.UIConfirmDisconection)
            {
                m_successButton.Button.interactable = false;
            }

            if (type == PopupType.UIConfirm)
            {
                // Explicit navigation lets a controller move only between the two buttons: right
                // from success to cancel, left back.
                m_successButton.Button.navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit, selectOnRight = m_cancelButton.Button
                };
                m_cancelButton.Button.navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit, selectOnLeft = m_successButton.Button
                };
            }
            else
            {
                m_successButton.Button.navigation = new Navigation
                {
                    mode = Navigation.Mode.None
                };
                m_cancelButton.Button.navigation = new Navigation
                {
                    mode = Navigation.Mode.None
                };
            }

            // The below line will properly set the first selected GO if needed and will guarantee UIScreen firstSelectedAfterShow
            // will have a GO selected
            SetFirstSelected(m_successButton.Button.gameObject, true);
        }

        private void Awake()
        {
            InitText(m_text, string.Empty);
        }

        /// <summary>
        /// Registration is deferred through Utils.DelayedFunction. Cancel is bound only when a
        /// cancel callback exists, so popups without one ignore the Cancel input.
        /// </summary>
        private void OnEnable()
        {
            StartCoroutine(Utils.DelayedFunction(() =>
            {
                ManagerSingleton<InputManager>.get.FreezeInputActions();
                AddListeners();
                
                if(_onCancel != null)
                    ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.UI.Cancel, OnCancel);
            }));
        }

        private void OnDisable()
        {
            // Removal runs whether or not Cancel was registered in OnEnable.
            ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.Cancel, OnCancel);
            
            RemoveListeners();
            ManagerSingleton<InputManager>.get.UnfreezeInputActions();
        }
        
        private void OnCancel(InputAction.CallbackContext callbackContext)
        {
            OnForceCancel();
        }

        private void AddListeners()
        {
            if (_isListening) return;
            _isListening = true;

            m_successButton.Button.onClick.AddListener(OnSuccessButton);
            m_cancelButton.Button.onClick.AddListener(OnCancelButton);
        }

        private void RemoveListeners()
        {
            if (!_isListening) return;
            _isListening = false;

            m_successButton.Button.onClick.RemoveListener(OnSuccessButton);
            m_cancelButton.Button.onClick.RemoveListener(OnCancelButton);
        }

        private static void InitText(TextMeshProUGUI text, string locale)
        {
            if (string.IsNullOrEmpty(locale) || string.IsNullOrWhiteSpace(locale))
                text.text = string.Empty;
            else
                text.text = LocaleManager.getLiteral(locale);
        }

        /// <summary>
        /// UIButtonData is a struct copied by value, but its fields reference the real components,
        /// so the text and active state still change on screen.
        /// </summary>
        private static void InitButton(UIButtonData buttonData, bool active, string label)
        {
            if (string.IsNullOrEmpty(label) || string.IsNullOrWhiteSpace(label))
                buttonData.Text.text = string.Empty;
            else
                buttonData.Text.text = LocaleManager.getLiteral(label);

            buttonData.Button.gameObject.SetActive(active);
        }

        /// <summary>
        /// Hides the popup before unfreezing input and running the callback. If the callback
        /// throws, the previous selection is not restored and the error is logged.
        /// </summary>
        private void OnSuccessButton()
        {
            if (ManagerSingleton<UIManager>.get != null)
                ManagerSingleton<UIManager>.get.popups.HidePopup(_popupType);

            try
            {
                ManagerSingleton<InputManager>.get.UnfreezeInputActions();
                _onSuccess?.Invoke();
                SetFirstSelected(_prevSelectedGO);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                Debug.LogError(e.StackTrace);
            }
        }
        
        /// <summary>
        /// Public way to close the popup as if cancel were pressed; the Cancel input action also
        /// uses it.
        /// </summary>
        public void OnForceCancel()
        {
            OnCancelButton();
        }

        /// <summary>
        /// Unlike the success path, input is unfrozen before hiding, and the selection is restored
        /// even when the callback throws.
        /// </summary>
        private void OnCancelButton()
        {
            ManagerSingleton<InputManager>.get.UnfreezeInputActions();

            if (ManagerSingleton<UIManager>.get != null)
                ManagerSingleton<UIManager>.get.popups.HidePopup(_popupType);

            try
            {
                _onCancel?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            SetFirstSelected(_prevSelectedGO);
        }

        /// <summary>
        /// In keyboard mode a non-null target is skipped unless selectInKeyboardToo is set. The
        /// coroutine runs on the current screen, so it keeps going after this popup is hidden and
        /// disabled.
        /// </summary>
        private void SetFirstSelected(GameObject goFirstSelected, bool selectInKeyboardToo = false)
        {
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive &&
                goFirstSelected != null && !selectInKeyboardToo)
                return;

            if (goFirstSelected != null && ManagerSingleton<UIManager>.get != null &&
                ManagerSingleton<UIManager>.get.currentScreen != null)
                ManagerSingleton<UIManager>.get.currentScreen.StartCoroutine(
                    UpdatingSelected(goFirstSelected));
        }

        /// <summary>
        /// Clears the first-selected object and the current selection one frame apart, then sets
        /// the new target and selects it a frame later.
        /// </summary>
        private IEnumerator UpdatingSelected(GameObject goFirstSelected)
        {
            ManagerSingleton<UIManager>.get.EventSystem.firstSelectedGameObject = null;
            yield return null;
            ManagerSingleton<UIManager>.get.EventSystem.SetSelectedGameObject(null);
            ManagerSingleton<UIManager>.get.EventSystem.firstSelectedGameObject = goFirstSelected;
            yield return null;
            ManagerSingleton<UIManager>.get.EventSystem.SetSelectedGameObject(goFirstSelected);
        }

        /// <summary>
        /// Public way to close the popup as if the success button were pressed.
        /// </summary>
        public void RegainPopupControl()
        {
            OnSuccessButton();
        }
    }
}
