/*
 * Relays notifications from one event asset to two UnityEvents. While enabled, it listens on
 * _event and skips data that is not notification data or that belongs to another queue. It invokes
 * _onActivation or _onDeactivation depending on whether the notification became active.
 */
using System;
using DB;
using UnityEngine;
using UnityEngine.Events;

public class NotificationBehaviour : MonoBehaviour, IGameEventListener
{
    [SerializeField] private NotificationEvent _event;

    [Header("Settings")]
    [SerializeField] private NotificationQueueType _type;

    [Serializable]
    private class UnityEventNotification : UnityEvent<Notification> { }

    [SerializeField] private UnityEventNotification _onActivation;
    [SerializeField] private UnityEventNotification _onDeactivation;

    public string GetObjectName()
    {
        return "NotificationBehaviour";
    }

    public void OnBroadcast(GameEventData data)
    {
        NotificationEventData notifEvent = data as NotificationEventData;

        // The as-cast gives null for other event data, so such broadcasts are dropped here.
        if(notifEvent != null && notifEvent.Notification.notification_queue == _type)
        {
            if(notifEvent.IsNotificationActive)
            {
                _onActivation?.Invoke(notifEvent.Notification);
            }
            else
            {
                _onDeactivation?.Invoke(notifEvent.Notification);
            }
        }
    }

    private void OnEnable()
    {
        _event.AddListener(this);
    }

    private void OnDisable()
    {
        _event.RemoveListener(this);
    }
}
