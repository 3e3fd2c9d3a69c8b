/*
 * Action node that applies a TrendQuality asset after optionally pointing it at a chosen trend; a
 * null asset is skipped.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Trends/Set Quality")]
[NodeWidth(300)]
public class SetTrendQualityAction : ActionNode
{
    public TrendName setTrend;
    public TrendQuality data;

    public override void ExecuteAction()
    {
        if (data != null)
        {
            TrendName trendVal = GetInputValue("setTrend", setTrend);
            // None keeps whatever trend the asset already holds before ApplyQuality runs.
            if (trendVal != TrendName.None)
            {
                data.trend = trendVal;
            }
            data.ApplyQuality();
        }
    }
}
