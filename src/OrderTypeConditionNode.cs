/*
 * Compares two order types and fires truePort when they are equal and falsePort otherwise.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("Condition/OrderType")]
public class OrderTypeConditionNode : SentenceNode
{
    public OrderType orderType;
    public OrderType correctOrderType;

    public SentencePort truePort;
    public SentencePort falsePort;

    protected override void Execute()
    {
        // GetInputValue falls back to the field when the port has no connection, so either side
        // can be fixed in the inspector or fed from the graph.
        OrderType tempOrderType = GetInputValue(nameof(orderType), orderType);
        OrderType tempCorrectOrderType = GetInputValue(nameof(correctOrderType), correctOrderType);

           if (tempOrderType == tempCorrectOrderType)
        {
            ExecutePort(GetOutputPort(nameof(truePort)));
        }
        else
        {
            ExecutePort(GetOutputPort(nameof(falsePort)));
        }
    }
}
