/*
 * Graph action that queues a notification built from inputs or serialized fields, with an expiry
 * counted in days from the current game time.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Notifications/Create Notification")]
public class PushNotification : ActionNode
{
	public string Text;

	public string Extra_Data;

	public string Param1;

	public string Param2;

	public int ExpiryDateInDays;

	public NotificationQueueType QueueType;

	public PushNotification()
	{
		Text = string.Empty;
		Extra_Data = string.Empty;
		Param1 = string.Empty;
		Param2 = string.Empty;
		// The -1 default means the notification gets no expiry date.
		ExpiryDateInDays = -1;
	}

	public override void ExecuteAction()
	{
		string notificationText = GetInputValue("Text", Text);
		// An empty DroneTalk notification is dropped. Empty text for other queues is still sent.
		if (string.IsNullOrEmpty(notificationText) && QueueType == NotificationQueueType.DroneTalk)
		{
			return;
		}
		Debug.Log("Sent Notification " + QueueType.ToString() + " " + Text + " (" + graph.name + ")", graph);
		ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
		{
			expiry_date = ((ExpiryDateInDays <= 0) ? (-1f) : (ManagerSingleton<TimeManager>.get.Time.Value + ExpiryDateInDays)),
			extra_data = GetInputValue("Extra_Data", Extra_Data),
			param1 = GetInputValue("Param1", Param1),
			param2 = GetInputValue("Param2", Param2),
			notification_queue = QueueType,
			text = notificationText
		});
	}
}
