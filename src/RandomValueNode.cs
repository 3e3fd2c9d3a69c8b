/*
 * Graph node that outputs a fresh random integer each time its "value" port is read.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/Basic/Random Value")]
public class RandomValueNode : BaseVariableNode
{
    public int min;
    public int max;
    public int value;

    public override object GetValue(NodePort port)
    {
        if (port.IsOutput && port.fieldName == "value")
        {
            // Unity's integer Range excludes max: min 1, max 4 yields 1, 2 or 3, and equal bounds
            // return min.
            return Random.Range(min, max);
        }
        return null;
    }
}
