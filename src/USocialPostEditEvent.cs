/*
 * Carries an edited post along with its database record. The constructor stores both references as
 * given, and the data setter ignores any type other than USocialPostEditEventData.
 */
using UnityEngine;

[System.Serializable]
public class USocialPostEditEventData : GameEventData
{
    public USocialPost Post;
    public DB.USocialPostDB PostDB;

    public USocialPostEditEventData(USocialPost post, DB.USocialPostDB  postDB)
    {
        Post = post;
        PostDB = postDB;
    }
}


[CreateAssetMenu(menuName = "Game Events/Post edited", fileName = "PostEdited")]
public class USocialPostEditEvent : GameEvent
{
    [Space]
    [SerializeField] USocialPostEditEventData _postData;

    public override GameEventData data
    {
        get => _postData;
        set
        {
            if (value is USocialPostEditEventData dataValue)
                _postData = dataValue;
        }
    }

    public override System.Type GetDataType() => typeof(USocialPostEditEventData);
}
