/*
 * Fires match when the required trend appears anywhere in the trend list, and noMatch otherwise.
 * Both values come from the ports or from the fields.
 */
using System.Collections.Generic;
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("Condition/Trends/Required Trend in a Trend List")]
public class TrendInATrendListCondition : SentenceNode
{
    public List<TrendName> trends = new List<TrendName>();
    public TrendName requiredTrend;

    public SentencePort noMatch;
    public SentencePort match;

    protected override void Execute()
    {
        var tempC = GetInputValue(nameof(trends), trends);
        var tempR = GetInputValue(nameof(requiredTrend), requiredTrend);
        bool matchesTrend = false;

        // A null list is treated like an empty one and leads to noMatch.
        if (tempC != null)
        {
            // The loop keeps going after a hit, but the flag only ever turns true, so duplicates
            // and order do not change the result.
            foreach (var trend in tempC)
            {
                if (trend == tempR) matchesTrend = true;
            }
        }
        if(matchesTrend)
        {
            ExecutePort(GetOutputPort(nameof(match)));
        }
        else
        {
            ExecutePort(GetOutputPort(nameof(noMatch)));
        }
    }
}
