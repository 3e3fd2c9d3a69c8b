/*
 * A dialogue response button: Initialize stores its label, callback and owning talking screen, and
 * a press plays a selection sound and then runs the callback. Input depends on whether a
 * controller is active. With a controller, Submit fires the callback only while this object is the
 * EventSystem's current selection. Without one, entering the button moves focus to it, and
 * OnClick_keyboard handles clicks. Listeners are attached in OnEnable and detached in OnDisable.
 */
using TMPro;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace MelroTia.UI
{
    public class UITalkingButton : MonoBehaviour, IGameEventListener
    {
        [SerializeField] private TextMeshProUGUI m_text = null;
        [SerializeField] private UISelectedEvent _event = null;
        [SerializeField] private UIButtonBase button = default;

        private UITalking screen = null;
        private Action _onAction;
        public bool ActiveTalking { get; set; }
        private bool _isListening;

        public void Initialize(string text, Action onAction, UITalking uiTalking, bool talkingActive = true)
        {
            // Tags are stripped before display, and a null label becomes empty text.
            m_text.text = LocaleManager.StripTags(text ?? string.Empty);
            _onAction = onAction;
            ActiveTalking = talkingActive;
            screen = uiTalking;
        }

        private void OnEnable()
        {
            AddInputListeners();
            _event.AddListener(this);

            // The listeners are cleared before FocusButton is added, so repeated enables never
            // stack duplicate handlers.
            if(InputManager.get != null && InputManager.get.ControllerActive == false) 
            {
                button.onEnter.RemoveAllListeners();
                button.onEnter.AddListener(FocusButton);
            }
        }

        private void OnDisable()
        {
            _event.RemoveListener(this);
            RemoveInputListeners();

            if (InputManager.get != null && InputManager.get.ControllerActive == false) 
            {
                button.onEnter.RemoveAllListeners();
            }
        }

        private void FocusButton()
        {
            // Skips the call when this button is already the first selection, so the screen is not
            // re-focused on every entry.
            if (UIManager.get.EventSystem.firstSelectedGameObject != button.gameObject)
            {
                screen.SetFirstSelected(button.gameObject, true);
            }       
        }

        private void OnClicked(InputAction.CallbackContext context)
        {
            var currentSelectObject = EventSystem.current;
            // Only the selected button reacts, because Submit is shared by all buttons. A zero
            // value, as on release, is ignored so one press triggers once.
            if (currentSelectObject != null && currentSelectObject.currentSelectedGameObject != null &&
                currentSelectObject.currentSelectedGameObject.GetInstanceID() == this.gameObject.GetInstanceID() &&
                ActiveTalking && Mathf.Abs(context.ReadValue<float>()) > Mathf.Epsilon )
            {
                OnClick();
            }
        }

        public void OnClick_keyboard() 
        {
            if(InputManager.get != null && InputManager.get.ControllerActive == false) { 
                OnClick();
            }
        }

        private void OnClick()
        {
            SoundManager.get.PlaySound("dialogue_response_select");
            _onAction?.Invoke();
        }

        public void OnBroadcast(GameEventData eventData) { }

        public string GetObjectName()
        {
            return "UITalkingButton";
        }

        private void AddInputListeners()
        {
            if (InputManager.get != null && InputManager.get.ControllerActive == false)
            {
                return;
            }

            // The flag keeps Submit from getting OnClicked registered twice across enable cycles,
            // and lets RemoveInputListeners skip when nothing was added.
            if (_isListening)
            {
                return;
            }

            _isListening = true;
            InputManager.get.RegisterInputAction(InputManager.inputs.UI.Submit, OnClicked);
        }

        private void RemoveInputListeners()
        {
            if (!_isListening)
            {
                return;
            }
            _isListening = false;
            InputManager.get.RemoveInputAction(InputManager.inputs.UI.Submit, OnClicked);
        }
    }
}
