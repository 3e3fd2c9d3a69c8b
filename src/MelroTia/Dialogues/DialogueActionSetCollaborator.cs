/*
 * Dialogue node that adds or removes a youtuber as a collaborator; a removal also launches the
 * dismiss-collaborator dialogue with that youtuber.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Actions/Network/Set collaborator")]
	public class DialogueActionSetCollaborator : DialogueAction
	{
		[SerializeField]
		private YoutuberID _youtuberId;

		[SerializeField]
		private bool _makeCollaborator;

		public override void Execute()
		{
			if (!(DataManager.get == null))
			{
				YoutuberID youtuberId = GetInputValue("_youtuberId", _youtuberId);
				// A zero id falls back to the youtuber who started the current dialogue state.
				if (youtuberId == 0 && GameStateManager.get.currentState is GameStateDialogue)
				{
					youtuberId = ((GameStateDialogue)GameStateManager.get.currentState).InitialYoutuber;
				}
				if (_makeCollaborator)
				{
					if (!DataManager.get.network.AddCollaborator(youtuberId))
					{
						Debug.LogError(youtuberId.ToString() + " cannot be added as collaborator");
					}
				}
				else if (!DataManager.get.network.RemoveCollaborator(youtuberId))
				{
					Debug.LogError(youtuberId.ToString() + " cannot be removed as collaborator");
				}
				else
				{
					// Reached only when the removal succeeds.
					GameStateDialogue.LaunchDialogue(DataManager.get.network.DialogueDismissCollaborator, youtuberId);
				}
			}
		}

		public override bool IsAvailable()
		{
			// Checks only the serialized field, not the input port; a value of zero or you makes
			// the node unavailable.
			if (_youtuberId != 0)
			{
				return _youtuberId != YoutuberID.you;
			}
			return false;
		}
	}
}
