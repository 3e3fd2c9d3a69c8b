/*
 * Counts how many listed trends meet a popularity threshold in the trend data, and fires siTrends
 * when at least numMatches of them do.
 */
using System.Collections.Generic;
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("Condition/Trends/Trends list contains popularity")]
public class TrendsQualityCondition : SentenceNode {
    public TrendPopularity requiredPopularity;
    public int numMatches;
    public List<TrendName> tags;
    public SentencePort noTrends;
    public SentencePort siTrends;

    protected override void Execute() {

        List<TrendName> tempTrend = GetInputValue(nameof(tags), tags);

        int matches = 0;
        for (int i = 0; i < tempTrend.Count; i++) {
            var trendData = ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(tempTrend[i]);
            if(trendData!=null) {
                // The threshold is the enum's integer value minus one: if requiredPopularity is 3,
                // a popularity of 2 or more counts. A duplicated tag counts each time, and a trend
                // with no data row counts as no match.
                if (trendData.GetPopularity(true) >= ((int)requiredPopularity - 1)) {
                    matches++;
                }
            }
        }
        // With numMatches 0 or less, siTrends fires even for an empty list.
        if (matches >= numMatches) {
            ExecutePort(GetOutputPort(nameof(siTrends)));
        }else {
            ExecutePort(GetOutputPort(nameof(noTrends)));
        }
    }
}
