/*
 * Goes to equal when the two trend names, each taken from its input or its field, are the same
 * enum value. Goes to notEqual otherwise.
 */
using XNode;

[CreateNodeMenu("Condition/Trends/Compare 2 trends")]
public class CompareTrendsCondition : SentenceNode 
{
    public TrendName trend1, trend2;
    public SentencePort equal, notEqual;
	
	protected override void Execute()
	{
        TrendName trendA = GetInputValue("trend1", trend1);
		TrendName trendB = GetInputValue("trend2", trend2);

		if (trendA == trendB) ExecutePort(GetOutputPort("equal"));
		else ExecutePort(GetOutputPort("notEqual"));
	}
}
