/*
 * Drives a Toggle's selected and normal looks from two serialized StateValue sets: scale, sprite,
 * material, label visibility and canvas sorting order. Start applies the current state at once
 * without animation. OnValueChanged is subscribed only while the component is enabled; it tweens
 * the scale with DOTween and swaps the visuals. Init stores an index and callback, and the
 * callback is invoked from OnValueChanged only when the toggle turns on and an InputManager
 * reports no active controller. If either state is missing, both Start and OnValueChanged do
 * nothing.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
    [RequireComponent(typeof(Toggle))]
    public class UICommonToggle : MonoBehaviour
    {
        #region INSPECTOR

        [SerializeField] private float _lerpDuration = 0.2f;

        [Header("States")]
        [SerializeField] private StateValue _normalState;
        [SerializeField] private StateValue _selectedState;

        [SerializeField] private Image _image;
        [SerializeField] private TMPro.TextMeshProUGUI _text;
        [SerializeField] private Canvas _canvas;

        #endregion

        #region PRIVATE

        private RectTransform _transform;
        /// <summary>
        /// Holds the running scale tween so a new value change can kill it first; completion
        /// callbacks set it back to null.
        /// </summary>
        private DG.Tweening.Core.TweenerCore<Vector3, Vector3, DG.Tweening.Plugins.Options.VectorOptions> _tween;

        private int index;
        private Action<int> onClick;

        private Toggle _privateToggle;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Caches the Toggle on first access; RequireComponent keeps one on the GameObject.
        /// </summary>
        public Toggle Toggle => _privateToggle != null ? _privateToggle : _privateToggle = GetComponent<Toggle>();

        #endregion

        #region METHODS

        private void Awake()
        {
            _transform = GetComponent<RectTransform>();
        }

        private void Start()
        {
            if (_normalState == null || _selectedState == null)
                return;

            if (Toggle.isOn)
            {
                _transform.localScale = _selectedState.Scale;

                if (_image != null)
                {
                    _image.sprite = _selectedState.Image;
                    _image.material = _selectedState.Material;
                }

                if (_text != null)
                    _text.gameObject.SetActive(true);
            }
            else
            {
                _transform.localScale = _normalState.Scale;

                if (_image != null)
                {
                    _image.sprite = _normalState.Image;
                    _image.material = _normalState.Material;
                }

                if (_text != null)
                    _text.gameObject.SetActive(false);
            }

        }

        public void Init(int index, Action<int> onClick)
        {
            this.index = index;
            this.onClick = onClick;
        }

        public void Init(Sprite normalIcon, Sprite selectedIcon, string title, int index, Action<int> onClick)
        {
            this.index = index;
            this.onClick = onClick;

            // Only updates the stored state sprites; the image itself changes at Start or the next
            // value change.
            _normalState.Image = normalIcon;
            _selectedState.Image = selectedIcon;

            if (_text != null)
            {
                // Prefers the locale replacer on the text object, so title is treated as a locale
                // key there and as literal text otherwise.
                var locale = _text.GetComponent<LocaleTextReplacerTMP>();
                if (locale != null)
                    locale.SetLocale(title);
                else
                    _text.text = title;
            }
        }

        private void OnEnable()
        {
            Toggle.onValueChanged.AddListener(OnValueChanged);
        }

        private void OnDisable()
        {
            Toggle.onValueChanged.RemoveListener(OnValueChanged);
        }

        public void OnValueChanged(bool value)
        {
            if (_normalState == null || _selectedState == null)
                return;

            // Killing the previous tween stops a quick re-toggle from letting an old scale tween
            // and its completion callback override the new state.
            if (_tween != null)
            {
                if (_tween.IsActive())
                    _tween.Kill();
                _tween = null;
            }

            if (Toggle.isOn)
            {
                // Selecting grows first and swaps sprite, material, sorting order and text only
                // when the scale tween completes.
                _tween = _transform.DOScale(_selectedState.Scale, _lerpDuration).OnComplete(() =>
                {
                    _tween = null;

                    if (_image != null)
                    {
                        _image.sprite = _selectedState.Image;
                        _image.material = _selectedState.Material;
                        // Sorting order changes only inside the image branch, so without an image
                        // it stays unchanged.
                        if (_canvas != null)
                            _canvas.sortingOrder = 1;
                    }

                    if (_text != null)
                        _text.gameObject.SetActive(true);
                });

                // On keyboard, we need to force the onclick function from within here, because
                // UnityEvents on toggles do not trigger if the toggle is not interactable.
                //
                // see https://forum.unity.com/threads/button-onclick-does-not-call-if-interactable-updated-before-click-callback.1141424/

                if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
                {
                    onClick(index);
                }
            }
            else
            {
                // Deselecting reverses the order: visuals switch back immediately, then the scale
                // shrinks.
                if (_image != null)
                {
                    _image.sprite = _normalState.Image;
                    _image.material = _normalState.Material;
                    if (_canvas != null)
                        _canvas.sortingOrder = 0;
                }
                if (_text != null)
                    _text.gameObject.SetActive(false);

                _tween = _transform.DOScale(_normalState.Scale, _lerpDuration).OnComplete(() =>
                {
                    _tween = null;

                });
            }
        }

        #endregion

        [Serializable]
        private class StateValue
        {
            public Sprite Image;
            public Material Material;
            /// <summary>
            /// Defaults to unit scale, so a state left unset tweens to the normal size.
            /// </summary>
            public Vector3 Scale = Vector3.one;
        }
    }
}
