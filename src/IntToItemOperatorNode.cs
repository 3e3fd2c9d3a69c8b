/*
 * Reads the ItemID from the inputItem connection, or from the inspector field, when the outputItem
 * port is requested.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Operators/Convert/ItemID to Item")]
public class IntToItemOperatorNode : OperatorNode
{
    public ItemID inputItem;
    public Item outputItem;

    public override object GetValue(NodePort port)
    {
        if (port != null && port.IsOutput)
        {
            if (port.fieldName == "outputItem")
            {
                var input = GetInputValue<ItemID>("inputItem", inputItem);
            }
        }

        return null;
    }
}
