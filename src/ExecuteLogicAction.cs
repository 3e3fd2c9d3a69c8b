/*
 * Graph action that runs another VisualLogic template synchronously. It writes its connected
 * dynamic inputs into the template's parameter nodes, runs the template, then writes values back
 * from a copy taken before the run. A callback set only for the duration of the run stores the
 * template's return code. GetValue exposes that code and the template's parameters through this
 * node's ports.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Flow/Execute Logic")]
[NodeWidth(300)]
public class ExecuteLogicAction : ActionNode
{
	[SerializeField]
	private TemplateLogic _template;

	public int ReturnCode;

	/// <summary>
	/// Stays -1 until the template invokes the callback, so a run that never calls back leaves -1
	/// on the ReturnCode output.
	/// </summary>
	private int returnedCode = -1;

	public override void ExecuteAction()
	{
		if (_template != null)
		{
			_template.SetCallback(delegate(int code)
			{
				ReturnCode = code;
				returnedCode = ReturnCode;
			});
			// The copy is taken before any inputs are written. Its parameter nodes carry the
			// "(Clone)" name suffix that is matched below.
			List<BaseLogicParam> parameters = ((VisualLogic)_template.Copy()).GetNodes<BaseLogicParam>();
			List<BaseLogicParam> logicParams = _template.GetNodes<BaseLogicParam>();
			// Each connected dynamic input is matched by port field name to the template parameter
			// node of the same name. Only the first match is set, and inputs with no matching
			// parameter are ignored.
			foreach (NodePort dynamicInput in base.DynamicInputs)
			{
				if (!dynamicInput.IsConnected)
				{
					continue;
				}
				object inputValue = GetInputValue(dynamicInput.fieldName, (object)null);
				for (int j = 0; j < logicParams.Count; j++)
				{
					if (logicParams[j].name.CompareTo(dynamicInput.fieldName) == 0)
					{
						logicParams[j].ParamValue = inputValue;
						break;
					}
				}
			}
			_template.Init();
			_template.Run();
			for (int i = 0; i < logicParams.Count; i++)
			{
				// Entries that compare equal to null under Unity's object comparison are skipped.
				if (!(logicParams[i] != null))
				{
					continue;
				}
				// Pairs each parameter with its copy by name. For example, the parameter "Amount"
				// is paired with "Amount(Clone)".
				BaseLogicParam clonedParam = parameters.Find((BaseLogicParam clone) => clone.name.CompareTo(logicParams[i].name + "(Clone)") == 0);
				if (clonedParam != null)
				{
					logicParams[i].ParamValue = clonedParam.ParamValue;
				}
			}
			// The callback is cleared so later runs of the same template do not write into this
			// node.
			_template.SetCallback(null);
		}
		else
		{
			Debug.LogWarning("VisualLogic parameter is null so no VisualLogic will be launched");
		}
	}

	public override object GetValue(NodePort port)
	{
		// Input ports return the template parameter whose name equals the port's field name. If
		// none matches, the base implementation is used.
		if (port.IsInput)
		{
			List<BaseLogicParam> nodes = _template.GetNodes<BaseLogicParam>();
			for (int i = 0; i < nodes.Count; i++)
			{
				if (port.fieldName.CompareTo(nodes[i].name) == 0)
				{
					return nodes[i].ParamValue;
				}
			}
		}
		if (port.IsOutput && "ReturnCode".CompareTo(port.fieldName) == 0)
		{
			return returnedCode;
		}
		return base.GetValue(port);
	}
}
