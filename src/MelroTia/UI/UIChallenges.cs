/*
 * Hosts a three-tab screen for challenges (index 0), cosmetics (1) and badges (2), chosen by the
 * top navigation, and shows the player's tubi ticket balance. Switching tabs initializes the
 * chosen panel, hides the others and rebuilds a back shortcut that sets exiting before cancelling.
 */
using UnityEngine;
using TMPro;

namespace MelroTia.UI
{
    public class UIChallenges : UIScreen
    {

        [SerializeField]
        private UICommonShortcuts           shortcuts;
        [SerializeField]
        private TextMeshProUGUI             currentTubiTickets;
        [SerializeField]
        private UICommonTopNavigation       topNavigation;
        [SerializeField]
        private UIChallengesPanel           challengesScreen;
        [SerializeField]
        private UITubiticketBadges          badgeScreen;
        [SerializeField]
        private UITubiTicketsCosmetics      cosmeticsScreen;

        /// <summary>
        /// Set when the back shortcut fires. UIChallengesPanel reads it to ignore discard
        /// confirmations while leaving.
        /// </summary>
        public bool exiting = false;


        /// <summary>
        /// Opens on the challenges tab each time the screen is enabled. The subscription is removed
        /// in OnDisable, so repeated enables don't add duplicate handlers.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateTubiTickets();
            OnTogglePanel(0);
            topNavigation.selectedToggleChanged += OnTogglePanel;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            topNavigation.selectedToggleChanged -= OnTogglePanel;
        }

        public void ShowShortcuts()
        {
            shortcuts.ShowShortcut(InputManager.inputs.UI.CancelClick, "_ui_shortcuts_back", () =>
            {
                exiting = true;
                OnDoCancelAction();
            }, true);

        }

        public void ClearShortcuts()
        {
            shortcuts.HideShortcut(InputManager.inputs.UI.CancelClick);

        }

        private void UpdateTubiTickets()
        {
            currentTubiTickets.text = LocaleManager.formatNumber(ManagerSingleton<DataManager>.instance.tubiTicketsManager.GetTubiTickets());
        }

        /// <summary>
        /// Any index other than 0, 1 or 2 changes no panel and only refreshes the shortcuts.
        /// </summary>
        private void OnTogglePanel(int toggleValue)
        {
            if (toggleValue == 0)
            {
                // Challenges
                challengesScreen.InitSceen(this);
                cosmeticsScreen.HideScreen();
                badgeScreen.HideScreen();

            }
            else if (toggleValue == 1)
            {
                // Cosmetics
                challengesScreen.HideScreen();
                cosmeticsScreen.InitCosmetics();
                badgeScreen.HideScreen();
            }
            else if (toggleValue == 2)
            {
                // Badges
                challengesScreen.HideScreen();
                cosmeticsScreen.HideScreen();
                badgeScreen.InitBadges();
            }

            // Clearing all shortcuts also removes any set by the panel just hidden. The back
            // shortcut is then added again.
            shortcuts.ClearAll();
            ShowShortcuts();
        }

        protected override void OnStartingInputEnabled()
        {
            challengesScreen.OnStartingInputEnabled();
        }
    }
}
