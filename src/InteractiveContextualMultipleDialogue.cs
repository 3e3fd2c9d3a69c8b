/*
 * Executing applies an optional social interaction to the chosen character, then opens the
 * configured dialogue graph for that character in the dialogue UI state.
 */
using UnityEngine;
using MelroTia.Dialogues;

public class InteractiveContextualMultipleDialogue : InteractiveContextual
{
	[SerializeField]
	private DialogueGraph _dialogue;

	[SerializeField]
	private YoutuberID character;

	[SerializeField]
	private SocialInteraction interaction;

	protected override void ExecuteAction()
	{
		// The interaction is applied only when both the interaction and the character are
		// non-zero.
		if (interaction != 0 && character != 0)
		{
			ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(character).ApplySocialInteraction(interaction);
		}
		if (_dialogue != null)
		{
			ManagerSingleton<GameStateManager>.get.GetGameState<GameStateDialogue>("GameStateUIDialogue").Initialize(_dialogue, character);
			ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIDialogue");
		}
	}
}
