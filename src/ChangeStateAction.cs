/*
 * Graph action that switches the game state manager to the state named in gameState, which is
 * picked in the editor through GameStateName.
 */
using XNode;

[CreateNodeMenu("Actions/Gameplay/Change GameState")]
[NodeWidth(300)]
public class ChangeStateAction : ActionNode
{
	[GameStateName]
	public string gameState;

	public override void ExecuteAction()
	{
		ManagerSingleton<GameStateManager>.get.ChangeGameState(gameState);
	}
}
