/*
 * Exposes the int from the _inputNumberInt input as a float on _outputNumberOut. Other ports get
 * the port object back.
 */
using DB;
using DG.Tweening;
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Operators/int > float")]
	public class DialogueOperatorIntoToFloat : DialogueOperator
	{
		[SerializeField]
		private int _inputNumberInt;
		
		[SerializeField]
		private float _outputNumberOut;

		public override object GetValue(NodePort port)
		{
			if (port != null && port.IsOutput && port.fieldName.CompareTo(nameof(_outputNumberOut)) == 0)
			{
				// Ints beyond 2^24 in magnitude can round, for example 16777217 becomes 16777216.
				return (float)(GetInputValue(nameof(_inputNumberInt), _inputNumberInt));
			}

			return port;
		}
	}
}
