/*
 * Dialogue node that saves the dialogue state, then hands the graph to the NPC emotion game state
 * to play an emotion on a youtuber for a duration.
 */
using XNode;

namespace MelroTia.Dialogues
{
	[NodeWidth(300)]
	[CreateNodeMenu("Dialogues/Actions/NPC/Launch NPC Emotion")]
	public class DialogueActionNPCEmotion : DialogueActionSaveState
	{
		public YoutuberID youtuber;

		public DialogueEmotion emotion;

		public float emotionDuration;

		public override void Execute()
		{
			// Saving first records this point in the dialogue before control leaves the graph.
			base.Execute();
			YoutuberID youtuberValue = GetInputValue("youtuber", youtuber);
			DialogueEmotion emotionValue = GetInputValue("emotion", emotion);
			float duration = GetInputValue("emotionDuration", emotionDuration);
			DialogueGraph graphToContinue = (DialogueGraph)graph;
			// The state's fields are filled before switching to it, and the graph is passed so
			// that state can continue it.
			GameStateNPCDialogueEmotion gameState = GameStateManager.get.GetGameState<GameStateNPCDialogueEmotion>("GameStateNPCDialogueEmotion");
			gameState.youtuberToAnimate = youtuberValue;
			gameState.emotion = emotionValue;
			gameState.emotionDuration = duration;
			gameState.graphToContinue = graphToContinue;
			GameStateManager.get.ChangeGameState("GameStateNPCDialogueEmotion");
		}

		public override bool IsAvailable()
		{
			return true;
		}
	}
}
