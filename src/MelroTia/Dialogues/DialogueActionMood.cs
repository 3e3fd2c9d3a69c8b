/*
 * Dialogue node that sets a collaborator's mood. The youtuber comes from the input port or the
 * field, and a zero id counts as unset, so the node is unavailable and does nothing.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Actions/Network/Set mood")]
	public class DialogueActionMood : DialogueAction
	{
		[SerializeField]
		private YoutuberID _youtuberId;

		[SerializeField]
		private Mood _mood;

		public override void Execute()
		{
			if (!(DataManager.get == null))
			{
				YoutuberID youtuberId = GetInputValue("_youtuberId", _youtuberId);
				if (youtuberId != 0)
				{
					DataManager.get.network.UpdateCollaboratorMood(youtuberId, _mood);
				}
			}
		}

		public override bool IsAvailable()
		{
			return GetInputValue("_youtuberId", _youtuberId) != 0;
		}
	}
}
