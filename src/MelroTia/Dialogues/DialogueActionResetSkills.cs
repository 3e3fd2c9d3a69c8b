/*
 * Dialogue node that asks the progress data to reset the player's skills.
 */
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Actions/Network/Reset skills")]
	public class DialogueActionResetSkills : DialogueAction
	{
		public override void Execute()
		{
			DataManager.get.progress.ResetSkills();
		}

		public override bool IsAvailable()
		{
			return true;
		}
	}
}
