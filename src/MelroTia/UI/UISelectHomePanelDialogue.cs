/*
 * Plays a list of dialogue entries one at a time, revealing each message character by character
 * with a typing sound, and advances on the Submit action registered while the panel is enabled. A
 * Submit during typing finishes the text at once; a later one moves to the next entry, unless the
 * entry asks a question, in which case only the yes/no buttons can end it. The owner's callback
 * gets true when the list ends or yes is pressed, and false when no is pressed.
 */
using Cinemachine;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

namespace MelroTia.UI
{
    public class UISelectHomePanelDialogue : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI m_title;
        [SerializeField] private TextMeshProUGUI m_message;
        [SerializeField] private TextMeshProUGUI m_positiveButton;
        [SerializeField] private TextMeshProUGUI m_negativeButton;
        [SerializeField] private UIButtonBase m_firstButton;

        [SerializeField] private GameObject buttonsPanel;
        [SerializeField] private GameObject nextPanel;

        /// <summary>
        /// All delays are in seconds, limited to 0–1 in the Inspector.
        /// </summary>
        [Header("Settings")]
        [Range(0, 1f)]
        [SerializeField] private float _charDelayCommon = 0.01f;
        [Range(0, 1f)]
        [SerializeField] private float _charDelayLetterOrDigit = 0.01f;
        [Range(0, 1f)]
        [SerializeField] private float _charDelayPuntuation = 0.1f;
        [Range(0, 1f)]
        [SerializeField] private float _textStartDelay = 0.5f;


        private List<UISelectHomeDialogue> dialogues;
        private Action<bool> onDialogueComplete;
        private UIScreen screen;
        /// <summary>
        /// Index into dialogues; once it reaches the count, the dialogue is complete.
        /// </summary>
        private int currentDialogue;

        /// <summary>
        /// Non-null only while cTypeText is revealing text; OnClick uses it to tell "finish typing"
        /// from "go to next".
        /// </summary>
        private Coroutine textShowing;
        /// <summary>
        /// True while the yes/no buttons are up, so Submit cannot skip past a question.
        /// </summary>
        private bool waitingResponse;

        void OnEnable()
        {
            if (InputManager.get)
            {
                InputManager.get.RegisterInputAction(InputManager.inputs.UI.Submit, this.OnClick, true);
            }
        }

        void OnDisable()
        {
            // Pairs with the registration in OnEnable, so a hidden panel stops reacting to Submit.
            if (InputManager.get)
            {
                InputManager.get.RemoveInputAction(InputManager.inputs.UI.Submit, this.OnClick, true);
            }
        }

        void Awake()
        {
            m_title.text = "";
            m_message.text = "";
            buttonsPanel.SetActive(false);
            nextPanel.SetActive(false);
        }

        void ShowAnswer()
        {
            SoundManager.get.PlaySound("morse_end");

            if (dialogues[currentDialogue].hasResponse)
            {
                buttonsPanel.SetActive(true);
                nextPanel.SetActive(false);
                m_positiveButton.text = dialogues[currentDialogue].positiveResponse.locale;
                m_negativeButton.text = dialogues[currentDialogue].negativeResponse.locale;
                // Focus is set through the owning screen so the first answer button is selected
                // for keyboard or controller.
                screen.SetFirstSelected(m_firstButton.gameObject);

                waitingResponse = true;
            }
            else
            {
                buttonsPanel.SetActive(false);
                nextPanel.SetActive(true);
            }
        }

        public void OnButtonPositive()
        {
            if (onDialogueComplete != null)
            {
                onDialogueComplete(true);
            }
        }

        public void OnButtonNegative()
        {
            if (onDialogueComplete != null)
            {
                onDialogueComplete(false);
            }
        }

    
        private void OnClick(InputAction.CallbackContext obj)
        {
            if (waitingResponse) return;

            if (textShowing != null)
            {
                StopCoroutine(textShowing);
                textShowing = null;
                // Shows the whole message at once; for example, a press after 5 of 40 characters
                // sets the limit to 40 and brings up the answer controls immediately.
                m_message.maxVisibleCharacters = m_message.text.Length;
                ShowAnswer();
            }
            else
            {
                JumpNext();
            }


        }

        void JumpNext()
        {
            // CONTINUE
            currentDialogue++;
            // On the last entry the index moves past the end, and ShowCurrentDialogue reports
            // completion.
            ShowCurrentDialogue();
        }


        public void Init(List<UISelectHomeDialogue> _dialogues, UIScreen _screen, Action<bool> _onDialogueComplete)
        {
            onDialogueComplete = _onDialogueComplete;
            dialogues = _dialogues;
            screen = _screen;
            // Resetting the index lets the same panel be reused for another list, as UISelectHome
            // does before and after the choice.
            currentDialogue = 0;
            ShowCurrentDialogue();
        }

        void ShowCurrentDialogue()
        {
            // Before Init runs there is nothing to show.
            if (dialogues == null) return;
            if (SoundManager.get != null)
            {
                SoundManager.get.PlaySound("dialogue_open");
            }

            waitingResponse = false;

            buttonsPanel.SetActive(false);
            nextPanel.SetActive(false);

            if (currentDialogue < dialogues.Count)
            {
                m_title.text = dialogues[currentDialogue].title.locale;
                m_message.text = dialogues[currentDialogue].text.locale;
                // All characters are hidden first, so cTypeText can reveal them by raising
                // maxVisibleCharacters.
                m_message.maxVisibleCharacters = 0;
                textShowing = StartCoroutine(cTypeText());
            }
            else
            {
                if (onDialogueComplete != null)
                {
                    onDialogueComplete(true);
                }
            }
        }



        private IEnumerator cTypeText()
        {
            // Waits one frame and then the start delay before the first character appears.
            yield return Yielder.EndOfFrame;

            yield return Yielder.RealSeconds(_textStartDelay, "UISelectHomePanelDialogue");

            int maxIndex = m_message.text.Length;

            for (int i = 0; i < maxIndex; i++)
            {
                m_message.maxVisibleCharacters = i + 1;

                if (char.IsPunctuation(m_message.text[i]) || char.IsWhiteSpace(m_message.text[i]))
                {
                    // Only punctuation and whitespace play the tick, with pitch varied at random
                    // between 0.8 and 1.2.
                    SoundManager.get.PlaySound("morse", 0, 1 + UnityEngine.Random.Range(-0.2f, 0.2f));
                }

                // With the default delays, "Hi." waits 0.01 s after each letter and 0.1 s after
                // the full stop; spaces and symbols use the common delay.
                if (char.IsPunctuation(m_message.text[i]))
                {
                    yield return Yielder.Seconds(_charDelayPuntuation, "UISelectHomePanelDialogue");
                }
                else if (char.IsLetterOrDigit(m_message.text[i]))
                {
                    yield return Yielder.Seconds(_charDelayLetterOrDigit, "UISelectHomePanelDialogue");
                }
                else
                {
                    yield return Yielder.Seconds(_charDelayCommon, "UISelectHomePanelDialogue");
                }
            }

            // Clearing textShowing before ShowAnswer lets the next Submit advance instead of
            // trying to stop typing.
            textShowing = null;
            ShowAnswer();
        }
    }
}
