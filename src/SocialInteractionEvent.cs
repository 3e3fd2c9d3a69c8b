/*
 * Carries which youtuber took part in a social interaction and what that interaction was. The data
 * setter keeps the current payload when given any other type.
 */
using UnityEngine;

public class SocialInteractionEventData : GameEventData
{
    public YoutuberID youtuberID;
    public SocialInteraction socialInteraction;
}

[CreateAssetMenu(menuName = "Game Events/Social interaction")]
public class SocialInteractionEvent : GameEvent
{
    [Space]
    [SerializeField] SocialInteractionEventData _eventData;

    public override GameEventData data
    {
        get => _eventData;
        set
        {
            if (value is SocialInteractionEventData socialInteractionEventData)
                _eventData = socialInteractionEventData;
        }
    }

    public override System.Type GetDataType() => typeof(SocialInteractionEventData);
}
