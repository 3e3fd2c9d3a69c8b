/*
 * Builds a localized drone message about the first active trend, or returns an empty string when
 * no trend is active.
 */
using System;
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/Drone/Drone Daily Trend Message")]
[NodeWidth(400)]
public class DroneDailyTrendMessageStringValueNode : BaseVariableNode
{
    public string value;

    public override object GetValue(NodePort port)
    {
        if (port.IsOutput && port.fieldName == "value")
        {
            var trends = ManagerSingleton<DataManager>.Get.trends.GetActiveTrends(false);
            if (trends.Count > 0)
            {
                var popularity = trends[0].GetPopularity(true);
                string key = "";
                string typeStr = "";

                // Only popularity 3, 4 or 5 builds a message key.
                if (popularity == 5 || popularity == 4 || popularity == 3)
                {
                    var trend = trends[0];
                    // Broad trend types name the key by their type; Item, ItemDescriptor, Action,
                    // Event and People use the finer sub_type instead.
                    if (trend.type != TrendType.Item && trend.type != TrendType.ItemDescriptor && trend.type != TrendType.Action &&
                        trend.type != TrendType.Event && trend.type != TrendType.People)
                    {
                        typeStr = trend.type.ToString().ToLower();
                    }
                    else typeStr = trend.sub_type.ToString().ToLower();

                    // The int overload of Range(0, 2) yields 0 or 1, so each call picks one of two
                    // message variants at random.
                    key = "_drone_trend_message_" + typeStr + "_" + UnityEngine.Random.Range(0, 2).ToString();
                }
                

                // The trend name is passed as a {trend:...} token for the localized text to
                // substitute.
                var msg = LocaleManager.getLiteral(key, new string[] { "{trend:" + trends[0].trend.ToString() + "}" });

                return msg;
            }else
                return "";
        }

        return null;
    }
}
