/*
 * Base class for operator nodes: it gives them a node tint and makes them always available.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
	[NodeTint("#666600")]
	public abstract class DialogueOperator : DialogueNode
	{
		public override bool IsAvailable()
		{
			return true;
		}
	}
}
