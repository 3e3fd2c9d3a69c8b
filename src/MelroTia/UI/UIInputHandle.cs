/*
 * Opens the Steam floating gamepad keyboard over a TMP or legacy input field when the field is
 * selected on Steam Deck or in Big Picture mode. When the overlay closes, it passes the field's
 * text to a close callback. Init stores that callback. OnSelect sizes the keyboard to the field's
 * rect and registers OnSteamOverlayChanged with SteamHelper. IsUsing always returns false, so Init
 * returns false and OnSelect takes no action.
 */
using Steamworks;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MelroTia.UI
{

    public class UIInputHandle : MonoBehaviour, ISelectHandler
    {
        
        /// <summary>
        /// Realtime of the last keyboard close. OnSelect uses it to keep a new keyboard from
        /// opening within 0.5 s of that close.
        /// </summary>
        private float lastTimeFloatingKeyboardClosed;
        private bool SteamFloatingKeyboardWasOpen;

        [SerializeField] private InputFieldEvent m_event;

        [SerializeField] TMP_InputField m_fieldTMP;
        [SerializeField] InputField m_fieldUnity;

        Action<string> _onclose;


        private void OnSteamOverlayChanged(bool active)
        {
            if (!active && SteamFloatingKeyboardWasOpen)
            {
                SteamFloatingKeyboardWasOpen = false;
                // Stamped here so OnSelect waits 0.5 s before it can show the keyboard again.
                lastTimeFloatingKeyboardClosed = Time.realtimeSinceStartup;
                string text = string.Empty;

                // The TMP field wins when both are assigned. With neither assigned, the callback
                // receives an empty string.
                if (m_fieldTMP != null)
                {
                    text = m_fieldTMP.text ?? string.Empty;
                }
                else if (m_fieldUnity != null)
                {
                    text = m_fieldUnity.text ?? string.Empty;
                }

                _onclose?.Invoke(text);
            }
        }

        public static void FinishEdit()
        {
             Debug.Log("Dismiss KEYBOARD");
            // Static, so any caller can close the floating keyboard without holding a field
            // instance.
            SteamUtils.DismissFloatingGamepadTextInput();
        }

        public bool IsUsing {
            get { 
                return false;
            }
        }

        public bool Init(Action<string> onClose)
        {
            _onclose = onClose ;
            return IsUsing;
        }

        public void OnSelect(BaseEventData eventData)
        {
            if ( IsUsing)
            {
                Debug.Log("KEYBOARD isUsing");
                if ((SteamUtils.IsSteamRunningOnSteamDeck() || SteamUtils.IsSteamInBigPictureMode()))
                {
                    Debug.Log($"KEYBOARD SteamFloatingKeyboardWasOpen={SteamFloatingKeyboardWasOpen} time=" + (Time.realtimeSinceStartup - lastTimeFloatingKeyboardClosed));
                    if (!SteamFloatingKeyboardWasOpen && Time.realtimeSinceStartup - lastTimeFloatingKeyboardClosed >= 0.5f)
                    {
                        Debug.Log("KEYBOARD SHOW");
                        EFloatingGamepadTextInputMode textInputMode = EFloatingGamepadTextInputMode.k_EFloatingGamepadTextInputModeModeSingleLine;
                        bool multiLine = false;
                        RectTransform rect = null;

                        if (m_fieldTMP != null)
                        {
                            multiLine = m_fieldTMP.multiLine;
                            rect = (RectTransform)m_fieldTMP.transform;
                        } 
                        else if (m_fieldUnity != null)
                        {
                            multiLine = m_fieldUnity.multiLine;
                            rect = (RectTransform)m_fieldUnity.transform;
                        }

                        if (rect != null)
                        {
                            Debug.Log("KEYBOARD RECT");
                            if (multiLine)
                                textInputMode = EFloatingGamepadTextInputMode.k_EFloatingGamepadTextInputModeModeMultipleLines;

                            // Passes the field's local rect truncated to int, where x and y are
                            // relative to the pivot. For example, a 200 by 40 field with a
                            // centered pivot gives -100, -20, 200, 40.
                            SteamUtils.ShowFloatingGamepadTextInput(textInputMode, (int)rect.rect.x, (int)rect.rect.y, (int)rect.rect.width, (int)rect.rect.height);

                            SteamFloatingKeyboardWasOpen = true;
                            SteamHelper.callbackSteamOverlay = OnSteamOverlayChanged;
                        }
                    }
                }
            }

        }
    }
}
