/*
 * Carries one youtuber ID, which defaults to None. The event asset exposes it through data, and
 * assigning any other payload type leaves the stored value unchanged.
 */
using UnityEngine;

[System.Serializable]
public class YoutuberIDEventData : GameEventData
{
    public YoutuberID youtuberID;

    public YoutuberIDEventData(YoutuberID y = YoutuberID.None)
    {
        youtuberID = y;
    }
}


[CreateAssetMenu(menuName = "Game Events/YoutuberID", fileName = "EventYoutuberID")]
public class YoutuberIDEvent : GameEvent
{
    [Space]
    [SerializeField] YoutuberIDEventData _youtuberIDData;

    public override GameEventData data
    {
        get => _youtuberIDData;
        set
        {
            if (value is YoutuberIDEventData dataValue)
                _youtuberIDData = dataValue;
        }
    }

    public override System.Type GetDataType() => typeof(YoutuberIDEventData);
}
