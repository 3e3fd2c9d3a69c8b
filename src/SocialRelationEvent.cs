/*
 * Carries a youtuber's relation level before and after a change, so listeners can compare the two.
 * The data setter ignores values that are not SocialRelationEventData.
 */
using UnityEngine;

[System.Serializable]
public class SocialRelationEventData : GameEventData
{
    public YoutuberID youtuber;
    public SocialRelationLevel previousRelation;
    public SocialRelationLevel newRelation;
}

[CreateAssetMenu(menuName = "Game Events/SocialRelation", fileName = "SocialRelationEvent")]
public class SocialRelationEvent : GameEvent
{
    [Space]
    [SerializeField] SocialRelationEventData _itemdata;
    public override GameEventData data
    {
        get => _itemdata;
        set
        {
            if (value is SocialRelationEventData dataValue)
                _itemdata = dataValue;
        }
    }

    public override System.Type GetDataType()
    {
        return typeof(SocialRelationEventData);
    }
}
