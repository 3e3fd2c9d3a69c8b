/*
 * Preparation panel where the player chooses a screenplay before a capture or a stream. InitPanel
 * resets focus tracking and adds up item uses from the selected inventory items. It then creates
 * one info panel per non-null screenplay, fills the trending panel from several trend sources,
 * registers the cancel shortcut, sets up keyboard scrolling and the item info panel, and syncs the
 * zoom slider. Focusing a screenplay (OnSelect) updates the energy preview and swaps the trends
 * specific to that screenplay. Clicking (OnClick) broadcasts the selection event, or posts an
 * energy error and returns to the idle state. Update keeps the desktop zoom slider in step with
 * the camera every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace MelroTia.UI
{
    public class UIDronPreparationPanel : MonoBehaviour
    {
        [Header("Common Information")]
        [SerializeField]
        private UICommonEnergy UICommonEnergy;
        [SerializeField]
        UICommonShortcuts m_shortcuts;

        [Header("Trending Panel")]
        [SerializeField]
        private UICommonTrendingPanel m_trendingPanel;

        [Header("Scripts Panel")]
        [SerializeField]
        private Transform m_anchorPanel;

        [SerializeField]
        private GameObject m_preparationButton;

        [Header("Events")]
        [SerializeField]
        private ScreenplayEvent screenplaySelectedEvent;

        [SerializeField]
        private VideoCreationData videoData;

        [SerializeField]
        private UIInventorySelectionData selectionData;

        [SerializeField]
        private GameObject _cameraControlsUI;
        [SerializeField]
        private GameObject _cameraControlsUIMobile;
        [SerializeField]
        private UnityEngine.UI.Slider zoomSlider;
        [SerializeField]
        private UnityEngine.UI.Slider zoomSliderMobile;

        [SerializeField]
        private UICommonScrollSnap UICommonScrollSnap;
        [SerializeField]
        private UIItemInfoPanel UIItemInfoPanel;

        [SerializeField]
        UICommonScrollRect_keyboard uiCommonScrollRect_Keyboard;

        /// <summary>
        /// A new list is created on each InitPanel.
        /// </summary>
        private List<UIScreenplayInfoPanel> menuItemsList;

        private UICaptureVideo parentScreen;

        /// <summary>
        /// Screenplay whose own trend was last added, so it can be removed when focus moves. It is
        /// reset to null in InitPanel, so the first focus removes nothing.
        /// </summary>
        private Screenplay prevFocusScreenplay;

        /// <summary>
        /// Scene trends most recently added by InitPanel or OnSelect, removed again on each focus
        /// change.
        /// </summary>
        private List<TrendName> previousSceneTrends;

        private int selectedIndex_keyboard;

        public void InitPanel(UICaptureVideo _parentScreen, List<Screenplay> screenplays, System.Action onCancel)
        {
            prevFocusScreenplay = null;

            parentScreen = _parentScreen;
            menuItemsList = new List<UIScreenplayInfoPanel>();

            // The first selected item, used only to fill the item info panel.
            ItemID id = null;
            int numItemUses = 0;

            var itemsSelected = selectionData.GetSelectedItems();
            if (itemsSelected != null && itemsSelected.Count > 0)
            {
                foreach (var i in itemsSelected)
                {
                    // Uses are added up over all selected items; two items with 3 and 2 videos
                    // give 5.
                    numItemUses += ManagerSingleton<DataManager>.get.db.ItemUseData.Get(i.id_item).num_videos;
                }
                id = itemsSelected.Count > 0 ? new ItemID(itemsSelected[0].id_item) : null;
            }

            var screenplayCount = screenplays.Count;
            UICommonScrollSnap.ShowArrows(false);
            for (int i = 0; i < screenplayCount; i++)
            {
                if (screenplays[i] != null)
                {
                    int index = i;
                    AddNewMenuItem(screenplays[index].icon, screenplays[index].screenplayName.locale, screenplays[index], true, numItemUses);
                }
            }
            // The first created item receives selection as the navigation start point.
            if (menuItemsList.Count > 0)
            {
                parentScreen.SetFirstSelected(menuItemsList[0].gameObject, true);
            }

            // Unity's object truth test; skipped when no selection data is assigned.
            if (selectionData)
            {
                m_trendingPanel.AddTrends(selectionData.GetSelectedTrends(), false, 10, false);
            }
            //Check is player is in any trend scene
            m_trendingPanel.AddTrends(ManagerSingleton<DataManager>.get.trends.GetSceneTrends(ManagerSingleton<PlayerManager>.get.Player.transform.position), false, 10, false);
            //Adding daily trends on the player save
            m_trendingPanel.AddTrends(ManagerSingleton<DataManager>.get.trends.DailyTrends, false, 10, false);

            // Baseline daily scene trends with no screenplay, replaced on the first focus of an
            // available screenplay.
            previousSceneTrends = ManagerSingleton<DataManager>.get.trends.GetSceneTrendsDaily(null, ManagerSingleton<PlayerManager>.get.Player.transform.position);
            if (IsStreaming())
            {
                m_trendingPanel.AddTrends(ManagerSingleton<DataManager>.get.streaming.streamTrends, false, 10, false);
            }

            if (videoData != null)
            {
                m_trendingPanel.AddTrends(videoData.trends, false, 10, false);
            }

            m_shortcuts.ClearAll();

            // Cancel only acts when no controller is active. It turns off camera control before
            // running the caller's cancel action.
            m_shortcuts.ShowShortcut(InputManager.inputs.UI.CancelClick, "_ui_shortcuts_cancel", new System.Action(() =>
            {
                if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
                {
                    CameraManager.get.DisableCameraControl();
                    onCancel?.Invoke();
                }
            }), true);

            // Desktop camera controls are always shown and the mobile ones hidden.
            _cameraControlsUI.SetActive(true);
            _cameraControlsUIMobile.SetActive(false);

            InitKeyboard();

            UIItemInfoPanel.gameObject.SetActive(false);
            if (id != null)
            {
                // The info panel becomes visible only once the item prefab has loaded.
                DB.Inventory.LoadItemPrefab(id, (item) =>
                {
                    UIItemInfoPanel.gameObject.SetActive(true);
                    UIItemInfoPanel.SetItem(item);
                });
            }

            // The slider is the inverse of the zoom level: zoom 0.25 shows as 0.75.
            zoomSlider.value = 1- CameraManager.get.GetZoomLevel();
        }
        /// <summary>
        /// Keyboard scrolling is set up only without a controller and with more than one item.
        /// </summary>
        private void InitKeyboard()
        {
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
            {
                if (menuItemsList != null && menuItemsList.Count > 1)
                {
                    uiCommonScrollRect_Keyboard.Setup();
                }
            }
        }

        bool IsStreaming()
        {
            return ManagerSingleton<GameStateManager>.get.currentState.name == "GameStatePrepareStream";
        }

        /// <summary>
        /// Creates the button prefab under the anchor and hands it availability, the click and
        /// focus handlers, the item use count, and whether videoData ignores screenplay
        /// requirements (false when videoData is null).
        /// </summary>
        private void AddNewMenuItem(Sprite sprite, string label, Screenplay screenplay, bool interactable, int numItemUses)
        {
            //Create & prepare the new panel
            UIScreenplayInfoPanel new_menuItem = Instantiate(m_preparationButton, m_anchorPanel).GetComponentInChildren<UIScreenplayInfoPanel>();

            var screenplayLevel = screenplay.GetScreenplayLevelByCards();
            if (screenplay.channelType == ChannelType.ulive)
            {
                screenplayLevel = screenplay.GetScreenplayLevel();  //If the screenplay is a live stream then it has it's level stored in the screenplay itself
            }

            new_menuItem.Init(screenplay, IsScreenplayAvailable(screenplay), OnClick, OnSelect, numItemUses, videoData != null && videoData.ignoreScreenplayRequeriments);
            menuItemsList.Add(new_menuItem);
        }

        /// <summary>
        /// Available when its tree node is unlocked or force-unlocked; otherwise only if a
        /// discovery record exists for its name.
        /// </summary>
        bool IsScreenplayAvailable(Screenplay screenplay)
        {
            UnlockableTrees.ScreenplayNodeData node = ManagerSingleton<DataManager>.get.ScreenplayTrees.GetScreenplayNode(screenplay);
            if (node != null)
            {
                if (node.IsUnlocked || node.IsUnlockForced)
                {
                    return true;
                }
            }

            return screenplay != null && ManagerSingleton<DataManager>.get.db.ScreenplayDiscovery.GetByID(screenplay.name) != null;
        }

        /// <summary>
        /// The energy preview shows the level's cost only for available screenplays and 0
        /// otherwise. Trends change only when focus moves to a different screenplay: scene trends
        /// for it are added, its own trend is added if available, the previous screenplay's trend
        /// and the earlier scene trends are removed, and new daily scene trends are added when
        /// available.
        /// </summary>
        private void OnSelect(Screenplay focusScreenplay)
        {
            var screenPlayLevel = focusScreenplay.GetScreenplayLevelByCards();
            if (focusScreenplay.channelType == ChannelType.ulive)
            {
                screenPlayLevel = focusScreenplay.GetScreenplayLevel(); //If the screenplay is a live stream then it has it's level stored in the screenplay itself
            }

            var rangeAvailable = IsScreenplayAvailable(focusScreenplay);
            if (rangeAvailable)
            {
                UICommonEnergy.ShowConsumeEnergy(screenPlayLevel.GetEnergyCost());
            }
            else
            {
                UICommonEnergy.ShowConsumeEnergy(0);
            }

            if (prevFocusScreenplay != focusScreenplay)
            {
                m_trendingPanel.AddTrends(ManagerSingleton<DataManager>.get.trends.GetSceneTrends(ManagerSingleton<PlayerManager>.get.Player.transform.position, focusScreenplay), false, 10, false);
                if (rangeAvailable)
                {
                    m_trendingPanel.AddTrend(focusScreenplay.trend, false, -1, false, false, true);
                }
                if (prevFocusScreenplay != null)
                {
                    m_trendingPanel.RemoveTrend(prevFocusScreenplay.trend);
                }

                prevFocusScreenplay = focusScreenplay;
                previousSceneTrends.ForEach(st => m_trendingPanel.RemoveTrend(st));
                if (rangeAvailable)
                {
                    previousSceneTrends = ManagerSingleton<DataManager>.get.trends.GetSceneTrendsDaily(focusScreenplay, ManagerSingleton<PlayerManager>.get.Player.transform.position);
                    m_trendingPanel.AddTrends(previousSceneTrends, false, 10, false);
                }
            }
        }
        /// <summary>
        /// The selection event is broadcast only when there is enough energy and an event is
        /// assigned. A missing event also takes the error path, which posts a notification expiring
        /// one TimeManager time unit later and changes to GameStateIdle.
        /// </summary>
        private void OnClick(Screenplay onClickScreenplay, bool hasEnergy)
        {
            if (hasEnergy && screenplaySelectedEvent != null)
            {
                AnalyticsTracker.TrackEvent(AnalyticsCategoty.Features, "ScreenplayUsed", onClickScreenplay.name);
                screenplaySelectedEvent.data = new ScreenplayEventData { screenplay = onClickScreenplay } as GameEventData;
                screenplaySelectedEvent.Broadcast();
            }
            else
            {
                ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification()
                {
                    expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1,
                    extra_data = "",
                    notification_queue = NotificationQueueType.GameError,
                    text = "_error_message_not_enough_energy"
                });
                ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");

            }
        }
        /// <summary>
        /// Does nothing without a CameraManager; after switching cameras the mobile slider is
        /// resynced with the same inversion as the desktop one.
        /// </summary>
        private void ChangeCamera()
        {
            if (CameraManager.get != null)
            {
                CameraManager.get.ToggleSwitchCam();
                zoomSliderMobile.value = 1 - CameraManager.get.GetZoomLevel();
            }
        }

        /// <summary>
        /// Turns the mobile slider value back into a zoom level, clamped to 0..1.
        /// </summary>
        public void UpdateZoomMobile()
        {
            CameraManager.get.SetZoomLevel(Mathf.Clamp(1 - zoomSliderMobile.value, 0, 1));
        }

        /// <summary>
        /// Overwrites the desktop slider every frame, so it always mirrors the camera's zoom.
        /// </summary>
        private void Update()
        {
            zoomSlider.value = 1 - CameraManager.get.GetZoomLevel();
        }
    }
}
