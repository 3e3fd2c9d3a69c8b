/*
 * Shows a notification as a world-space tooltip over this object and removes it from
 * NotificationManager when the tooltip finishes. On disable, a visible tooltip is hidden without
 * running onFinished, while a pending callback with no tooltip is run.
 */
using DB;
using System;
using UnityEngine;

public class DroneNotificationsListener : MonoBehaviour
{
    private UIWorldTooltipsText tooltip;
    private Action onComplete;

    public void ShowMessage(Notification notification, Action onFinished)
    {
        tooltip = ManagerSingleton<UIManager>.get.WorldTooltips.GetWorldText(GetInstanceID(), transform.position);

        // The closure clears both fields, so a later OnDisable does nothing for a finished
        // message.
        onComplete = () =>
        {
            if (ManagerSingleton<NotificationManager>.get != null)
            {
                ManagerSingleton<NotificationManager>.get.RemoveNotification(notification, false);
            }

            tooltip = null;
            onComplete = null;
            if (null != onFinished)
            {
                onFinished();
            }
        };

        tooltip.SetTooltipText(YoutuberID.Drone, gameObject, notification.text, onComplete);
    }

    private void OnDisable()
    {
        if (tooltip != null)
        {
            onComplete = null;
            tooltip.ReallyHide();
            tooltip = null;
        }
        else if (onComplete != null)
        {
            // Copied and cleared before invoking, so a call back into OnDisable cannot run it
            // twice.
            Action backup = onComplete;
            onComplete = null;
            backup();
        }
    }
}
