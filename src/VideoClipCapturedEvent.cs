/*
 * Carries a captured video clip record. The constructor stores it as given, and the data setter
 * keeps the current payload when handed any other data type.
 */
using System;
using UnityEngine;

[System.Serializable]
public class VideoClipCapturedEventData : GameEventData
{
    public DB.VideoClip clip;

    public VideoClipCapturedEventData(DB.VideoClip c)
    {
        clip = c;
    }
}

[CreateAssetMenu(menuName = "Game Events/Video clip", fileName = "EventVideoClip")]
public class VideoClipCapturedEvent : GameEvent
{
    [Space]
    [SerializeField] VideoClipCapturedEventData _clipdata;

    public override GameEventData data
    {
        get => _clipdata;
        set
        {
            if (value is VideoClipCapturedEventData dataValue)
                _clipdata = dataValue;
        }
    }

    public override System.Type GetDataType() => typeof(VideoClipCapturedEventData);
}
