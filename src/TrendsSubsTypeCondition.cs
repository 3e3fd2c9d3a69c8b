/*
 * Counts listed trends whose data row has the chosen subtype, and can optionally skip trends
 * already used today. It fires siTrends on any match and noTrends otherwise. GetValue exposes the
 * first trend of that subtype on the trend port.
 */
using System.Collections.Generic;
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("Condition/Trends/Trends list contains substype")]
public class TrendsSubsTypeCondition : SentenceNode {
    public TrendSubType trendSubstype;
    public List<TrendName> tags;
    public bool OnlyNotUsedInPosts = false;
    public SentencePort noTrends;
    public SentencePort siTrends;
    public TrendName trend;

    protected override void Execute() {

        List<TrendName> tempTrendsList = GetInputValue(nameof(tags), tags);

        int matches = 0;
        if(tempTrendsList != null) {
            for (int i = 0; i < tempTrendsList.Count; i++) {
                var trendData = ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(tempTrendsList[i]);
                if (trendData != null) {
                    if (trendData.sub_type == trendSubstype) {
                        // With OnlyNotUsedInPosts set, a trend of the right subtype counts only if
                        // the trends manager reports it as not used today.
                        if (OnlyNotUsedInPosts) {
                            if (!ManagerSingleton<DataManager>.get.trends.IsUsedTrendToday(trendData.trend))
                                matches++;
                        } else {
                            matches++;
                        }
                    }

                }
            }
        }
       
        if (matches == 0) {
            ExecutePort(GetOutputPort(nameof(noTrends)));
        }else {
            ExecutePort(GetOutputPort(nameof(siTrends)));
        }
    }

    /// <summary>
    /// This lookup ignores OnlyNotUsedInPosts and reads the database on every call. Every other
    /// port, or a list with no trend of that subtype, returns null.
    /// </summary>
    public override object GetValue(NodePort port)
    {
        if (port.fieldName == nameof(trend)) // Return first trend of the given subtype
        {
            List<TrendName> tempTrendsList = GetInputValue(nameof(tags), tags);
            for (int i = 0; i < tempTrendsList.Count; i++)
            {
                var trendData = ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(tempTrendsList[i]);
                if (trendData != null)
                {
                    if (trendData.sub_type == trendSubstype)
                    {
                        return trendData.trend;
                    }
                }
            }
        }
        return null;
    }
}
