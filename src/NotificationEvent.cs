/*
 * Carries a notification together with its active flag; the payload field is not marked for
 * serialization, so it holds only data assigned at runtime.
 */
using UnityEngine;

[System.Serializable]
public class NotificationEventData : GameEventData
{
    public bool IsNotificationActive;
    public DB.Notification Notification;
}


[CreateAssetMenu(fileName = "NotificationEvent", menuName = "Game Events/Notification")]
public class NotificationEvent : GameEvent
{
    NotificationEventData _data;
    public override GameEventData data
    {
        get => _data;
        set
        {
            if (value is NotificationEventData datavalue)
            {
                _data = datavalue;
            }
        }
    }

    public override System.Type GetDataType()
    {
        // Unlike the other events, this returns the runtime type of the held data, and returns
        // null until data has been assigned.
        return _data?.GetType();
    }
}
