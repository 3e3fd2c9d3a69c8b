/*
 * Combines the two integer inputs with the operation chosen in the inspector and exposes the
 * result on outputInt. Every other port returns null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using XNode;

namespace MelroTia.Dialogues
{	
	[CreateNodeMenu("Dialogues/Operators/Arithmetic")]
	public class DialogueOperatorArithmetic : DialogueOperator
	{
		public int inputAInt;

		public int inputBInt;

		public int outputInt;

		[SerializeField]
		private ArithmeticOp operation;

		public override object GetValue(NodePort port)
		{
			if (port != null && port.IsOutput && "outputInt".CompareTo(port.fieldName) == 0)
			{
				int valueA = GetInputValue("inputAInt", inputAInt);
				int valueB = GetInputValue("inputBInt", inputBInt);
				return ArithmeticOperation(valueA, valueB);
			}

			return null;
		}
		
		private int ArithmeticOperation(int valueA, int valueB)
		{
			switch (operation)
			{
				case ArithmeticOp.Add:
					return valueA + valueB;
				case ArithmeticOp.Sub:
					return valueA - valueB;
				case ArithmeticOp.Mult:
					return valueA * valueB;
				case ArithmeticOp.Div:
					// Division by zero yields 0 instead of throwing. Integer division truncates
					// toward zero, so 7 / 2 gives 3 and -7 / 2 gives -3.
					return valueB != 0 ? valueA / valueB : 0;
				case ArithmeticOp.Mod:
					// Modulo by zero also yields 0. The result takes the dividend's sign, so -7 %
					// 3 gives -1.
					return valueB != 0 ? valueA % valueB : 0;
			}
			
			// Reached only when operation holds a value outside the listed cases.
			return 0;
		}

		private enum ArithmeticOp
		{
			Add, Sub, Mult, Div, Mod
		}
	}
}
