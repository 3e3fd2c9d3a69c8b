/*
 * Base for dialogue graph nodes that run a side effect through Execute; their ports link nodes and
 * carry no value.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
	[NodeTint("#CC8822")]
	public abstract class DialogueAction : DialogueNode, IDialogueAction
	{
		[SerializeField]
		private DialogueAction _previous;

		public abstract void Execute();

		public override object GetValue(NodePort port)
		{
			return null;
		}
	}
}
