/*
 * Dialogue node that switches the game to the state named in its field; an empty or null name does
 * nothing.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Actions/Game/Change game state")]
	public class DialogueActionChangeState : DialogueAction
	{
		[GameStateNameAttribute]
		[SerializeField]
		private string _gameState;

		public override void Execute()
		{
			if (!string.IsNullOrEmpty(_gameState))
			{
				GameStateManager.get.ChangeGameState(_gameState);
			}
		}

		public override bool IsAvailable()
		{
			return true;
		}
	}
}
