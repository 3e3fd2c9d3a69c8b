/*
 * Graph node that outputs a store catalogue reference assigned in the editor.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/Items/Catalogue")]
public class StoreCatalogueNode : BaseVariableNode
{
    public StoreCatalogue value;

    public override object GetValue(NodePort port)
    {
        // Only the "value" output answers; other ports give null.
        if (port.IsOutput && port.fieldName == "value")
        {
            return value;
        }
        return null;
    }    
}
