/*
 * Shows a speaker's dialogue as a queue of text sections, each revealed one character at a time.
 * Init stores the data and the finish callback, sets the speaker's name and icon, splits every
 * locale on newlines into the queue, and starts the first section. While a section is being
 * revealed, Submit skips to the full text. Once it is complete, and after a short wait, Submit
 * loads the next section. When the queue is empty, the previous UI selection is restored, the
 * callback runs and the popup hides itself. Cancel input can be disabled for the popup's lifetime
 * and is re-enabled in OnDisable.
 */
using System;
using System.Linq;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace MelroTia.UI
{
    [Serializable]
    public class UITalkingPopupData
    {
        public YoutuberID speaker;
        /// <summary>
        /// When true, the UI Cancel and CancelClick actions are disabled while the popup is shown.
        /// </summary>
        public bool disableCancelInput;
        /// <summary>
        /// Each entry's text is split on newlines, and every non-blank line becomes one section.
        /// </summary>
        public List<LocaleKey> locales;
    }

    public class UITalkingPopup : UIPopup
    {
        [Header("Message")]
        [SerializeField] private TextMeshProUGUI m_name = null;
        [SerializeField] private Image m_icon = null;
        [SerializeField] private TextMeshProUGUI m_message = null;

        [SerializeField] private Image m_nextTextImage = null;

        [Header("Settings")]
        [Range(0, 1)]
        [SerializeField] private float _charDelayCommon = 0.01f;
        [Range(0, 1)]
        [SerializeField] private float _charDelayLetterOrDigit = 0.01f;
        [Range(0, 1)]
        [SerializeField] private float _charDelayPuntuation = 0.1f;

        /// <summary>
        /// Active only in keyboard/mouse mode and hidden when a controller is in use.
        /// </summary>
        [SerializeField] private Image blockRaycast_keyboard = default;

        private UITalkingPopupData data = null;

        private Coroutine _coroutineSection = null;
        private readonly Queue<string> _sections = new Queue<string>();
        /// <summary>
        /// These flags guard against registering the same Submit handler twice and make the
        /// matching removals no-ops when nothing is registered.
        /// </summary>
        private bool _listeningSkipText = false;
        private bool _listeningNextSection = false;
        private Action onFinishDialogue = null;
        /// <summary>
        /// Captured before the first section clears the selection, and restored by FinishDialogue.
        /// </summary>
        private GameObject previousSelected = null;

        /// <summary>
        /// In keyboard/mouse mode a non-null target is ignored, but null still goes through.
        /// Clearing the selection therefore works in every mode, while restoring it only happens
        /// with a controller.
        /// </summary>
        private void SetFirstSelected(GameObject target)
        {
            if (InputManager.get != null && InputManager.get.ControllerActive == false && target != null)
            {
                return;
            }

            StartCoroutine(UpdatingSelected(target));
        }

        /// <summary>
        /// Prefers UIManager's EventSystem and runs the update on UIManager, so it is not tied to
        /// this popup, which FinishDialogue hides right after requesting the restore. It falls back
        /// to EventSystem.current, and logs an error if there is none.
        /// </summary>
        private IEnumerator UpdatingSelected (GameObject target)
        {
            if (UIManager.get == null || UIManager.get.EventSystem == null)
            {
                var controller = EventSystem.current;

                if (controller != null)
                {
                    StartCoroutine(UpdatingSelected(controller, target));
                } 
                else 
                {
                    Debug.LogError("Selected GameObject cannot be updated to " + (target != null ? target.name : "null"));
                    yield break;
                }
            }
            else
            {
                UIManager.get.StartCoroutine(UpdatingSelected(UIManager.get.EventSystem, target));
            }

            yield break;
        }

        /// <summary>
        /// The first-selected object is assigned at once, and the actual selection is applied one
        /// frame later.
        /// </summary>
        private IEnumerator UpdatingSelected (EventSystem controller, GameObject target)
        {
            controller.firstSelectedGameObject = target;
            yield return null;
            controller.SetSelectedGameObject(target);
        }

        /// <summary>
        /// Data must be assigned before LoadSimpleDialogue and DisableCancelInput, because both
        /// read it. previousSelected is reset so each dialogue captures the selection anew.
        /// </summary>
        public void Init(UITalkingPopupData _data, Action onFinishDialogue)
        {
            m_message.text = "";
            this.data = _data;
            this.onFinishDialogue = onFinishDialogue;
            this.previousSelected = null;
            LoadSimpleDialogue();

            // Disable Cancel input, or add event to disable it once the screen's input is enabled.
            if (GameStateManager.get.currentState is GameStateUIGeneric)
            {
                // If UI input is still off and a current screen exists, disabling is deferred to
                // that screen's onInputEnabled event. Otherwise it happens immediately.
                if (!InputManager.inputs.UI.enabled)
                {
                    if (UIManager.get != null && UIManager.get.currentScreen != null)
                    {
                        UIManager.get.currentScreen.onInputEnabled += DisableCancelInput;
                    } 
                    else
                    {
                        DisableCancelInput();
                    }
                }
                else
                {
                    DisableCancelInput();
                }
            }
            else
            {
                DisableCancelInput();
            }

            // The blocker's visibility follows the input mode every time the popup opens.
            if(InputManager.get != null && InputManager.get.ControllerActive == false) 
            {
                if(blockRaycast_keyboard) 
                {
                    blockRaycast_keyboard.gameObject.SetActive(true);
                }
            }
            else
            {
                if (blockRaycast_keyboard)
                {
                    blockRaycast_keyboard.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Listeners are removed and Cancel re-enabled before data is cleared, because
        /// EnableCancelInput reads data.disableCancelInput.
        /// </summary>
        protected void OnDisable()
        {
            RemoveListenerSkipText();
            RemoveListenerNextSection();
            EnableCancelInput();

            this.data = null;
            this.onFinishDialogue = null;
        }

        private void DisableCancelInput()
        {
            if (this.data != null && this.data.disableCancelInput)
            {
                InputManager.inputs.UI.Cancel.Disable();
                InputManager.inputs.UI.CancelClick.Disable();
            }

            {
                // Unsubscribes itself from onInputEnabled, so a deferred disable runs only once.
                if (GameStateManager.get.currentState is GameStateUIGeneric)
                {
                    if (UIManager.get != null && UIManager.get.currentScreen != null)
                    {
                        if (UIManager.get.currentScreen.onInputEnabled != null)
                        {
                            UIManager.get.currentScreen.onInputEnabled -= DisableCancelInput;
                        }
                    }
                }
            }
        }

        private void EnableCancelInput()
        {
            if (this.data != null && this.data.disableCancelInput)
            {
                InputManager.inputs.UI.Cancel.Enable();
                InputManager.inputs.UI.CancelClick.Enable();
            }
        }

        private void InitializeSections()
        {
            _sections.Clear();
            if (this.data != null)
            {
                foreach (LocaleKey locale in this.data.locales)
                {
                    // Example: "Hi!\n\n  Bye " is trimmed, split into "Hi!", "" and "  Bye", and
                    // each piece is trimmed again. Only "Hi!" and "Bye" are queued.
                    string[] splitLocales = locale.locale.Trim().Split(new[] { '\n' });
                    foreach (var splitLocale in splitLocales)
                    {
                        var splitter = splitLocale.Trim();
                        if (splitter != string.Empty && (splitter != null && !string.IsNullOrWhiteSpace(splitter)))
                        {
                            _sections.Enqueue(splitter);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts the next section, or ends the dialogue when none remain.
        /// </summary>
        private void LoadCurrentSection()
        {
            if (_sections.Count > 0)
            {
                LoadNextSection();
            }
            else
            {
                FinishDialogue();
            }
        }

        private void LoadSimpleDialogue()
        {
            if(SoundManager.get != null)
            {
                SoundManager.get.PlaySound("dialogue_open");
            }
            
            DB.Youtuber youtuberSpeaker = DataManager.get.db.Youtuber.GetByID(this.data.speaker);
            // If no Youtuber matches the speaker ID, the name, icon and next-arrow state are left
            // as they were.
            if (youtuberSpeaker != null)
            {
                m_name.text = LocaleManager.StripTags(LocaleManager.getLiteral(youtuberSpeaker.name));
                m_nextTextImage.gameObject.SetActive(false);
                IconsManager.get.GetYoutuberIcon(this.data.speaker, m_icon);
            }

            InitializeSections();
            LoadCurrentSection();
        }

        private void AddListenerSkipText()
        {
            if (_listeningSkipText) { return; }
            _listeningSkipText = true;
            InputManager.get.RegisterInputAction(InputManager.inputs.UI.Submit, OnSkipText);
        }

        private void RemoveListenerSkipText()
        {
            if (!_listeningSkipText) { return; }
            _listeningSkipText = false;
            InputManager.get.RemoveInputAction(InputManager.inputs.UI.Submit, OnSkipText);
        }

        /// <summary>
        /// A zero Submit value is ignored. Otherwise the reveal coroutine stops, the whole text is
        /// shown and the next-section step is armed.
        /// </summary>
        private void OnSkipText(InputAction.CallbackContext context)
        {
            if (Mathf.Abs(context.ReadValue<float>()) <= Mathf.Epsilon) {
                return;
            }

            RemoveListenerSkipText();

            if (_coroutineSection != null)
            {
                StopCoroutine(_coroutineSection);
                _coroutineSection = null;
            }

            // Setting the visible count to the full length shows every character at once.
            m_message.maxVisibleCharacters = m_message.text.Length;

            AddListenerNextSection();
        }

        private void AddListenerNextSection()
        {
            if (_listeningNextSection) { return; }
            _listeningNextSection = true;
            // Submit for the next section is registered only after the default 0.25 s wait, and
            // the next-text arrow appears at the same moment.
            Wait(() => 
            {
                SoundManager.get.PlaySound("morse_end");
                m_nextTextImage.gameObject.SetActive(true);
                InputManager.get.RegisterInputAction(InputManager.inputs.UI.Submit, OnNextSection);
            });
            
        }

        private void RemoveListenerNextSection()
        {
            if (!_listeningNextSection) { return; }
            _listeningNextSection = false;
            m_nextTextImage.gameObject.SetActive(false);
            InputManager.get.RemoveInputAction(InputManager.inputs.UI.Submit, OnNextSection);
        }

        /// <summary>
        /// Detaches itself and stops any running reveal before moving on, so a single press
        /// advances exactly one section.
        /// </summary>
        private void OnNextSection(InputAction.CallbackContext context)
        {
            if (Mathf.Abs(context.ReadValue<float>()) <= Mathf.Epsilon){
                return;
            }

            RemoveListenerNextSection();

            if (_coroutineSection != null)
            {
                StopCoroutine(_coroutineSection);
                _coroutineSection = null;
            }

            LoadCurrentSection();
        }

        /// <summary>
        /// The selection is restored and the callback invoked before the popup is hidden.
        /// </summary>
        private void FinishDialogue()
        {
            SetFirstSelected(previousSelected);
            onFinishDialogue?.Invoke();

            UIManager.get.popups.HidePopup(PopupType.UITalkingPopup);
        }

        private void LoadNextSection()
        {
            // Only one section coroutine runs at a time. When it finishes, its callback arms the
            // next-section step.
            if (_coroutineSection != null) { StopCoroutine(_coroutineSection); }
            _coroutineSection = StartCoroutine(LoadingSection(() => 
            {
                AddListenerNextSection();
            }));
        }

        private IEnumerator LoadingSection(Action onFinished)
        {
            yield return Yielder.EndOfFrame;

            // With an empty queue the next-section step is still armed, so the following Submit
            // reaches LoadCurrentSection and finishes the dialogue.
            if (_sections.Count <= 0)
            {
                Debug.LogWarning("No found available section in the section queue");
                _coroutineSection = null;

                onFinished?.Invoke();
                yield break;
            }

            yield return Yielder.EndOfFrame;
            yield return Yielder.EndOfFrame;

            if (previousSelected == null) 
            {
                previousSelected = UIManager.get.EventSystem.currentSelectedGameObject;
            }

            SetFirstSelected(null);

            yield return Yielder.RealSeconds(.5f, "UITalkingPopup");

            // Dequeue and clear the visible count together, so the new text appears hidden and is
            // then revealed one character at a time.
            m_message.text = _sections.Dequeue();
            m_message.maxVisibleCharacters = 0;

            // Skipping is possible only while characters are still being revealed. The listener is
            // removed again after the loop.
            AddListenerSkipText();

            // Example: with a multiplier of 2 and the default settings, punctuation waits 0.2 s,
            // and letters and other characters wait 0.02 s.
            float delayCharMultiplier = SettingsManager.GameSettings.TextMultiplier;

            float delayPuntuation = _charDelayPuntuation * delayCharMultiplier;
            float delayLetterOrDigit = _charDelayLetterOrDigit * delayCharMultiplier;
            float delayCharCommon = _charDelayCommon * delayCharMultiplier;

            int maxIndex = m_message.text.Length;
            for (int i = 0; i < maxIndex; i++)
            {
                // After step i, the first i + 1 characters are visible.
                m_message.maxVisibleCharacters = i + 1;

                // Punctuation and whitespace play the morse sound, with a third argument
                // randomized between 0.8 and 1.2.
                if (Char.IsPunctuation(m_message.text[i]) || Char.IsWhiteSpace(m_message.text[i]))
                {
                    SoundManager.get.PlaySound("morse", 0, 1.0f + UnityEngine.Random.Range(-0.2f,0.2f));
                }

                // Example: in "Hi, yo" the comma waits the punctuation delay, the letters the
                // letter delay, and the space falls to the common delay.
                if (Char.IsPunctuation(m_message.text[i]))
                {
                    yield return Yielder.Seconds(delayPuntuation, "UITalkingPopup");
                }
                else if (Char.IsLetterOrDigit(m_message.text[i]))
                {
                    yield return Yielder.Seconds(delayLetterOrDigit, "UITalkingPopup");
                }
                else
                {
                    yield return Yielder.Seconds(delayCharCommon, "UITalkingPopup");
                }
            }

            RemoveListenerSkipText();
            _coroutineSection = null;
            onFinished?.Invoke();
        }

        /// <summary>
        /// The default delay is 0.25 s. A duration of zero or less waits only until the end of the
        /// frame.
        /// </summary>
        private void Wait(Action onAction, float duration = .25f)
        {
            StartCoroutine(Waiting(onAction, duration));
        }

        private IEnumerator Waiting(Action onAction, float duration)
        {
            if(duration <= 0)
            {
                yield return Yielder.EndOfFrame;
            }
            else
            {
                yield return Yielder.Seconds(duration, "UITalkingPopup");
            }
            onAction?.Invoke();
        }

    }
}
