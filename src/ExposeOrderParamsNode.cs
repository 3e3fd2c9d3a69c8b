/*
 * Exposes an order's mission type, order type and channel type on separate ports, reading the
 * OrderLogic from its input or inspector field.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Operators/Expose/Order Params")]
public class ExposeOrderParamsNode : OperatorNode
{

    public OrderLogic order;
    public MissionType type;
    public ChannelType channelType;
    public OrderType orderType;

    public override object GetValue(NodePort port)
    {
        if (port != null && port.IsOutput)
        {
            OrderLogic orderInput = GetInputValue<OrderLogic>("order", order);
            if (orderInput == null) return null;

            if (port.fieldName == "type")
            {

                return orderInput.missionType;

            }else if (port.fieldName == "channelType")
            {
                // Channel type exists only on the two video-request logics, each checked by
                // runtime type, so subclasses match too.
                if (typeof(VideoRequestLogic).IsAssignableFrom((orderInput.GetType())))
                {
                    return ((VideoRequestLogic)orderInput).channelType;
                }else if (typeof(VideoRequestViewsLogic).IsAssignableFrom((orderInput.GetType())))
                {
                    return ((VideoRequestViewsLogic)orderInput).channelType;
                }
                // An order that is neither a VideoRequestLogic nor a VideoRequestViewsLogic, nor
                // derived from either, reports ChannelType.housing.
                return ChannelType.housing;
            }else if (port.fieldName == "orderType")
            {
                return orderInput.orderType;
            }
        }

        return null;
    }
    
}
