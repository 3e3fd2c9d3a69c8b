/*
 * Graph action that draws a random integer and exposes it on its value output port.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Math/Generate random number")]
public class RandomValueAction : ActionNode
{
	public int min;

	public int max;

	public int value;

	public override void ExecuteAction()
	{
		// The integer Random.Range excludes max. For example, min 1 and max 4 yields 1, 2 or 3.
		value = Random.Range(min, max);
	}

	public override object GetValue(NodePort port)
	{
		// Only the value output answers. Every other port yields null.
		if (port.IsOutput && port.fieldName == "value")
		{
			return value;
		}
		return null;
	}
}
