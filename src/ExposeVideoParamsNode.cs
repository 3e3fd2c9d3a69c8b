/*
 * Exposes a database video's followers, views, money, publish state, trends, first item,
 * screenplay and id on separate ports. Plain fields are read from the video record, while trends
 * and items are loaded from the database and need the controller instance.
 */
using System.Collections.Generic;
using UnityEngine;
using XNode;

[CreateNodeMenu("Operators/Expose/Video params")]
public class ExposeVideoParamsNode : OperatorNode
{
    
    public DB.Video video;

    public int followers;
    public int views;
    public float money;
    public VideoPublishState state;
    public List<TrendName> trends;

    public ItemID itemID;

    public string screenPlay;

    public int videoID;

    public override object GetValue(NodePort port)
    {
        if (port != null && port.IsOutput)
        {
            // A null video from both the input and the inspector field returns null for every
            // port.
            DB.Video videoInfo = GetInputValue<DB.Video>("video", video);
            if (videoInfo == null) return null;

            if (port.fieldName == "followers")
            {
                return videoInfo.followers;
            }
            else if (port.fieldName == "views")
            {
                return videoInfo.views;
            }
            else if (port.fieldName == "money")
            {
                return videoInfo.money;
            }
            else if (port.fieldName == "trends")
            {
                // Without the controller instance the trends and itemID ports fall through to
                // null.
                if (NorsatixController.Instance != null)
                {
                    // Each VideoTrend row is reduced to its trend name, keeping load order.
                    List<DB.VideoTrend> listTrend = videoInfo.LoadTrends(ManagerSingleton<DataManager>.Get.db);
                    List<TrendName> trends = new List<TrendName>();

                    foreach (var trend in listTrend)
                    {
                        trends.Add(trend.trend);
                    }

                    return trends;
                }
            }
            else if (port.fieldName == "state")
            {
                return videoInfo.state;
            }
            else if (port.fieldName == "itemID")
            {
                // Only the first loaded item is exposed, and a video with no items gives null.
                if (NorsatixController.Instance != null)
                {
                    List<ItemID> items = videoInfo.LoadItems(ManagerSingleton<DataManager>.Get.db);
                    if (items.Count > 0)
                        return items[0];
                    else return null;
                }
            }else if (port.fieldName == "screenPlay")
            {
                return videoInfo.screenplay;
            }else if (port.fieldName == "videoID")
            {
                return videoInfo.id;
            }
        }

        return null;
    }


}
