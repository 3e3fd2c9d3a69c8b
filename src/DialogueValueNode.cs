/*
 * Outputs the dialogue graph assigned in the inspector through the value port and null for every
 * other port.
 */
using System;
using MelroTia.Dialogues;
using XNode;

[Serializable]
[CreateNodeMenu("Variables/Basic/Dialogue")]
[NodeWidth(300)]
public class DialogueValueNode : BaseVariableNode
{

	public DialogueGraph value;

	public override object GetValue(NodePort port)
	{
		if (port.IsOutput && port.fieldName == "value")
		{
			return value;
		}
		else
			return null;
	}
	

}
