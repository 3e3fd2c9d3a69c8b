/*
 * Publishes social posts. USocialPost.Publish turns the serialized post description into a
 * database record and saves it. It then links the record to its trends and to their location
 * trends, broadcasts PostPublishedEvent and notifies the phone. USocialPostData wraps a single
 * post as an asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class USocialPost
{
	public LocaleKey Locale;

	public YoutuberID Author;

    public UnityEngine.AddressableAssets.AssetReferenceSprite Image;

	public USocialContent ContentType;

    public TrendName[] Trends;

	public int Likes;

	public void Publish(GameDateTime timePublish, int likes = 0, bool show_gray_trends = false)
	{
        // Locale itself is dereferenced here, so it must be set. A null key logs an error and
        // publishes nothing.
        if (Locale.key == null)
        {
            Debug.LogError("USocialPost cannot be published :: " + (new NullReferenceException("LocaleKey")));
            return;
        }

        // Estimate Likes.
        if (likes == 0 && Author != YoutuberID.you)
        {
            var channel = ManagerSingleton<DataManager>.get.db.Channel.GetByOwner(Author);
            if(channel != null)
            {
                likes = (int)UnityEngine.Random.Range(channel.followers * 0.2f, channel.followers * 0.8f);
            }

            if(likes == 0)
            {
                likes = UnityEngine.Random.Range(50, 500);
            }
        }

        // An explicit content type wins. Otherwise an image with a GUID makes the post a Selfie,
        // and anything else makes it Text. Up to three locale parameters are copied; any that are
        // missing are null.
        var newPost = new DB.USocialPostDB
        {
            content_type = ContentType != USocialContent.None ? ContentType : Image !=null && Image.AssetGUID != null ? USocialContent.Selfie : USocialContent.Text,
            image_addressable_key = Image?.AssetGUID,
            likes = likes,
            player_like = false,
            publish_date = timePublish.Value,
            param1 = Locale.parameters != null && Locale.parameters.Count >= 1 ? Locale.parameters[0] : null,
            param2 = Locale.parameters != null && Locale.parameters.Count >= 2 ? Locale.parameters[1] : null,
            param3 = Locale.parameters != null && Locale.parameters.Count >= 3 ? Locale.parameters[2] : null,
            show_gray_trends = show_gray_trends,
            text = Locale.key,
            viewed = false,
            youtuber = Author
        };

        // The record is saved before the trend links are made, because those links reference
        // newPost.id.
        ManagerSingleton<DataManager>.get.db.USocialPostDB.Save(newPost, true);
        ManagerSingleton<DataManager>.get.db.USocialPostDB.RemoveLeftOverPost();

        if (Trends != null)
        {
            // The list starts with Trends and adds each trend's two location trends unless they
            // are already present. For example, [A], where A's location trend is L, gives [A, L].
            List<TrendName> add = new List<TrendName>(Trends);
            // Add linked trends to the filters of the post
            foreach (var entry in Trends)
            {
                if (entry != TrendName.None)
                {
                    var tD = ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(entry);
                    if (tD != null)
                    {
                        if (tD.location_trend_1 != TrendName.None && false == add.Contains(tD.location_trend_1))
                        {
                            add.Add(tD.location_trend_1);
                        }

                        if (tD.location_trend_2 != TrendName.None && false == add.Contains(tD.location_trend_2))
                        {
                            add.Add(tD.location_trend_2);
                        }
                    }
                }
            }

            foreach(TrendName t in add)
            {
                // Entries of None are skipped, so every saved link names an actual trend.
                if(t != TrendName.None)
                {
                    ManagerSingleton<DataManager>.get.db.USocialTrend.Save(new DB.USocialTrend()
                    {
                        post = newPost.id,
                        trend = t
                    }, true);
                }
            }
        }

        // The event data is set before Broadcast so that listeners read this post.
        ManagerSingleton<DataManager>.get.PostPublishedEvent.data = new USocialPostPublishedEventData(this, newPost);
        ManagerSingleton<DataManager>.get.PostPublishedEvent.Broadcast();

        DB.USocialPostDBDAO.NotifyPhone(newPost);
    }
}

[CreateAssetMenuAttribute(fileName = "USocialPost", menuName = "USocial/Post")]
public class USocialPostData : ScriptableObject
{
    public USocialPost Post;
}
