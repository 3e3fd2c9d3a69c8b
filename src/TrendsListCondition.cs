/*
 * Counts how many distinct required trends appear in a trend list and fires noTrends, oneTrend or
 * allTrends. GetRequiredTrends resolves the required list for both Execute and GetValue, so both
 * always see the same data.
 */
using System.Collections.Generic;
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("Condition/Trends/Trend list in required list")]
public class TrendsListCondition : SentenceNode {

    public List<TrendName> trends = new List<TrendName>();
    public List<TrendName> requiredTrends = new List<TrendName>();
    public SentencePort noTrends;
    public SentencePort oneTrend;
    public SentencePort allTrends;

    protected override void Execute() {
        var tempC = GetInputValue(nameof(trends), trends);

        // This is a new list built from the port value or the field, so later reads never touch
        // the field's own list.
        var realReq = GetRequiredTrends();

        int contains = 0;
        var matched = new HashSet<TrendName>();
        if (tempC != null) {
            foreach (var trend in tempC) {
                // Each trend counts once, so trends [a, a] against required [a, b] give 1.
                // Duplicates in the required list still add to its Count: required [a, a] with
                // trends [a] gives 1 < 2 and takes oneTrend.
                if (realReq.Contains(trend) && matched.Add(trend)) contains++;
            }
        }

        if (contains == 0) {
            ExecutePort(GetOutputPort(nameof(noTrends)));
            return;
        }
        if (contains < realReq.Count) {
            ExecutePort(GetOutputPort(nameof(oneTrend)));
            return;
        }
        // The count of distinct matches cannot exceed realReq.Count, so once the two earlier
        // checks fail this one holds, and some output always fires.
        if (contains == realReq.Count) {
            ExecutePort(GetOutputPort(nameof(allTrends)));
            return;
        }
    }

    /// <summary>
    /// Input ports return the resolved required list or trend list, and any other input returns
    /// null. Outputs return their SentencePort fields.
    /// </summary>
    public override object GetValue(NodePort port) {
        if (port.IsInput) {
            if (port.fieldName.CompareTo(nameof(requiredTrends)) == 0) {
                return GetRequiredTrends();
            } else if (port.fieldName.CompareTo(nameof(trends)) == 0) {
                return GetInputValue(nameof(trends), trends);
            }
            return null;
        } else if (port.IsOutput) {
            if (port.fieldName.CompareTo(nameof(noTrends)) == 0) {
                return noTrends;
            } else if (port.fieldName.CompareTo(nameof(oneTrend)) == 0) {
                return oneTrend;
            } else if (port.fieldName.CompareTo(nameof(allTrends)) == 0) {
                return allTrends;
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the connected value or the field, then copies it into a fresh list; a null or empty
    /// source gives an empty list.
    /// </summary>
    private List<TrendName> GetRequiredTrends() {
        var realReq = new List<TrendName>();
        var tempR = GetInputValue(nameof(requiredTrends), requiredTrends);
        if (tempR != null && tempR.Count > 0) realReq.AddRange(tempR);
        return realReq;
    }
}
