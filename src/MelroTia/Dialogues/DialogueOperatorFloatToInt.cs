/*
 * Exposes the float from the _inputNumberfloat input as an int on _outputNumberOut. Other ports
 * get the port object back.
 */
using DB;
using DG.Tweening;
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Operators/float > int")]
	public class DialogueOperatorFloatToInt : DialogueOperator
	{
		[SerializeField]
		private float _inputNumberfloat;

		[SerializeField]
		private int _outputNumberOut;

		public override object GetValue(NodePort port)
		{
			if (port != null && port.IsOutput && port.fieldName.CompareTo(nameof(_outputNumberOut)) == 0)
			{
				// The cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
				return (int)(GetInputValue(nameof(_inputNumberfloat), _inputNumberfloat));
			}

			return port;
		}
	}
}
