/*
 * Queues HUD notifications and shows them one at a time. It listens to the notification manager's
 * event and, when valid game states are listed, to game-state changes. Each trigger rebuilds
 * notificationsList from the configured queue types. After the end of the frame it hands the first
 * entry to the presenter for its queue type, with EndNotification as the callback. EndNotification
 * waits for any loading screen to hide, drops the first entry, and then launches the next one or
 * reads the queues again. First initialisation, re-enabling and completion all wait for the
 * loading screen through OnLoadingHide, and each of those handlers unsubscribes itself once it
 * runs.
 */
using DB;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MelroTia;
using MelroTia.UI;

public class UIHUDNotificationHandler : NorsatixInitializer, IGameEventListener
{
    [Serializable]
    private class StringEvent : UnityEngine.Events.UnityEvent<Notification>
    {

    }

    [SerializeField]
    private List<NotificationQueueType> notificationQueueTypes;

    [SerializeField]
    StringEvent onNewEvent;

    [GameStateName]
    public string[] validGameStates;

    public UIHUDQuests questsMan;
    public UICommonErrorMessage errorMan;
    public UICommonUnlockReaction reactionMan;
    public UIHUDEnergyModified energyMan;
    public UIHUDTTRewardNotifications ttRewardMan;

    /// <summary>
    /// True while subscribed to the notification event. OnEnable and OnDisable use it so that Setup
    /// and Unsetup alternate.
    /// </summary>
    bool active = false;
    /// <summary>
    /// Set while a presenter holds the first entry. It blocks any new launch until
    /// EndNotificationDelayed clears it.
    /// </summary>
    bool ShowingNotification = false;
    public bool IsShowingNotification { get { return ShowingNotification; } }

    /// <summary>
    /// Local copy of the pending notifications in queue-type order. Index 0 is the entry being
    /// shown or about to be shown.
    /// </summary>
    private readonly List<DB.Notification> notificationsList = new List<DB.Notification>();

    /// <summary>
    /// Becomes true after the first check or after Setup. OnEnable uses it so that queues are
    /// re-read only when the object is enabled again.
    /// </summary>
    private bool started = false;

    protected override void InitImpl()
    {
        // If a loading screen is up, the first check waits until it hides.
        if (UILoading.Get.IsActive)
        {
            UILoading.Get.OnLoadingHide += DelayInitImpl;
        }
        else
        {
            DelayInitImpl();
        }
    }

    private void DelayInitImpl()
    {
        ShowingNotification = false;
        CheckNotifications(ManagerSingleton<GameStateManager>.get.currentState);
        started = true;

        UILoading.Get.OnLoadingHide -= DelayInitImpl;
    }

    void OnEnable()
    {
        // When the managers exist and the handler is not active, it subscribes now. Otherwise
        // Setup waits for the controller's OnInitialized event.
        notificationsList.Clear();
        if (ManagerSingleton<GameStateManager>.get != null && !active)
        {
            Setup();
        }
        else
        {
            NorsatixController.Instance.OnInitialized += DelaySetup;
        }


        // The queues are re-read here only on a later enable; the first read comes from InitImpl.
        if (started)
        {
            if (UILoading.Get.IsActive)
            {
                UILoading.Get.OnLoadingHide += ResetNotifications;
            }
            else
            {
                ResetNotifications();
            }
        }

    }



    private void ResetNotifications()
    {
        // OnDisable leaves canShowNotis false, and a notification cut off by disabling may leave
        // ShowingNotification set, so both are reset before the queues are re-read.
        canShowNotis = true;
        ShowingNotification = false;
        CheckNotifications(ManagerSingleton<GameStateManager>.get.currentState);

        // Removes both deferred handlers so that neither one runs again on a later loading hide.
        UILoading.Get.OnLoadingHide -= ResetNotifications;
        UILoading.Get.OnLoadingHide -= DelayInitImpl;
    }

    void OnDisable()
    {
        // Keeps cLaunchNotification from showing anything while the handler is disabled.
        canShowNotis = false;
        if (NorsatixController.Instance != null)
        {
            NorsatixController.Instance.OnInitialized -= DelaySetup;
        }

        if (UILoading.Get != null)
        {
            UILoading.Get.OnLoadingHide -= EndNotificationDelayed;
            UILoading.Get.OnLoadingHide -= ResetNotifications;
            UILoading.Get.OnLoadingHide -= DelayInitImpl;
        }

        if (ManagerSingleton<GameStateManager>.get != null && active)
        {
            Unsetup();
        }
    }

    private void DelaySetup()
    {
        Setup();
        NorsatixController.Instance.OnInitialized -= DelaySetup;
    }

    private void Setup()
    {
        ManagerSingleton<NotificationManager>.get.Event.AddListener(this);

        // Game-state changes are watched only when a state filter is set. Without a filter, checks
        // come only from events, enabling and completion callbacks.
        if (validGameStates != null && validGameStates.Length > 0)
        {
            ManagerSingleton<GameStateManager>.get.OnGameStateChanged += CheckNotifications;
        }

        active = true;
        started = true;
    }

    private void Unsetup()
    {
        if (ManagerSingleton<NotificationManager>.get != null)
        {
            ManagerSingleton<NotificationManager>.get.Event.RemoveListener(this);
        }

        if (validGameStates != null && validGameStates.Length > 0 && ManagerSingleton<GameStateManager>.get != null)
        {
            ManagerSingleton<GameStateManager>.get.OnGameStateChanged -= CheckNotifications;
        }

        active = false;
    }

    public void AddNotification()
    {
        // Re-reads the queues only when the local list is empty. While entries are pending, new
        // ones are picked up by the re-read that follows once the list empties.
        if (notificationsList.Count == 0)
        {
            CheckNotifications(ManagerSingleton<GameStateManager>.get.currentState);
        }
    }

    private void CheckNotifications(GameStateBase gameState)
    {
        // Uses Unity's destroyed-object comparison, so late callbacks on a destroyed handler
        // return early.
        if (ManagerSingleton<NotificationManager>.get == null || this == null || this.gameObject == null)
        {
            return;
        }

        if (gameObject.activeInHierarchy && CheckValidState(gameState))
        {
            if (notificationQueueTypes != null)
            {
                // The list is rebuilt from the manager each time, so an entry shows up again on
                // the next check unless it has been removed from the manager.
                notificationsList.Clear();
                for (int i = 0; i < notificationQueueTypes.Count; i++)
                {
                    List<Notification> notifications = ManagerSingleton<NotificationManager>.get.GetNotifications(notificationQueueTypes[i]);
                    if (notifications != null && notifications.Count > 0)
                    {
                        notificationsList.AddRange(notifications);
                    }
                }
            }

            LaunchNotification();
        }
    }

    private void LaunchNotification()
    {
        if (this != null && gameObject != null && gameObject.activeInHierarchy)
        {
            StartCoroutine(cLaunchNotification());
        }
    }

    private IEnumerator cLaunchNotification()
    {
        yield return Yielder.EndOfFrame;
        // The conditions are read again after the frame ends, so a launch requested while another
        // notification is showing does nothing.
        if (canShowNotis && !ShowingNotification && notificationsList.Count > 0 && gameObject.activeSelf)
        {
            ShowingNotification = true;

            // Each presenter receives EndNotification, which it calls when its display is
            // finished.
            switch (notificationsList[0].notification_queue)
            {
                case NotificationQueueType.StartedQuest:

                    questsMan.OnStartedMission(notificationsList[0], EndNotification);

                    break;

                case NotificationQueueType.FinishedQuest:

                    questsMan.OnFinishedMission(notificationsList[0], EndNotification);

                    break;

                case NotificationQueueType.ReactionObtained:

                    reactionMan.ShowCard(notificationsList[0], EndNotification);

                    break;

                case NotificationQueueType.ScreenplayObtained:

                    reactionMan.ShowScreenplay(notificationsList[0], EndNotification);

                    break;

                case NotificationQueueType.GameError:

                    errorMan.ShowErrorMessage(notificationsList[0], EndNotification);

                    break;

                case NotificationQueueType.EnergyModified:

                    energyMan.ShowNotification(notificationsList[0], EndNotification);

                    break;
                case NotificationQueueType.DroneTalk:

                    // If the drone or its listener component is missing, the entry ends at once so
                    // the queue keeps moving.
                    if (ManagerSingleton<DataManager>.get != null)
                    {
                        Dron drone = ManagerSingleton<DataManager>.get.drone.GetDrone();
                        if (drone != null && drone.TryGetComponent<DroneNotificationsListener>(out DroneNotificationsListener notListener))
                        {
                            notListener.ShowMessage(notificationsList[0], EndNotification);
                        }
                        else
                        {
                            EndNotification();
                        }
                    }
                    else
                    {
                        EndNotification();
                    }

                    break;
                case NotificationQueueType.TTReward:
                    ttRewardMan.ShowNotification(notificationsList[0], EndNotification);
                    break;
                default:
                    break;
            }
        }
        yield break;
    }

    private bool CheckValidState(GameStateBase gameState)
    {
        // Any non-null state passes when no names are configured; otherwise the state's name must
        // be in validGameStates.
        return gameState != null && (validGameStates == null || validGameStates.Length == 0 || Array.IndexOf(validGameStates, gameState.name) > -1);
    }

    public string GetObjectName()
    {
        return name;
    }

    public void OnBroadcast(GameEventData data)
    {
        // Reacts only to broadcasts of the notification manager's own event.
        if (data.GetEvent() == ManagerSingleton<NotificationManager>.get.Event)
        {
            AddNotification();
        }
    }

    private void EndNotification()
    {
        // While a loading screen is up, completion waits until it hides before the next
        // notification may show.
        if (UILoading.Get != null && UILoading.Get.IsActive)
        {
            UILoading.Get.OnLoadingHide += EndNotificationDelayed;
        }
        else
        {
            EndNotificationDelayed();
        }
    }

    bool canShowNotis;
    /// <summary>
    /// Removes the finished first entry. It then shows the next pending entry, or re-reads the
    /// manager's queues when none are left.
    /// </summary>
    private void EndNotificationDelayed()
    {
        ShowingNotification = false;
        canShowNotis = true;

        if (notificationsList.Count > 0)
        {
            notificationsList.RemoveAt(0);
        }

        if (notificationsList.Count > 0)
        {
            LaunchNotification();
        }
        else if (ManagerSingleton<GameStateManager>.get != null)
        {
            CheckNotifications(ManagerSingleton<GameStateManager>.get.currentState);
        }

        if (UILoading.Get != null)
        {
            UILoading.Get.OnLoadingHide -= EndNotificationDelayed;
        }
    }
}
