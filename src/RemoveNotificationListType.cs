/*
 * Graph action that clears all notifications in the chosen queue.
 */
using XNode;

[CreateNodeMenu("Actions/Notifications/Remove Notifications Type")]
public class RemoveNotificationListType : ActionNode
{
	public NotificationQueueType QueueType;

	public override void ExecuteAction()
	{
		ManagerSingleton<NotificationManager>.get.RemoveNotificationQueue(QueueType);
	}
}
