/*
 * Delivers notifications of one queue to a UnityEvent and can remove each one after delivery.
 * Enabling registers with the notification event only once the managers exist and the loading
 * screen is hidden, deferring through OnInitialized and OnLoadingHide when needed. The active flag
 * records whether that registration happened. Pending notifications are pulled at setup and on
 * game state changes, and new ones arrive through OnBroadcast, all filtered by validGameStates.
 */
using System;
using System.Collections.Generic;
using DB;
using UnityEngine;
using UnityEngine.Events;
using MelroTia.UI;

/// <summary>
/// Holds the class responsible for making the notifications effective.
/// </summary>
public class NotificationsProcessor : MonoBehaviour, IGameEventListener
{
    [Serializable]
    class StringEvent : UnityEvent<Notification> { };

    [SerializeField] private NotificationQueueType notificationQueueType;
    [SerializeField] private StringEvent onNewEvent = null;
    [SerializeField] bool removeNotificationsAfterListen = true;

    /// <summary>
    /// Names of the game states in which delivery is allowed; null or empty allows any non-null
    /// state.
    /// </summary>
    [GameStateNameAttribute]
    public string[] validGameStates = null;

    [SerializeField] bool updateAfterNotificationRemoved = false;
    [SerializeField] bool notifyAllPendingAtOnce = false;
    /// <summary>
    /// When true, pending notifications are not pulled at setup or on state changes. Only
    /// broadcasts deliver them, plus the optional refresh after a removal.
    /// </summary>
    [SerializeField] bool onlyShowNewNotifications = false;

    private bool active = false;

    private void OnEnable()
    {
        if (ManagerSingleton<GameStateManager>.get != null && !active)
        {
            Setup();
        }
        else
        {
            // Until the game state manager exists, setup waits for the controller's initialization
            // event.
            NorsatixController.Instance.OnInitialized += DelaySetup;
        }
    }

    private void OnDisable()
    {
        // Each unsubscribe is guarded because these singletons can be null by the time the object
        // is disabled.
        if (NorsatixController.Instance != null)
        {
            NorsatixController.Instance.OnInitialized -= DelaySetup;
        }

        if (UILoading.Get != null)
        {
            UILoading.Get.OnLoadingHide -= ReallySetupDelay;
        }

        if (ManagerSingleton<GameStateManager>.get != null && active)
        {
            Unsetup();
        }
    }

    private void DelaySetup()
    {
        Setup();
        // Unsubscribing here keeps a later initialization event from setting up a second time.
        NorsatixController.Instance.OnInitialized -= DelaySetup;
    }

    private void Setup()
    {
        // While a loading screen is showing, registration waits until it hides.
        if(UILoading.Get.IsActive)
        {
            UILoading.Get.OnLoadingHide += ReallySetupDelay;
        }
        else
        {
            ReallySetup();
        }
    }

    private void ReallySetupDelay()
    {
        UILoading.Get.OnLoadingHide -= ReallySetupDelay;
        ReallySetup();
    }

    private void ReallySetup()
    {
        ManagerSingleton<NotificationManager>.get.Event.AddListener(this);
        active = true;

        if(!onlyShowNewNotifications)
        {
            if (validGameStates != null && validGameStates.Length > 0)
            {
                // The state-change hook is added only when there is a filter. Without one every
                // state passes, and the single check below covers the pending list.
                ManagerSingleton<GameStateManager>.get.OnGameStateChanged += CheckNotifications;
            }

            CheckNotifications(ManagerSingleton<GameStateManager>.get.currentState);
        }
    }

    private void Unsetup()
    {
        ManagerSingleton<NotificationManager>.get.Event.RemoveListener(this);
        active = false;

        if(!onlyShowNewNotifications)
        {
            if (validGameStates != null && validGameStates.Length > 0)
            {
                ManagerSingleton<GameStateManager>.get.OnGameStateChanged -= CheckNotifications;
            }
        }
    }

    private bool CheckValidState(GameStateBase gameState)
    {
        // Example: with {"GameStateIdle"}, a state named GameStateIdle passes and any other name
        // fails; a null state always fails.
        return gameState != null && (validGameStates == null || validGameStates.Length == 0 || Array.IndexOf(validGameStates, gameState.name) > -1);
    }

    private void CheckNotifications(GameStateBase gameState)
    {
        if(CheckValidState(gameState))
        {
            List<Notification> notifications = ManagerSingleton<NotificationManager>.get.GetNotifications(notificationQueueType);

            if (notifications != null)
            {
                if (notifications.Count > 0)
                {
                    // Either every pending notification is delivered in order, or only the first,
                    // leaving the rest for a later check.
                    if(notifyAllPendingAtOnce)
                    {
                        for(int i = 0; i < notifications.Count; i++)
                        {
                            OnNewNotification(notifications[i]);
                        }
                    }
                    else
                    {
                        OnNewNotification(notifications[0]);
                    }
                }
            }
        }
    }

    private void OnNewNotification(Notification notification)
    {
        // Notifications from other queues are ignored even when passed in directly.
        if (notification.notification_queue == notificationQueueType)
        {
            onNewEvent.Invoke(notification);

            if (removeNotificationsAfterListen)
            {
                ManagerSingleton<NotificationManager>.get.RemoveNotification(notification, false);
            }
        }
    }

    public void OnBroadcast(GameEventData data)
    {
        // Only broadcasts from the notification manager's own event are handled, which is what
        // makes the cast below hold.
        if (data.GetEvent() == ManagerSingleton<NotificationManager>.get.Event)
        {
            NotificationEventData notifEvent = (NotificationEventData)data;

            if (notifEvent.IsNotificationActive && CheckValidState(ManagerSingleton<GameStateManager>.get.currentState))
            {
                OnNewNotification(notifEvent.Notification);
            }

            // In only-new mode, a removal can re-read the pending list so the next queued
            // notification is delivered.
            if (onlyShowNewNotifications && !notifEvent.IsNotificationActive && updateAfterNotificationRemoved && CheckValidState(ManagerSingleton<GameStateManager>.get.currentState))
            {
                CheckNotifications(ManagerSingleton<GameStateManager>.get.currentState);
            }
        }
    }

    public string GetObjectName()
    {
        return this.name;
    }
}
