/*
 * Carries the video record whose status changed. The data setter only stores
 * VideoStatusChangedEventData and leaves the current payload in place for any other type.
 */
using UnityEngine;

[System.Serializable]
public class VideoStatusChangedEventData : GameEventData
{
    public DB.Video video;

    public VideoStatusChangedEventData(DB.Video v)
    {
        video = v;
    }
}

[CreateAssetMenu(menuName = "Game Events/VideoStatusChanged", fileName = "VideoStatusChangedEvent")]
public class VideoStatusChangedEvent : GameEvent
{
    [Space]
    [SerializeField] VideoStatusChangedEventData _videodata;

    public override GameEventData data
    {
        get => _videodata;
        set
        {
            if (value is VideoStatusChangedEventData dataValue)
                _videodata = dataValue;
        }
    }

    public override System.Type GetDataType() => typeof(VideoStatusChangedEventData);
}
