/*
 * Graph variable node that reads a named local variable from the logic graph it belongs to.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/Logic/Local Object Variable")]
public class LocalVariableNode : BaseVariableNode
{
    public float value;
    public string varName;

    public override object GetValue(NodePort port)
    {
        if (port.IsOutput)
        {
            
            // Works only when the owning graph is a VisualLogic. Otherwise, or when the variable
            // is missing, the result is null.
            if (graph is VisualLogic)
            {
                VisualLogic vlogic = (VisualLogic)graph;
                if (vlogic.localVariables != null && vlogic.localVariables.ContainsKey(varName))
                {
                    return vlogic.localVariables[varName];
                }
            }
        }
        return null;
    }
}
