/*
 * Drives the video editor screen, where the player picks source clips, arranges them on a
 * timeline, applies effects and publishes the result. On enable it fills the clips panel from the
 * video's clips, replays the clips saved as used, and restores keyboard or controller focus.
 * Button handlers record a pending action in _inputSelected, and SelectClip later consumes it to
 * add, remove or open effects for the chosen clip. Moving a clip, opening the effects panel and
 * swapping clips are animated by the panels; inputs are paused at the start and restored in each
 * completion callback. Publishing rebuilds the active clip list from the timeline order, fills the
 * video's result fields and changes game state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Sirenix.OdinInspector;

using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

using Random = UnityEngine.Random;

namespace MelroTia.UI
{
    /// <summary>
    /// Keyboard and controller use separate paths throughout: every check of
    /// InputManager.ControllerActive being false sends work to the *_keyboard methods, which track
    /// focus themselves instead of relying on the EventSystem selection.
    /// </summary>
    public class UIEditorVideo : UIScreen, IGameEventListener
    {
        /// <summary>
        /// Holds the edited video and its render point budget; UseVideoClip and ReallyPublish read
        /// and change these points.
        /// </summary>
        public UIVideoEditorData VideoData;

        [Title("Panels", horizontalLine: false, bold: false), SerializeField]
        private UIEditorVideoPreviewPanel m_previewPanel;
        /// <summary>
        /// Clip prefab used when a controller is active; m_clipBox_keyboard is used otherwise, as
        /// chosen by GetClipPref each time a clip UI is created.
        /// </summary>
        [SerializeField] private UIEditorVideoClip m_clipBox;
        [SerializeField] private UIEditorVideoClip m_clipBox_keyboard;


        [SerializeField] private UIEditorVideoClipsPanel m_clipsPanel;
        [SerializeField] private UINavigableGroup _navClipsPanel;
        [SerializeField] private UIEditorVideoTimelinePanel m_timelinePanel;
        [SerializeField] private UINavigableGroup _navTimeline;
        [SerializeField] private Slider _sliderVideoScore;
        [SerializeField] private UIEditorVideoEffectsPanel _effectsPanel;
        [SerializeField] private UINavigableGroup _navEffectsPanel;

        [Title("Extra", horizontalLine: false, bold: false), SerializeField]
        private UICommonShortcuts m_shortcuts;
        public UIEditorVideoAlert VideoAlert;

        /// <summary>
        /// Clips currently placed in the editor, compared by id in IsUsingVideoClip. UseVideoClip
        /// adds and removes entries, and ReallyPublish replaces the whole list with the timeline's
        /// order before publishing.
        /// </summary>
        private readonly List<DB.VideoClip> _activeClips = new List<DB.VideoClip>();

        /// <summary>
        /// Clip whose shortcuts the ActiveButton* methods show and hide, so it must still point at
        /// the old clip when options are hidden and at the new one before they are shown.
        /// </summary>
        private UIEditorVideoClip SelectedVideoClip;
        /// <summary>
        /// Keyboard only: the clip being moved, kept so the move can be confirmed even after focus
        /// has passed to another clip.
        /// </summary>
        private UIEditorVideoClip MovingVideoClip_keyboard;
        /// <summary>
        /// Keyboard only: the clip that last got focus; the keyboard add, remove, move and effect
        /// actions act on it.
        /// </summary>
        private UIEditorVideoClip LastFocusVideoClip_keyboard;

        /// <summary>
        /// Pending action set by a button handler and read once by SelectClip, which then resets it
        /// to None.
        /// </summary>
        private EInputCustomAction _inputSelected = EInputCustomAction.None;

        /// <summary>
        /// Matches by id, so a different instance of the same clip counts as in use.
        /// </summary>
        public bool IsUsingVideoClip(DB.VideoClip clip)
        {
            return _activeClips.Exists(x => x.id == clip.id);
        }
        public bool IsMovingVideoClip { get; private set; }
        public bool IsOpenedEffectsPanel { get; private set; }

        [Title("Events", horizontalLine: false, bold: false), SerializeField]
        private GenericEvent onEndEditTutorial;
        [SerializeField] private GenericEvent onEffectsPanelOpened;
        [SerializeField] private GenericEvent onCopyrightClipAdded;
        [SerializeField] private GenericEvent onNotMonetizableClipAdded;

        [SerializeField] private IntEvent onPublishButtonPressed;
        [SerializeField] private GenericEvent onPublishConfirmed;

        [Title("GameStates", horizontalLine: false, bold: false), SerializeField]
        private GameObject onBoardingArrowTutorial;
        [SerializeField] private UIVideoResultData videoResultData;

        /// <summary>
        /// Selection to restore when the confirm popup is dismissed; while it is non-null a popup
        /// counts as open, which makes Cancel hide the popup and OpenEffectsPanel refuse to open.
        /// </summary>
        private GameObject onClosePopupLastSelectedGO;
        /// <summary>
        /// Set true when a popup is dismissed and cleared at the end of that frame, so the same
        /// cancel press does not open a new confirm popup.
        /// </summary>
        private bool popUpCanceledThisFrame;
        private Coroutine popUpCanceledCoroutine;

        /// <summary>
        /// Set for half a second after a restricted clip is added while the restriction tutorial
        /// flag is on; OnAddClip ignores presses during that time.
        /// </summary>
        private bool clipRestrictionDronTutorial;

        /// <summary>
        /// Cached states of the shortcut buttons; each ActiveButton* method returns early when the
        /// state is unchanged, so repeated calls do not show or hide a shortcut twice.
        /// </summary>
        private bool _isActiveButtonAddClip;
        private bool _isActiveButtonRemoveClip;
        private bool _isActiveButtonMoveClip;
        private bool _isActiveButtonApplyEffect;
        private bool _isActiveButtonBack;
        private bool _isActiveButtonPublish;

        /// <summary>
        /// Onboarding arrow spawned under the apply-effect shortcut; destroyed whenever that
        /// shortcut is shown again or hidden.
        /// </summary>
        private GameObject tutorialArrow;

        /// <summary>
        /// Set when publishing goes through the publish event, so the next tutorial-end event
        /// restores the editor selection instead of replaying the saved clips.
        /// </summary>
        private bool wasTutorialPublish = false;

        /// <summary>
        /// Forwards to the current game state only when it is a GameStateVideoEditor; in any other
        /// state the getter returns false and the setter does nothing. Every add, remove, move,
        /// effect and publish sets it to true.
        /// </summary>
        public bool ConsumeEnergy
        {
            get
            {
                var gameState = ManagerSingleton<GameStateManager>.Get.currentState as GameStateVideoEditor;
                return gameState != null && gameState.ConsumeEnergy;
            }
            set
            {
                var gameState = ManagerSingleton<GameStateManager>.Get.currentState as GameStateVideoEditor;
                if (gameState != null)
                {
                    gameState.ConsumeEnergy = value;
                }
            }
        }

        #region Unity methods

        protected override void OnEnable()
        {
            base.OnEnable();
            Setup();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Hides every shortcut and unregisters the navigate handler and event listeners that
            // Setup added.
            Unsetup();

            // Stops the pending end-of-frame reset; popUpCanceledThisFrame keeps whatever value it
            // has at that moment.
            if (popUpCanceledCoroutine != null)
                StopCoroutine(popUpCanceledCoroutine);
        }

        protected override void OnCancel(InputAction.CallbackContext context)
        {
            Cancel();
        }

        /// <summary>
        /// Handles back in priority order, one step per press: confirm a clip move, close the
        /// effects panel, dismiss an open confirm popup, or else ask whether to leave the editor.
        /// onClick is true when the call comes from the keyboard back shortcut rather than the
        /// cancel input.
        /// </summary>
        private void Cancel(bool onClick = false)
        {
            // OnMoveActiveClip toggles the move, and while moving that means confirming the new
            // position rather than discarding it.
            if (IsMovingVideoClip)
            {
                OnMoveActiveClip();
                return;
            }

            if (IsOpenedEffectsPanel)
            {
                CloseEffectsPanel();
                return;
            }

            // A non-null remembered selection means the confirm popup (or the publish prompt) is
            // showing, so back dismisses it and keeps the editor open.
            if (onClosePopupLastSelectedGO != null)
            {
                ManagerSingleton<UIManager>.Get.popups.HidePopup(PopupType.UIConfirm);
                OnStayVideoEditor();
                return;
            }

            if (!popUpCanceledThisFrame)
            {
                // A cancel input with nothing selected is ignored; the keyboard back shortcut
                // still opens the popup.
                if (ManagerSingleton<UIManager>.Get.EventSystem.currentSelectedGameObject == null && !onClick)
                {
                    popUpCanceledThisFrame = false;
                    return;
                }

                // Remembering the selection also marks the popup as open for the checks above and
                // in OpenEffectsPanel.
                onClosePopupLastSelectedGO = ManagerSingleton<UIManager>.Get.EventSystem
                    .currentSelectedGameObject;

                UIAlertPopup popup = ManagerSingleton<UIManager>.Get.popups.ShowPopup(PopupType.UIConfirm) as UIAlertPopup;
                var title = LocaleManager.getLiteral("_ui_video_editor_close");
                var yesTitle = LocaleManager.getLiteral("_common_yes");
                var noTitle = LocaleManager.getLiteral("_common_no");
                // Yes runs the base screen's cancel action; No returns to the editor through
                // OnStayVideoEditor.
                popup.Init(PopupType.UIConfirm, title, yesTitle, noTitle, OnDoCancelAction, OnStayVideoEditor);
            }
        }

        /// <summary>
        /// Restores the selection from before the popup, clears the popup marker, and blocks
        /// another close prompt until the end of the current frame.
        /// </summary>
        private void OnStayVideoEditor()
        {
            // set selected item previously
            SetFirstSelected(onClosePopupLastSelectedGO);
            onClosePopupLastSelectedGO = null;
            popUpCanceledThisFrame = true;
            popUpCanceledCoroutine = StartCoroutine(RestoreClosedPopUpBool());
        }

        /// <summary>
        /// Swaps the moving clip with its neighbour: a negative x swaps with the clip on the left,
        /// a positive x with the clip on the right. Vertical input and a missing neighbour at
        /// either end of the timeline change nothing.
        /// </summary>
        private void OnInputNavigate(InputAction.CallbackContext context)
        {
            if (!IsMovingVideoClip)
                return;

            Vector2 direction = context.ReadValue<Vector2>();
            DB.VideoClip newClip = null;
            if (direction.x < 0)
            {
                newClip = m_timelinePanel.GetLeftClip(SelectedVideoClip.VideoClip);
            }
            else if (direction.x > 0)
            {
                newClip = m_timelinePanel.GetRightClip(SelectedVideoClip.VideoClip);
            }

            if (newClip != null)
            {
                SwitchClips(SelectedVideoClip.VideoClip, newClip);
            }
        }

        /// <summary>
        /// Button form of moving left; it does nothing unless a clip move is in progress.
        /// </summary>
        public void MoveClipToTheLeft()
        {
            if (!IsMovingVideoClip)
                return;

            DB.VideoClip newClip = m_timelinePanel.GetLeftClip(SelectedVideoClip.VideoClip);
            if (newClip != null)
            {
                SwitchClips(SelectedVideoClip.VideoClip, newClip);
            }
        }

        /// <summary>
        /// Button form of moving right; same rules as MoveClipToTheLeft.
        /// </summary>
        public void MoveClipToTheRight()
        {
            if (!IsMovingVideoClip)
                return;

            DB.VideoClip newClip = m_timelinePanel.GetRightClip(SelectedVideoClip.VideoClip);
            if (newClip != null)
            {
                SwitchClips(SelectedVideoClip.VideoClip, newClip);
            }
        }

        /// <summary>
        /// Clips are created before the panels are initialised, and the saved clip state is
        /// restored two frames later by RestorePreviousState.
        /// </summary>
        private void Setup()
        {
            InitClips();
            InitPanels();
            // Navigate input is always received, but OnInputNavigate acts on it only while a clip
            // is being moved.
            ManagerSingleton<InputManager>.Get.RegisterInputAction(InputManager.inputs.UI.Navigate, OnInputNavigate);

            StartCoroutine(RestorePreviousState());

            if (onEndEditTutorial != null)
                onEndEditTutorial.AddListener(this);

            if (onPublishConfirmed != null)
                onPublishConfirmed.AddListener(this);

            // At this point _activeClips is still empty, so ActiveButtonPublish keeps publish
            // hidden; it appears once UseVideoClip adds a clip and calls ShowEditorOptions again.
            ShowEditorOptions();
        }

        private void InitPanels()
        {
            m_timelinePanel.Initialize(this);
            m_timelinePanel.UpdateRenderPoints();

            _effectsPanel.Initialize(this);
        }

        /// <summary>
        /// Lists every clip in the clips panel: the enter clip first, the others in stored order,
        /// the exit clip last. Effects stored on clips are cleared first and reapplied as forced
        /// effects only after all clip UIs exist.
        /// </summary>
        private void InitClips()
        {
            m_clipsPanel.Initialize(this);

            List<DB.VideoClip> videoClips = VideoData.Video.videoClips;
            List<Tuple<DB.VideoClip, VideoEffect>> forcedEffects = new List<Tuple<DB.VideoClip, VideoEffect>>();
            // Records each stored effect and resets the clip to no effect, so the effects panel
            // starts from a clean clip when it reapplies the effect below.
            for (var i = 0; i < videoClips.Count; i++)
            {
                if (videoClips[i].effect != VideoEffect.None)
                {
                    forcedEffects.Add(new Tuple<DB.VideoClip, VideoEffect>(videoClips[i], videoClips[i].effect));
                    _effectsPanel.RemoveAllEffects(videoClips[i]);
                    videoClips[i].effect = VideoEffect.None;
                }
            }

            // Find returns the first match or null, so a video without an enter or exit clip
            // simply skips that slot.
            var enterClip = videoClips.Find(c => c.is_enter);
            var exitClip = videoClips.Find(c => c.is_exit);

            if (enterClip != null)
                m_clipsPanel.AddClip(enterClip, GetClipPref());

            foreach (var clip in videoClips)
            {
                if (!clip.is_enter && !clip.is_exit)
                    m_clipsPanel.AddClip(clip, GetClipPref());
            }

            if (exitClip != null)
                m_clipsPanel.AddClip(exitClip, GetClipPref());

            // The controller must be set on the effects panel before forced effects are applied.
            _effectsPanel.SetController(this);
            for (var i = 0; i < forcedEffects.Count; i++)
            {
                _effectsPanel.ApplyClipForcedEffects(forcedEffects[i].Item1, forcedEffects[i].Item2);
            }
        }

        /// <summary>
        /// Picks the clip UI prefab from the current input mode: keyboard prefab when a manager
        /// exists and no controller is active, otherwise the controller prefab, including when no
        /// InputManager is present.
        /// </summary>
        private UIEditorVideoClip GetClipPref()
        {
            if (ManagerSingleton<InputManager>.Get != null && !ManagerSingleton<InputManager>.Get.ControllerActive)
            {
                return m_clipBox_keyboard;
            }
            else
            {
                return m_clipBox;
            }
        }

        /// <summary>
        /// Clears the one-frame cancel block set by OnStayVideoEditor.
        /// </summary>
        private IEnumerator RestoreClosedPopUpBool()
        {
            yield return Yielder.EndOfFrame;
            popUpCanceledThisFrame = false;
        }

        /// <summary>
        /// Replays the clips saved as used, in editor_index order, then sets initial focus and
        /// refreshes clips that carry effects. It also runs again when the tutorial end event
        /// arrives without a pending tutorial publish.
        /// </summary>
        private IEnumerator RestorePreviousState()
        {
            // Two end-of-frame waits defer the replay by two frames after Setup.
            yield return Yielder.EndOfFrame;
            yield return Yielder.EndOfFrame;
            var activeClips = VideoData.Video.videoClips.FindAll(x => x.editor_used).OrderBy(x => x.editor_index)
                .ToList();
            for (int i = 0; i < activeClips.Count; i++)
            {
                if (activeClips[i] != null)
                {
                    // useRenderPoints is false, which skips only the affordability check;
                    // UseVideoClip still subtracts each replayed clip's cost.
                    UseVideoClip(activeClips[i], true, false);
                }
            }

            // Keyboard focus leaves _inputSelected empty. On a controller, focus goes to the first
            // timeline clip with RemoveClip pending when the timeline has one, otherwise to the
            // clips panel with AddClip pending, so the next SelectClip performs that action.
            if (ManagerSingleton<InputManager>.Get != null && !ManagerSingleton<InputManager>.Get.ControllerActive)
            {
                _inputSelected = EInputCustomAction.None;
                if (activeClips.Count > 0 && m_timelinePanel.GetUIClip(activeClips[0]))
                {
                    SelectVideoClipUI(1);
                }
                else
                {
                    SelectVideoClipUI(0);
                }
            }
            else
            {
                if (activeClips.Count > 0 && m_timelinePanel.GetUIClip(activeClips[0]))
                {
                    _inputSelected = EInputCustomAction.RemoveClip;
                    SelectVideoClipUI(1);
                }
                else
                {
                    _inputSelected = EInputCustomAction.AddClip;
                    SelectVideoClipUI(0);
                }
            }

            // isSelected is false, so refreshing effect visuals here does not set ConsumeEnergy.
            for (var i = 0; i < _activeClips.Count; i++)
            {
                if (_activeClips[i].effect != VideoEffect.None)
                    UpdateClipOnEffect(_activeClips[i], false);
            }
        }

        /// <summary>
        /// Restores inputs if the screen is disabled in the middle of a clip move.
        /// </summary>
        private void Unsetup()
        {
            HideClipOptions();
            HideEditorOptions();

            if (ManagerSingleton<InputManager>.Get != null)
            {
                ManagerSingleton<InputManager>.Get.RemoveInputAction(InputManager.inputs.UI.Navigate, OnInputNavigate);
                if (IsMovingVideoClip)
                    ManagerSingleton<InputManager>.Get.RestoreInputs();
            }

            if (onEndEditTutorial != null)
                onEndEditTutorial.RemoveListener(this);

            if (onPublishConfirmed != null)
                onPublishConfirmed.RemoveListener(this);
        }

        #endregion

        #region Clip Methods

        /// <summary>
        /// Controller focus path: hides options on the previous clip before switching
        /// SelectedVideoClip, because the shortcuts belong to the selected clip. Keyboard focus
        /// goes to OnClipFocus_keyboard instead.
        /// </summary>
        public void OnClipFocus(UIEditorVideoClip editorVideoClip)
        {
            if (ManagerSingleton<InputManager>.Get != null && !ManagerSingleton<InputManager>.Get.ControllerActive)
            {
                OnClipFocus_keyboard(editorVideoClip);
                return;
            }
            else
            {
                HideClipOptions();
                SelectedVideoClip = editorVideoClip;

                // While moving, the preview and effect icons keep showing the moving clip rather
                // than the clip passed over.
                if (!IsMovingVideoClip)
                {
                    m_previewPanel.UpdatePreviewClip(SelectedVideoClip.VideoClip);
                    _effectsPanel.UpdateIcons(SelectedVideoClip.VideoClip);
                }

                ShowClipOptions();
                SelectedVideoClip.ShowFocus();
            }
        }

        /// <summary>
        /// When not moving: add is offered for unused clips, and move and remove for used ones;
        /// apply effect is also offered for used clips once the day threshold is reached. During a
        /// move only the move shortcut, used to confirm, is shown.
        /// </summary>
        private void ShowClipOptions()
        {
            if (!IsMovingVideoClip)
            {
                var isUsingVideoClip = IsUsingVideoClip(SelectedVideoClip.VideoClip);
                ActiveButtonAddClip(!isUsingVideoClip);
                // Day check: with whole-number values, FirstDayCanEditVideoClips of 3 gives 3 > 2,
                // so effects unlock on that day and stay unlocked after it.
                if (ManagerSingleton<TimeManager>.Get.Time.Value >
                    ManagerSingleton<DataManager>.Get.db.GameBalance.FirstDayCanEditVideoClips.value - 1)
                {
                    ActiveButtonApplyEffect(isUsingVideoClip);
                }

                ActiveButtonMoveClip(isUsingVideoClip);
                ActiveButtonRemoveClip(isUsingVideoClip);
            }
            else
            {
                ActiveButtonMoveClip(true);
            }
        }

        /// <summary>
        /// Publish is still forced off by ActiveButtonPublish while moving, with the effects panel
        /// open, or with no active clips.
        /// </summary>
        private void ShowEditorOptions()
        {
            ActiveButtonPublish(true);
            ActiveButtonBack(true);
        }

        /// <summary>
        /// Uses the current SelectedVideoClip's shortcuts, so callers switching clips call this
        /// before reassigning the selection.
        /// </summary>
        private void HideClipOptions()
        {
            if (SelectedVideoClip != null)
            {
                SelectedVideoClip.ButtonExitFocus();
            }

            ActiveButtonAddClip(false);
            ActiveButtonMoveClip(false);
            ActiveButtonApplyEffect(false);
            ActiveButtonRemoveClip(false);
        }

        private void HideEditorOptions()
        {
            ActiveButtonPublish(false);
            ActiveButtonBack(false);
        }

        /// <summary>
        /// Add and move share the TapClick shortcut on the clip, so turning one off hides it only
        /// when the other is also off.
        /// </summary>
        private void ActiveButtonAddClip(bool active)
        {
            if (_isActiveButtonAddClip == active)
                return;

            _isActiveButtonAddClip = active;
            // The flag is stored even in keyboard mode, but no shortcut is drawn there; keyboard
            // adds go through OnAddClip_keyboard.
            if (ManagerSingleton<InputManager>.Get != null && !ManagerSingleton<InputManager>.Get.ControllerActive)
                return;

            if (_isActiveButtonAddClip)
            {
                if (SelectedVideoClip != null)
                    SelectedVideoClip.Shortcuts.ShowShortcut(InputManager.inputs.UI.TapClick, "_ui_videoeditor_add",
                                OnAddClip);
            }
            else
            {
                // Keeps TapClick visible when it currently serves as the move shortcut.
                if (!_isActiveButtonMoveClip && SelectedVideoClip != null)
                    SelectedVideoClip.Shortcuts.HideShortcut(InputManager.inputs.UI.TapClick);
            }
        }

        /// <summary>
        /// Remove uses its own AlternateButton2 shortcut, so it is shown and hidden independently
        /// of add and move.
        /// </summary>
        private void ActiveButtonRemoveClip(bool active)
        {
            if (_isActiveButtonRemoveClip == active)
                return;

            _isActiveButtonRemoveClip = active;

            if (_isActiveButtonRemoveClip)
            {
                if (SelectedVideoClip != null)
                    SelectedVideoClip.Shortcuts.ShowShortcut(InputManager.inputs.UI.AlternateButton2, "_ui_videoeditor_remove",
                        OnRemoveClip);
            }
            else
            {
                if (SelectedVideoClip != null)
                    SelectedVideoClip.Shortcuts.HideShortcut(InputManager.inputs.UI.AlternateButton2);
            }
        }

        /// <summary>
        /// Shares TapClick with add; the handler shown is whichever of the two was enabled last.
        /// </summary>
        private void ActiveButtonMoveClip(bool active)
        {
            if (_isActiveButtonMoveClip == active)
                return;

            _isActiveButtonMoveClip = active;

            if (_isActiveButtonMoveClip)
            {
                if (SelectedVideoClip != null)
                    SelectedVideoClip.Shortcuts.ShowShortcut(InputManager.inputs.UI.TapClick, "_ui_videoeditor_move",
                        OnMoveActiveClip);
            }
            else
            {
                // Hides TapClick only when add is not using it either.
                if (!_isActiveButtonAddClip && SelectedVideoClip != null)
                    SelectedVideoClip.Shortcuts.HideShortcut(InputManager.inputs.UI.TapClick);
            }
        }

        /// <summary>
        /// Shows the edit shortcut on the selected clip and, the first time clip editing is
        /// reached, parents an onboarding arrow to that shortcut's button.
        /// </summary>
        private void ActiveButtonApplyEffect(bool active)
        {
            if (_isActiveButtonApplyEffect == active)
                return;

            _isActiveButtonApplyEffect = active;

            if (_isActiveButtonApplyEffect)
            {
                if (SelectedVideoClip != null)
                {
                    SelectedVideoClip.Shortcuts.ShowShortcut(InputManager.inputs.UI.RightShoulder, "_ui_videoeditor_edit",
                        OnApplyEffect);
                    // Any older arrow is destroyed first, so at most one arrow exists at a time.
                    if (ManagerSingleton<TimeManager>.Get.Time.Value > ManagerSingleton<DataManager>.Get.db.GameBalance.FirstDayCanEditVideoClips.value - 1)
                    {
                        if (tutorialArrow != null)
                        {
                            Destroy(tutorialArrow);
                            tutorialArrow = null;
                        }
                        // The arrow is spawned only while the variable intro_entered_clip_edition
                        // is still 0 and the shortcut button exists.
                        if (ManagerSingleton<DataManager>.Get.db.Variable.GetVariable("intro_entered_clip_edition", 0) == 0)
                        {
                            GameObject shortcutGO = SelectedVideoClip.Shortcuts.GetExistingShortcutButton(InputManager.inputs.UI.RightShoulder);
                            if (shortcutGO != null)
                            {
                                tutorialArrow = ManagerSingleton<UIManager>.Get.InstantiateGOInParent(onBoardingArrowTutorial, shortcutGO.GetComponent<Transform>(), Vector2.zero, Vector3.zero);
                            }
                        }
                    }
                }

            }
            else
            {
                if (SelectedVideoClip != null)
                {
                    if (tutorialArrow != null)
                    {
                        Destroy(tutorialArrow);
                        tutorialArrow = null;
                    }
                    SelectedVideoClip.Shortcuts.HideShortcut(InputManager.inputs.UI.RightShoulder);
                }
            }
        }

        /// <summary>
        /// Back lives on the screen-wide shortcut bar and calls OnCancel_keyboard, which acts only
        /// in keyboard mode.
        /// </summary>
        private void ActiveButtonBack(bool active)
        {
            if (_isActiveButtonBack == active)
                return;

            _isActiveButtonBack = active;

            if (_isActiveButtonBack)
            {
                m_shortcuts.ShowShortcut(InputManager.inputs.UI.Cancel, "_ui_shortcuts_back",
                    OnCancel_keyboard, true);
            }
            else
            {
                m_shortcuts.HideShortcut(InputManager.inputs.UI.Cancel);
            }
        }

        /// <summary>
        /// Publish lives on the screen-wide shortcut bar and is shown only when the editor is idle
        /// and at least one clip is active.
        /// </summary>
        private void ActiveButtonPublish(bool active)
        {
            // Overrides the request before the cache check, so a call with true during a move
            // stores false and leaves the shortcut hidden.
            if (IsMovingVideoClip || IsOpenedEffectsPanel || _activeClips.Count == 0)
            {
                active = false;
            }

            if (_isActiveButtonPublish == active)
                return;

            _isActiveButtonPublish = active;
            InputAction inputAction = InputManager.inputs.UI.AlternateButton1;
            if (_isActiveButtonPublish)
            {
                m_shortcuts.ShowShortcut(inputAction, "_ui_videoeditor_publish",
                   OnPublishVideo, true);
            }
            else
            {
                m_shortcuts.HideShortcut(inputAction);
            }
        }

        /// <summary>
        /// Controller add: accepted only when the EventSystem selection is the selected clip and no
        /// restriction-tutorial block is active.
        /// </summary>
        public void OnAddClip()
        {
            // if there isn't any clip selected we do nothing
            GameObject currentButtonSelected =
                ManagerSingleton<UIManager>.Get.EventSystem.currentSelectedGameObject;

            // The selection has to match so that a press on another button does not add the last
            // focused clip.
            if (currentButtonSelected == null || SelectedVideoClip == null || currentButtonSelected !=
                SelectedVideoClip.gameObject || clipRestrictionDronTutorial)
            {
                return;
            }

            // Marks energy use before the add, which is carried out when SelectClip reads the
            // pending AddClip.
            ConsumeEnergy = true;

            // The pending action is consumed by SelectClip and reset there.
            _inputSelected = EInputCustomAction.AddClip;

            //if other button is selected we re-select it
            SelectedVideoClip.OnButtonClicked();
        }

        /// <summary>
        /// Controller remove follows the same selection check as OnAddClip but without the tutorial
        /// block; keyboard removes go to OnRemoveClip_keyboard.
        /// </summary>
        public void OnRemoveClip()
        {
            if (ManagerSingleton<InputManager>.Get != null && !ManagerSingleton<InputManager>.Get.ControllerActive)
            {
                OnRemoveClip_keyboard();
                return;
            }
            else
            {
                // if there isn't any clip selected we do nothing
                GameObject currentButtonSelected =
                    ManagerSingleton<UIManager>.Get.EventSystem.currentSelectedGameObject;

                if (currentButtonSelected == null || SelectedVideoClip == null ||
                    currentButtonSelected != SelectedVideoClip.gameObject)
                {
                    return;
                }

                ConsumeEnergy = true;

                _inputSelected = EInputCustomAction.RemoveClip;

                //if other button is selected we re-select it
                SelectedVideoClip.OnButtonClicked();
            }
        }

        /// <summary>
        /// Toggles a clip move. Starting needs a selected clip that is on the timeline while the
        /// clips panel is inactive; a second call confirms the new position.
        /// </summary>
        public void OnMoveActiveClip()
        {
            // In keyboard mode this first points SelectedVideoClip at the last focused clip, or at
            // the moving clip while a move is running.
            SetMovingVideoClip_keyboard();

            if (ManagerSingleton<InputManager>.Get != null && !ManagerSingleton<InputManager>.Get.ControllerActive)
            {
                this.m_shortcuts.HideShortcut(InputManager.inputs.UI.TapClick);
            }

            if (SelectedVideoClip != null)
            {
                if (!IsMovingVideoClip)
                {
                    // IsUsingVideoClip and the Exists call both match by id against _activeClips.
                    if (IsUsingVideoClip(SelectedVideoClip.VideoClip) && !m_clipsPanel.isActive() && _activeClips.Exists(x => x.id == SelectedVideoClip.VideoClip.id))
                    {
                        ConsumeEnergy = true;

                        StartMovingVideoClip(OnStartMovingVideoClip_keyboard);
                    }
                }
                else if (IsMovingVideoClip)
                {
                    ConsumeEnergy = true;

                    StopMovingVideoClip(true, OnStopMovingVideoClip_keyboard);
                }
            }
        }

        /// <summary>
        /// Publishes at once when no publish event is wired or the score slider is at its maximum.
        /// Otherwise it broadcasts the remaining render points and waits for onPublishConfirmed,
        /// which calls ReallyPublish.
        /// </summary>
        private void OnPublishVideo()
        {
            if (onPublishButtonPressed == null)
            {
                ReallyPublish();
                return;
            }
            // Set before the slider check, so the next tutorial end event restores the selection
            // instead of replaying the saved clips.
            wasTutorialPublish = true;

            if (_sliderVideoScore.value == _sliderVideoScore.maxValue)
            {
                ReallyPublish();
                return;
            }

            // Storing the selection also makes Cancel treat the prompt as an open popup.
            onClosePopupLastSelectedGO = ManagerSingleton<UIManager>.Get.EventSystem
                    .currentSelectedGameObject;

            onPublishButtonPressed.data = new IntEventData { value = VideoData.RemainingRenderPoints };
            onPublishButtonPressed.Broadcast();
        }

        /// <summary>
        /// Publishes only with render points at zero or above and at least one clip on the
        /// timeline. The final clip order, score, render points, effect count and start and end
        /// checks come from the timeline before the game state changes.
        /// </summary>
        private void ReallyPublish()
        {
            if (VideoData.RemainingRenderPoints < 0)
            {
                VideoAlert.ShowAlert(LocaleManager.getLiteral("_ui_videoeditor_error_energy"));

                return;
            }

            // Update Active Clips (NEW METHOD)
            _activeClips.Clear();
            // Replaces the list with the timeline's clips so their order matches what the player
            // arranged; the start and end checks and the score depend on that order.
            _activeClips.AddRange(m_timelinePanel.GetVideoClips());
            if (_activeClips.Count <= 0)
            {
                Debug.LogError("No VideoClip is active yet");
                return;
            }

            ConsumeEnergy = true;

            // ADD CLIP TRENDS
            AddClipsTrends(VideoData.Video.id);

            // Update Video2Publish
            VideoData.Video.UpdateVideoToUploading(
                DB.Video.GetVideoScore(_activeClips, m_timelinePanel.IsConnected()),
                _activeClips,
                DB.Video.GetVideoConnectionRate(_activeClips),
                m_timelinePanel.IsConnected());

            // Ending points are what is left after the clips were placed, starting points the
            // budget the edit began with.
            VideoData.Video.ending_render_points = VideoData.RemainingRenderPoints;
            VideoData.Video.starting_render_points = VideoData.TotalRenderPoints;

            VideoData.Video.num_clips_final = _activeClips.Count;
            // Reset before summing so a repeated publish does not add to an older count.
            VideoData.Video.num_effects_used = 0;
            foreach (var clip in _activeClips)
            {
                VideoData.Video.num_effects_used += CountEffects(clip.effect);
            }

            // check if the start and end clips are the entry and the exit
            VideoData.Video.good_start_clip = _activeClips[0].is_enter;
            // Only the first and last timeline clips are checked: a good start needs the enter
            // clip first, a good end needs the exit clip last.
            VideoData.Video.good_end_clip = _activeClips[_activeClips.Count - 1].is_exit;

            // Set result data to video edition result state
            SetVideoEditionResultData();

            // Change to publish video GameState to continue with the process
            var publishState = ManagerSingleton<GameStateManager>.Get.GetGameState<GameStateVideoEditionResult>("GameStateVideoEditionResult");
            // The result state is set up before the switch to GameStatePublishVideo.
            publishState.screenID = MonitorScreenID.PC;
            ManagerSingleton<GameStateManager>.Get.ChangeGameState("GameStatePublishVideo");
        }

        /// <summary>
        /// Counts how many of the six effect flags are set on a clip. Example: Postpro and Wipe
        /// together give 1 + 1 = 2; VideoEffect.None gives 0.
        /// </summary>
        private int CountEffects(VideoEffect videoEffect)
        {
            return ((videoEffect & VideoEffect.Postpro) > 0 ? 1 : 0) +
                    ((videoEffect & VideoEffect.OutBumper) > 0 ? 1 : 0) +
                    ((videoEffect & VideoEffect.InBumper) > 0 ? 1 : 0) +
                    ((videoEffect & VideoEffect.Wipe) > 0 ? 1 : 0) +
                    ((videoEffect & VideoEffect.Copyright) > 0 ? 1 : 0) +
                    ((videoEffect & VideoEffect.Corrupt) > 0 ? 1 : 0);
        }

        /// <summary>
        /// Saves one trend entry per distinct trend among the active clips, skipping trends the
        /// video already has. The existing trends are loaded only once a trend clip is found.
        /// </summary>
        private void AddClipsTrends(int idVideo)
        {
            List<DB.VideoTrend> videoTrends = null;
            foreach (DB.VideoClip clip in _activeClips)
            {
                TrendName trend = clip.trendName;
                if (trend != TrendName.None)
                {
                    // Lazy load: a video whose clips have no trend never reads its trends.
                    if (videoTrends == null)
                    {
                        videoTrends = VideoData.Video.LoadTrends(ManagerSingleton<DataManager>.Get.db);
                    }

                    // New entries are appended to the local list as well, so two clips with the
                    // same trend save it once. If LoadTrends returns null, nothing is saved and
                    // the load is retried on the next trend clip.
                    if (videoTrends != null && videoTrends.Find(data => data.trend == trend) == null)
                    {
                        DB.TrendData toTrend = ManagerSingleton<DataManager>.Get.db.TrendData.GetByTrend(trend);
                        // Clamps popularity to a valid index into the trending colours. Example:
                        // with 5 colours, popularity 7 becomes 4 and -2 becomes 0.
                        int score = Mathf.Clamp(toTrend.GetPopularity(), 0, ManagerSingleton<SettingsManager>.Get.trendingPopularityColors.Length - 1);
                        DB.VideoTrend newVideoTrend = new DB.VideoTrend()
                        {
                            id = 0,
                            id_video = idVideo,
                            score = score,
                            trend = trend
                        };
                        ManagerSingleton<DataManager>.Get.db.VideoTrend.Save(newVideoTrend);
                        videoTrends.Add(newVideoTrend);
                    }
                }
            }
        }

        /// <summary>
        /// Checks that the publish state exists and, if it does, copies the video and final clip
        /// list into the shared result data asset. When the state is missing it logs an error and
        /// switches to GameStateIdle.
        /// </summary>
        private void SetVideoEditionResultData()
        {
            // get Video edition result GameState
            var publishVideState = ManagerSingleton<GameStateManager>.Get.GetGameState("GameStatePublishVideo") as GameStateUIGeneric;
            if (publishVideState == null)
            {
                Debug.LogError("No GameStateVideoEditionResult can be loaded");
                ManagerSingleton<GameStateManager>.Get.ChangeGameState("GameStateIdle");
                return;
            }

            // Set result data as serialized field using the parent game state
            if (videoResultData != null)
            {
                // Only written when the result data asset is assigned; otherwise nothing is passed
                // on.
                videoResultData.Video = VideoData.Video;
                videoResultData.VideoClips = _activeClips;
            }
        }

        /// <summary>
        /// Controller effect action: records ApplyEffect only when the EventSystem selection is the
        /// selected clip; keyboard goes to OnApplyEffect_keyboard.
        /// </summary>
        public void OnApplyEffect()
        {
            if (ManagerSingleton<InputManager>.Get != null && !ManagerSingleton<InputManager>.Get.ControllerActive)
            {
                OnApplyEffect_keyboard();
                return;
            }

            // if there isn't any clip selected we do nothing
            if (SelectedVideoClip == null)
            {
                return;
            }

            GameObject currentButtonSelected =
            ManagerSingleton<UIManager>.Get.EventSystem.currentSelectedGameObject;

            if (currentButtonSelected == null || currentButtonSelected !=
                SelectedVideoClip.gameObject)
            {
                return;
            }

            _inputSelected = EInputCustomAction.ApplyEffect;

            // if other button is selected we re-select it
            SelectedVideoClip.OnButtonClicked();
        }

        #endregion

        #region Effects Management

        /// <summary>
        /// Runs the pending action on the chosen clip: add, remove with its effects, or open the
        /// effects panel. Calls during a clip move do nothing and leave the pending action in
        /// place.
        /// </summary>
        public void SelectClip(UIEditorVideoClip clip)
        {

            if (!IsMovingVideoClip)
            {
                SelectedVideoClip = clip;

                if (_inputSelected == EInputCustomAction.AddClip)
                {
                    UseVideoClip(SelectedVideoClip.VideoClip, true, true);
                }
                else if (_inputSelected == EInputCustomAction.RemoveClip)
                {
                    // Effects are removed before the clip leaves, and the UI is refreshed
                    // afterwards so all three panels show the clip without effects.
                    _effectsPanel.RemoveAllEffects(SelectedVideoClip.VideoClip);
                    UseVideoClip(SelectedVideoClip.VideoClip, false, true);
                    UpdateClipOnEffect(SelectedVideoClip.VideoClip, false);
                }
                else if (_inputSelected == EInputCustomAction.ApplyEffect)
                {
                    OpenEffectsPanel();
                }

                // Cleared after every call that is not during a move, including when no action was
                // pending.
                _inputSelected = EInputCustomAction.None;
            }
        }

        /// <summary>
        /// Enters move mode: locks timeline navigation on the clip, hides all option shortcuts and
        /// records the timeline so a cancelled move can be undone. The animation callback refocuses
        /// the clip.
        /// </summary>
        private void StartMovingVideoClip(Action onFinished = null)
        {
            IsMovingVideoClip = true;

            SelectedVideoClip.LockTimelineNav(true);

            HideClipOptions();
            HideEditorOptions();
            // Recording must come before the animation; DiscardMovements relies on it to put clips
            // back.
            m_timelinePanel.RecordMovements(SelectedVideoClip.VideoClip);

            AnimateStartMovingVideoClip(SelectedVideoClip, true, onFinished);

            // In keyboard mode the move shortcut moves to the screen-wide bar so the same key
            // confirms the move.
            if (ManagerSingleton<InputManager>.Get != null && !ManagerSingleton<InputManager>.Get.ControllerActive)
            {
                this.m_shortcuts.ShowShortcut(InputManager.inputs.UI.TapClick, "_ui_videoeditor_move", OnMoveActiveClip, true);
            }
        }

        /// <summary>
        /// Leaves move mode. Confirming plays the move animation with animate false and keeps the
        /// new order; otherwise the recorded positions are restored and the clip is refocused when
        /// that finishes.
        /// </summary>
        private void StopMovingVideoClip(bool confirmMovement, Action onFinished = null)
        {
            IsMovingVideoClip = false;
            SelectedVideoClip.LockTimelineNav(false);
            if (confirmMovement)
            {
                // IsMovingVideoClip is already false here, so ShowEditorOptions can show publish
                // again.
                AnimateStartMovingVideoClip(SelectedVideoClip, false, onFinished);
                ShowEditorOptions();
            }
            else
            {
                // Inputs stay paused until DiscardMovements calls back.
                ManagerSingleton<InputManager>.Get.PauseInputs();
                m_timelinePanel.DiscardMovements(SelectedVideoClip.VideoClip, () =>
                {
                    ManagerSingleton<InputManager>.Get.RestoreInputs();
                    if (ManagerSingleton<InputManager>.Get != null && !ManagerSingleton<InputManager>.Get.ControllerActive)
                    {
                        OnClipFocusMove_keyboard(SelectedVideoClip);
                    }
                    else
                    {
                        OnClipFocus(SelectedVideoClip);
                    }
                    onFinished?.Invoke();
                    ShowEditorOptions();
                });
            }
        }

        /// <summary>
        /// Starts or ends the timeline move visuals for a clip, then refocuses it through the
        /// keyboard or controller path. Inputs stay paused until the panel calls back.
        /// </summary>
        private void AnimateStartMovingVideoClip(UIEditorVideoClip clip, bool animate, Action onFinished = null)
        {
            // Every call here must be matched by the RestoreInputs in the callback, or inputs
            // remain paused.
            ManagerSingleton<InputManager>.Get.PauseInputs();
            m_timelinePanel.ActiveMovement(clip.VideoClip, animate, () =>
            {
                ManagerSingleton<InputManager>.Get.RestoreInputs();

                if (ManagerSingleton<InputManager>.Get != null && !ManagerSingleton<InputManager>.Get.ControllerActive)
                {
                    OnClipFocusMove_keyboard(clip);
                }
                else
                {
                    OnClipFocus(clip);
                }
                onFinished?.Invoke();
                // While still moving, ShowEditorOptions leaves publish hidden because
                // ActiveButtonPublish forces it off.
                ShowEditorOptions();
            });
        }

        /// <summary>
        /// Swaps two clips on the timeline with inputs paused, so a second navigate press cannot
        /// start another swap before this one finishes.
        /// </summary>
        private void SwitchClips(DB.VideoClip a, DB.VideoClip b, Action onComplete = null)
        {
            ManagerSingleton<InputManager>.Get.PauseInputs();
            m_timelinePanel.SwitchClips(a, b, () =>
            {
                ManagerSingleton<InputManager>.Get.RestoreInputs();
                onComplete?.Invoke();
            });
        }

        /// <summary>
        /// Opens the effects panel for the selected clip. All navigation, clip buttons and
        /// shortcuts are off during the open animation, and only the effects panel is navigable
        /// afterwards.
        /// </summary>
        private void OpenEffectsPanel()
        {
            // Refuses while already open or while a popup is showing.
            if (IsOpenedEffectsPanel || onClosePopupLastSelectedGO != null)
                return;

            IsOpenedEffectsPanel = true;
            ManagerSingleton<InputManager>.Get.PauseInputs();

            // Clearing the selection first keeps no clip button focused underneath the panel.
            SetFirstSelected((GameObject)null);

            HideClipOptions();
            HideEditorOptions();
            _navTimeline.ActiveNavigation(false);
            _navClipsPanel.ActiveNavigation(false);
            _navEffectsPanel.ActiveNavigation(false);
            EnableButtonClips_keyboard(false);

            // SelectedVideoClip may be null here; the null-conditional passes null to the panel
            // instead of failing.
            _effectsPanel.ActivePanel(true, SelectedVideoClip?.VideoClip, () =>
            {
                ManagerSingleton<InputManager>.Get.RestoreInputs();
                _navTimeline.ActiveNavigation(false);
                _navClipsPanel.ActiveNavigation(false);
                _navEffectsPanel.ActiveNavigation(true);
                onEffectsPanelOpened?.Broadcast();
                ShowEditorOptions();
            });
        }

        /// <summary>
        /// Closes the effects panel and, after its animation, enables clip buttons again and puts
        /// focus back on the selected clip in the timeline.
        /// </summary>
        private void CloseEffectsPanel()
        {
            if (!IsOpenedEffectsPanel)
                return;

            IsOpenedEffectsPanel = false;
            ManagerSingleton<InputManager>.Get.PauseInputs();

            SetFirstSelected((GameObject)null);

            HideClipOptions();
            _navTimeline.ActiveNavigation(false);
            _navClipsPanel.ActiveNavigation(false);
            _navEffectsPanel.ActiveNavigation(false);

            // The callback dereferences SelectedVideoClip, so a clip must still be selected when
            // the panel finishes closing.
            _effectsPanel.ActivePanel(false, SelectedVideoClip?.VideoClip, () =>
            {
                EnableButtonClips_keyboard(true);
                ManagerSingleton<InputManager>.Get.RestoreInputs();
                SelectVideoClipUI(1, SelectedVideoClip.VideoClip);
                ActiveGroupNavigation(_navTimeline);
                ShowEditorOptions();
            });
        }

        /// <summary>
        /// Refreshes the clip's look in the clips panel, the timeline and the effects panel.
        /// isSelected true means the player changed an effect, so energy use is recorded.
        /// </summary>
        public void UpdateClipOnEffect(DB.VideoClip clip, bool isSelected)
        {
            if (isSelected)
            {
                ConsumeEnergy = true;
            }

            m_clipsPanel.UpdateUIClip(clip);
            m_timelinePanel.UpdateUIClip(clip);
            _effectsPanel.UpdateUIClip(clip, isSelected);
        }

        /// <summary>
        /// Scores a clip by its position on the timeline; the DB scorer gets the whole ordered list
        /// and the index. The match is by reference, so a clip not on the timeline scores 0.
        /// </summary>
        public int GetClipScore(DB.VideoClip clip)
        {
            List<DB.VideoClip> clips = new List<DB.VideoClip>();
            m_timelinePanel.ClipInstances.ForEach(x => clips.Add(x.VideoClip));
            for (int i = 0; i < clips.Count; i++)
            {
                if (clips[i] == clip)
                {
                    return DB.Video.GetClipScore(clips, i);
                }
            }

            return 0;
        }

        // Use a selected VideoClip to apply its effects in the VideoEditor or remove it
        public void UseVideoClip(DB.VideoClip clip, bool use, bool useRenderPoints)
        {
            // Adding checks the render point budget and the timeline limit of 7 clips before
            // charging; removing refunds the cost once for each active entry with that id. The
            // panel updates below run for every call, whether or not the bookkeeping changed.
            bool isUsingVideoClip = IsUsingVideoClip(clip);
            int selectPanel = -1;

            // Adding a clip that is already active skips the charge and the list update and leaves
            // selectPanel at -1, so focus does not move.
            if (use && !isUsingVideoClip)
            {
                // The cost is read up front because the affordability check and the charge both
                // use it.
                int renderPointsCost = clip.GetRenderPointsCost(ManagerSingleton<DataManager>.Get.db);
                if (useRenderPoints && VideoData.RemainingRenderPoints < renderPointsCost)
                {
                    VideoAlert.ShowAlert(LocaleManager.getLiteral("_ui_videoeditor_error_energy"));

                    return;
                }

                // Counts clips already on the timeline; with 7 there, the add is refused with a
                // timeline-full alert.
                if (m_timelinePanel.GetNumClips() >= 7)
                {
                    VideoAlert.ShowAlert(LocaleManager.getLiteral("_ui_videoeditor_error_timeline_full"));

                    return;
                }

                // The charge is applied whether or not useRenderPoints enabled the check above.
                VideoData.SubstractRenderPoints(renderPointsCost);

                m_timelinePanel.UpdateRenderPoints();
                _activeClips.Add(clip);
                // Focus goes to the timeline once every clip of the video is used, otherwise back
                // to the clips panel to pick the next clip.
                if (_activeClips.Count >= VideoData.Video.videoClips.Count)
                {
                    selectPanel = 1;
                }
                else
                {
                    selectPanel = 0;
                }
            }
            else if (!use && isUsingVideoClip)
            {
                // Refund example: cost 3 and one active entry with this id gives 3 points back;
                // two entries would give 6.
                VideoData.AddRenderPoints(_activeClips.FindAll(x => x.id == clip.id).Count *
                                          clip.GetRenderPointsCost(ManagerSingleton<DataManager>.Get.db));

                m_timelinePanel.UpdateRenderPoints();

                // Removal is by id, matching how IsUsingVideoClip decides membership.
                _activeClips.RemoveAll(x => x.id == clip.id);
                if (_activeClips.Count == 0)
                {
                    selectPanel = 0;
                }
                else
                {
                    selectPanel = 1;
                }
            }

            // Marks the clip as used or unused in the clips panel.
            m_clipsPanel.SetUsedVideoClipUI(clip, use);

            if (use)
            {
                // Restricted clips raise their event on every add; the short input block applies
                // only while the restriction tutorial variable is 1.
                m_timelinePanel.AddClip(clip, GetClipPref());
                if (clip.state == VideoClipState.Copyright)
                {
                    onCopyrightClipAdded?.Broadcast();
                    // The variable is reset to 0 by RestoreInputFromClipRestrictionTutorial, so
                    // the block happens once until something sets it back to 1.
                    if (ManagerSingleton<DataManager>.Get.db.Variable.GetVariable("intro_clip_restriction_presented", 0) == 1)
                    {
                        BlockActionsForClipRestrictionTutorial();
                    }
                }
                else if (clip.state == VideoClipState.NotMonetization)
                {
                    onNotMonetizableClipAdded?.Broadcast();
                    if (ManagerSingleton<DataManager>.Get.db.Variable.GetVariable("intro_clip_restriction_presented", 0) == 1)
                    {
                        BlockActionsForClipRestrictionTutorial();
                    }
                }
            }
            else
            {
                m_timelinePanel.RemoveClip(clip);
                m_timelinePanel.UpdateRenderPoints();
            }

            // -1 means nothing changed in the bookkeeping above, so the current focus is kept.
            if (selectPanel != -1)
            {
                FocusInPanel(selectPanel);
            }

            ShowEditorOptions();
        }

        /// <summary>
        /// Blocks add presses for half a second and then clears the tutorial variable.
        /// </summary>
        private void BlockActionsForClipRestrictionTutorial()
        {
            clipRestrictionDronTutorial = true;
            StartCoroutine(RestoreInputFromClipRestrictionTutorial());
        }

        /// <summary>
        /// Waits 0.5 seconds using the Yielder real-seconds timer, then lifts the block.
        /// </summary>
        private IEnumerator RestoreInputFromClipRestrictionTutorial()
        {
            yield return Yielder.RealSeconds(0.5f);
            clipRestrictionDronTutorial = false;
            ManagerSingleton<DataManager>.Get.db.Variable.SetVariable("intro_clip_restriction_presented", 0);
        }

        /// <summary>
        /// Panel 0 focuses the first clip not yet used; any other value focuses the first timeline
        /// clip.
        /// </summary>
        private void FocusInPanel(int selectPanel)
        {
            if (selectPanel == 0)
            {
                SelectVideoClipUI(selectPanel, m_clipsPanel.GetFirstUnusedClip(_activeClips));
            }
            else
            {
                SelectVideoClipUI(selectPanel, m_timelinePanel.FirstVideoClip);
            }
        }

        /// <summary>
        /// Panel 0 enables navigation and selects in the clips panel; any other value selects on
        /// the timeline. Returns whether a clip ended up selected, converting SelectedVideoClip to
        /// bool.
        /// </summary>
        private bool SelectVideoClipUI(int selectPanel, DB.VideoClip clip = null)
        {
            UIEditorVideoClip videoClip;
            if (selectPanel == 0)
            {
                ActiveGroupNavigation(_navClipsPanel);
                if (clip == null)
                {
                    // Fallback when no clip is given: the first clip whose connections_in equals
                    // the literal "000", otherwise the first clip, so the video needs at least one
                    // clip.
                    clip = VideoData.Video.videoClips.Find(x => x.connections_in.CompareTo("000") == 0);
                    if (clip == null)
                    {
                        clip = VideoData.Video.videoClips[0];
                    }
                }

                videoClip = m_clipsPanel.SelectClip(clip);
            }
            else
            {
                ActiveGroupNavigation(_navTimeline);
                // With no clip given, the first active clip is used, so this branch needs at least
                // one active clip.
                videoClip = m_timelinePanel.SelectClip(clip ?? _activeClips[0]);
            }

            OnClipFocus(videoClip);
            // OnClipFocus above sets SelectedVideoClip, so this reports the result of that focus.
            return SelectedVideoClip;
        }

        /// <summary>
        /// Turns on navigation for both the clips panel and the timeline and turns it off for the
        /// effects panel, whichever group is passed in.
        /// </summary>
        private void ActiveGroupNavigation(UINavigableGroup navGroup)
        {
            _navClipsPanel.ActiveNavigation(true);
            _navTimeline.ActiveNavigation(true);
            _navEffectsPanel.ActiveNavigation(false);
        }

        #endregion

        #region IGameEventListener

        /// <summary>
        /// Tutorial end either returns to the editor after a tutorial publish prompt or replays the
        /// saved clip state; publish confirmation runs the real publish.
        /// </summary>
        void IGameEventListener.OnBroadcast(GameEventData data)
        {
            if (data.GetEvent() == onEndEditTutorial)
            {
                // The flag is cleared here, so only the first tutorial end after a publish prompt
                // takes this path.
                if (wasTutorialPublish)
                {
                    OnStayVideoEditor();
                    wasTutorialPublish = false;
                }
                else
                {
                    StartCoroutine(RestorePreviousState());
                }
            }
            else if (data.GetEvent() == onPublishConfirmed)
            {
                ReallyPublish();
            }
        }

        string IGameEventListener.GetObjectName()
        {
            return name;
        }

        #endregion IGameEventListener

        #region KeyboardMethods

        /// <summary>
        /// Keyboard effect: opens the effects panel for the last focused clip by setting the
        /// pending action and calling SelectClip directly.
        /// </summary>
        private void OnApplyEffect_keyboard()
        {
            // we only want the code to be executed if we are in keyboard
            if (ManagerSingleton<InputManager>.Get != null && !ManagerSingleton<InputManager>.Get.ControllerActive)
            {
                if (LastFocusVideoClip_keyboard)
                {
                    _inputSelected = EInputCustomAction.ApplyEffect;

                    // if was the last clip the one selected, we apply effect
                    SelectClip(LastFocusVideoClip_keyboard);
                }
            }
        }

        /// <summary>
        /// While a keyboard move runs, every clip button except the moving one is disabled.
        /// </summary>
        private void OnStartMovingVideoClip_keyboard()
        {
            if (ManagerSingleton<InputManager>.Get != null && !ManagerSingleton<InputManager>.Get.ControllerActive)
            {
                DisableOtherButtonClips_keyboard(MovingVideoClip_keyboard);
            }
        }

        /// <summary>
        /// Ends the keyboard move and enables all clip buttons again.
        /// </summary>
        private void OnStopMovingVideoClip_keyboard()
        {
            if (ManagerSingleton<InputManager>.Get != null && !ManagerSingleton<InputManager>.Get.ControllerActive)
            {
                MovingVideoClip_keyboard = null;

                EnableButtonClips_keyboard(true);
            }
        }

        /// <summary>
        /// Points SelectedVideoClip at the clip a move should act on before OnMoveActiveClip reads
        /// it.
        /// </summary>
        private void SetMovingVideoClip_keyboard()
        {
            // If it wasnt called from keyboard we close
            if (ManagerSingleton<InputManager>.Get != null && !ManagerSingleton<InputManager>.Get.ControllerActive)
            {
                if (!IsMovingVideoClip)
                {
                    MovingVideoClip_keyboard = LastFocusVideoClip_keyboard;
                    SelectedVideoClip = LastFocusVideoClip_keyboard;
                }
                else
                {
                    SelectedVideoClip = MovingVideoClip_keyboard;
                }
            }
        }

        /// <summary>
        /// Keyboard remove acts on the last focused clip with no check of the EventSystem
        /// selection.
        /// </summary>
        public void OnRemoveClip_keyboard()
        {
            // If it wasnt called from keyboard we close
            if (ManagerSingleton<InputManager>.Get != null && !ManagerSingleton<InputManager>.Get.ControllerActive)
            {
                ConsumeEnergy = true;

                _inputSelected = EInputCustomAction.RemoveClip;

                SelectClip(LastFocusVideoClip_keyboard);
            }
        }

        /// <summary>
        /// Keyboard add acts on the clip passed in, which may differ from the last focused clip.
        /// </summary>
        public void OnAddClip_keyboard(UIEditorVideoClip clip)
        {
            // we only want the code to be executed if we are in keyboard
            if (ManagerSingleton<InputManager>.Get != null && !ManagerSingleton<InputManager>.Get.ControllerActive)
            {
                ConsumeEnergy = true;

                _inputSelected = EInputCustomAction.AddClip;

                // if was last focus clip the one selected, we add the clip
                SelectClip(clip);
            }
        }

        /// <summary>
        /// Used after animations: clearing the last focus makes OnClipFocus_keyboard treat the clip
        /// as newly focused, so its shortcuts are shown again.
        /// </summary>
        public void OnClipFocusMove_keyboard(UIEditorVideoClip editorVideoClip)
        {
            // we can only focus clips this way when using keyboard
            if (ManagerSingleton<InputManager>.Get != null && !ManagerSingleton<InputManager>.Get.ControllerActive)
            {
                // With the previous focus null and a non-null clip, the change test below is true.
                LastFocusVideoClip_keyboard = null;
                OnClipFocus_keyboard(editorVideoClip);
            }
        }

        /// <summary>
        /// Tracks keyboard focus. When the focused clip changes, options are hidden on the old clip
        /// and shown on the new one only if it sits on the timeline.
        /// </summary>
        public void OnClipFocus_keyboard(UIEditorVideoClip editorVideoClip)
        {
            // we can only focus clips this way when using keyboard
            if (ManagerSingleton<InputManager>.Get != null && !ManagerSingleton<InputManager>.Get.ControllerActive)
            {
                // Kept so the old clip's shortcuts can be hidden after the fields already point at
                // the new clip.
                UIEditorVideoClip previuosLastFocusVideoClip_keyboard = LastFocusVideoClip_keyboard;

                LastFocusVideoClip_keyboard = editorVideoClip;
                SelectedVideoClip = editorVideoClip;

                // True when focus moves to a different clip or comes from no clip; refocusing the
                // same clip skips the hide and show.
                if ((previuosLastFocusVideoClip_keyboard != null && editorVideoClip != previuosLastFocusVideoClip_keyboard) ||
                    (previuosLastFocusVideoClip_keyboard == null && editorVideoClip != null))
                {
                    // Temporarily selects the old clip so HideClipOptions clears that clip's
                    // shortcuts.
                    SelectedVideoClip = previuosLastFocusVideoClip_keyboard;
                    HideClipOptions();
                    SelectedVideoClip = editorVideoClip;

                    // Clips-panel clips get no shortcuts here; only timeline clips show options.
                    if (editorVideoClip.IsTimeLineClip_keyboard)
                    {
                        ShowClipOptions();
                        SelectedVideoClip.ShowFocus();
                    }
                }

                // While moving, the preview keeps showing the moving clip.
                if (!IsMovingVideoClip)
                {
                    m_previewPanel.UpdatePreviewClip(SelectedVideoClip.VideoClip);
                    _effectsPanel.UpdateIcons(SelectedVideoClip.VideoClip);
                }
            }
        }

        /// <summary>
        /// When keyboard focus leaves a timeline clip for the top panel, its options are hidden and
        /// the last focus is forgotten. Nothing changes while a keyboard move is running.
        /// </summary>
        public void OnFocusTopPanel_keyboard()
        {
            // we can only focus clips this way when using keyboard
            if (ManagerSingleton<InputManager>.Get != null && !ManagerSingleton<InputManager>.Get.ControllerActive &&
                LastFocusVideoClip_keyboard && SelectedVideoClip.IsTimeLineClip_keyboard)
            {
                // Keeps the moving clip's state intact during a move.
                if (IsMovingVideoClip && MovingVideoClip_keyboard)
                    return;

                SelectedVideoClip = LastFocusVideoClip_keyboard;
                HideClipOptions();
                LastFocusVideoClip_keyboard = null;
            }
        }

        /// <summary>
        /// Keyboard back shortcut; passes onClick true so Cancel opens the close popup even with
        /// nothing selected.
        /// </summary>
        private void OnCancel_keyboard()
        {
            // If it wasnt called from keyboard we close
            if (ManagerSingleton<InputManager>.Get != null && !ManagerSingleton<InputManager>.Get.ControllerActive)
            {
                Cancel(true);
            }
        }

        /// <summary>
        /// Enables or disables the buttons of every clip in both panels; skipped on a controller
        /// and for a panel with no instance list.
        /// </summary>
        private void EnableButtonClips_keyboard(bool enable)
        {
            if (ManagerSingleton<InputManager>.Get != null && !ManagerSingleton<InputManager>.Get.ControllerActive)
            {
                if (m_clipsPanel.ClipInstances != null)
                {
                    foreach (UIEditorVideoClip clip in m_clipsPanel.ClipInstances)
                    {
                        clip.UIButtonBase.enabled = enable;
                    }
                }

                if (m_timelinePanel.ClipInstances != null)
                {
                    foreach (UIEditorVideoClip clip in m_timelinePanel.ClipInstances)
                    {
                        clip.UIButtonBase.enabled = enable;
                    }
                }
            }
        }

        /// <summary>
        /// Disables all clip buttons, then enables the given one, so the order of these two steps
        /// matters.
        /// </summary>
        private void DisableOtherButtonClips_keyboard(UIEditorVideoClip enableButton)
        {
            if (ManagerSingleton<InputManager>.Get != null && !ManagerSingleton<InputManager>.Get.ControllerActive)
            {
                EnableButtonClips_keyboard(false);
                enableButton.UIButtonBase.enabled = true;
            }
        }

        #endregion

        /// <summary>
        /// Pending clip actions stored by the button handlers and consumed by SelectClip.
        /// </summary>
        private enum EInputCustomAction
        {
            None,
            AddClip,
            RemoveClip,
            ApplyEffect,
        }
    }
}
