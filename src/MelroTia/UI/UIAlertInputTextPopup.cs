/*
 * Runs a popup that collects one line of text and passes it to a success callback once the user
 * confirms through an on-screen shortcut. Awake wires the input field and its button and picks the
 * icon from the spawned drone's item. Init then stores the callbacks and the confirm label, fills
 * in the initial text and calls CheckInputField. OnEnable and OnDisable add and remove the
 * random-name button, the TapClick and Cancel actions and, with keyboard input, a value-change
 * listener. CheckInputField shows the confirm shortcut, routed to OnConfirmKeyboard in keyboard
 * mode and to OnConfirm otherwise, and both lead to OnReallyConfirm.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UIAlertInputTextPopup : UIPopup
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


        [SerializeField] protected Image m_iconImage;
        [SerializeField] protected TextMeshProUGUI m_text;
        [SerializeField] protected UIButtonBase _randomButton;
        [SerializeField] protected UICommonShortcuts _shortcuts;
        [SerializeField] protected TMP_InputField _inputField;
        [SerializeField] private UIButtonBase _inputFieldButton;

        /// <summary>
        /// Locale key for the confirm shortcut's label; Init sets it and CheckInputField reads it.
        /// </summary>
        protected string lable_confirm;

        protected PopupType _popupType;
        protected Action<string> _onSuccess;
        protected Action _onCancel;

        protected UIInputHandle _inputHandle;

        /// <summary>
        /// When true, CheckInputField shows the confirm shortcut even for blank text, and OnConfirm
        /// accepts while the field is focused or the input handle is in use, trimming the text
        /// first.
        /// </summary>
        private bool canConfirmWhenInputTextIsFocused;

        /// <summary>
        /// Shorter form with no cancel label or cancel callback, a fixed confirm label key and an
        /// empty initial text.
        /// </summary>
        public void Init(string message, string label, Action<string> onClick, bool canConfirmWhenInputTextIsFocused = false)
        {
            Init(message, label, string.Empty, "_ui_shortcuts_install", onClick, null,
                canConfirmWhenInputTextIsFocused);
        }

        /// <summary>
        /// Setting the field text before CheckInputField lets the shortcut appear at once when
        /// initialTextName is not blank or focused confirmation is allowed.
        /// </summary>
        public virtual void Init(string message, string label_ok, string label_cancel, string lable_confirm,
            Action<string> onSuccess, Action onCancel, bool canConfirmWhenInputTextIsFocused = false, string initialTextName="")
        {
            this.lable_confirm = lable_confirm;

            _popupType = PopupType.UIAlertInputText;

            _onSuccess = onSuccess;
            _onCancel = onCancel;
            this.canConfirmWhenInputTextIsFocused = canConfirmWhenInputTextIsFocused;

            InitText(m_text, message);

            // SetFirstSelected returns early in keyboard mode for a non-null target, so this
            // selection happens only with a controller active or no input manager.
            SetFirstSelected(_inputFieldButton.gameObject);

            _inputField.text = initialTextName;

            CheckInputField();
        }

        protected virtual void Awake()
        {
            // The handle may be absent; every use of _inputHandle checks for null, and without it
            // edits finish through onEndEdit and the TapClick or Cancel actions.
            _inputHandle = _inputField.GetComponent<UIInputHandle>();

            InitText(m_text, string.Empty);
            // After an edit completes by either path, focus is queued onto the random button.
            InitInputField(_inputField, string.Empty, _inputFieldButton, () => { SetFirstSelected(_randomButton.gameObject); });
            
            // Falls back to the broken-drone icon when the drone has no item; m_iconImage is
            // optional.
            Dron dron = ManagerSingleton<SpawnerManager>.get.Dron.GetComponent<Dron>();
            if (m_iconImage != null)
            {
                if(dron.GetDroneItem() != null)
                    m_iconImage.sprite = dron.GetDroneItem().icon;
                else
                    m_iconImage.sprite = ManagerSingleton<IconsManager>.get.brokenDroneIcon;
            }
        }

        /// <summary>
        /// Each listener is added with the same method reference that OnDisable removes it with.
        /// The value-change listener is attached only if keyboard input is active at enable time.
        /// </summary>
        protected virtual void OnEnable()
        {
            _randomButton.onClick.AddListener(OnRandomButton);

            ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.UI.TapClick, OnTapClick);
            ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.UI.Cancel, OnCancelClick);

            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive &&
                _inputField)
            {
                _inputField.onValueChanged.AddListener(CheckInputField_keyboard);
            }
        }

        protected virtual void OnDisable()
        {
            _randomButton.onClick.RemoveListener(OnRandomButton);

            ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.TapClick, OnTapClick);
            ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.Cancel, OnCancelClick);
            
            // Hides the confirm shortcut for whichever action GetConfirmAction picks now.
            ClearInputs();
            
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive &&
                _inputField)
            {
                _inputField.onValueChanged.RemoveListener(CheckInputField_keyboard);
            }
        }

        /// <summary>
        /// Checks the input mode again on every change, so typing does not update the shortcut
        /// after a switch to a controller.
        /// </summary>
        private void CheckInputField_keyboard(string text)
        {
            if(ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
                CheckInputField();
        }

        /// <summary>
        /// IsNullOrWhiteSpace already covers the empty test; a blank key clears the text instead of
        /// being looked up.
        /// </summary>
        private static void InitText(TextMeshProUGUI text, string locale)
        {
            if (string.IsNullOrEmpty(locale) || string.IsNullOrWhiteSpace(locale))
                text.text = string.Empty;
            else
                text.text = LocaleManager.getLiteral(locale);
        }
        
        /// <summary>
        /// Sets up two ways to finish an edit. Clicking the button starts the input handle, whose
        /// callback completes the edit, and then clicks the field. The field's own onEndEdit
        /// completes it when the handle is not in use.
        /// </summary>
        private void InitInputField(TMP_InputField inputField, string content, UIButtonBase button, Action onEndEdit)
        {
            inputField.text = content;

            button.onClick.AddListener(() =>
            {
                if (_inputHandle != null)
                    _inputHandle.Init(text =>
                    {
                        // A blank result keeps the previous field text, but completion still runs.
                        if (!string.IsNullOrEmpty(text) && !string.IsNullOrWhiteSpace(text))
                            _inputField.text = LocaleManager.TrimString(text);

                        OnCompleteInputField();
                        onEndEdit?.Invoke();
                    });

                Utils.ItemClick(inputField.gameObject);
            });

            // The IsUsing check keeps an edit made through the input handle from completing a
            // second time here. Unlike the handle path, a blank result is stored, trimmed.
            inputField.onEndEdit.AddListener((string text) =>
            {
                // (POL-7806) If user press accept button in mobile keyboards when is using controller, it won't be triggered again
                if (_inputHandle == null || !_inputHandle.IsUsing)
                {
                    _inputField.text = LocaleManager.TrimString(text);
                    Debug.Log("Not using UIInputHandle so onEndEdit will be invoked");
                    OnCompleteInputField();
                    onEndEdit?.Invoke();
                } 
            });
        }

        /// <summary>
        /// ReadValueAsButton filters out the release. A tap while the field is focused finishes the
        /// edit by reselecting the field button and refreshing the shortcut.
        /// </summary>
        private void OnTapClick(InputAction.CallbackContext context)
        {
            if (!context.ReadValueAsButton()) return;

            // (POL-7806) If user press accept button in mobile keyboards when is using controller, it won't be triggered again
            if (_inputHandle == null || !_inputHandle.IsUsing)
            {
                if (_inputField.isFocused)
                    OnCompleteInputField();
            }
        }

        /// <summary>
        /// Cancel does the same as a tap: the typed text is kept and the edit is completed.
        /// </summary>
        private void OnCancelClick(InputAction.CallbackContext context)
        {
            if (!context.ReadValueAsButton()) return;
            
            // (POL-7806) If user press accept button in mobile keyboards when is using controller, it won't be triggered again
            if (_inputHandle == null || !_inputHandle.IsUsing)
            {
                if (_inputField.isFocused)
                    OnCompleteInputField();
            }
        }
        
        private void OnRandomButton()
        {
            StartCoroutine(OnRandomUpdated());
        }
        
        /// <summary>
        /// Sets a random drone name and refreshes the shortcut, then moves the caret to the start.
        /// The selection colour is transparent for one frame, so no highlight is drawn. The
        /// previously selected object and the colour are restored on the next frame.
        /// </summary>
        private IEnumerator OnRandomUpdated()
        {
            _inputField.text =
                ManagerSingleton<DataManager>.get.db.RandomNameGenerator.GetRandomName(GeneratedNameType.DroneName, 1);
            CheckInputField();

            Color col = _inputField.selectionColor;
            _inputField.selectionColor = new Color(0, 0, 0, 0);
            // Captured before the caret move so focus returns to the same object, for example the
            // random button that was just pressed.
            GameObject currentGO = EventSystem.current.currentSelectedGameObject;
            _inputField.MoveTextStart(false);
            yield return null;
            EventSystem.current.SetSelectedGameObject(currentGO);
            _inputField.selectionColor = col;
        }

        /// <summary>
        /// Ends an edit: the selection goes back to the field button in controller mode and the
        /// shortcut is refreshed.
        /// </summary>
        private void OnCompleteInputField()
        {
            SetFirstSelected(_inputFieldButton.gameObject); 
            CheckInputField();
        }

        private void ClearInputs()
        {
            _shortcuts.HideShortcut(GetConfirmAction());
        }

        /// <summary>
        /// Confirm handler for the shortcut in controller mode. Blank text never confirms. While
        /// the field is focused or the handle is in use, it goes ahead only if
        /// canConfirmWhenInputTextIsFocused is set, trimming the text first.
        /// </summary>
        private void OnConfirm()
        {
            if (string.IsNullOrEmpty(_inputField.text) || string.IsNullOrWhiteSpace(_inputField.text))
                return;

            if (_inputField.isFocused || (_inputHandle != null && _inputHandle.IsUsing))
            {
                if (canConfirmWhenInputTextIsFocused)
                {
                    _inputField.text = LocaleManager.TrimString(_inputField.text);
                }
                else return;
            }

            OnReallyConfirm();
        }
        
        /// <summary>
        /// The shortcut and the popup are hidden before the callback runs. An exception from the
        /// callback is logged instead of passing back into the input action that triggered it.
        /// </summary>
        private void OnReallyConfirm()
        {
            ClearInputs();

            if (ManagerSingleton<UIManager>.get != null)
                ManagerSingleton<UIManager>.get.popups.HidePopup(_popupType);

            try
            {
                _onSuccess?.Invoke(_inputField.text);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Skipped when the object is inactive, because coroutines cannot start on an inactive
        /// GameObject.
        /// </summary>
        private void SetFirstSelected(GameObject target)
        {
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive &&
                target != null)
                return;

            if (gameObject != null && gameObject.activeInHierarchy)
                StartCoroutine(UpdatingSelected(target));
        }

        /// <summary>
        /// Uses UIManager's EventSystem when there is one and falls back to EventSystem.current. It
        /// logs an error when neither exists.
        /// </summary>
        private IEnumerator UpdatingSelected(GameObject target)
        {
            if (ManagerSingleton<UIManager>.get == null || ManagerSingleton<UIManager>.get.EventSystem == null)
            {
                EventSystem controller = EventSystem.current;

                if (controller != null)
                    StartCoroutine(UpdatingSelected(controller, target));
                else
                {
                    Debug.LogError("Selected GameObject cannot be updated to " +
                                   (target != null ? target.name : "null"));
                    yield break;
                }
            }
            else
                StartCoroutine(UpdatingSelected(ManagerSingleton<UIManager>.get.EventSystem, target));
        }

        /// <summary>
        /// The actual selection is applied one frame after firstSelectedGameObject is set.
        /// </summary>
        private IEnumerator UpdatingSelected(EventSystem controller, GameObject target)
        {
            controller.firstSelectedGameObject = target;
            yield return null;
            controller.SetSelectedGameObject(target);
        }

        private void OnConfirmCallback(InputAction.CallbackContext callback)
        {
            OnConfirm();
        }

        /// <summary>
        /// Keyboard confirm handler. Unlike OnConfirm, it never confirms while the field is focused
        /// or the handle is in use, whatever canConfirmWhenInputTextIsFocused says.
        /// </summary>
        private void OnConfirmKeyboard()
        {
            if (string.IsNullOrEmpty(_inputField.text) || string.IsNullOrWhiteSpace(_inputField.text))
                return;

            if (_inputField.isFocused || (_inputHandle != null && _inputHandle.IsUsing))
                return;
            
            OnReallyConfirm();
        }

        /// <summary>
        /// ShowShortcut and HideShortcut both take their action from here: KeyboardConfirm in
        /// keyboard mode, and AlternateButton1 with a controller or with no input manager.
        /// </summary>
        private InputAction GetConfirmAction()
        {
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
                return InputManager.inputs.UI.KeyboardConfirm;
            else
                return InputManager.inputs.UI.AlternateButton1;
        }
        
        /// <summary>
        /// Nothing here hides the shortcut. For example, with the flag off, "  " shows nothing,
        /// while "Rex" in keyboard mode shows the shortcut wired to OnConfirmKeyboard.
        /// </summary>
        private void CheckInputField()
        {
            if (canConfirmWhenInputTextIsFocused ||
                (!string.IsNullOrEmpty(_inputField.text) && !string.IsNullOrWhiteSpace(_inputField.text)))
            {
                if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
                    _shortcuts.ShowShortcut(GetConfirmAction(), lable_confirm, OnConfirmKeyboard, true);
                else
                    _shortcuts.ShowShortcut(GetConfirmAction(), lable_confirm, OnConfirm, true);
            }
        }
    }
}
