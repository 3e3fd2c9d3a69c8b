/*
 * Dialogue node that sets the player's karma value to zero when run.
 */
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Actions/Network/Reset karma")]
	public class DialogueActionResetKarma : DialogueAction
	{
		public override void Execute()
		{
			DataManager.get.progress.SetKarmaValue(0f);
		}

		public override bool IsAvailable()
		{
			return true;
		}
	}
}
