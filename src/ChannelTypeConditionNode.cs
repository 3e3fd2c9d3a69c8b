/*
 * Compares two channel types and goes to truePort when they are equal and falsePort otherwise.
 * Each type comes from its connected input port, or from the field when the port is not connected.
 */
using XNode;

[CreateNodeMenu("Condition/ChannelType")]
public class ChannelTypeConditionNode : SentenceNode 
{
    public ChannelType channelType, correctChannelType;
	public SentencePort truePort, falsePort;
	
	protected override void Execute()
	{
        ChannelType getChannelType = GetInputValue("channelType", channelType);
        ChannelType correctGetChannelType = GetInputValue("correctChannelType", correctChannelType);

        if (getChannelType == correctGetChannelType) ExecutePort(GetOutputPort("truePort"));
        else ExecutePort(GetOutputPort("falsePort"));
    }
}
