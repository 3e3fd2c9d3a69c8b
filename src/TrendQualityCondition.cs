/*
 * Picks the graph's next branch by trend popularity: it looks up the trend from the input port (or
 * the field), executes truePort when its popularity meets the threshold, and executes falsePort
 * otherwise.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("Condition/Trends/Trend contains popularity")]
public class TrendQualityCondition : SentenceNode
{
    public TrendPopularity requiredPopularity;
    public TrendName trend;

    public SentencePort falsePort;
    public SentencePort truePort;

    protected override void Execute()
    {

        var tempTrend = GetInputValue<TrendName>(nameof(trend), trend);

        var trendData = ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(tempTrend);
        if(trendData != null)
        {
            // The threshold is the enum's integer value minus one, so a value of 3 passes at
            // popularity 2 or higher.
            if (trendData.GetPopularity(true) >= ((int)requiredPopularity-1))
            {
                ExecutePort(GetOutputPort(nameof(truePort)));
            }
            else
            {
                ExecutePort(GetOutputPort(nameof(falsePort)));
            }
        }
        else
        {
            // A trend with no stored data counts as failing.
            ExecutePort(GetOutputPort(nameof(falsePort)));
        }
    }
}
