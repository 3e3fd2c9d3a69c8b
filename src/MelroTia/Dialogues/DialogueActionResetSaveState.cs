/*
 * Dialogue node that clears the saved dialogue point by writing 0 to the variable named after the
 * graph plus State.
 */
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Actions/Dialogue/Reset Save State")]
	public class DialogueActionResetSaveState : DialogueAction
	{
		public override void Execute()
		{
			DataManager.get.db.Variable.SetVariable(graph.name + "State", 0);
		}

		public override bool IsAvailable()
		{
			return true;
		}
	}
}
