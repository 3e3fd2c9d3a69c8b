/*
 * Goes to truePort only when the order is a VideoRequestViewsLogic with a Viral channel type. Any
 * other order type, or any other channel, goes to falsePort.
 */
using XNode;

[CreateNodeMenu("Condition/Orders/IsViralOrder")]
public class IsViralOrderCondition : SentenceNode
{
    public OrderLogic orderLogic;
    public SentencePort truePort, falsePort;

    protected override void Execute()
    {
        
        OrderLogic order = GetInputValue("orderLogic", orderLogic);

        // IsAssignableFrom accepts subclasses of VideoRequestViewsLogic as well as the exact type.
        if (typeof(VideoRequestViewsLogic).IsAssignableFrom(order.GetType()))
        {
            if(((VideoRequestViewsLogic)order).channelType == ChannelType.Viral)
                ExecutePort(GetOutputPort("truePort"));
            else
                ExecutePort(GetOutputPort("falsePort"));

        } else
        {
            ExecutePort(GetOutputPort("falsePort"));
        }
    }
}
