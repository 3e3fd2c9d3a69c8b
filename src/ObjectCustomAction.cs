/*
 * Graph action that calls a public method, named in methodName, on the owning VisualLogic through
 * reflection. Each argument is taken from the input port that shares the parameter's name.
 */
using System;
using System.Reflection;
using XNode;

[CreateNodeMenu("Actions/This object/Do Some Action")]
[NodeWidth(300)]
public class ObjectCustomAction : ActionNode
{
	public string methodName;

	public override void ExecuteAction()
	{
		// The direct cast requires the graph to be a VisualLogic and throws InvalidCastException
		// otherwise.
		VisualLogic visualLogic = (VisualLogic)graph;
		if (string.IsNullOrEmpty(methodName))
		{
			return;
		}
		// GetMethod(string) finds only public methods and throws AmbiguousMatchException when the
		// name is overloaded. An unknown name does nothing.
		MethodInfo method = visualLogic.GetType().GetMethod(methodName);
		if (!(method != null))
		{
			return;
		}
		ParameterInfo[] parameters = method.GetParameters();
		object[] arguments = new object[parameters.Length];
		for (int i = 0; i < parameters.Length; i++)
		{
			// A parameter with no matching input port gets null.
			if (GetInputPort(parameters[i].Name) != null)
			{
				arguments[i] = GetInputPort(parameters[i].Name).GetInputValue();
			}
			else
			{
				arguments[i] = null;
			}
		}
		method.Invoke(visualLogic, arguments);
	}

	public override object GetValue(NodePort port)
	{
		return null;
	}
}
