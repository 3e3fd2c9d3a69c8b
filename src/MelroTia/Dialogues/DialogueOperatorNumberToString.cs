/*
 * Formats a number as text on _outputString, using the style chosen in _formatting. Money and
 * Decimal read the float input, while Integer reads the int input. Other ports, or a style with no
 * branch, get the port object back.
 */
using Steamworks;
using System;
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Operators/Number > String")]
	public class DialogueOperatorNumberToString : DialogueOperator
	{
		[SerializeField]
		private FormattingType _formatting;

		[SerializeField]
		private float _inputNumber;
		
		[SerializeField]
		private int _inputNumberInt;

		[SerializeField]
		private string _outputString;

		public override object GetValue(NodePort port)
		{
			if (port != null && port.IsOutput && port.fieldName.CompareTo(nameof(_outputString)) == 0)
			{
				if (_formatting == FormattingType.Money)
				{
					return LocaleManager.formatMoney((GetInputValue(nameof(_inputNumber), _inputNumber)));
				}
				else if (_formatting == FormattingType.Integer)
				{
					return LocaleManager.formatNumber((GetInputValue(nameof(_inputNumberInt), _inputNumberInt)));
				}
				else if (_formatting == FormattingType.Decimal)
				{
					// Decimal reads the same float input as Money and passes 2 as an extra
					// argument to formatNumber.
					return LocaleManager.formatNumber((GetInputValue(nameof(_inputNumber), _inputNumber)), 2);
				}
			}

			return port;
		}

		/// <summary>
		/// Each value selects both which input port is read and which LocaleManager formatter is
		/// called.
		/// </summary>
		private enum FormattingType
		{
			Money,
			Integer,
			Decimal,
		}
	}
}
