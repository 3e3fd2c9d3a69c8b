/*
 * Dialogue node that sets the divorce flag on the data manager, skipping it when no manager
 * exists.
 */
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Actions/NPC/Divorce")]
	public class DialogueActionDivorce : DialogueAction
	{
		public override void Execute()
		{
			if (DataManager.get != null)
			{
				DataManager.get.DivorceFlag = true;
			}
		}

		public override bool IsAvailable()
		{
			return true;
		}
	}
}
