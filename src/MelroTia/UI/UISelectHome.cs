/*
 * Runs the home-selection intro: a character close-up and a scripted dialogue lead either to a set
 * of home buttons or, if the player answers no, to a closing panel that returns to the main menu
 * after seven seconds. Choosing a home opens a yes/no popup. Yes shows the chosen home, stores it
 * as the startup preference and plays a second dialogue before switching to character creation. No
 * restores focus to the buttons. Until the home panel opens, any controller button briefly shows a
 * shortcut that skips the intro through a broadcast event.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;
using System.Collections;
using UnityEngine.InputSystem;
using UnityEngine.Video;

namespace MelroTia.UI
{
    public class UISelectHome : UIScreen
    {
        /// <summary>
        /// Each button is wired to ConfirmationPopup in Init, and the first one is also the
        /// fallback focus in OnCancel.
        /// </summary>
        [SerializeField]
        private UISelectHomeButton[] UISelectHomeButtons;
        [SerializeField]
        private List<UISelectHomeDialogue> PreSelectHomeDialogue;
        [SerializeField]
        private List<UISelectHomeDialogue> PostSelectHomeDialogue;

        [SerializeField]
        private UISelectHomePanelDialogue PanelDialogue;
        /// <summary>
        /// Seconds between opening the panel and starting the first dialogue; the character image
        /// appears after a fixed one second either way.
        /// </summary>
        [SerializeField]
        private float dialogueDelayShow = 2;
        [SerializeField]
        private GameObject PanelSelectHome;
        [SerializeField]
        private GameObject PanelRoberBWeide;
        [SerializeField]
        private GameObject PanelAnimSelectedHome;

        /// <summary>
        /// Set in ConfirmationPopup and read in LoadStopScene once the player confirms.
        /// </summary>
        private EMapSpot selectedHouse;

        [SerializeField]
        private Image homeIcon;
        /// <summary>
        /// Indexed together with homeStrings in LoadStopScene: 0 for home_center, 1 for home_port,
        /// 2 for home_hall.
        /// </summary>
        [SerializeField]
        private Sprite[] homeSprites;
        [SerializeField]
        private TextMeshProUGUI homeText;
        [SerializeField]
        private string[] homeStrings;

        [SerializeField]
        private UICharacterRawImage rawImage;

        /// <summary>
        /// Selection captured when the popup opens, so OnCancel can put focus back on the button
        /// that was clicked.
        /// </summary>
        private GameObject focusedButton;

        [SerializeField]
        private GameObject showHomePanel;

        [SerializeField]
        private UICommonShortcuts UICommonShortcuts;
        [SerializeField]
        private GameEvent eventSkipIntro;

        /// <summary>
        /// Holds the running ShowSkip coroutine; non-null means the shortcut is on screen.
        /// </summary>
        private IEnumerator showSkip;
        /// <summary>
        /// Starts true in Start and only CancelSkip sets it false, so skipping is one-shot for this
        /// instance.
        /// </summary>
        private bool canSkip;

        void Start()
        {
            showHomePanel.gameObject.SetActive(false);
            canSkip = true;
        }

        void Update()
        {
            // Checked every frame; repeated presses while the shortcut is up are ignored by the
            // guard in ShowSkipIntroShortcut.
            if (canSkip && InputManager.AnyControllerButtonPress())
            {
                ShowSkipIntroShortcut();
            }
        }
        private void ShowSkipIntroShortcut()
        {
            if (!canSkip || showSkip != null) return;

            showSkip = ShowSkip();
            StartCoroutine(showSkip);
        }
        IEnumerator ShowSkip()
        {
            UICommonShortcuts.ShowShortcut(
                GetInputAction(),
                LocaleManager.getLiteral("_ui_shortcuts_continue"),
                SkipIntro,
                true
            );

            // The shortcut stays up for two seconds; clearing showSkip afterwards lets the next
            // button press show it again.
            yield return Yielder.Seconds(2, "UISelectHome");

            UICommonShortcuts.HideShortcut(GetInputAction());

            showSkip = null;
        }

        private InputAction GetInputAction()
        {
            // Keyboard and mouse (an InputManager with no controller active) use CancelClick;
            // controllers, or a missing InputManager, use AlternateButton1. The same lookup is
            // used to show and to hide the shortcut.
            if (InputManager.get != null && !InputManager.get.ControllerActive)
            {
                return InputManager.inputs.UI.CancelClick;
            }

            return InputManager.inputs.UI.AlternateButton1;
        }

        private void SkipIntro()
        {
            if (canSkip)
            {
                if (eventSkipIntro != null)
                {
                    eventSkipIntro.Broadcast();
                }
                // Cancelling right after the broadcast turns off further skips and removes the
                // shortcut, so the event fires once.
                CancelSkip();
            }
        }

        private void CancelSkip()
        {
            if (canSkip)
            {
                canSkip = false;
                UICommonShortcuts.HideShortcut(GetInputAction());
                // showSkip is left set here, but canSkip is now false, so ShowSkipIntroShortcut
                // returns early from then on.
                if (showSkip != null)
                    StopCoroutine(showSkip);
            }
        }

        public void OpenSelectHomePanel()
        {
            // Opening the panel ends the skip window even if the intro was never skipped.
            CancelSkip();
            showHomePanel.gameObject.SetActive(true);
            PanelDialogue.transform.gameObject.SetActive(true);
            PanelSelectHome.SetActive(false);
            PanelRoberBWeide.SetActive(false);
            PanelAnimSelectedHome.SetActive(false);

            rawImage.Init(YoutuberID.Xavier, ESex.Female, false, true);
            rawImage.SetCloseUp();

            StartCoroutine(Utils.DelayedFunction(() =>
            {
                rawImage.ActiveImage(true);
                rawImage.PlayFacialAnimation();
            }, 1f));

            StartCoroutine(Utils.DelayedFunction(() =>
            {
                // PanelDialogue reports true both for the positive button and when the list runs
                // out without a question, so only the negative button reaches the else branch.
                PanelDialogue.Init(PreSelectHomeDialogue, this, (resp) =>
                {
                    if (resp)
                    {
                        PanelDialogue.transform.gameObject.SetActive(false);
                        PanelSelectHome.SetActive(true);
                        PanelRoberBWeide.SetActive(false);
                        Init();
                    }
                    else
                    {
                        PanelDialogue.transform.gameObject.SetActive(false);
                        PanelSelectHome.SetActive(false);
                        PanelRoberBWeide.SetActive(true);
                        SoundManager.get.PlayNamedSong("robertbweide");

                        // Leaves the closing panel and its song up for seven seconds before
                        // loading the main menu.
                        StartCoroutine(Utils.DelayedFunction(() =>
                        {
                            Loader.LoadMainMenu();
                        }, 7f));
                    }
                });
            }, dialogueDelayShow));
        }

        private void Init()
        {
            bool isFirstSelectedSet = false;

            foreach (var item in UISelectHomeButtons)
            {
                item.Init(ConfirmationPopup);
                if (!isFirstSelectedSet)
                {
                    SetFirstSelected(item.gameObject);
                    isFirstSelectedSet = true;

                    // With no controller active, the first button's onEnter is run by hand so it
                    // shows as focused for keyboard and mouse.
                    if (InputManager.get != null && !InputManager.get.ControllerActive && item.TryGetComponent<UIButtonBase>(out var uiButtonBase))
                    {
                        if (uiButtonBase.onEnter != null)
                            uiButtonBase.onEnter.Invoke();
                    }
                }
            }

        }

        private void ConfirmationPopup(EMapSpot spot)
        {
            selectedHouse = spot;
            focusedButton = UIManager.get.EventSystem.currentSelectedGameObject;

            // Turning off the screen's CanvasGroup keeps the home buttons from being used while
            // the popup is open; OnCancel turns it back on.
            if (gameObject.TryGetComponent<CanvasGroup>(out var canvasGroup))
            {
                canvasGroup.interactable = false;
            }

            var popup = UIManager.get.popups.ShowPopup(PopupType.UIConfirm) as UIAlertPopup;
            string text = LocaleManager.getLiteral("_ui_selecthome_confirmation");
            string okText = LocaleManager.getLiteral("_common_yes");
            string cancelText = LocaleManager.getLiteral("_common_no");
            // Yes leads to LoadStopScene, no to OnCancel.
            popup.Init(PopupType.UIConfirm, text, okText, cancelText, LoadStopScene, OnCancel);
        }

        private void LoadStopScene()
        {
            PanelSelectHome.SetActive(false);
            PanelRoberBWeide.SetActive(false);
            PanelAnimSelectedHome.SetActive(true);

            switch (selectedHouse)
            {
                case EMapSpot.home_center:
                    homeIcon.sprite = homeSprites[0];
                    homeText.text = LocaleManager.getLiteral(homeStrings[0]);
                    break;
                case EMapSpot.home_port:
                    homeIcon.sprite = homeSprites[1];
                    homeText.text = LocaleManager.getLiteral(homeStrings[1]);
                    break;
                case EMapSpot.home_hall:
                    homeIcon.sprite = homeSprites[2];
                    homeText.text = LocaleManager.getLiteral(homeStrings[2]);
                    break;
                // Spots other than the three homes clear the icon and text instead of indexing the
                // arrays.
                default:
                    homeIcon.sprite = null;
                    homeText.text = "";
                    break;

            }

            // The image and the post-selection dialogue are started from the callback passed to
            // SetStartupPreference.
            DataManager.get.SetStartupPreference(selectedHouse, delegate
            {
                StartCoroutine(Utils.DelayedFunction(() =>
                {
                    rawImage.ActiveImage(true);
                    rawImage.PlayFacialAnimation();
                }, 0.6f));


                PanelDialogue.transform.gameObject.SetActive(true);
                // Any response, or reaching the end of the list, moves on to character creation.
                PanelDialogue.Init(PostSelectHomeDialogue, this, resp =>
                {
                    GameStateManager.get.ChangeGameState("GameStateUICharCreation");
                });

            });
        }

        private void OnCancel()
        {
            if (gameObject.TryGetComponent<CanvasGroup>(out var canvasGroup))
            {
                canvasGroup.interactable = true;
            }

            if (focusedButton != null)
            {
                SetFirstSelected(focusedButton);
            }
            else
            {
                // Falls back to the first home button when nothing was selected as the popup
                // opened.
                SetFirstSelected(UISelectHomeButtons[0].gameObject);
            }
        }
    }
}
