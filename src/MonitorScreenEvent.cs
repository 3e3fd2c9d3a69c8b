/*
 * Carries a monitor screen ID plus an extra integer ID in a serialized payload, and the data
 * setter accepts only MonitorScreenEventData and silently ignores any other type.
 */
using UnityEngine;

public class MonitorScreenEventData : GameEventData
{
    public MonitorScreenID screenID;
    public int extraID;
}

[CreateAssetMenu(menuName = "Game Events/Monitor Screen")]
public class MonitorScreenEvent : GameEvent
{
    [Space]
    [SerializeField] MonitorScreenEventData _eventData;

    public override GameEventData data
    {
        get => _eventData;
        set
        {
            if (value is MonitorScreenEventData screenEventData)
                _eventData = screenEventData;
        }
    }

    public override System.Type GetDataType() => typeof(MonitorScreenEventData);
}
