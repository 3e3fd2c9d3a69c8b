/*
 * Scans a trend list in order and outputs the first trend whose database entry has the requested
 * sub-type, or TrendName.None.
 */
using System.Collections.Generic;
using UnityEngine;
using XNode;

[CreateNodeMenu("Operators/GetTrendFromSubtype")]
public class GetTrendBySubType : OperatorNode
{

    public List<TrendName> trends;

    public TrendSubType subType;

    public TrendName trend;

    public override object GetValue(NodePort port)
    {
        if (port != null && port.IsOutput && port.fieldName == "trend")
        {
            // Both the list and the sub-type come from their inputs when connected and from the
            // inspector fields otherwise.
            var listTrends = GetInputValue<List<TrendName>>("trends", trends);
            var type = GetInputValue<TrendSubType>("subType", subType);

            if (listTrends != null && listTrends.Count > 0)
            {
                for (int i = 0; i < listTrends.Count; i++)
                {
                    var trendData = ManagerSingleton<DataManager>.Get.db.TrendData.GetByTrend(listTrends[i]);
                    if (trendData != null && trendData.sub_type == type)
                        return trendData.trend;
                }
            }

            // A null or empty list, or no match, gives None, while ports other than trend give
            // null.
            return TrendName.None;
        }

        return null;
    }
}
