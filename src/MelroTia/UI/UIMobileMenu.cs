/*
 * Runs the in-game pause menu with continue, settings and exit buttons. Enabling the screen wires
 * the button clicks and the UI cancel input, adds hover focus when no controller is active, and
 * mutes music until the screen is disabled. Continue sends GameStateManager to either the mobile
 * UI state or the idle state, and settings switches to the settings state. Exit opens a
 * confirmation popup that either loads the main menu or returns focus here. Each enable clears old
 * listeners first, so handlers never stack across repeated show and hide cycles.
 */
using DB;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UIMobileMenu : UIScreen
    {
        [SerializeField] private UIButtonBase m_buttonContinue;
        [SerializeField] private UIButtonBase m_buttonSettings;
        [SerializeField] private UIButtonBase m_buttonExitGame;

        [SerializeField] private UICommonShortcuts m_shortcuts;

        [SerializeField] private UINavigableGroup m_navGroup;
        bool enteredthroughphone = false;
        /// <summary>
        /// On first start, turns menu navigation on, selects the continue button and has
        /// PlayerManager unequip the current item.
        /// </summary>
        private void Start()
        {
            FocusInMenu();
            ManagerSingleton<PlayerManager>.get.UnEquipItem();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            ClearButtonsListeners();
            m_buttonContinue.onClick.AddListener(OnClickContinue);
            m_buttonSettings.onClick.AddListener(OnClickSettings);
            m_buttonExitGame.onClick.AddListener(OnClickExitGame);
            // The UI cancel action resumes the game just like the continue button, and OnDisable
            // removes this same delegate.
            ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.UI.Cancel, OnClickContinue);

            // Hover-to-focus is wired only for pointer play; with a controller active, selection
            // moves through navigation instead.
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
            {
                m_buttonContinue.onEnter.AddListener(FocusContinue);
                m_buttonSettings.onEnter.AddListener(FocusSettings);
                m_buttonExitGame.onEnter.AddListener(FocusExit);
            }

            SetFirstSelected(m_buttonContinue.gameObject);
            ManagerSingleton<SoundManager>.get.MusicEnabled = false;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Listeners are cleared before the null check, so the buttons drop their handlers even
            // when the managers are already gone.
            ClearButtonsListeners();
            if (ManagerSingleton<InputManager>.get == null) return; // the managers end before the screen when leaving for the main menu

            ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.Cancel, OnClickContinue);
            ManagerSingleton<SoundManager>.get.MusicEnabled = true;
        }

        private void ClearButtonsListeners()
        {
            m_buttonContinue.onClick.RemoveAllListeners();
            m_buttonSettings.onClick.RemoveAllListeners();
            m_buttonExitGame.onClick.RemoveAllListeners();
            m_buttonContinue.onEnter.RemoveAllListeners();
            m_buttonSettings.onEnter.RemoveAllListeners();
            m_buttonExitGame.onEnter.RemoveAllListeners();
        }

        void FocusInMenu()
        {
            m_navGroup.ActiveNavigation(true);
            SetFirstSelected(m_buttonContinue.gameObject);
        }

        private void OnClickContinue(InputAction.CallbackContext obj)
        {
            OnClickContinue();
        }

        /// <summary>
        /// Returns to the mobile UI state only when the named DB variable is nonzero and the game
        /// was paused from that state; in every other case the idle state is entered.
        /// </summary>
        private void OnClickContinue()
        {
            if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable("intro_phone_app_newtube_installed") != 0)
            {
                if (ManagerSingleton<GameStateManager>.get.lastGameStateBeforePause == "GameStateUIMobile")
                {
                    ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIMobile");
                }
                else
                {
                    ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
                }
            }
            else
            {
                ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
            }
        }

        private void OnClickSettings()
        {
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUISettings");
        }

        /// <summary>
        /// Each focus handler resets the selection only when the hovered button is not already the
        /// first selected object, which avoids redundant resets.
        /// </summary>
        private void FocusContinue()
        {
            if (ManagerSingleton<UIManager>.get.EventSystem.firstSelectedGameObject !=
                m_buttonContinue.gameObject)
            {
                SetFirstSelected(m_buttonContinue.gameObject);
            }
        }

        private void FocusSettings()
        {
            if (ManagerSingleton<UIManager>.get.EventSystem.firstSelectedGameObject !=
                m_buttonSettings.gameObject)
            {
                SetFirstSelected(m_buttonSettings.gameObject);
            }
        }

        private void FocusExit()
        {
            if (ManagerSingleton<UIManager>.get.EventSystem.firstSelectedGameObject !=
                m_buttonExitGame.gameObject)
            {
                SetFirstSelected(m_buttonExitGame.gameObject);
            }
        }

        private void OnClickExitGame()
        {
            // Navigation is switched off so the popup owns input. The popup's cancel callback,
            // FocusInMenu, switches it back on and reselects continue, while its confirm callback
            // runs ExitCurrentGame.
            m_navGroup.ActiveNavigation(false);
            var popup = ManagerSingleton<UIManager>.get.popups.ShowPopup(PopupType.UIConfirm) as UIAlertPopup;

            var message = LocaleManager.getLiteral("_ui_popup_exit_match_question");
            var confirmLabel = LocaleManager.getLiteral("_ui_popup_exit_confirm");
            var cancelLabel = LocaleManager.getLiteral("_ui_popup_exit_cancel");

            popup.Init(PopupType.UIConfirm, message, confirmLabel, cancelLabel, ExitCurrentGame, FocusInMenu);
        }

        private void ExitCurrentGame()
        {
            Loader.LoadMainMenu();
        }
    }
}
