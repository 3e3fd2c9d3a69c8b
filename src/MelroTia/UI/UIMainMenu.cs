/*
 * Drives the title screen. It waits for the Norsatix controller to report initialization, then
 * logs startup analytics and focuses the menu buttons. On the first launch of a new application
 * version it also opens the what's-new video panel. RefreshMenuButtons rebuilds every button
 * binding through ActiveButton, and each click handler strips itself after one use, so every path
 * back to the menu (FocusMainButtons, controller reconnect) must call it again. Starting a game
 * goes through StartGame, which the loadingGame flag lets run only once per instance.
 */
using System;
using System.Collections.Generic;
using TMPro;
using MelroTia.Manager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Video;
using MelroTia.SavedataSystem;
using MelroTia.SavedataSystem.Internal;

namespace MelroTia.UI
{
    public class UIMainMenu : UIScreen
    {
        public UINavigableGroup MainMenuNavGroup;
        public UINavigableGroup navGroup;
        public UIMainMenuLoadGamePanel loadGamePanel;
        public LoadGameSlot LoadGameSlot;
        public GameStateUIGeneric settingsGameState;
        public TextMeshProUGUI versionText;
        public UIMainMenuVersionUpdatePanel newUpdateInfoGO;
        /// <summary>
        /// Folder under the streaming assets path that holds the what's-new videos; Awake appends
        /// it to FileManager.StreamingAssetsPath to build videosURL.
        /// </summary>
        [SerializeField] private string whatsNewVideoLocation;
        /// <summary>
        /// File extension used to build the search pattern, "*" followed by this value.
        /// </summary>
        [SerializeField] private string whatsNewVideoExtension;

        public UIButtonBase but_continue;
        public UIButtonBase but_newgame;
        public UIButtonBase but_loading;
        public UIButtonBase but_settings;
        public UIButtonBase but_exitGame;
        public UIButtonBase but_newUpdateInfo;
        
        /// <summary>
        /// True while Init is subscribed to NorsatixController.OnInitialized; it keeps
        /// AddListenerNorsatix from subscribing twice and RemoveListenerNorsatix from removing a
        /// handler that was never added.
        /// </summary>
        private bool _listeningNorsatix;

        /// <summary>
        /// Set by StartGame before a scene load and never cleared in this class, so later StartGame
        /// calls and the exit prompt stay blocked on this instance.
        /// </summary>
        private bool loadingGame;
        /// <summary>
        /// Player pref key that stores the application version for which the what's-new videos were
        /// last opened automatically.
        /// </summary>
        private string versionKey = "whatsnewVideoVersion";
    
        private string videosURL;
        private List<string> videos;
        /// <summary>
        /// Paths of the video files found by RefreshMenuButtons; it stays null while the folder is
        /// empty, and OnClickVersionUpdateInfo copies it into videos.
        /// </summary>
        private string[] videoList;
        /// <summary>
        /// False while a game is loading, while the update panel or load panel is showing, or when
        /// either panel reference is null; OnReturnClicked checks it before opening the exit
        /// prompt.
        /// </summary>
        public bool CanOpenExitPanel => !loadingGame && 
                                        newUpdateInfoGO != null && 
                                        !newUpdateInfoGO.gameObject.activeSelf && 
                                        loadGamePanel != null && 
                                        !loadGamePanel.gameObject.activeSelf;
        #region Monobehaviour Functions
        void Awake()
        {
            versionText.text = "v" + Application.version;
            videosURL = FileManager.StreamingAssetsPath + whatsNewVideoLocation;
        }

        /// <summary>
        /// Refreshes the icons for the controller. With the load panel closed the main buttons are
        /// rebuilt; otherwise the panel reselects its first slot and redraws its shortcuts. Input
        /// actions are removed before being registered again so their handlers are not bound twice.
        /// </summary>
        public void OnPcControllerReconected()
        {
            IconsManager.get.SetIconPack();
            if (!loadGamePanel.IsOpened)
                RefreshMenuButtons();
            else
            {
                loadGamePanel.RefreshSelectable(false);
                loadGamePanel.ShowShortcuts();
            }
            RemoveInputActions();
            RegisterInputsActions();
        }

        public void OnPCControllerLost()
        {
            IconsManager.get.SetIconPack();
            loadGamePanel.ShowShortcuts();
            // The selection is cleared only when no controller is active, so mouse and keyboard
            // users see no highlighted button.
            if (InputManager.get != null && !InputManager.get.ControllerActive)
                SetFirstSelected(null);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // If the controller is already initialized Init runs now; otherwise Init waits for the
            // OnInitialized event.
            if (NorsatixController.Instance.IsInitialized)
                Init();
            else
                AddListenerNorsatix();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Drops a pending Init subscription so a disabled menu is not initialized later.
            RemoveListenerNorsatix();
            RemoveListeners();
        }

        protected override void OnCancel(InputAction.CallbackContext context)
        {
            // Only the press is handled; a release reads as false and is ignored.
            if (!context.ReadValueAsButton())
                return;

            // An open load panel takes the cancel, so the base handling does not also run.
            if (loadGamePanel.IsOpened)
            {
                loadGamePanel.ClosePanel();
                return;
            }

            base.OnCancel(context);
        }
        #endregion

        #region Init Panel

        private void Init()
        {
            AnalyticsTracker.TrackEvent(AnalyticsCategoty.Startup, "GameStart", Application.version);
            AnalyticsTracker.TrackEvent(AnalyticsCategoty.Startup, "Language", LocaleManager.currentLanguage);
            var res = SettingsManager.GameSettings.CurrentSavedResolution;
            AnalyticsTracker.TrackEvent(AnalyticsCategoty.Startup, "Resolution", res.width + "x" + res.height);

            // Makes Init one-shot: when it ran from the event, this detaches it.
            RemoveListenerNorsatix();

            // FocusMainButtons calls RefreshMenuButtons, which fills videoList; the version check
            // below relies on that list already being filled.
            FocusMainButtons();

            // CheckVideosVersion is false when no version is stored or the stored one differs from
            // Application.version, e.g. stored "1.2" while running "1.3". The new version is saved
            // so the videos open automatically once per version, and only if at least one video
            // was found.
            if (CheckVideosVersion() == false)
            {
                PlayerPrefsCustom.SetString(versionKey, Application.version);
                if (videoList != null && videoList.Length > 0)
                    OnClickVersionUpdateInfo();
            }

            InputManager.get.EnableChangeDevice();
        }

        public void RefreshMenuButtons()
        {
            // Each call rebinds every button, and ActiveButton replaces the listeners left by the
            // previous call.
            ActiveButton(but_newgame, true, OnClickStartNewGame);

            var missingVideos = FileManagerBase.get.IsEmptyFolder(videosURL);
            
            ActiveButton(but_loading, SaveGamedataManagerBase.get.ExistsAnySavegame(), OnClickOpenLoadPanel);
            ActiveButton(but_settings, true, OnClickSettings);

            // The what's-new button is enabled only when the folder holds at least one file
            // matching the extension.
            if (!missingVideos)
            {
                videoList = FileManagerBase.get.GetFiles(videosURL, "*" + whatsNewVideoExtension);

                if (videoList.Length > 0)
                {
                    ActiveButton(but_newUpdateInfo, true, OnClickVersionUpdateInfo);
                    but_newUpdateInfo.gameObject.SetActive(true);
                }
            }

            ActiveButton(but_exitGame, true, OnClickExitGame);

            // The continue target is the meta of the last used game id. When that id is blank or
            // has no meta, the most recent savegame is used instead, and with no savegame at all
            // the continue button is disabled.
            var lastGameId = GameManager.LastUsedGamedId;
            SavegameMeta meta = null;
            if (!string.IsNullOrEmpty(lastGameId) && !string.IsNullOrWhiteSpace(lastGameId))
            {
                meta = SaveGamedataManagerBase.get.GetSavegameMeta(lastGameId);
            }
            if (meta == null)
            {
                meta = SaveGamedataManagerBase.get.GetMostRecentMeta();
            }
            ActiveContinueButton(meta);
        }

        #endregion

        #region Buttons
        public void OnClickLoadGame()
        {
            navGroup.ActiveNavigation(false);
            SetFirstSelected(null);
            StartGame(SceneType.Home_Basic);
        }

        public void OnClickStartNewGame()
        {
            // Ignored while the loading screen is up.
            if(UILoading.Get.IsActive)
                return;
            
            navGroup.ActiveNavigation(false);
            SetFirstSelected(null);

            // Once the savegame count reaches MaxSavegamesCount no game is created; an alert is
            // shown instead, and accepting it refocuses the menu.
            if (SaveGamedataManagerBase.get.GetAllSavegames().Length >= SaveGamedataManagerBase.get.MaxSavegamesCount)
            {
                var popup = UIManager.get.popups.ShowPopup(PopupType.UIAlert) as UIAlertPopup;
                popup.Init(PopupType.UIAlert, "_ui_error_disk_Full_desc", "_common_accept",
                    () => { FocusMainButtons(); });
                return;
            }

            // A new game id is generated, then the game data is updated, and the GameStart scene
            // loads only inside the innermost callback.
            GameManager.GenerateGameId(() => { DataManager.get.UpdateGameData(() => { StartGame(SceneType.GameStart); });}, 31);
        }

        public void OnClickOpenLoadPanel()
        {
            navGroup.ActiveNavigation(false);
            loadGamePanel.gameObject.SetActive(true);
            loadGamePanel.Init();
            // The what's-new button is hidden while the panel is open; FocusMainButtons, called
            // when the panel closes, rebuilds the buttons and may show it again.
            but_newUpdateInfo.gameObject.SetActive(false);
        }

        public void OnClickSettings()
        {
            GameStateManager.get.ChangeGameState(settingsGameState.name);
        }

        public void OnClickExitGame()
        {
            navGroup.ActiveNavigation(false);
            OpenExitPanel();
        }

        public void OnReturnClicked(InputAction.CallbackContext ex)
        {
            if (ex.ReadValueAsButton() && CanOpenExitPanel)
                OpenExitPanel();
        }

        private void OpenExitPanel()
        {
            var popup = UIManager.get.popups.ShowPopup(PopupType.UIConfirm) as UIAlertPopup;
            var msg = LocaleManager.getLiteral("_ui_popup_exit_game_question");
            var confirmTxt = LocaleManager.getLiteral("_ui_popup_exit_confirm");
            var cancelTxt = LocaleManager.getLiteral("_ui_popup_exit_cancel");
            // Confirming quits the application; cancelling restores the main buttons.
            popup.Init(PopupType.UIConfirm, msg, confirmTxt, cancelTxt, ExitCurrentGame, FocusMainButtons);
        }

        /// <summary>
        /// Copies videoList into a fresh list for the update panel. It hides the what's-new button
        /// and the version text; FocusMainButtons shows the version text again.
        /// </summary>
        public void OnClickVersionUpdateInfo()
        {
            navGroup.ActiveNavigation(false);

            newUpdateInfoGO.gameObject.SetActive(true);
            videos = new List<string>();

            for (int i = 0; i < videoList.Length; i++)
            {
                videos.Add(videoList[i]);
            }

            newUpdateInfoGO.Init(videos);
            but_newUpdateInfo.gameObject.SetActive(false);
            versionText.gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns true only when the stored version string equals Application.version; a missing
        /// (empty) stored value counts as not seen.
        /// </summary>
        private bool CheckVideosVersion()
        {
            string newVersion = PlayerPrefsCustom.GetString(versionKey);
            if (newVersion == "")
            {
                return false;
            }
            else
            {
                if(newVersion == Application.version)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        private List<string> CheckVideosSeen(string[] videosList)
        {
            var loadedVideos = new List<string>();

            for (int i = 0; i < videosList.Length; i++)
            {                    
                if (PlayerPrefsCustom.GetString(videosList[i]) == "")
                {
                    PlayerPrefsCustom.SetString(videosList[i], "video");
                    loadedVideos.Add(videosList[i]);
                }
            }
            return loadedVideos;
        }


        private void ExitCurrentGame()
        {
            Application.Quit();
        }

        #endregion

        #region Navigation

        /// <summary>
        /// Re-enables navigation, selects the load button, rebuilds all buttons and shows the
        /// version text. RefreshMenuButtons then sets the first selection again through
        /// ActiveContinueButton, either to continue or to new game.
        /// </summary>
        public void FocusMainButtons()
        {
            navGroup.ActiveNavigation(true);
            SetFirstSelected(but_loading.gameObject);
            RefreshMenuButtons();

            versionText.gameObject.SetActive(true);
        }

        private void ActiveContinueButton(SavegameMeta meta)
        {
            // The continue handler captures this meta and passes it to LoadGameSlot.LoadGame along
            // with OnClickLoadGame; clicks made while the loading screen is active are ignored.
            if (meta != default)
            {
                ActiveButton(but_continue, true, () =>
                {
                    if (UILoading.Get.IsActive)
                        return;

                    LoadGameSlot.LoadGame(meta, OnClickLoadGame);
                });

                SetFirstSelected(but_continue.gameObject);
            }
            else
            {
                ActiveButton(but_continue, false, null);
                SetFirstSelected(but_newgame.gameObject);
            }
        }

        
        #endregion
        
        /// <summary>
        /// Marks the Norsatix controller as destroyable before the scene load begins.
        /// </summary>
        private void StartGame(SceneType initialScene)
        {
            if (!loadingGame)
            {
                loadingGame = true;
                NorsatixController.Instance.MarkAsDestroyable();
                SceneManager.get.LoadScene(initialScene);
            }
        }

        /// <summary>
        /// Sets interactable and clears both listener lists on every call, so repeated calls never
        /// stack handlers; an inactive button is left with no listeners at all.
        /// </summary>
        private static void ActiveButton(UIButtonBase button, bool isActive, Action onClick, Action onFocus = null)
        {
            button.interactable = isActive;
            button.onClick.RemoveAllListeners();
            button.onEnter.RemoveAllListeners();
            if (isActive)
            {
                // Clicks made while the loading screen is up do nothing. A handled click logs the
                // button name, then removes every listener from this button before calling
                // onClick, so a second click does nothing until the button is bound again.
                button.onClick.AddListener(() =>
                {
                    if (UILoading.Get.IsActive)
                        return;

                    AnalyticsTracker.TrackEvent(AnalyticsCategoty.Interaction, "MainMenu", button.name);
                    button.onClick.RemoveAllListeners();
                    button.onEnter.RemoveAllListeners();
                    onClick?.Invoke();
                });
                button.onEnter.AddListener(() => { onFocus?.Invoke(); });
            }
        }

        #region Listeners

        private void AddListenerNorsatix()
        {
            if (_listeningNorsatix)
                return;

            _listeningNorsatix = true;
            NorsatixController.Instance.OnInitialized += Init;
        }

        private void RemoveListeners()
        {
            
        }

        private void RemoveListenerNorsatix()
        {
            if (!_listeningNorsatix)
                return;

            _listeningNorsatix = false;
            NorsatixController.Instance.OnInitialized -= Init;
        }

        #endregion
    }
}
