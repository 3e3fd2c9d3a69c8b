/*
 * Keeps notifications in per-queue lists mirrored to the database table, and broadcasts an event
 * each time one is added or removed unless the caller opts out. Initialization first deletes
 * unwanted rows from the table, then builds one list per queue enum value and fills it from stored
 * rows, then empties the GameError queue. Every add or remove updates the in-memory list and the
 * table together. Each frame, OnUpdate drops notifications whose expiry time has passed, using the
 * same removal path as callers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DB;

public class NotificationManager : ManagerSingleton<NotificationManager>, INotificationManager {
    /// <summary>
    /// Shared event object whose data slot is overwritten before each broadcast; if it is
    /// unassigned, every broadcast only logs an error.
    /// </summary>
    [SerializeField] NotificationEvent _eventNotification = null;
    public NotificationEvent Event {
        get { return _eventNotification; }
    }

    /// <summary>
    /// Holds a list for every queue type once InitializeCache has run; the add, remove and lookup
    /// methods index it directly and would throw before that.
    /// </summary>
    Dictionary<NotificationQueueType, List<DB.Notification>> _cache = new Dictionary<NotificationQueueType, List<DB.Notification>>();
    bool notificationActive = false;
    private float _currentTimeValue = 0;

    #region IManager

    protected override void InitializeImpl(Action _onFinished)
    {
        // Runs before the cache is filled, so the deleted rows never reach memory.
        CleanWrongNotificationsFromDB();
        InitializeCache();
        // Clears any stored GameError notifications from memory and the table without
        // broadcasting.
        RemoveNotificationQueue(NotificationQueueType.GameError, null, false);

        _onFinished?.Invoke();
    }

    public override void OnUpdate(float deltaTime)
    {
        base.OnUpdate(deltaTime);

        _currentTimeValue = ManagerSingleton<TimeManager>.get.Time.Value;

        foreach(KeyValuePair<NotificationQueueType, List<DB.Notification>> queue in _cache)
        {
            // Walks each list from the end so removals do not shift entries that are still to be
            // visited.
            for(int i = queue.Value.Count - 1;i >= 0; --i)
            {
                // An expiry_date of zero or less means no expiry; otherwise it is compared with
                // the current game time, e.g. expiry 100 at time 120 is removed.
                if(queue.Value[i].expiry_date > 0 && queue.Value[i].expiry_date < _currentTimeValue)
                {
                    RemoveNotification(queue.Value[i]);
                }
            }
        }
    }

    #endregion

    #region INotificationManager

    public bool AddNotification(DB.Notification notification, bool addedCallback = true) {

        if (notification == null) {
            Debug.LogError("Notification cannot be null to be added");
            return false;
        }

        // Duplicates are detected by id within the notification's queue, so re-adding the same id
        // returns false and saves nothing.
        if (ContainsNotification(notification)) {
            return false;
        }

        _cache[notification.notification_queue].Add(notification);
        SaveNotificationInDB(notification);

        if (addedCallback) {
            BroadcastEvent(notification, true);
        }
        return true;
    }
    public void RemoveNotification(DB.Notification notification, bool removedCallback = true) {

        if (notification == null) {
            Debug.LogError("Notification cannot be null to be removed");
            return;
        }

        if (ContainsNotification(notification)) {
            
            // Removes every entry with this id, not just the given instance.
            _cache[notification.notification_queue].RemoveAll(x => x.id == notification.id);
            RemoveNotificationFromDB(notification);
            if (removedCallback) {
                BroadcastEvent(notification, false);
            }
        }
    }

    public void RemoveOneNotificationOfType(NotificationQueueType type, Predicate<DB.Notification> pred = null, bool removedCallback = true) {
        // With a null predicate, ContainsNotification only checks that the queue exists, so the
        // count check guards the empty case.
        if(ContainsNotification(type, null) && _cache[type].Count > 0)
        {
            // If pred matches nothing, notification is null: the list removal and the table delete
            // do nothing, and BroadcastEvent skips it.
            DB.Notification notification = pred != null ? _cache[type].Find(pred) : _cache[type][0];
            _cache[type].Remove(notification);
            RemoveNotificationFromDB(notification);
            if (removedCallback) {
                BroadcastEvent(notification, false);
            }
        }
    }

    public List<DB.Notification> GetNotifications(NotificationQueueType type)
    {
        // Returns the live cache list, so changes made by the caller alter the cache without
        // touching the table.
        return _cache[type];
    }

    public void RemoveNotificationQueue(NotificationQueueType type, Predicate<DB.Notification> pred = null, bool removedCallback = true) {

        if (ContainsNotification(type, pred)) {

            // Works on a copy because entries are removed from the cache list during the loop;
            // with a predicate, only matching entries are copied.
            List<DB.Notification> copy = pred != null ? _cache[type].FindAll(pred) : new List<DB.Notification>(_cache[type]);

            foreach (DB.Notification notification in copy) {
                _cache[type].Remove(notification);
                RemoveNotificationFromDB(notification);

                if (removedCallback) {
                    BroadcastEvent(notification, false);
                }
            }
        }
    }


    public bool ContainsNotification(NotificationQueueType type, Predicate<DB.Notification> pred) {

        // With a null predicate this is true for any existing queue, even an empty one.
        return _cache.ContainsKey(type) && _cache[type] != null && (pred == null || _cache[type].Exists(pred));
    }


    #endregion


    #region Private methods

    private void InitializeCache() {
        _cache.Clear();

        // Every enum value gets a list, so lookups by queue never miss after this.
        foreach (NotificationQueueType queue in (NotificationQueueType[])Enum.GetValues(typeof(NotificationQueueType))) {
            _cache.Add(queue, new List<DB.Notification>());
        }

        List<DB.Notification> notificationsFromDB = ManagerSingleton<DataManager>.get.db.Notification.Fill();
        for (int i = 0; i < notificationsFromDB.Count; ++i) {
            // Skips null rows and any later row whose id is already in its queue, keeping the
            // first.
            if (notificationsFromDB[i] != null && !ContainsNotification(notificationsFromDB[i])) {
                _cache[notificationsFromDB[i].notification_queue].Add(notificationsFromDB[i]);
            }
        }
    }
    private bool ContainsNotification(DB.Notification notification) {

        if(notification != null) {
            int notificationID = notification.id;
            List<DB.Notification> queueNotifications = _cache[notification.notification_queue];
            for (int i = 0; i < queueNotifications.Count; i++) {
                if (queueNotifications[i] != null && queueNotifications[i].id == notificationID) {
                    return true;
                }
            }
        }

        return false;
    }

    private void BroadcastEvent(DB.Notification notification, bool isActive) {

        if (_eventNotification == null) {
            Debug.LogError("No Notification can be broadcasted because the NotificationEvent is null");
            return;
        }

        if (notification != null) {
            // Listeners read the notification and whether it was added (true) or removed (false)
            // from this data slot.
            _eventNotification.data = new NotificationEventData { Notification = notification, IsNotificationActive = isActive };
            _eventNotification.Broadcast();
        }
    }
    private void SaveNotificationInDB(DB.Notification notification) {
        ManagerSingleton<DataManager>.get.db.Notification.Save(notification);
    }

    private void RemoveNotificationFromDB(DB.Notification notification) {

        if (notification != null) {
            // Deletes every stored row with the same id.
            ManagerSingleton<DataManager>.get.db.Notification.DeleteData(x => x.id == notification.id);
        }
    }

    void CleanWrongNotificationsFromDB()
    {
        // Removes stored friend-level-change notifications whose extra data is the name of the
        // Unknown relation level.
        ManagerSingleton<DataManager>.get.db.Notification.DeleteData(x => x.notification_queue == NotificationQueueType.FriendRelationLevelChanged && x.extra_data == SocialRelationLevel.Unknown.ToString());
    }

    #endregion
}
