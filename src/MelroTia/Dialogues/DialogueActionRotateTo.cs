/*
 * Dialogue node that turns one youtuber toward another, both taken from inputs or fields, with no
 * completion callback and optionally pausing player input.
 */
using XNode;

namespace MelroTia.Dialogues
{
	[NodeWidth(300)]
	[CreateNodeMenu("Dialogues/Actions/NPC/Rotate To")]
	public class DialogueActionRotateTo : DialogueAction
	{
		public YoutuberID which;

		public YoutuberID target;

		public bool pausePlayerInputs = false;

		public override void Execute()
		{
			RotateActionTo.RotateTo(GetInputValue("which", which), GetInputValue("target", target), null, pausePlayerInputs);
		}

		public override bool IsAvailable()
		{
			return true;
		}
	}
}
