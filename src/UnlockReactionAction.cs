/*
 * Unlocks a reaction card. A null reaction, or one already unlocked, does nothing. Otherwise the
 * reaction is saved as unlocked and two notifications are queued.
 */
using XNode;

[CreateNodeMenu("Actions/Player/Unlock card reaction")]
public class UnlockReactionAction : ActionNode
{
    public Reaction reaction;

	public override void ExecuteAction() {
        if (reaction != null && !ManagerSingleton<DataManager>.get.db.ReactionUnlocked.IsUnlocked(reaction.name)) {
			// Save data
			ManagerSingleton<DataManager>.get.db.ReactionUnlocked.UnlockReaction(reaction);

			// Notify UI Notification Manager
			ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification {
                expiry_date = 0,
                extra_data = reaction.name,
                notification_queue = NotificationQueueType.ReactionObtained,
                text = "",
            }, true);
			// The first notification has an expiry of 0 and carries the reaction name. This second
			// one points to the GameStateUIReactionsDeck screen and expires one unit after the
			// current time value.
			ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification {
                expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1,
                extra_data = string.Empty,
                notification_queue = NotificationQueueType.NotificationApp,
                param1 = "GameStateUIReactionsDeck",
                text = "",
            }, true);
		}
	}
}
