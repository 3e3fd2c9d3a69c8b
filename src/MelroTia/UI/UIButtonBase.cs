/*
 * A selectable button that can run its click handlers after a short delay with input paused, and
 * that fires separate enter and exit events on hover and on selection changes. Pointer clicks and
 * submit actions both go through Press. Press checks that the button is active and interactable,
 * then starts the CAnimationClick coroutine. That coroutine pauses InputManager input for
 * timeClickAnimation seconds and then invokes onClick. Submit also shows the pressed visual state
 * and, after the color fade duration in unscaled time, returns to the current state.
 */
using System;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.InputSystem;
using DG.Tweening;

namespace MelroTia.UI
{
    public class UIButtonBase : Selectable, IPointerClickHandler, ISubmitHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {

        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public static bool DisableOnPointerEnter { get; set; }

        /// <summary>
        /// When true, onClick runs only after timeClickAnimation seconds with inputs paused. When
        /// false, the coroutine reaches Invoke before its first yield, so handlers run immediately
        /// inside StartCoroutine.
        /// </summary>
        [SerializeField] private bool _waitForAnimation = true;
        [SerializeField] private float timeClickAnimation = 0.5f;

        /// <summary>
        /// FormerlySerializedAs lets Unity load data saved under the old field name "onClick", so
        /// existing scenes keep their wired handlers.
        /// </summary>
        [FormerlySerializedAs("onClick")]
        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        [FormerlySerializedAs("onEnter")]
        [SerializeField]
        private ButtonClickedEvent m_OnEnter = new ButtonClickedEvent();

        [FormerlySerializedAs("onExit")]
        [SerializeField]
        private ButtonClickedEvent m_OnExit = new ButtonClickedEvent();


        protected UIButtonBase() { }

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public ButtonClickedEvent onEnter
        {
            get { return m_OnEnter; }
            set { m_OnEnter = value; }
        }
        public ButtonClickedEvent onExit
        {
            get { return m_OnExit; }
            set { m_OnExit = value; }
        }

        private IEnumerator CAnimationClick()
        {
            if (_waitForAnimation) {
                InputManager.get.PauseInputs();
                // Inputs are paused only across this wait. RestoreInputs runs before onClick, so
                // the handlers already see input restored.
                yield return Yielder.Seconds(timeClickAnimation, "UIButtonBase");
                InputManager.get.RestoreInputs();
            }
            m_OnClick.Invoke();
        }

        private void Press()
        {
            if (!IsActive() || !IsInteractable())
                return;

            UISystemProfilerApi.AddMarker("Button.onClick", this);
            // Unity cannot start a coroutine on an inactive object, so pressing a hidden button
            // skips the click entirely.
            if (gameObject.activeInHierarchy)
                StartCoroutine(CAnimationClick());
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
                return;

            // A left mouse press in the same frame is left to OnPointerClick, so the same press
            // does not reach Press twice.
            if (UnityEngine.InputSystem.Mouse.current != null && UnityEngine.InputSystem.Mouse.current.leftButton.wasPressedThisFrame)
                return;

            Press();

            // Shows the pressed look right away with no transition. OnFinishSubmit later restores
            // whatever state the button is in by then.
            DoStateTransition(SelectionState.Pressed, false);
            if (gameObject.activeInHierarchy)
                StartCoroutine(OnFinishSubmit());
        }

        private IEnumerator OnFinishSubmit()
        {
            float fadeTime = colors.fadeDuration;
            float elapsedTime = 0f;

            // Counts unscaled time, so the wait still ends while Time.timeScale is zero. For
            // example, a 0.1 s fade at 60 fps lasts about six frames.
            while (elapsedTime < fadeTime)
            {
                elapsedTime += Time.unscaledDeltaTime;
                yield return null;
            }

            DoStateTransition(currentSelectionState, false);
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            // The base hover visuals apply only when the controller is inactive, but onEnter fires
            // either way.
            if (InputManager.get != null && !InputManager.get.ControllerActive) {
                base.OnPointerEnter(eventData);
            }
            m_OnEnter.Invoke();
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            if (InputManager.get != null && !InputManager.get.ControllerActive) {
                base.OnPointerExit(eventData);
            }
            m_OnExit.Invoke();
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            // Selection also fires onEnter, so gamepad focus and mouse hover share the same
            // handlers.
            m_OnEnter?.Invoke();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            m_OnExit?.Invoke();
        }

        public void ChangeNavigation(Navigation nav)
        {
            navigation = nav;
        }
    }
}
