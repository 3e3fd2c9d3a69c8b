/*
 * Action node that posts the localized message as a notification on the GameError queue. Expiry is
 * the current TimeManager time plus 1; for example, a message posted at time 12.25 expires at
 * 13.25.
 */
using XNode;
using UnityEngine;
using MelroTia.Manager;

[CreateNodeMenu("Actions/Messages/Show HUD Message")]
[NodeWidth(300)]
public class ShowHUDMessage : ActionNode
{
    public bool isBig;
    public LocaleKey localeMessage;

    public override void ExecuteAction()
    {
        ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
        {
            expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1f,
            extra_data = "",
            notification_queue = NotificationQueueType.GameError,
            text = localeMessage.locale
        }, true);
    }
}
