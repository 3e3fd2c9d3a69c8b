/*
 * A dialogue-graph node that only holds note text, with hidden width and height values.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Comment"), NodeTint("#666666AA"), NodeWidth(400)]
	public class DialogueCommentNode : Node
	{
		public string comment;
		[HideInInspector]
		public int w = 400;
		[HideInInspector]
		public int h = 200;
	}
}
