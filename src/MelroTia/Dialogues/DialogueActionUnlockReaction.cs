/*
 * Dialogue action that unlocks a reaction and posts two notifications about it.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues {
    [CreateNodeMenu("Dialogues/Actions/Player/Unlock Reaction")]
    public class DialogueActionUnlockReaction : DialogueAction
    {
        public Reaction reaction;

        public override void Execute()
        {
            // The unlocked check keeps a repeat run from unlocking the reaction again or sending
            // duplicate notifications.
            if (reaction != null && !DataManager.get.db.ReactionUnlocked.IsUnlocked(reaction.name))
            {
                DataManager.get.db.ReactionUnlocked.UnlockReaction(reaction);

                // Notify player

                NotificationManager.get.AddNotification(new DB.Notification()
                { 
                    expiry_date = 0,
                    extra_data= reaction.name,
                    notification_queue = NotificationQueueType.ReactionObtained,
                    text = ""
                }, true);

                // The first notification names the reaction that was obtained. This second one
                // goes to the notification app, carries the reactions deck state name as its
                // parameter, and expires one time unit after now.
                NotificationManager.get.AddNotification(new DB.Notification()
                {
                    expiry_date = TimeManager.get.Time.Value + 1,
                    extra_data = string.Empty,
                    notification_queue = NotificationQueueType.NotificationApp,
                    param1 = "GameStateUIReactionsDeck",
                    text = ""
                }, true);
            }
        }

        public override bool IsAvailable()
        {
            return true;
        }
    }
}
