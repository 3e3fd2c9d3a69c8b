/*
 * Carries a Streaming reference in a serializable payload. The event asset exposes it through
 * data, and assigning any other payload type is ignored.
 */
using UnityEngine;

[System.Serializable]
public class StreamingEventData : GameEventData
{
    public Streaming Streaming;
}


[CreateAssetMenu(menuName = "Game Events/Streaming", fileName = "Streaming")]
public class StreamingEvent : GameEvent
{
    [Space]
    [SerializeField] StreamingEventData _streamingData;
    public override GameEventData data
    {
        get => _streamingData;
        set
        {
            if (value is StreamingEventData dataValue)
                _streamingData = dataValue;
        }
    }

    public override System.Type GetDataType()
    {
        return typeof(StreamingEventData);
    }
}
