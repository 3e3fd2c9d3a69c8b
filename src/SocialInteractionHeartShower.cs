/*
 * Turns a notification owned by this object's youtuber into a heart tooltip placed at the object.
 */
using UnityEngine;
using DB;

public class SocialInteractionHeartShower : MonoBehaviour
{
    public YoutuberID youtuber;

    public void CheckPendingNotifications (Notification notif)
    {

        if (notif.owner == youtuber)
        {
            // The notification is removed before the lookup, so it is consumed even when no
            // youtuber record is found.
            ManagerSingleton<NotificationManager>.get.RemoveNotification(notif, true);
            Youtuber youtube = ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(youtuber);
            if(youtube != null)
            {
                // param1 and param2 must parse as integers and extra_data as a SocialRelationLevel
                // name; otherwise Parse throws.
                ManagerSingleton<UIManager>.get.WorldTooltips.GetWorldHeart(gameObject.GetInstanceID(), transform.position).SetTooltipIcon(gameObject, int.Parse(notif.param1), int.Parse(notif.param2),
                    (SocialRelationLevel)System.Enum.Parse(typeof(SocialRelationLevel), notif.extra_data), youtube.relation_level);
            }
        }
    }
}
