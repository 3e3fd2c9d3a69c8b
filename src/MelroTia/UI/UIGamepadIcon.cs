/*
 * Shows an Image sprite for an input action or for a fixed icon, and refreshes it whenever the
 * current input device changes. Initialization calls GetIcon. In auto mode it takes the sprite for
 * the action named by m_key; otherwise it uses m_icon. Both ask IconsManager, passing the Switch
 * button-inversion flag. If no sprite results, the error is logged and the Image is hidden. The
 * component listens to currentDeviceChanged only while enabled, and keyboard-only icons hide
 * themselves when a controller is active.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UIGamepadIcon : NorsatixInitializer, IGameEventListener
    {
        [SerializeField] private bool m_auto = true;
        [SerializeField] private Image m_image = null;
        [SerializeField] private InputActionKey m_key = null;
        [SerializeField] private EIcon m_icon;
        [SerializeField] private bool invertButtonsForSwitch = true;

        [SerializeField] private bool isKeyboardIcon = false;

        protected override void InitImpl()
        {
            GetIcon();
        }

        private void OnEnable()
        {
            if (InputManager.get != null)
            {
                InputManager.get.currentDeviceChanged.AddListener(this);
            }

            // This check runs only on enable. A later device switch refreshes the sprite through
            // OnBroadcast but does not toggle this object.
            if (isKeyboardIcon)
            {
                if (InputManager.get != null && !InputManager.get.ControllerActive) {
                    gameObject.SetActive(true);
                } 
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }

        private void OnDisable()
        {
            if (InputManager.get != null)
            {
                InputManager.get.currentDeviceChanged.RemoveListener(this);
            }
        }

        private void LoadAutoIcon()
        {
            if (m_image != null)
            {
                InputAction action = InputManager.GetInputAction(m_key, false);
                // If the action is not found, the previous sprite stays. CheckIcon reacts only
                // when the sprite is null.
                if (action != null) m_image.sprite = IconsManager.get.GetGamepadIcon(action, invertButtonsForSwitch);
            }
            CheckIcon();
        }

        private void LoadManualIcon()
        {
            if (m_image != null)
            {
                m_image.sprite = IconsManager.get.GetGamepadIcon(m_icon, invertButtonsForSwitch);
            }
            CheckIcon();
        }

        private void CheckIcon()
        {
            if (m_image != null && m_image.sprite == null)
            {
                Debug.LogError("Icon for " + m_key.Map + "." + m_key.Action + " cannot be loaded");
                m_image.enabled = false;
            }
        }

        private void GetIcon()
        {
            if (m_auto)
            {
                LoadAutoIcon();
            } else
            {
                LoadManualIcon();
            }
        }

        public void OnBroadcast(GameEventData data)
        {
            if (data.GetEvent() == InputManager.get.currentDeviceChanged)
            {
                GetIcon();
            }
        }

        public string GetObjectName()
        {
            return name;
        }
    }

}
