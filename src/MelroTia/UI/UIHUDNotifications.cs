/*
 * Queues text notifications and shows them one box at a time. ShowNotification removes
 * notifications with blank text from NotificationManager and enqueues the rest. CheckPendings runs
 * on each enqueue and every frame. It spawns a box only when no box is active and more than 2 s of
 * real time have passed since the last spawn. Update counts down each box's lifetime; at zero it
 * destroys the box and removes the notification from the manager.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelroTia.UI{

public class UIHUDNotifications : MonoBehaviour
{ 
    /// <summary>
    /// Pairs a shown notification with its box and remaining seconds. The default of 5 never
    /// applies here, because AddUINotification always passes a duration.
    /// </summary>
    private class UINotificationData
    {
        public DB.Notification Notification;
        public UIHUDNotificationsBox Instance;
        public float LeftDuration;

        public UINotificationData(DB.Notification notification, UIHUDNotificationsBox instance, float duration = 5f)
        {
            Notification = notification;
            Instance = instance;
            LeftDuration = duration;
        }
    }

    private const float BASE_DURATION = 3f;
    private float lastInserted;

    private const float textSpeed = 0.1f;
    private const float minimumTextTime = 2f;
    private const float maxTextTime = 10f;

    private readonly Queue<DB.Notification> _pendingList = new Queue<DB.Notification>();
    private readonly List<UINotificationData> _instances = new List<UINotificationData>();
    private static readonly int maxNumNotificationsActive = 1;
    private int _dataCount;

    [SerializeField]
    private UIHUDNotificationsBox m_notificationBox;

    public void ShowNotification(DB.Notification notification)
    {
        if (string.IsNullOrWhiteSpace(notification.text))
        {
            ManagerSingleton<NotificationManager>.get.RemoveNotification(notification, false);
            return;
        }

        _pendingList.Enqueue(notification);
        CheckPendings();
    }

    private void Update()
    {
        _dataCount = _instances.Count;

        if (_dataCount > 0)
        {
            // Iterates backwards because RemoveAt and RemoveUINotification shrink the list during
            // the loop.
            for (int i = _dataCount-1; i >= 0; --i)
            {
                UINotificationData nData = _instances[i];
                if(nData == null ||  nData.Notification == null)
                {
                    _instances.RemoveAt(i);
                    continue;
                }

                // The countdown uses scaled deltaTime, so it stops when timeScale is 0. The
                // spacing between spawns uses real time.
                nData.LeftDuration -= Time.deltaTime;
                if (nData.LeftDuration <= 0)
                {
                    RemoveUINotification(nData);
                }
            }
        }

        CheckPendings();
    }

    private void CheckPendings(){
        if (_pendingList.Count > 0)
        {
            // Peeking before dequeuing keeps a blocked notification at the head, so arrival order
            // is preserved.
            if (CanAddNotification(_pendingList.Peek()))
            {
                AddUINotification(_pendingList.Dequeue());
            }
        }
    }

    /// <summary>
    /// Reading time grows with visible characters. For example, 30 characters × 0.1 × multiplier 1
    /// gives 3 s, clamped to 2–10 s.
    /// </summary>
    private float GetTextTime(string text)
    {
        float textMultiplier = SettingsManager.GameSettings.TextMultiplier;
        return Mathf.Clamp(LocaleManager.StripTags(text).Length * textSpeed * textMultiplier, minimumTextTime, maxTextTime);
    }

    private void AddUINotification(DB.Notification notification)
    {
        if(notification == null)
        {
            return;
        }

        UIHUDNotificationsBox newNotificationBox = Instantiate(m_notificationBox, transform);
        newNotificationBox.Init(notification);

        // Lifetime is 3 s plus the text time, computed from the same message Init displays. The
        // example text above stays for 6 s.
        _instances.Add(new UINotificationData(notification, newNotificationBox, BASE_DURATION + GetTextTime(m_notificationBox.GetMessage(notification))));
        lastInserted = Time.realtimeSinceStartup;
    }

    private void RemoveUINotification(UINotificationData uiNotification)
    {
		if (uiNotification == null) 
		{
			return;
		}

        Destroy(uiNotification.Instance.gameObject);
        ManagerSingleton<NotificationManager>.get.RemoveNotification(uiNotification.Notification, false);

        _instances.Remove(uiNotification);
    }

    private bool CanAddNotification(DB.Notification notification)
    {
        // lastInserted starts at 0, so even the first notification waits until more than 2 s have
        // passed since startup.
        return _instances.Count < maxNumNotificationsActive && (Time.realtimeSinceStartup - lastInserted) > minimumTextTime;
    }
}

}
