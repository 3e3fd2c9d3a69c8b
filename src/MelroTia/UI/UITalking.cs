/*
 * Shows a character's dialogue one line at a time: the message is split into sections, each typed
 * out character by character, and then the player's answers are shown as pooled buttons. Progress
 * is driven by Submit presses, and each stage registers exactly one handler through an Add/Remove
 * listener pair guarded by a flag. With a dialogue graph, steps are chosen through
 * UITalkingData.SelectStep, and the actions they return are queued and run only when the player
 * moves on or the dialogue ends. A separate skip shortcut can be enabled with AllowSkip; after
 * skipDelay seconds outside a loading screen, any controller press reveals it. Participant
 * emotions are started, swapped or cancelled as each section opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using MelroTia.Dialogues;

namespace MelroTia.UI
{
    /// <summary>
    /// Two modes share the same flow. It is "multiple" when the data has a DialogueGraph, and
    /// "simple" when it only has a message and a fixed answer list.
    /// </summary>
    public class UITalking : UIScreen
    {
        [Header("Message")] [SerializeField] private TextMeshProUGUI m_name;
        [SerializeField] private Image m_icon;
        [SerializeField] private Sprite defIcon;
        [SerializeField] private TextMeshProUGUI m_message;
        /// <summary>
        /// Indicator shown while a Submit handler is waiting for the player, and hidden again
        /// whenever that handler is removed.
        /// </summary>
        [SerializeField] private Image m_nextTextImage;

        /// <summary>
        /// Parent for the answer buttons, which are taken from the _answers pool; m_answerBox is
        /// the prefab cloned when the pool has no free button.
        /// </summary>
        [Header("Answers")] [SerializeField] private Transform m_anchorAnswers;
        [SerializeField] private UITalkingButton m_answerBox;

        /// <summary>
        /// Seconds per revealed character before scaling by the settings TextMultiplier. Common
        /// applies to anything that is neither a letter, a digit nor punctuation, such as spaces.
        /// </summary>
        [Header("Settings")] [Range(0, 1)] [SerializeField]
        private float _charDelayCommon = 0.01f;

        [Range(0, 1)] [SerializeField] private float _charDelayLetterOrDigit = 0.01f;
        [Range(0, 1)] [SerializeField] private float _charDelayPuntuation = 0.1f;

        [SerializeField] private GameObject content;

        /// <summary>
        /// Set by InitDialogue and set back to null by OnDisable; most methods below read it
        /// without a null check, so they assume an active dialogue.
        /// </summary>
        private UITalkingData UITalkingData;

        /// <summary>
        /// Pool of answer buttons. A button counts as free when its GameObject is inactive, and
        /// buttons are deactivated rather than destroyed.
        /// </summary>
        private readonly List<UITalkingButton> _answers = new List<UITalkingButton>();

        /// <summary>
        /// Actions returned by SelectStep, kept without duplicates and run together by
        /// ExecutePendingActions when the player advances or the dialogue finishes.
        /// </summary>
        private readonly List<DialogueAction> _pendingActions = new List<DialogueAction>();

        private Coroutine _coroutineSection, _coroutineAnswers;

        /// <summary>
        /// True once step 0 has been selected and its actions queued for the current text, so
        /// LoadingMultipleAnswers does not select it a second time.
        /// </summary>
        private bool _isJumpStepDone;

        /// <summary>
        /// One flag per Submit handler. Each Add method sets its flag before the delayed
        /// registration, so repeated calls during the wait do not register the handler twice.
        /// </summary>
        private bool _listeningSkipText, _listeningNextSection, _listeningFinishDialogue, _listeningContinueDialogue, _listeningShowAnswers;

        /// <summary>
        /// Remaining non-blank lines of the current message; LoadingSection dequeues one per
        /// section.
        /// </summary>
        private readonly Queue<string> _sections = new Queue<string>();

        /// <summary>
        /// Caller's completion callback, stored by InitDialogue and invoked by FinishDialogue or by
        /// the simple answer path when there are no answers.
        /// </summary>
        private Action onFinishDialogue;

        //temporary pool to manage current dialogue emotions
        private Dictionary<YoutuberID, DialogueParticipantEmotion> playingEmotions;

        /// <summary>
        /// The visual root starts hidden and is only shown by InitDialogue.
        /// </summary>
        private void Awake() { content.SetActive(false); }

        #region Skip Handling

        /// <summary>
        /// Seconds of non-loading time after AllowSkip before a controller press can reveal the
        /// skip shortcut.
        /// </summary>
        [SerializeField] private float skipDelay = 1f;

        //Skip handling when talking with youtubers
        [SerializeField] UICommonShortcuts UICommonShortcuts;

        private Action onSkip;
        /// <summary>
        /// Running ShowSkipCo enumerator, or null. It doubles as the "shortcut currently shown"
        /// flag and as the handle used to stop it.
        /// </summary>
        private IEnumerator showSkip;

        private bool canSkip;
        /// <summary>
        /// Accumulated seconds since AllowSkip, counted only while no loading screen is active.
        /// </summary>
        private float cutsceneTime;

        /// <summary>
        /// Enables skipping for the current sequence and restarts the delay timer. onSkip runs at
        /// most once, because SkipIntro cancels the skip before invoking it.
        /// </summary>
        public void AllowSkip(Action onSkip)
        {
            this.onSkip = onSkip;
            canSkip = true;
            cutsceneTime = 0;
        }

        /// <summary>
        /// Only one shortcut display runs at a time. The coroutine is hosted on
        /// NorsatixController.Instance, so it keeps running even if this component is disabled.
        /// </summary>
        void ShowSkipIntroShortcut()
        {
            if (canSkip && (showSkip == null))
            {
                showSkip = ShowSkipCo();
                NorsatixController.Instance.StartCoroutine(showSkip);
            }
        }

        /// <summary>
        /// Shows the skip shortcut, wired to SkipIntro, for two seconds, then hides it and clears
        /// showSkip so a later press can show it again.
        /// </summary>
        IEnumerator ShowSkipCo()
        {
            UICommonShortcuts.ShowShortcut(GetInputAction(), LocaleManager.getLiteral("_ui_shortcuts_continue"), SkipIntro, true);
            yield return Yielder.Seconds(2.0f, "UITalking");
            UICommonShortcuts.HideShortcut(GetInputAction());
            showSkip = null;
        }

        /// <summary>
        /// Ignores presses after skipping was cancelled; CancelSkip runs first so the shortcut is
        /// hidden and canSkip is false before the caller's callback runs.
        /// </summary>
        void SkipIntro()
        {
            if (canSkip)
            {
                CancelSkip();
                onSkip?.Invoke();
            }
        }

        /// <summary>
        /// Safe to call repeatedly, because everything after the guard runs only while skipping is
        /// enabled. FinishDialogue calls it so an ended dialogue cannot be skipped.
        /// </summary>
        public void CancelSkip()
        {
            if (canSkip)
            {
                //Cancelamos el skip intro
                canSkip = false;
                UICommonShortcuts.HideShortcut(GetInputAction());
                if (showSkip != null)
                {
                    NorsatixController.Instance.StopCoroutine(showSkip);
                    showSkip = null;
                }
            }
        }

        /// <summary>
        /// Picks the bound action by input mode: CancelClick when an input manager exists and no
        /// controller is active, and AlternateButton1 otherwise. Show and hide both call this, so
        /// they target the same action while the mode stays the same.
        /// </summary>
        private InputAction GetInputAction()
        {
            return InputManager.get != null && !InputManager.get.ControllerActive ? InputManager.inputs.UI.CancelClick : InputManager.inputs.UI.AlternateButton1;
        }

        /// <summary>
        /// Example with skipDelay 1: if a loading screen covers 0.4s of a 1.5s scene, cutsceneTime
        /// reaches 1 only after 1.4s, and the first controller press after that shows the shortcut.
        /// </summary>
        private void Update()
        {
            if (canSkip && UILoading.Get != null)
            {
                //Si estamos en una escena de carga o esperando interacción, reseteamos el tiempo que lleva la escena
                if (!UILoading.Get.IsActive)
                {
                    cutsceneTime += Time.deltaTime;
                }

                //Si pasa un tiempo de la escena y se produce un input, mostramos en pantalla la opcón de saltar la escena
                if (cutsceneTime >= skipDelay)
                {
                    // Presses are polled every frame, but ShowSkipIntroShortcut ignores them while
                    // the shortcut is already shown.
                    if (InputManager.AnyControllerButtonPress())
                    {
                        ShowSkipIntroShortcut();
                    }
                }
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Entry point for each new dialogue. It also runs the Debug.Log tagging the graph asset
        /// for the editor, then resets per-dialogue state before choosing the simple or multiple
        /// loader.
        /// </summary>
        public void InitDialogue(UITalkingData UITalkingData, Action onFinishDialogue)
        {
            content.SetActive(true);
            if (UITalkingData != null)
            {
                if (UITalkingData.DialogueGraph != null)
                {
                    Debug.Log("<color=yellow>DIALOGUE: " + UITalkingData.DialogueGraph.name + "</color>",UITalkingData.DialogueGraph);
                }
            }
            this.UITalkingData = UITalkingData;
            this.onFinishDialogue = onFinishDialogue;

            //Ensure can't press shorcut for button Redirection
            UIShortcutsPopup popup = UIManager.get.popups.GetPopup(PopupType.UIShortcutButtons) as UIShortcutsPopup;
            // Clears any shortcut buttons held by the shortcut popup before dialogue input starts.
            if (popup != null)
            {
                popup.ClearAll();
            }

            // Actions left over from a previous dialogue are dropped without running.
            _pendingActions.Clear();

            m_anchorAnswers.gameObject.SetActive(false);

            // Both loaders currently do the same work; the mode matters later, in
            // LoadCurrentSection, the section callback and the answer coroutine.
            if (IsMultipleDialogue)
            {
                LoadMultipleDialogue();
            }
            else
            {
                LoadSimpleDialogue();
            }
        }

        /// <summary>
        /// Cancels every running emotion and removes all five Submit handlers, each guarded by its
        /// own flag, so a hidden screen leaves nothing bound to Submit. Queued actions are
        /// discarded, not executed.
        /// </summary>
        protected override void OnDisable()
        {
            if (playingEmotions != null)
            {
                foreach (var emotion in playingEmotions)
                {
                    emotion.Value.CancelEmotion();
                }

                playingEmotions.Clear();
            }

            RemoveListenerSkipText();
            RemoveListenerNextSection();
            RemoveListenerFinishDialogue();
            RemoveListenerContinueDialogue();
            RemoveListenerShowAnswers();

            _pendingActions.Clear();

            // Clearing the data makes IsMultipleDialogue false until the next InitDialogue.
            UITalkingData = null;

            base.OnDisable();
        }

        /// <summary>
        /// Replaces the answer array on the current data, hides the buttons in use and rebuilds
        /// them through the coroutine that matches the current mode.
        /// </summary>
        public void ForceNewAnswers(List<Answer> newAnswers)
        {
            UITalkingData.Answers = newAnswers.ToArray();
            ClearAnswers();
            LoadNextAnswers();
        }

        /// <summary>
        /// Only deactivates buttons, returning them to the pool; the null checks skip pooled
        /// buttons whose objects have been destroyed.
        /// </summary>
        private void ClearAnswers()
        {
            m_anchorAnswers.gameObject.SetActive(false);
            foreach (UITalkingButton child in _answers)
            {
                if (child != null && child.gameObject != null)
                {
                    child.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Reuses the first inactive pooled button and creates one only when all are active.
        /// Example: with two active buttons, a third answer instantiates a new button under
        /// m_anchorAnswers, adds it to the pool and then initializes it.
        /// </summary>
        private UITalkingButton LoadAnswer(string text, Action onAction)
        {
            //Load a box answer
            if (!_answers.Exists(x => !x.gameObject.activeSelf))
            {
                UITalkingButton newBox = Instantiate(m_answerBox, m_anchorAnswers);
                newBox.gameObject.SetActive(false);
                _answers.Add(newBox);
            }

            int index = _answers.FindIndex(x => !x.gameObject.activeSelf);
            _answers[index].Initialize(text, onAction, this);
            _answers[index].gameObject.SetActive(true);
            return _answers[index];
        }

        #endregion

        #region Sections

        /// <summary>
        /// Multiple mode needs both live data and a dialogue graph; after OnDisable this is false.
        /// </summary>
        private bool IsMultipleDialogue => UITalkingData != null && UITalkingData.DialogueGraph != null;

        /// <summary>
        /// Example: the message "\n Hello \n\n  \nBye" becomes two sections, "Hello" then "Bye";
        /// blank and whitespace-only lines are dropped, and each kept line is trimmed.
        /// </summary>
        private void InitializeSections()
        {
            _sections.Clear();

            //Copy the message in sections
            if (UITalkingData != null)
            {
                var lines = UITalkingData.Message.Trim().Split('\n');
                for (int i = 0, maxI = lines.Length; i < maxI; i++)
                {
                    string trimmedStr = lines[i].Trim();

                    if (string.IsNullOrEmpty(trimmedStr) || string.IsNullOrWhiteSpace(trimmedStr))
                    {
                        continue;
                    }
                    _sections.Enqueue(trimmedStr);
                }
            }
        }

        /// <summary>
        /// Decides what follows once the queued sections are used up. In multiple mode, the first
        /// time the queue is empty it selects step 0 and queues its actions. With the flag then
        /// set, the next call shows the answers instead of selecting again.
        /// </summary>
        private void LoadCurrentSection()
        {
            if (IsMultipleDialogue)
            {
                if (_sections.Count > 0)
                {
                    _isJumpStepDone = false;
                    LoadNextSection();
                }
                else if (_isJumpStepDone)
                {
                    // Step 0 was already selected for this text, so the answer coroutine will only
                    // reset the flag.
                    LoadNextAnswers();
                }
                else
                {
                    // Without data there is nothing to select, so the dialogue ends at once,
                    // running any queued actions.
                    if (UITalkingData == null)
                    {
                        FinishDialogue();
                        return;
                    }

                    //Force the first step
                    DialogueAction[] actions = UITalkingData.SelectStep(0);
                    AddPendingActions(actions);

                    // Marks step 0 as taken so LoadingMultipleAnswers does not queue the same
                    // actions again.
                    _isJumpStepDone = true;

                    if (_sections.Count > 0)
                    {
                        _isJumpStepDone = false;
                        LoadNextSection();
                    }
                    else
                    {
                        // Priority after the step: answers first, then a non-blank message to
                        // continue with, and otherwise the finishing Submit.
                        if (UITalkingData != null && UITalkingData.HasAnswers())
                        {
                            AddListenerShowAnswers();
                        }
                        else
                        {
                            if ((UITalkingData != null) &&
                                !string.IsNullOrEmpty(UITalkingData.Message) &&
                                !string.IsNullOrWhiteSpace(UITalkingData.Message)
                            )
                            {
                                AddListenerContinueDialogue();
                            }
                            else
                            {
                                AddListenerFinishDialogue();
                            }
                        }
                    }
                }
            }
            else
            {
                // In simple mode, answers follow as soon as the last section has been shown.
                if (_sections.Count > 0)
                {
                    LoadNextSection();
                }
                else
                {
                    LoadNextAnswers();
                }
            }
        }

        #endregion

        #region Dialogue Selection

        /// <summary>
        /// Name tags are stripped before display. Sections are rebuilt from the current Message, so
        /// calling this again restarts from the first line.
        /// </summary>
        private void LoadSimpleDialogue()
        {
            //Init and Load the Name of the NPC interacting
            m_name.text = LocaleManager.StripTags(UITalkingData.ChatName);

            m_nextTextImage.gameObject.SetActive(false);

            ClearAnswers();
            InitializeSections();
            LoadCurrentSection();
        }

        /// <summary>
        /// Also used to advance a graph dialogue: after a step or an answer changes the data,
        /// calling this re-reads the name and message and restarts section loading.
        /// </summary>
        private void LoadMultipleDialogue()
        {
            //Init and Load the Name of the NPC interacting
            m_name.text = LocaleManager.StripTags(UITalkingData.ChatName);
            m_nextTextImage.gameObject.SetActive(false);

            ClearAnswers();
            InitializeSections();
            LoadCurrentSection();
        }
        /// <summary>
        /// Search in the all the dialogue graph, a node with message
        /// </summary>
        /// <returns></returns>
        public string GetAvailableQuestion()
        {
            // Returns the text of the first DialogueChatQuestion in AvailableChats order, or an
            // empty string when there is none.
            foreach (var chat in UITalkingData.DialogueGraph.AvailableChats)
            {
                if (chat is DialogueChatQuestion dialogueQuestion)
                {
                    return dialogueQuestion.Text;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Search in all the dialogue graph, all nodes with answers
        /// </summary>
        /// <returns></returns>
        public string[] GetAvailableAnswers()
        {
            // Collects the text of every DialogueChatAnswer in AvailableChats order; the result is
            // empty, not null, when none match.
            List<string> answers = new List<string>();
            foreach (var chat in UITalkingData.DialogueGraph.AvailableChats)
            {
                if (chat is DialogueChatAnswer dialogueQuestion)
                {
                    answers.Add(dialogueQuestion.Text);
                }
            }

            return answers.ToArray();
        }

        #endregion

        #region Skip The Section

        private void AddListenerSkipText()
        {
            if (_listeningSkipText)
            {
                return;
            }

            _listeningSkipText = true;
            // Submit during typing completes the current section; OnSkipText removes the binding
            // again after the first non-zero press.
            InputManager.get.RegisterInputAction(InputManager.inputs.UI.Submit, OnSkipText);
        }

        private void RemoveListenerSkipText()
        {
            if (!_listeningSkipText)
            {
                return;
            }

            _listeningSkipText = false;
            InputManager.get.RemoveInputAction(InputManager.inputs.UI.Submit, OnSkipText);
        }

        private void OnSkipText(InputAction.CallbackContext context)
        {
            // A zero value, such as a button release, is ignored so each press acts once; the same
            // test opens every Submit handler below.
            if (Mathf.Abs(context.ReadValue<float>()) <= Mathf.Epsilon)
            {
                return;
            }

            // The binding is removed first so this handler cannot run twice for the same section.
            RemoveListenerSkipText();

            // Stopping the typing coroutine means its completion callback never runs, so this
            // method has to choose the next listener itself.
            if (_coroutineSection != null)
            {
                StopCoroutine(_coroutineSection);
                _coroutineSection = null;
            }

            // Reveals the whole section at once.
            m_message.maxVisibleCharacters = m_message.text.Length;

            // This largely repeats LoadingSection's callback and LoadCurrentSection. When nothing
            // is left to show, step 0 is selected here and the flag is set, so the answer
            // coroutine will not select it again.
            if (IsMultipleDialogue)
            {
                //Not finished the section
                if (_sections.Count > 0 || UITalkingData.HasAnswers())
                {
                    AddListenerNextSection();
                }
                else
                {
                    //Force the first step
                    DialogueAction[] actions = UITalkingData.SelectStep(0);
                    AddPendingActions(actions);

                    _isJumpStepDone = true;

                    if (_sections.Count > 0 || (UITalkingData != null && UITalkingData.HasAnswers()))
                    {
                        AddListenerNextSection();
                    }
                    else
                    {
                            if ((UITalkingData != null) &&
                                !string.IsNullOrEmpty(UITalkingData.Message) &&
                                !string.IsNullOrWhiteSpace(UITalkingData.Message)
                            )
                            {
                                AddListenerContinueDialogue();
                            }
                            else
                            {
                                AddListenerFinishDialogue();
                            }
                    }
                }
            }
            else
            {
                AddListenerNextSection();
            }
        }

        #endregion

        #region Next Section

        private void AddListenerNextSection()
        {
            if (_listeningNextSection)
            {
                return;
            }

            _listeningNextSection = true;
            // The handler is bound only after the default 0.25s delay, so a Submit press in that
            // window is not handled as "next"; the sound and indicator appear at the same moment.
            Wait(() =>
            {
                if (m_nextTextImage != null)
                {
                    m_nextTextImage.gameObject.SetActive(true);
                }

                SoundManager.get.PlaySound("morse_end");

                InputManager.get.RegisterInputAction(InputManager.inputs.UI.Submit, OnNextSection);
            });
        }

        private void RemoveListenerNextSection()
        {
            if (!_listeningNextSection)
            {
                return;
            }

            _listeningNextSection = false;
            if (m_nextTextImage != null)
            {
                m_nextTextImage.gameObject.SetActive(false);
            }

            InputManager.get.RemoveInputAction(InputManager.inputs.UI.Submit, OnNextSection);
        }

        /// <summary>
        /// Queued actions run before deciding what to load next, so the checks below see any data
        /// they change.
        /// </summary>
        private void OnNextSection(InputAction.CallbackContext context)
        {
            if (Mathf.Abs(context.ReadValue<float>()) <= Mathf.Epsilon)
            {
                return;
            }

            RemoveListenerNextSection();

            ExecutePendingActions();
            if (_coroutineSection != null)
            {
                StopCoroutine(_coroutineSection);
                _coroutineSection = null;
            }

            // Continues while answers remain, the graph reports it is not finished, or sections
            // are still queued; otherwise it finishes. In simple mode, an empty queue with no
            // answers leads to FinishDialogue.
            if (UITalkingData.HasAnswers() || !UITalkingData.HasFinished() || _sections.Count > 0)
            {
                LoadCurrentSection();
            }
            else
            {
                FinishDialogue();
            }
        }

        #endregion

        #region Continue Dialogue or Finish

        /// <summary>
        /// Used when a graph step produced no answers but still has message text, so pressing
        /// Submit moves to that text.
        /// </summary>
        private void AddListenerContinueDialogue()
        {
            if (_listeningContinueDialogue)
            {
                return;
            }

            _listeningContinueDialogue = true;
            Wait(() =>
            {
                if (m_nextTextImage != null)
                {
                    m_nextTextImage.gameObject.SetActive(true);
                }

                SoundManager.get.PlaySound("morse_end");

                InputManager.get.RegisterInputAction(InputManager.inputs.UI.Submit, OnContinueDialogue);
            });
        }

        private void RemoveListenerContinueDialogue()
        {
            if (!_listeningContinueDialogue)
            {
                return;
            }

            _listeningContinueDialogue = false;
            // Errors from hiding the indicator or unbinding are logged rather than thrown, so
            // OnDisable still goes on to remove the remaining listeners.
            try
            {
                if (m_nextTextImage != null)
                {
                    m_nextTextImage.gameObject.SetActive(false);
                }

                InputManager.get.RemoveInputAction(InputManager.inputs.UI.Submit, OnContinueDialogue);
            }
            catch (Exception ex)
            {
                Debug.LogError("RemoveListenerContinueDialogue :: " + ex);
            }
        }

        /// <summary>
        /// After the queued actions run, a blank message means there is nothing more to show, so
        /// only the finishing Submit is armed; otherwise the message is reloaded as new sections.
        /// </summary>
        private void OnContinueDialogue(InputAction.CallbackContext context)
        {
            if (Mathf.Abs(context.ReadValue<float>()) <= Mathf.Epsilon)
            {
                return;
            }

            RemoveListenerContinueDialogue();

            ExecutePendingActions();

            if (string.IsNullOrEmpty(UITalkingData.Message) || string.IsNullOrWhiteSpace(UITalkingData.Message))
            {
                AddListenerFinishDialogue();
            }
            else
            {
                LoadMultipleDialogue();
            }
        }

        /// <summary>
        /// Unlike the next and continue listeners, this plays no sound; the handler is bound after
        /// a 0.25s delay.
        /// </summary>
        private void AddListenerFinishDialogue()
        {
            if (_listeningFinishDialogue)
            {
                return;
            }

            _listeningFinishDialogue = true;
            Wait(() =>
            {
                if (m_nextTextImage != null)
                {
                    m_nextTextImage.gameObject.SetActive(true);
                }

                InputManager.get.RegisterInputAction(InputManager.inputs.UI.Submit, OnFinishDialogue);
            }, .25f);
        }

        private void RemoveListenerFinishDialogue()
        {
            if (!_listeningFinishDialogue)
            {
                return;
            }

            _listeningFinishDialogue = false;
            if (m_nextTextImage != null)
            {
                m_nextTextImage.gameObject.SetActive(false);
            }

            InputManager.get.RemoveInputAction(InputManager.inputs.UI.Submit, OnFinishDialogue);
        }

        /// <summary>
        /// Closes the dialogue on a non-zero Submit, after removing its own binding.
        /// </summary>
        private void OnFinishDialogue(InputAction.CallbackContext context)
        {
            if (Mathf.Abs(context.ReadValue<float>()) <= Mathf.Epsilon)
            {
                return;
            }

            RemoveListenerFinishDialogue();

            FinishDialogue();
        }

        /// <summary>
        /// Order matters: skipping is cancelled first, then queued actions run, and only then does
        /// the caller hear that the dialogue ended, so those actions take effect before the caller
        /// reacts.
        /// </summary>
        private void FinishDialogue()
        {
            CancelSkip();

            ExecutePendingActions();

            onFinishDialogue?.Invoke();
        }

        /// <summary>
        /// Waits for Submit before showing the answer buttons, so the last line stays readable
        /// until the player asks for the choices.
        /// </summary>
        private void AddListenerShowAnswers()
        {
            if (_listeningShowAnswers)
            {
                return;
            }

            _listeningShowAnswers = true;
            Wait(() =>
            {
                if (m_nextTextImage != null)
                {
                    m_nextTextImage.gameObject.SetActive(true);
                }

                InputManager.get.RegisterInputAction(InputManager.inputs.UI.Submit, OnShowAnswers);
            }, .25f);
        }

        private void RemoveListenerShowAnswers()
        {
            if (!_listeningShowAnswers)
            {
                return;
            }

            _listeningShowAnswers = false;
            if (m_nextTextImage != null)
            {
                m_nextTextImage.gameObject.SetActive(false);
            }

            InputManager.get.RemoveInputAction(InputManager.inputs.UI.Submit, OnShowAnswers);
        }

        /// <summary>
        /// Removes its binding and starts building the answer buttons for the current mode.
        /// </summary>
        private void OnShowAnswers(InputAction.CallbackContext context)
        {
            if (Mathf.Abs(context.ReadValue<float>()) <= Mathf.Epsilon)
            {
                return;
            }

            RemoveListenerShowAnswers();

            LoadNextAnswers();
        }

        #endregion

        #region Sections Handle Coroutine Functions

        /// <summary>
        /// Stops any section still typing so only one LoadingSection runs; the callback decides
        /// whether to wait for Submit or to load the next step at once.
        /// </summary>
        private void LoadNextSection()
        {
            if (_coroutineSection != null)
            {
                StopCoroutine(_coroutineSection);
            }

            _coroutineSection = StartCoroutine(LoadingSection(() =>
            {
                if (IsMultipleDialogue)
                {
                    // The data can be cleared by OnDisable while the section types, so this is
                    // checked before it is used.
                    if (UITalkingData == null)
                    {
                        FinishDialogue();
                        return;
                    }

                    // Waits for Submit whenever there is more to show or the graph has finished.
                    // Only when the queue is empty, no answers exist and the graph is not finished
                    // does it move straight to the next step without a press.
                    if (_sections.Count > 0 || UITalkingData.HasAnswers() || UITalkingData.HasFinished())
                    {
                        //Time to skip section
                        AddListenerNextSection();
                    }
                    else
                    {
                        //Load next multiple step
                        LoadCurrentSection();
                    }
                }
                else
                {
                    //Time to skip section
                    AddListenerNextSection();
                }
            }));
        }

        /// <summary>
        /// Typewriter for one section: it prepares camera, icon and emotions, pauses half a second
        /// of unscaled time, then reveals the dequeued line one character at a time, with the skip
        /// listener active during the reveal.
        /// </summary>
        private IEnumerator LoadingSection(Action onFinished)
        {
            // Waits one frame before reading the queue.
            yield return Yielder.EndOfFrame;

            // With an empty queue the callback still runs, so the flow continues instead of
            // stalling.
            if (_sections.Count <= 0)
            {
                Debug.LogWarning("No found available section in the section queue");
                _coroutineSection = null;
                onFinished?.Invoke();
                yield break;
            }

            if (SoundManager.get != null)
            {
                SoundManager.get.PlaySound("dialogue_open");
            }

            UITalkingData.SetInteractiveCam();

            Sprite newIcon = UITalkingData.GetDialogueIcon(m_icon);
            // Falls back to the default sprite when the data supplies no icon.
            m_icon.sprite = newIcon ? newIcon : defIcon;

            PlayDialogueEmotions();

            yield return Yielder.RealSeconds(0.5f, "UITalking");

            m_message.text = _sections.Dequeue();
            // The whole line is assigned, then hidden, so layout uses the full text while it is
            // revealed gradually.
            m_message.maxVisibleCharacters = 0;

            AddListenerSkipText();

            // Example with multiplier 1 and the default delays: "Hi, you." takes
            // 0.01+0.01+0.1+0.01+0.03+0.1 = 0.26 seconds; a multiplier of 2 doubles every delay.
            var settingMultiplier = SettingsManager.GameSettings.TextMultiplier;

            float delayPuntuation = _charDelayPuntuation * settingMultiplier;
            float delayLetterOrDigit = _charDelayLetterOrDigit * settingMultiplier;
            float delayCharCommon = _charDelayCommon * settingMultiplier;

            int maxIndex = m_message.text.Length;
            for (int i = 0; i < maxIndex; i++)
            {
                m_message.maxVisibleCharacters = i + 1;
                // A short "morse" sound plays on punctuation and whitespace only, with its third
                // argument varied randomly between 0.8 and 1.2; letters and digits are silent.
                if (char.IsPunctuation(m_message.text[i]) || char.IsWhiteSpace(m_message.text[i]))
                {
                    SoundManager.get.PlaySound("morse", 0, 1 + UnityEngine.Random.Range(-0.2f, 0.2f));
                }

                // Punctuation takes the longer delay; a space is neither punctuation nor a letter
                // or digit, so it uses the common delay.
                if (char.IsPunctuation(m_message.text[i]))
                {
                    yield return Yielder.Seconds(delayPuntuation, "UITalking");
                }
                else if (char.IsLetterOrDigit(m_message.text[i]))
                {
                    yield return Yielder.Seconds(delayLetterOrDigit, "UITalking");
                }
                else
                {
                    yield return Yielder.Seconds(delayCharCommon, "UITalking");
                }
            }

            // Typing ended normally, so Submit goes back to the next listener chosen by the
            // callback.
            RemoveListenerSkipText();

            _coroutineSection = null;
            onFinished?.Invoke();
        }

        #endregion

        #region Emotions handle

        /// <summary>
        /// Keeps playingEmotions in line with the emotions of the current step. New participants
        /// start their emotion, changed ones cancel the old emotion and play the new one, and
        /// participants missing from this step are cancelled without resuming movement and dropped.
        /// </summary>
        private void PlayDialogueEmotions()
        {
            if (playingEmotions == null)
            {
                playingEmotions = new Dictionary<YoutuberID, DialogueParticipantEmotion>();
            }

            // Records which participants appear in this step, to find who to drop afterwards.
            List<YoutuberID> newPlayingEmotions = new List<YoutuberID>();
            var emotionsDialogue = UITalkingData.GetParticipantsEmotions();
            if (emotionsDialogue != null && emotionsDialogue.Length != 0)
            {
                foreach (var emotion in emotionsDialogue)
                {
                    if (emotion != null)
                    {
                        //Always if is new emotion
                        if (playingEmotions.ContainsKey(emotion.youtuberID))
                        {
                            // When the emotion value is unchanged nothing is replayed, but the
                            // stored entry is still replaced by this step's object below.
                            if (emotion.emotion != playingEmotions[emotion.youtuberID].emotion)
                            {
                                playingEmotions[emotion.youtuberID].CancelEmotion(UITalkingData.CharacterBaseForNone);
                                emotion.PlayEmotion(null, UITalkingData.CharacterBaseForNone);
                            }
                        }
                        else
                        {
                            emotion.PlayEmotion(null, UITalkingData.CharacterBaseForNone);
                        }

                        newPlayingEmotions.Add(emotion.youtuberID);
                        // The stored object is updated in every case, so later cancels act on the
                        // latest emotion.
                        playingEmotions[emotion.youtuberID] = emotion;
                    }
                }
            }

            //Remove youtubers no done emotions
            List<YoutuberID> removeYoutubers = new List<YoutuberID>();
            // Keys are collected and removed after the loop because the dictionary cannot be
            // changed while it is being enumerated.
            foreach (var youtuber in playingEmotions)
            {
                if (!newPlayingEmotions.Contains(youtuber.Key))
                {
                    Debug.Log($"{nameof(DialogueParticipantEmotion.CancelEmotion)} for {youtuber.Key} without resume movement");
                    // Passing false cancels the emotion without resuming movement, unlike the
                    // cancel used when an emotion is swapped.
                    youtuber.Value.CancelEmotion(UITalkingData.CharacterBaseForNone, false);
                    removeYoutubers.Add(youtuber.Key);
                }
            }

            for (int i = removeYoutubers.Count; i-- > 0;)
            {
                playingEmotions.Remove(removeYoutubers[i]);
            }
        }

        #endregion

        #region Answers Handle Coroutine Functions

        /// <summary>
        /// Only one answer coroutine runs at a time; the mode is read when this is called.
        /// </summary>
        private void LoadNextAnswers()
        {
            if (_coroutineAnswers != null)
            {
                StopCoroutine(_coroutineAnswers);
            }

            _coroutineAnswers = StartCoroutine(IsMultipleDialogue ? LoadingMultipleAnswers() : LoadingSingleAnswers());
        }

        /// <summary>
        /// Simple answers come straight from UITalkingData.Answers, and each button runs its own
        /// OnAction.
        /// </summary>
        private IEnumerator LoadingSingleAnswers(Action onFinished = null)
        {
            // Delay between each step of the button animation.
            float waitingTime = 0.04347826f;
            yield return Yielder.Seconds(waitingTime, "UITalking");

            if (UITalkingData.Answers.Length == 0)
            {
                m_anchorAnswers.gameObject.SetActive(false);
                // With no answers the callback is invoked directly, not through FinishDialogue, so
                // skip cancelling and queued actions do not run here.
                onFinishDialogue?.Invoke();
            }
            else
            {
                // Selection is cleared first so no stale button stays selected while new ones
                // appear.
                SetFirstSelected(null);
                m_anchorAnswers.gameObject.SetActive(true);

                SoundManager.get.PlaySound("dialogue_response_show");

                var talkingButtons = new List<UITalkingButton>();
                foreach (var talSata in UITalkingData.Answers)
                {
                    // Buttons are added one at a time with a pause between them.
                    talkingButtons.Add(LoadAnswer(talSata.Text, talSata.OnAction));
                    yield return Yielder.Seconds(waitingTime, "UITalking");
                }

                // Waits ten intervals before focus moves and the buttons become active.
                yield return Yielder.Seconds(waitingTime * 10, "UITalking");

                // Focus goes to the first active button in pool order, then ActiveTalking is
                // enabled on the buttons built in this pass.
                SetFirstSelected(_answers.Find(x => x.gameObject.activeSelf).gameObject, true);
                foreach (UITalkingButton talk in talkingButtons)
                {
                    talk.ActiveTalking = true;
                }
            }

            _coroutineAnswers = null;
            onFinished?.Invoke();
        }

        /// <summary>
        /// Selects step 0 unless LoadCurrentSection or OnSkipText already did, and either builds
        /// answer buttons or, with no answers, arms the continue or finish listener depending on
        /// the message.
        /// </summary>
        private IEnumerator LoadingMultipleAnswers(Action onFinished = null)
        {
            // Consuming the flag here means the next text starts with it cleared.
            if (_isJumpStepDone)
            {
                _isJumpStepDone = false;
            }
            else
            {
                //Force the first step
                DialogueAction[] actions = UITalkingData.SelectStep(0);
                AddPendingActions(actions);
            }

            // Checked after the step, so a step that clears the data ends the dialogue.
            if (UITalkingData == null)
            {
                FinishDialogue();
                _coroutineAnswers = null;
                onFinished?.Invoke();

                yield break;
            }

            SetFirstSelected(null);

            float waitingTime = 0.04347826f;
            yield return Yielder.Seconds(waitingTime, "UITalking");

            if (UITalkingData.Answers.Length == 0)
            {
                m_anchorAnswers.gameObject.SetActive(false);

                // A blank message leaves nothing to continue to, so Submit finishes; otherwise
                // Submit reloads the message.
                if (string.IsNullOrEmpty(UITalkingData.Message) || string.IsNullOrWhiteSpace(UITalkingData.Message))
                {
                    AddListenerFinishDialogue();
                }
                else
                {
                    AddListenerContinueDialogue();
                }
            }
            else
            {
                m_anchorAnswers.gameObject.SetActive(true);

                SoundManager.get.PlaySound("dialogue_response_show");

                // index copies i so each button's closure keeps its own position; capturing the
                // loop variable directly would give every button the final value.
                List<UITalkingButton> talkingButtons = new List<UITalkingButton>();
                for (int i = 0; i < UITalkingData.Answers.Length; i++)
                {
                    //We need a local variable for this context
                    int index = i;
                    talkingButtons.Add(LoadAnswer(UITalkingData.Answers[index].Text, () =>
                    {
                        //Force the within the answers in dialogue
                        DialogueAction[] localActions = UITalkingData.SelectStep(index, false);
                        // The chosen answer's actions join the queue; they run when the player
                        // advances past the next text or the dialogue ends.
                        AddPendingActions(localActions);

                        //Ensure current screen is this to ensure don't triggers multiple times when chainning dialogues
                        if (UIManager.get.currentScreen == this)
                        {
                            // Reloads only while this screen is current, so a step that opens
                            // another screen does not also restart this one.
                            LoadMultipleDialogue();
                        }
                    }));
                    yield return Yielder.Seconds(waitingTime, "UITalking");
                }

                // Unlike the simple path, this waits a single interval before giving focus.
                yield return Yielder.Seconds(waitingTime, "UITalking");

                SetFirstSelected(_answers.Find(x => x.gameObject.activeSelf).gameObject, true);
                foreach (UITalkingButton talk in talkingButtons)
                {
                    talk.ActiveTalking = true;
                }
            }

            _coroutineAnswers = null;
            onFinished?.Invoke();
        }

        #endregion

        /// <summary>
        /// Runs onAction after a delay on this component, so disabling it stops the pending call.
        /// </summary>
        private void Wait(Action onAction, float duration = 0.25f)
        {
            StartCoroutine(Waiting(onAction, duration));
        }

        private IEnumerator Waiting(Action onAction, float duration)
        {
            // A zero or negative delay still waits until the end of the frame instead of running
            // at once.
            if (duration <= 0)
            {
                yield return Yielder.EndOfFrame;
            }
            else
            {
                yield return Yielder.Seconds(duration, "UITalking");
            }

            onAction?.Invoke();
        }

        #region Execute Pending Dialogue Actions

        /// <summary>
        /// Accepts null and skips null entries and actions already queued, so selecting the same
        /// step twice does not queue its actions twice.
        /// </summary>
        private void AddPendingActions(IEnumerable<DialogueAction> actions)
        {
            if (actions == null) return;

            // Walks the sequence with its enumerator, so any IEnumerable is accepted, not just
            // arrays.
            var enumerator = actions.GetEnumerator();

            while (enumerator.MoveNext())
            {
                if (enumerator.Current != null && !_pendingActions.Contains(enumerator.Current))
                {
                    Debug.Log("<color=brown>Added action \"" + (enumerator.Current.name ?? "null") + "\" into pending actions</color>");
                    _pendingActions.Add(enumerator.Current);
                }
            }
        }

        /// <summary>
        /// Runs a snapshot of the queue, so actions that add or remove pending actions while
        /// running do not disturb the loop. Each action is removed after it runs, and any added
        /// during the pass stay for the next call.
        /// </summary>
        private void ExecutePendingActions()
        {
            List<DialogueAction> copyAction = new List<DialogueAction>(_pendingActions);
            for (int i = 0; i < copyAction.Count; i++)
            {
                Debug.Log("<color=brown>Execute pending action \"" + (copyAction[i].name ?? "null") + "\"</color>");
                copyAction[i].Execute();
                // An action may already have removed itself or others while running, so removal is
                // checked first.
                if (_pendingActions.Contains(copyAction[i]))
                {
                    _pendingActions.Remove(copyAction[i]);
                }
            }
        }

        #endregion
    }
}
