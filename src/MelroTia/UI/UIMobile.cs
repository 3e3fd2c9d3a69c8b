/*
 * Phone home screen. On enable it activates the date and menu panels and wires the menu buttons to
 * SetMenuOption, which hides both panels and switches to the chosen app's game state. Start
 * unequips the player's item, fills the trends panel and sets the legend objects from the
 * "intro_phone_app_instalife_installed" variable. It also drops queued app notifications that
 * point at this screen. While the menu panel reports an app install, UpdateFirstSelected leaves
 * the selection alone.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MelroTia.Manager;

namespace MelroTia.UI
{
    public class UIMobile : UIScreen
    {
        [SerializeField] private UIMobileDatePanel m_datePanel;
        [SerializeField] private UIMobileMenuPanel m_menuPanel;
        [SerializeField] private UICommonTrendingPanel m_trendPanelTop;
        [SerializeField] private GameObject m_firstSelected;
        [SerializeField] private UIButtonBase backButtonKeyboard;

        [SerializeField] private UICommonShortcuts m_shortcuts;

        [SerializeField] private GameObject m_capturableTrendLegend;
        [SerializeField] private GameObject m_InstalifeInfoTrendLegend;

        /// <summary>
        /// Queue type whose notifications Start filters.
        /// </summary>
        private static NotificationQueueType TYPE = NotificationQueueType.NotificationApp;

        private bool showingInfo;

        private bool isInstalling = false;

        #region Navigation
        public void SetMenuOption(string gameStateUI)
        {
            m_datePanel.SetActivePanel(false);
            m_menuPanel.SetActivePanel(false);
            // While the broken-app hacker effect is active, the UTube state is replaced by its
            // broken variant.
            if (DataManager.get.hackerEffects.currentHackerEffect == HackerEffect.BrokenNewtubeApp && gameStateUI == "GameStateUIUTube")
                gameStateUI = "GameStateUIUTubeBroken";
            // Analytics receives the state name without the "GameStateUI" prefix, e.g.
            // "GameStateUIUTube" becomes "UTube".
            AnalyticsTracker.TrackEvent(AnalyticsCategoty.Interaction, "MobileApp",
                gameStateUI.Replace("GameStateUI", ""));
            GameStateManager.get.ChangeGameState(gameStateUI);
        }
        #endregion
        #region SceneDependencies
        void Start()
        {
            PlayerManager.get.UnEquipItem();
            m_trendPanelTop.AddActiveTrens(10);
            // The legends can show only when this variable equals 1.
            var canShowCapturable = DataManager.get.db.Variable.GetVariable("intro_phone_app_instalife_installed") == 1;
            m_capturableTrendLegend.SetActive(canShowCapturable);
            // Removes queued NotificationApp entries whose param1 names this screen.
            NotificationManager.get.RemoveNotificationQueue(TYPE, n => n.param1 == "GameStateUIMobile");

            // The capturable legend then stays visible only if a top trend carries the capturable
            // icon.
            if (m_capturableTrendLegend != null & canShowCapturable)
            {
                m_capturableTrendLegend.SetActive(m_trendPanelTop.HasAnyTrendWithCapturableIcon());
            }

            if (m_InstalifeInfoTrendLegend != null)
            {
                // Without the variable set, the Instalife legend is hidden and Start ends here.
                if (!canShowCapturable)
                {
                    m_InstalifeInfoTrendLegend.SetActive(false);
                    return;
                }
                m_InstalifeInfoTrendLegend.SetActive(m_trendPanelTop.HasAnyTrendWithInstalifeIcon());
            }
        }

        void ToggleTrendsInfo()
        {
            m_trendPanelTop.ToggleTrendsInfo();
            showingInfo = !showingInfo;
            m_capturableTrendLegend.SetActive(showingInfo);
        }
        #endregion

        #region lifeCycle

        protected override void OnEnable()
        {
            base.OnEnable();
            m_datePanel.SetActivePanel(true);
            // isInstalling is true when the menu panel started an app install.
            isInstalling = m_menuPanel.SetActivePanel(true, UpdateFirstSelected, SetMenuOption);
            backButtonKeyboard.onClick.AddListener(ExitPhone);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            m_datePanel.SetActivePanel(false);
            m_menuPanel.SetActivePanel(false);
            // Removing the listeners keeps ExitPhone from being added twice on the next enable.
            backButtonKeyboard.onClick.RemoveAllListeners();
        }
        #endregion
        /// <summary>
        /// Ignores toSelect and selects m_firstSelected instead; this step is skipped while an
        /// install is in progress.
        /// </summary>
        public void UpdateFirstSelected(GameObject toSelect)
        {
            if (!isInstalling)
            {
                SetFirstSelected(m_firstSelected, true);
            }
        }

        private void ExitPhone()
        {
            OnDoCancelAction();
        }
    }
}
