/*
 * Turns the float from the _inputNumberfloat input into a Weather value on _outputWeatherOut.
 * Other ports get the port object back.
 */
using DB;
using DG.Tweening;
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Operators/float > Weather")]
	public class DialogueOperatorFloatToWeather : DialogueOperator
	{
		[SerializeField]
		private float _inputNumberfloat;

		[SerializeField]
		private Weather _outputWeatherOut;

		public override object GetValue(NodePort port)
		{
			if (port != null && port.IsOutput && port.fieldName.CompareTo(nameof(_outputWeatherOut)) == 0)
			{
				// The float is truncated to int, then cast, so 1.7 gives the Weather with
				// underlying value 1. No range check is made.
				return (Weather)(int)(GetInputValue(nameof(_inputNumberfloat), _inputNumberfloat));
			}

			return port;
		}
	}
}
