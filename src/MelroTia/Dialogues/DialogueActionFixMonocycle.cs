/*
 * Dialogue node that, when run, only asks the monocycle state to compute its next break day.
 */
using XNode;

namespace MelroTia.Dialogues
{
	[NodeWidth(300)]
	[CreateNodeMenu("Dialogues/Actions/Items/Fix Monocycle")]
	public class DialogueActionFixMonocycle : DialogueAction
	{
		public override void Execute()
		{
			GameStateMonocycle.CalculateNextBreakDay();
		}

		public override bool IsAvailable()
		{
			return true;
		}
	}
}
