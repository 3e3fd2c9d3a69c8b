/*
 * Exposes a social post's locale key, author, content type, trends and likes, reading the post
 * from the Post input or inspector field; a null post or an unknown port gives null.
 */
using System.Collections.Generic;
using UnityEngine;
using XNode;

[CreateNodeMenu("Operators/Expose/Post params")]
public class ExposePostParams : OperatorNode
{
    public USocialPost Post;

    public LocaleKey Locale;

    public YoutuberID Author;

    public USocialContent ContentType;

    public List<TrendName> Trends;

    public int Likes;

    public override object GetValue(NodePort port)
    {
        if (port != null && port.IsOutput)
        {
            USocialPost post = GetInputValue<USocialPost>("Post", Post);
            if (post == null)
                return null;
            if (port.fieldName.CompareTo("Locale") == 0)
            {
                return post.Locale;
            }
            else if (port.fieldName.CompareTo("Author") == 0)
            {
                return post.Author;
            }
            else if (port.fieldName.CompareTo("ContentType") == 0)
            {
                return post.ContentType;
            }
            else if (port.fieldName.CompareTo("Trends") == 0)
            {
                // Trends are returned as a new list built from post.Trends, so nodes that add or
                // remove entries don't change the post's own collection.
                return new List<TrendName>(post.Trends);
            }
            else if (port.fieldName.CompareTo("Likes") == 0)
            {
                return post.Likes;
            }
        }
        return null;
    }


}
