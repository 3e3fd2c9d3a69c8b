/*
 * Dialogue node that, when run, asks the standalone presence manager to activate the configured
 * presence; it is always available.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Actions/Platform features/Activate Presence")]
	public class DialogueActionActivatePresence : DialogueAction
	{
		[SerializeField]
		private PresenceID _id;

		public override void Execute()
		{
			PresenceManagerStandalone.Get.ActivatePresence(_id);
		}

		public override bool IsAvailable()
		{
			return true;
		}
	}
}
