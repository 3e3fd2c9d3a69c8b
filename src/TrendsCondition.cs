/*
 * Counts how many of two chosen trends appear in a tag list and fires noTrends, oneTrend or
 * bothTrends.
 */
using System.Collections.Generic;
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("Condition/Trends/One or two trends in required list")]
public class TrendsCondition : SentenceNode
{
    public TrendName trend1;
    public TrendName trend2;
    public List<TrendName> tags;
    public SentencePort noTrends;
    public SentencePort oneTrend;
    public SentencePort bothTrends;

    protected override void Execute()
    {
        var tempTrend1 = GetInputValue<TrendName>(nameof(trend1), trend1);
        var tempTrend2 = GetInputValue<TrendName>(nameof(trend2), trend2);
        var tempC = GetInputValue(nameof(tags), tags);

        int contains = 0;
        // A null tag list leaves the count at 0 and leads to noTrends.
        if (tempC != null)
        {
            // TrendName.None never counts, so an unset trend cannot match. If trend1 and trend2
            // are the same listed trend, the count still reaches 2 and bothTrends fires.
            if (tempTrend1 != TrendName.None && tempC.Contains(tempTrend1)) contains++;
            if (tempTrend2 != TrendName.None && tempC.Contains(tempTrend2)) contains++;
        }

        if(contains ==0)
        {
            ExecutePort(GetOutputPort(nameof(noTrends)));
            return;
        }
        if(contains == 1)
        {
            ExecutePort(GetOutputPort(nameof(oneTrend)));
            return;
        }
        if(contains == 2)
        {
            ExecutePort(GetOutputPort(nameof(bothTrends)));
            return;
        }
    }
}
