using XNode;

[CreateNodeMenu("Condition/Basic/Bool")]
public class BoolCondition : SentenceNode 
{
    public bool value = false;
    public SentencePort truePort;
    public SentencePort falsePort;
	
	protected override void Execute()
	{
        // returns the value of the node in the editor or if the port is connected will return the data in the other node
        if (GetInputValue("value", value)) ExecutePort(GetOutputPort("truePort"));
		else ExecutePort(GetOutputPort("falsePort"));
    }
}
