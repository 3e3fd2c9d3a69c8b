/*
 * Lists the notification queues and the contract for a manager that keeps notifications per queue.
 * Callers add or remove single notifications, read one queue's list, or drop a whole queue,
 * optionally narrowed by a predicate. Each add or remove call takes a flag about the added or
 * removed callback, and that flag defaults to true.
 */
using System;
using System.Collections.Generic;
using DB;

    /// <summary>
    /// None is 0, and the other members follow in declaration order, so inserting a member
    /// renumbers every later queue type.
    /// </summary>
    public enum NotificationQueueType
    {
        None,
        ReactionObtained,
        FameObtained,
        GameError,
        NotificationHUD,
        StartedQuest,
        FinishedQuest,
        USocialPrivateMessage,
        FriendRelationLevelChanged,
        VideoProgress,
        NotificationApp,
        ScreenplayObtained,
        FeatureUnlocked,
        DroneTalk,
        EnergyModified,
        TTReward
    }
    public interface INotificationManager
    {
        /// <summary>
        /// Add new notification of notification hud of one of the core queues
        /// </summary>
        /// <returns> True if the notificacion has been added</returns>
        bool AddNotification(DB.Notification notification, bool addedCallback = true);

        /// <summary>
        /// Remove notification of notification hud of one of the core queues
        /// </summary>
        void RemoveNotification(DB.Notification notification, bool removedCallback = true);

        /// <summary>
        /// Returns the list of notifications from a queue
        /// </summary>
        List<DB.Notification> GetNotifications(NotificationQueueType type);

        /// <summary>
        /// Remove Notification queue of an specific type
        /// </summary>
        void RemoveNotificationQueue(NotificationQueueType type, Predicate<DB.Notification> pred = null, bool removedCallback = true);
    }

