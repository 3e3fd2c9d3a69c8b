/*
 * Goes to hasTrends when the daily trends collection holds at least one entry, and to noHasTrends
 * when it is empty.
 */
using XNode;

[CreateNodeMenu("Condition/Trends/Has captured trends")]
public class HasCapturedTrendsCondition : SentenceNode 
{
	public SentencePort hasTrends;
	public SentencePort noHasTrends;

	protected override void Execute()
	{
		if(ManagerSingleton<DataManager>.get.trends.DailyTrends.Count > 0) {
			ExecutePort(GetOutputPort("hasTrends"));
		} else {
			ExecutePort(GetOutputPort("noHasTrends"));
		}
	}
}
