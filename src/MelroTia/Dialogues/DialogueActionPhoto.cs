/*
 * Dialogue node that ends the running dialogue and switches to the photo state in quick capture
 * mode, with the single youtuber taken from the input or the field.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Actions/Game/Take photo")]
	public class DialogueActionPhoto : DialogueAction
	{
		[SerializeField]
		private YoutuberID _youtuber;

		public override void Execute()
		{
			DialogueGraph dialogueGraph = graph as DialogueGraph;
			if (dialogueGraph)
			{
				dialogueGraph.EndDialogue();
			}
			// Initialize is called before ChangeGameState so the state is configured when it is
			// entered.
			GameStateManager.get.GetGameState<GameStateTakePhoto>("GameStateTakePhoto").Initialize(PhotoMode.QuickCapture, new YoutuberID[] { GetInputValue("_youtuber", _youtuber) });
			GameStateManager.get.ChangeGameState("GameStateTakePhoto");
		}

		public override bool IsAvailable()
		{
			return true;
		}
	}
}
