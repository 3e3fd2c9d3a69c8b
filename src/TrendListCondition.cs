/*
 * Counts how many distinct required tags appear in a trend list and sorts the result into none,
 * partial or all. The required tags can come from several connections on one port. GetValue
 * exposes the resolved inputs and the output port fields to XNode.
 */
using System.Collections.Generic;
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("Condition/Trends/Trend list in required array")]
public class TrendListCondition : SentenceNode {
    public List<TrendName> trends = new List<TrendName>();
    public TrendName[] requiredTags = new TrendName[0];
    public SentencePort noTrends;
    public SentencePort oneTrend;
    public SentencePort allTrends;

    protected override void Execute() {
        var tempC = GetInputValue(nameof(trends), trends);
        // GetInputValues collects one value per connection on the requiredTags port; with no
        // connections it returns the field array.
        var tempR = GetInputValues(nameof(requiredTags), requiredTags);
        var realReq = new List<TrendName>();
        if (tempR != null && tempR.Length > 0) realReq.AddRange(tempR);

        int contains = 0;
        // The matched set makes each trend count once, so trends [a, a] against required [a, b]
        // give contains 1, not 2.
        var matched = new HashSet<TrendName>();
        if (tempC != null) {
            foreach (var trend in tempC) {
                if (realReq.Contains(trend) && matched.Add(trend)) contains++;
            }
        }

        // An empty required list can never match, so it always leads to noTrends.
        if (contains == 0) {
            ExecutePort(GetOutputPort(nameof(noTrends)));
            return;
        }
        // Any count from 1 up to one below the total goes here. For example, 2 found out of 3
        // required goes to oneTrend. Duplicate required tags also count toward the total, so
        // required [a, a] with trends [a] goes to oneTrend.
        if (contains < realReq.Count) {
            ExecutePort(GetOutputPort(nameof(oneTrend)));
            return;
        }
        if (contains >= realReq.Count) {
            ExecutePort(GetOutputPort(nameof(allTrends)));
            return;
        }
    }

    /// <summary>
    /// Input ports return their resolved values, using the same lookups that Execute uses, and any
    /// other input returns null. Outputs return their SentencePort fields.
    /// </summary>
    public override object GetValue(NodePort port) {
        if (port.IsInput) {
            if (port.fieldName.CompareTo(nameof(requiredTags)) == 0) {
                return GetInputValues(nameof(requiredTags), requiredTags);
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
}
