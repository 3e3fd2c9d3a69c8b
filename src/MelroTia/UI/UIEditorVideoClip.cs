/*
 * Drives one clip button in the video editor, either in the source panel or on the timeline.
 * Initialize stores the panel index, the click and focus callbacks, the timeline flag and the cost
 * flag, then hands the clip to the sibling UICommonClip. Focus and exit events arrive through
 * UIButtonBase listeners that are added in OnEnable. When no controller is active, several paths
 * change: clicks go through OnButtonClicked_keyboard, exit focus is ignored, and the cost label
 * stays visible. Timeline clips are re-anchored to their centre and animated with DOTween. Canvas
 * sorting orders of 5, 12 and 15 layer the clip and its shortcuts canvas above neighbouring clips.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using MelroTia.UI;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.InputSystem;

namespace MelroTia.UI
{
    /// <summary>
    /// Button to interact and represent a specific video clip in the editor.
    /// </summary>
    [RequireComponent(typeof(UICommonClip), typeof(UIButtonBase))]
    public class UIEditorVideoClip : MonoBehaviour
    {
        /// <summary>
        /// Set only by Initialize; the clips panel always passes 0.
        /// </summary>
        public int PanelIndex { get; set; }
        /// <summary>
        /// Read through UICommonClip, so it is null until Initialize has called SetClip.
        /// </summary>
        public DB.VideoClip VideoClip => UICommonVideoClip.VideoClip; 

        
        /// <summary>
        /// LockTimelineNav switches between these two navigation setups.
        /// </summary>
        [SerializeField] private Navigation navModeTimeline;
        [SerializeField] private Navigation navModeFree;

        private UICommonClip _privateCommonClip = default;

        /// <summary>
        /// Looks up the component on first access and caches it, so the property works even before
        /// Initialize.
        /// </summary>
        public UICommonClip UICommonVideoClip => _privateCommonClip == null ? _privateCommonClip = GetComponent<UICommonClip>() : _privateCommonClip;

        public UIButtonBase UIButtonBase => uiButton;

        /// <summary>
        /// Holds the last value passed to ShowActiveEffect.
        /// </summary>
        private bool hasActiveEffect = false;

        [SerializeField] private Image _usingImage;
        /// <summary>
        /// SetUsedVideoClipUI reads indices 0 and 1, so this array needs at least two entries.
        /// </summary>
        [SerializeField] private CanvasGroup[] _usingCanvasGroup;
        [SerializeField] private Image _usingFrameImage;

        /// <summary>
        /// Its sorting order is 5 at rest, 12 when focused with shortcuts, and 15 while lifted on
        /// the timeline.
        /// </summary>
        [SerializeField] private Canvas _canvas;

        #region Inspector Variables


        //shortcuts
        public UICommonShortcuts Shortcuts;

        [SerializeField] private GameObject _fxEffect;
        [SerializeField] private GameObject _goCost;
        [SerializeField] private TextMeshProUGUI _textCost;
        /// <summary>
        /// Used both to tint this object's Image in IsConnected and as the link colours given to
        /// UICommonClip.
        /// </summary>
        [SerializeField] private Color _colorConnectedClip;
        [SerializeField] private Color _colorDisconnectedClip;

        #endregion
    
        #region Private Variables

        private System.Action<UIEditorVideoClip> _onClick;
        private System.Action<UIEditorVideoClip> _onFocus;

        private RectTransform _rt;
        private bool _inTimeline;
        /// <summary>
        /// Comes from showRenderCost; when false, ShowCost always hides the cost object and empties
        /// its text.
        /// </summary>
        private bool _showingCost;
        [SerializeField] private UIButtonBase uiButton;
        private bool isConnected;

        // Quickfix GamepadNav
        public bool IsTimeLineClip_keyboard => _inTimeline;
    
        #endregion

        #region Methods
    
        /// <summary>
        /// The sound plays on every assignment of true, including repeats. The tint is applied only
        /// when an Image sits on the same GameObject.
        /// </summary>
        public bool IsConnected
        {
            get => isConnected;
            set
            {
                isConnected = value;
                Image image = GetComponent<Image>();
                if (isConnected)
                {
                    ManagerSingleton<SoundManager>.get.PlaySound("editor_clip_connected");
                }
                    
                if (image != null)
                    image.color = isConnected ? _colorConnectedClip : _colorDisconnectedClip;
            }
        }

        #endregion
        
        #region Private Methods

        /// <summary>
        /// When no controller is active, the method returns before hiding the cost object, so the
        /// cost starts out visible for keyboard and mouse.
        /// </summary>
        private void Awake()
        {
            Shortcuts.gameObject.SetActive(false);
            _textCost.text = string.Empty;
            // Keep cost visible for keyboard input
            if (InputManager.get != null && !InputManager.get.ControllerActive)
                return;
            _goCost.SetActive(false);
                
        }

        /// <summary>
        /// The keyboard click listener is added only if no controller is active at enable time.
        /// OnDisable removes all three listeners, so toggling the object does not stack duplicates.
        /// </summary>
        void OnEnable()
        {
            uiButton.onEnter.AddListener(OnButtonEnterFocus);
            uiButton.onExit.AddListener(OnButtonExitFocus);
            // FOR KEYBOARD INPUT
            if (InputManager.get != null && !InputManager.get.ControllerActive)
                uiButton.onClick.AddListener(OnButtonClicked_keyboard);
        }

        void OnDisable()
        {
            uiButton.onEnter.RemoveListener(OnButtonEnterFocus);
            uiButton.onExit.RemoveListener(OnButtonExitFocus);
            // FOR KEYBOARD INPUT
            uiButton.onClick.RemoveListener(OnButtonClicked_keyboard);
        }

        /// <summary>
        /// Does nothing when no controller is active; in that mode clicks reach _onClick through
        /// OnButtonClicked_keyboard, which OnEnable registers.
        /// </summary>
        public void OnButtonClicked()
        {
            // FIX FOR KEYBOARD INPUT
            if (InputManager.get != null && !InputManager.get.ControllerActive)
                return;
            _onClick?.Invoke(this);
        }
        public void OnButtonClicked_keyboard()
        {
            _onClick?.Invoke(this);
        }

        public void OnButtonEnterFocus()
        {
            _onFocus?.Invoke(this);
        }
    
        /// <summary>
        /// With no controller active, leaving the button is ignored, so the shortcuts and cost stay
        /// shown.
        /// </summary>
        public void OnButtonExitFocus()
        {
            //quickfix for pc, 새 컨트롤러에서는 실행 안되게
            if (InputManager.get != null && !InputManager.get.ControllerActive)
                return;
            ButtonExitFocus();
        }
        
        //set on common both pc, 모바일
        public void ButtonExitFocus()
        { 
            Shortcuts.ClearAll();
            Shortcuts.gameObject.SetActive(false);
            Shortcuts.Canvas.sortingOrder = 15;
            _canvas.sortingOrder = 5;

            ShowCost(false);
        }
    
        /// <summary>
        /// Must run before ActiveMovement or MoveTo, because it caches _rt. _inTimeline is set
        /// before ConvertTransform and ActiveMovement, which both depend on it. SetClip runs before
        /// ShowCost because ShowCost reads VideoClip to price the render.
        /// </summary>
        public void Initialize(int panelIndex, DB.VideoClip clip, System.Action<UIEditorVideoClip> onClick, System.Action<UIEditorVideoClip> onFocus, bool inTimeline, bool showRenderCost)
        {
            PanelIndex = panelIndex;
            _onClick = onClick;
            _onFocus = onFocus;
            _rt = GetComponent<RectTransform>();
            _inTimeline = inTimeline;

            _canvas.sortingOrder = 5;

            _showingCost = showRenderCost;
            // Writes the backing field rather than IsConnected, so resetting plays no sound and
            // does not change the tint.
            isConnected = false;
            
            if (_inTimeline)
                ConvertTransform();

            UICommonVideoClip.activeLink = _colorConnectedClip;
            UICommonVideoClip.activeLink = this._colorConnectedClip;
            UICommonVideoClip.inactiveLink = this._colorDisconnectedClip;
            UICommonVideoClip.SetClip(clip);
            SetUsedVideoClipUI(false);
            ActiveMovement(false);
            ShowCost(false);
        }
        
        /// <summary>
        /// Collapses the anchors to the centre. The rect size is read first because, with point
        /// anchors, sizeDelta equals the size: a 200x100 rect ends up with a sizeDelta of
        /// (200,100).
        /// </summary>
        private void ConvertTransform()
        {
            // Get Rect before:
            var rect = _rt.rect;
        
            // brings the anchors together:
            _rt.anchorMin = Vector2.one * 0.5f;
            _rt.anchorMax = Vector2.one * 0.5f;

            // putting them back to their position.
            _rt.anchoredPosition =Vector2.one * 0.5f;

            // setting the sizes we got before:
            _rt.sizeDelta = rect.size;
        }

        /// <summary>
        /// Shows the shortcuts only when at least one is active, or always when no controller is
        /// active. The clip canvas is raised to 12 over neighbours at 5, and the shortcuts canvas
        /// to 15 above it.
        /// </summary>
        public void ShowFocus()
        {
            // Check shortcuts active for mouse input
            var shortcuts = Shortcuts.HasActiveShortcuts();
            // If there are not shortcuts and we don't use a contoller, show it anyway
            if (!shortcuts && InputManager.get != null && !InputManager.get.ControllerActive)
                shortcuts = true;

            if (shortcuts)
            {
                ShowCost(true);
                Shortcuts.gameObject.SetActive(true);
                Shortcuts.Canvas.sortingOrder = 15;
                _canvas.sortingOrder = 12;
            }
        
        }

        /// <summary>
        /// Needs both cost references, or nothing happens. With no controller, show is forced to
        /// true, so only controller mode can hide the cost. The text is recalculated from the
        /// DataManager database on each call.
        /// </summary>
        public void ShowCost(bool show)
        {
            if (_goCost && _textCost)
            {
                // hacky fix for keyboard input
                if (!show && InputManager.get != null && !InputManager.get.ControllerActive) 
                    show = true;
            
                _textCost.text = LocaleManager.formatNumber(VideoClip.GetRenderPointsCost(ManagerSingleton<DataManager>.get.db));
                if (_showingCost)
                {
                    if (show)
                        _textCost.text = LocaleManager.formatNumber(VideoClip.GetRenderPointsCost(ManagerSingleton<DataManager>.get.db));
                    _goCost.SetActive(show);
                }
                else
                {
                    _goCost.SetActive(false);
                    _textCost.text = string.Empty;
                }
            }
        }

        /// <summary>
        /// The button is disabled while the clip is in use. The two canvas groups and the frame
        /// fade to alpha 0.2 and return to 1 when it is released. If _usingImage is unassigned,
        /// only the button state changes.
        /// </summary>
        public void SetUsedVideoClipUI(bool usingVideoClip)
        {
            uiButton.enabled = !usingVideoClip;
        
            if (_usingImage != null && _usingImage.gameObject != null)
            {
                if (usingVideoClip)
                {
                    if (_usingCanvasGroup[0] != null)
                    {
                        _usingCanvasGroup[0].alpha = 0.2f;
                    }
                    if (_usingCanvasGroup[1] != null)
                    {
                        _usingCanvasGroup[1].alpha = 0.2f;
                    }

                    if (_usingFrameImage != null)
                    {
                        _usingFrameImage.color = new Color(_usingFrameImage.color.r, _usingFrameImage.color.g,_usingFrameImage.color.b, 0.2f);
                    }
                    
                }
                else
                {
                    if (_usingCanvasGroup[0] != null)
                    {
                        _usingCanvasGroup[0].alpha = 1;
                    }
                    if (_usingCanvasGroup[1] != null)
                    {
                        _usingCanvasGroup[1].alpha = 1;
                    }
                    
                    if (_usingFrameImage != null)
                    {
                        _usingFrameImage.color = new Color(_usingFrameImage.color.r, _usingFrameImage.color.g,_usingFrameImage.color.b, 1f);
                    }
                }

                _usingImage.gameObject.SetActive(usingVideoClip);
            }
        }
        
        /// <summary>
        /// Non-timeline clips return at once and never call onFinished. When active, the clip
        /// tweens to local (0.5, height*0.25) with OutBack over 0.25 s; for example, a height of
        /// 160 gives y = 40. When inactive, it returns to (0.5,0.5) with InBack. onFinished runs
        /// when the tween completes.
        /// </summary>
        public void ActiveMovement(bool active, System.Action onFinished = null)
        {
            if (!_inTimeline)
                return;

            _canvas.sortingOrder = active ? 15 : 5;
            Vector2 desiredPosition = active ? new Vector2(0.5f, (_rt.rect.height * 0.25f)) : Vector2.one * 0.5f;
            _rt.DOLocalMove(desiredPosition, 0.25f).SetEase(active ? Ease.OutBack : Ease.InBack).OnComplete(() => {
                onFinished?.Invoke();
            }); 
        }
        
        /// <summary>
        /// A null target calls onFinished immediately. Otherwise only the world x moves to the
        /// target's x, keeping this clip's y and z, over a third of a second.
        /// </summary>
        public void MoveTo(UIEditorVideoClip clip, System.Action onFinished = null)
        {
            if (clip == null)
            {
                onFinished?.Invoke();
                return;
            }

            Vector3 desiredPosition = new Vector3(clip.transform.position.x, transform.position.y, transform.position.z);
            _rt.DOMove(desiredPosition, 0.33333334f).SetEase(Ease.InOutQuint).OnComplete(() => {
                onFinished?.Invoke();
            });
        }

        /// <summary>
        /// The links string and callback are passed unchanged to UICommonClip for the left
        /// connection set; SetRightLinks does the same for the right set.
        /// </summary>
        public void SetLeftLinks(string links, System.Action onComplete = null)
        {
            UICommonVideoClip.SetActiveLinks(UICommonVideoClip.LeftConnections, links, onComplete);
        }
        
        public void SetRightLinks(string links, System.Action onComplete = null)
        {
            UICommonVideoClip.SetActiveLinks(UICommonVideoClip.RightConnections, links, onComplete);
        }

        /// <summary>
        /// Clears both connection sides from the same startIndex.
        /// </summary>
        public void ResetLinks(int startIndex = 0)
        {
            ResetLeftLinks(startIndex);
            ResetRightLinks(startIndex);
        }
        
        public void ResetLeftLinks(int startIndex = 0)
        {
            UICommonVideoClip.ResetLinks(UICommonVideoClip.LeftConnections, startIndex);
        }
        
        public void ResetRightLinks(int startIndex = 0)
        {
            UICommonVideoClip.ResetLinks(UICommonVideoClip.RightConnections, startIndex);
        }

        public void ShowActiveEffect(bool isActiveEffect)
        {
            if (isActiveEffect)
            {
                _fxEffect.SetActive(true);
            }
            else
            { 
                _fxEffect.SetActive(false);
            }
            hasActiveEffect = isActiveEffect;
        }
        
        /// <summary>
        /// true selects the timeline navigation setup and false the free one.
        /// </summary>
        public void LockTimelineNav(bool locknav)
        {
            UIButtonBase.ChangeNavigation(locknav ? navModeTimeline : navModeFree);
        }

        /// <summary>
        /// Old listeners are replaced only when activating with both arrows assigned.
        /// RemoveAllListeners keeps repeated activations from stacking callbacks, and deactivating
        /// only hides the arrows.
        /// </summary>
        public void ToggleMobileMovementArrows(bool active, UnityAction MoveLeft = null, UnityAction MoveRight = null)
        {
            if (mobileArrows != null)
            {
                mobileArrows.SetActive(active);
                
                if (active && mobileLeftArrow != null && mobileRightArrow != null)
                {
                    mobileLeftArrow.onClick.RemoveAllListeners();
                    mobileRightArrow.onClick.RemoveAllListeners();
                    mobileLeftArrow.onClick.AddListener(MoveLeft);
                    mobileRightArrow.onClick.AddListener(MoveRight);
                }
            }
        }
        #endregion

        /// <summary>
        /// Shown, hidden and wired by ToggleMobileMovementArrows.
        /// </summary>
        public GameObject mobileArrows;

        public UIButtonBase mobileLeftArrow;
        public UIButtonBase mobileRightArrow;
    }
}
