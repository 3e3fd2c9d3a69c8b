/*
 * Displays one video effect for a clip as a selectable button. Initialize builds localization keys
 * from the effect name and shows either its render cost or its purchase price. Three state flags
 * toggle overlay objects. Focus is forwarded only for effects that are usable and inactive. A
 * click toggles the effect and reports the new state, or, for an effect that brings no
 * improvement, shows a two-second message through a coroutine.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MelroTia.UI
{
    /// <summary>
    /// Monobehaviour for the editor video effect button in the UI.
    /// </summary>
    [RequireComponent(typeof(UIButtonBase))]
    public class UIEditorVideoEffectButton : MonoBehaviour
    {
        public DB.VideoClip Clip { get; private set; }
        
        #region Inspector Variables
    
        [SerializeField] private TextMeshProUGUI _textName;
        [SerializeField] private TextMeshProUGUI _textDetails;
        [SerializeField] private Image _icon;
        [SerializeField] private TextMeshProUGUI _textCost;
        [SerializeField] private GameObject _goActiveEffect;
        [SerializeField] private GameObject _goLockedEffect;
        [SerializeField] private GameObject _goNoImprovementEffect;
        [SerializeField] private GameObject _goNoAplicationEffect;
        [SerializeField] private GameObject _goRenderPoints;
        [SerializeField] private GameObject _goPurchasePrice;
        [SerializeField] private TextMeshProUGUI _textPurchaseCost;

        #endregion

        #region Private Variables

        private System.Action<VideoEffect, bool> _onClick;
        private System.Action<VideoEffect, bool> _onFocus;
        private UIButtonBase _button;
        /// <summary>
        /// OnClickButton flips this field directly, so a click does not refresh _goActiveEffect;
        /// only the IsActiveEffect setter does.
        /// </summary>
        private bool isActiveEffect;
        /// <summary>
        /// Handle kept so OnDestroy can stop the message coroutine; the flag below stops a second
        /// message from starting while one is shown.
        /// </summary>
        Coroutine noAplicationMessageCoroutine;
        bool noAplicationMessageShown = false;
        
        public VideoEffect Effect { get; private set; }

        public bool IsActiveEffect
        {
            get => isActiveEffect;
            set
            {
                isActiveEffect = value;
                if (_goActiveEffect != null)
                    _goActiveEffect.SetActive(isActiveEffect);
            }
        }

        private bool isLockedEffect;
        public bool IsLocked
        {
            get => isLockedEffect;
            set
            {
                isLockedEffect = value;
                if (_goLockedEffect != null)
                    _goLockedEffect.SetActive(isLockedEffect);
            }
        }

        private bool hasNoImprovement;
        public bool HasNoImprovement
        {
            get => hasNoImprovement;

            set
            {
                hasNoImprovement = value;
                if (_goNoImprovementEffect != null)
                    _goNoImprovementEffect.SetActive(hasNoImprovement);
            }
        }

        #endregion
        #region Private Methods

        private void Awake()
        {
            if (_button == null)
                _button = GetComponent<UIButtonBase>();
        }

        /// <summary>
        /// RemoveAllListeners clears runtime click listeners, and each remove-then-add pair keeps
        /// repeated enables from registering a handler twice.
        /// </summary>
        private void OnEnable()
        {
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(OnClickButton);
            _button.onEnter.RemoveListener(OnFocusButton);
            _button.onEnter.AddListener(OnFocusButton);
            _button.onExit.RemoveListener(OnFocusOutButton);
            _button.onExit.AddListener(OnFocusOutButton);
        }

        /// <summary>
        /// Restores the normal look if the message was showing, so a re-enabled button does not
        /// stay in its message state.
        /// </summary>
        private void OnDisable()
        {
            if (noAplicationMessageShown)
            {
                noAplicationMessageCoroutine = null;
                HideNoAplicationMessage();
            }
        }

        private void OnDestroy(){
            
            if (noAplicationMessageCoroutine != null)
                StopCoroutine(noAplicationMessageCoroutine);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// For an effect named E, the name key is "_videoeffect_e" and the details key is
        /// "_videoeffect_e_details", which gets a trend parameter taken from clip. clip must
        /// therefore not be null. Purchase mode wraps the name in the install literal and shows the
        /// VideoEffectUtility price; otherwise it shows render_cost from the balance table.
        /// </summary>
        public void Initialize(VideoEffect effect, bool activeEffect, bool isLocked, bool hasNoImprovement, System.Action<VideoEffect, bool> onClick, System.Action<VideoEffect, bool> onFocus, DB.VideoClip clip, bool isPurchase = false)
        {
            _goRenderPoints.SetActive(!isPurchase);
            _goPurchasePrice.SetActive(isPurchase);
            Clip = clip;
            Effect = effect;
            _onClick = onClick;
            _onFocus = onFocus;
        
            IsActiveEffect = activeEffect;
            IsLocked = isLocked;
            HasNoImprovement = hasNoImprovement;

            string prefix = "_"+ "VideoEffect".ToLower() + "_" + Effect.ToString().ToLower();
            _textDetails.text = LocaleManager.getLiteral(prefix + "_details", "{trend:" + clip.trendName.ToString() + "}" );

            if(isPurchase)
            {
                _textName.text = LocaleManager.getLiteral("_ui_videoeditor_install_effect", LocaleManager.getLiteral(prefix)); 
                int value = VideoEffectUtility.GetEffectPurchaseCost(effect);
                _textPurchaseCost.text = LocaleManager.formatNumber(value);
            }
            else
            {
                _textName.text = LocaleManager.getLiteral(prefix);
                DB.VideoEffectBalance balance = ManagerSingleton<DataManager>.get.db.VideoEffectBalance.GetByEffect(Effect);
                _textCost.text = LocaleManager.formatNumber(balance.render_cost);
            }
            
        }

        /// <summary>
        /// Focus is forwarded with true on enter, and OnFocusOutButton forwards false on exit, only
        /// for effects that are inactive, unlocked and improving.
        /// </summary>
        private void OnFocusButton()
        {
            if (!isActiveEffect && !IsLocked && !HasNoImprovement)
                _onFocus?.Invoke(Effect,true);
        }

        private void OnFocusOutButton()
        {
            if (!isActiveEffect && !IsLocked && !HasNoImprovement)
                _onFocus?.Invoke(Effect,false);
        }

        /// <summary>
        /// A no-improvement effect that is not active shows the message at most once at a time and
        /// sends no callback. A locked effect ignores the click. Otherwise the state flips and
        /// _onClick receives the new value.
        /// </summary>
        private void OnClickButton()
        {
            if(HasNoImprovement && !IsActiveEffect)
            {
                if (!noAplicationMessageShown)
                {
                    noAplicationMessageCoroutine = StartCoroutine(ShowNoAplicationMessage());
                }
                
                return;
            }
            
            if (!IsLocked)
            {
                isActiveEffect = !isActiveEffect;
                _onClick?.Invoke(Effect, isActiveEffect);
            }
        }

        /// <summary>
        /// Swaps the no-improvement overlay for the message and hides the icon and texts. After two
        /// seconds it restores them through HideNoAplicationMessage.
        /// </summary>
        IEnumerator ShowNoAplicationMessage()
        {
            noAplicationMessageShown = true;
            
            _goNoImprovementEffect.SetActive(false);
            _goNoAplicationEffect.SetActive(true);
            _icon.gameObject.SetActive(false);
            _textName.gameObject.SetActive(false);
            _textDetails.gameObject.SetActive(false);

            yield return Yielder.Seconds(2, "UIEditorVideoEffectButton");
            
            HideNoAplicationMessage();
        }

        /// <summary>
        /// Always re-shows the no-improvement overlay, since this message is only reached from that
        /// state, and clears the flag so a later click can show the message again.
        /// </summary>
        private void HideNoAplicationMessage()
        {
            noAplicationMessageShown = false;
            _goNoImprovementEffect.SetActive(true);
            _goNoAplicationEffect.SetActive(false);
            _icon.gameObject.SetActive(true);
            _textName.gameObject.SetActive(true);
            _textDetails.gameObject.SetActive(true);
        }

        #endregion
    }
}
