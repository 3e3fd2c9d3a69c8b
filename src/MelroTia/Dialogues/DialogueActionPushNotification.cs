/*
 * Dialogue node that queues a notification whose text and extra fields come from input ports or
 * fields; the graph's name is included in the log line.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Actions/Push Notification")]
	[NodeWidth(400)]
	public class DialogueActionPushNotification : DialogueAction
	{
		public NotificationQueueType QueueType;

		public string Text = string.Empty;

		public string Extra_Data = string.Empty;

		public string Param1 = string.Empty;

		public string Param2 = string.Empty;

		public int ExpiryDateInDays = -1;

		public override bool IsAvailable()
		{
			return true;
		}

		public override void Execute()
		{
			string notificationText = GetInputValue("Text", Text);
			// Skipped only when the text is empty and the queue is DroneTalk; other queues accept
			// empty text.
			if (!string.IsNullOrEmpty(notificationText) || QueueType != NotificationQueueType.DroneTalk)
			{
				Debug.Log("Sent Notification " + QueueType.ToString() + " " + notificationText + " (" + graph.name + ")", graph);
				// Expiry is -1 for zero or negative days, else the current time plus the days:
				// time 10 with 3 days gives 13.
				NotificationManager.get.AddNotification(new DB.Notification
				{
					expiry_date = (float)((ExpiryDateInDays <= 0) ? (-1) : (TimeManager.get.Time.Value + (float)ExpiryDateInDays)),
					extra_data = GetInputValue("Extra_Data", Extra_Data),
					param1 = GetInputValue("Param1", Param1),
					param2 = GetInputValue("Param2", Param2),
					notification_queue = QueueType,
					text = notificationText
				});
			}
		}
	}
}
