/*
 * Carries a newly published post together with its database record. The event asset exposes the
 * payload through data and keeps the current value when assigned any other type.
 */
using UnityEngine;

[System.Serializable]
public class USocialPostPublishedEventData : GameEventData
{
    public USocialPost Post;
    public DB.USocialPostDB PostDB;

    public USocialPostPublishedEventData(USocialPost post, DB.USocialPostDB  postDB)
    {
        Post = post;
        PostDB = postDB;
    }
}


[CreateAssetMenu(menuName = "Game Events/Post published", fileName = "PostPublished")]
public class USocialPostPublishedEvent : GameEvent
{
    [Space]
    [SerializeField] USocialPostPublishedEventData _postData;

    public override GameEventData data
    {
        get => _postData;
        set
        {
            if (value is USocialPostPublishedEventData dataValue)
                _postData = dataValue;
        }
    }

    public override System.Type GetDataType() => typeof(USocialPostPublishedEventData);
}
