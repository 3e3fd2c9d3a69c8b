/*
 * Configures the FightGameAFKController singleton from the node's fields as either
 * player-versus-AI or AI-versus-AI, then optionally starts a single game or a bot loop. When no
 * controller instance exists, the node does nothing.
 */
using XNode;

[CreateNodeMenu("Actions/Gameplay/Config AFK Game")]
[NodeWidth(300)]
public class ConfigAFKGameAction : ActionNode
{
	public bool playervsAI;

	public bool player2Cheatting;

	public bool player1Cheatting;

	public bool canCancel;

	public float difficulty_AI_1;

	public float difficulty_AI_2;

	public bool playNow;

	public bool playLoopNow;

	public override void ExecuteAction()
	{
		FightGameAFKController instance = FightGameAFKController.Instance;
		if (instance)
		{
			if (playervsAI)
			{
				instance.ConfigPlayerVsAI(canCancel, difficulty_AI_1, player2Cheatting, player1Cheatting, false);
			}
			else
			{
				// The AI-versus-AI setup uses only player2Cheatting. canCancel and
				// player1Cheatting have no effect in this mode.
				instance.ConfigAIVsAI(difficulty_AI_1, difficulty_AI_2, player2Cheatting);
			}
			// When both flags are set, playNow wins and the loop is not started.
			if (playNow)
			{
				instance.InitGame();
			}
			else if (playLoopNow)
			{
				instance.InitAIVsBotLoop();
			}
		}
	}
}
