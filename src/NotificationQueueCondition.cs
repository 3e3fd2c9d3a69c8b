/*
 * Fires True when the input notification, or the field if the port is unconnected, belongs to the
 * queue selected on the node, and False otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using XNode;

[Node.CreateNodeMenu("Condition/Notifications/Notification Queue")]
public class NotificationQueueCondition : SentenceNode {
    public DB.Notification notification;
    public NotificationQueueType queue;

    public SentencePort True;
    public SentencePort False;

    protected override void Execute() {
        DB.Notification notification = GetInputValue<DB.Notification>("notification", this.notification);

        // A missing notification counts as not being in the queue and takes False.
        if (notification == null) {
            ExecutePort(GetOutputPort("False"));
            return;
        }

        if (notification.notification_queue == queue) {
            ExecutePort(GetOutputPort("True"));
        } else {
            ExecutePort(GetOutputPort("False"));
        }

    }

}
