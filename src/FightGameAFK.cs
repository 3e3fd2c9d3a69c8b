/*
 * Runs one fight between two fighters that both use the same FighterDataAFK. InitPlayervsAI or
 * InitAIvsAI builds the fighters, wires each one's attack into the rival's OnReceiveAttack, wraps
 * them in controllers and leaves the game inactive. StartCombat then enables play: UpdateGame
 * ticks the controllers, and Attack and Deffense drive player 1 in player mode. When either
 * fighter's life ends, or ForceEndGame is called, onGameEnded fires once with whether player 1
 * won.
 */
using System;

[Serializable]
public class FightGameAFK
{
	/// <summary>
	/// While player2Cheatting is true, player 1's controller is not updated and player 1 input is
	/// ignored; player1Cheatting stops player 2's controller updates.
	/// </summary>
	private bool player2Cheatting;
	private bool player1Cheatting;
	public FighterDataAFK FighterData { get; private set; }

	public AIDataAFK AIData { get; private set; }

	public bool PlayerMode { get; private set; }

	public bool IsActive { get; private set; }

	public BaseControllerFigtherAFK player1Controller { get; private set; }

	public BaseControllerFigtherAFK player2Controller { get; private set; }

	public event Action<bool> onGameEnded;

	public FightGameAFK(FighterDataAFK fighterData, AIDataAFK AIData)
	{
		FighterData = fighterData;
		this.AIData = AIData;
	}

	public void InitPlayervsAI(float levelAI, bool Player2Cheatting, bool Player1Cheatting)
	{
		FighterAFK playerFighter = new FighterAFK(FighterData, "Player");
		FighterAFK aiFighter = new FighterAFK(FighterData, "AI(1)");
		// Cross wiring needs both fighters constructed first: each attack lands on the opposite
		// fighter.
		playerFighter.InitActions(aiFighter.OnReceiveAttack);
		aiFighter.InitActions(playerFighter.OnReceiveAttack);
		PlayerControllerFigtherAFK playerController = new PlayerControllerFigtherAFK(playerFighter);
		// The AI controller receives its own fighter and the player's fighter as its opponent.
		AIControllerFigtherAFK aiController = new AIControllerFigtherAFK(aiFighter, playerFighter, AIData, levelAI, "AICONT(1)");
		InitGame(playerController, aiController);
		player2Cheatting = Player2Cheatting;
		player1Cheatting = Player1Cheatting;
		PlayerMode = true;
	}

	public void InitAIvsAI(float levelAI1, float levelAI2, bool Player2Cheatting)
	{
		FighterAFK player1Fighter = new FighterAFK(FighterData, "AI(1)");
		FighterAFK player2Fighter = new FighterAFK(FighterData, "AI(2)");
		player1Fighter.InitActions(player2Fighter.OnReceiveAttack);
		player2Fighter.InitActions(player1Fighter.OnReceiveAttack);
		AIControllerFigtherAFK player1Controller = new AIControllerFigtherAFK(player1Fighter, player2Fighter, AIData, levelAI1, "AICONT(1)");
		AIControllerFigtherAFK player2Controller = new AIControllerFigtherAFK(player2Fighter, player1Fighter, AIData, levelAI2, "AICONT(2)");
		InitGame(player1Controller, player2Controller);
		// player1Cheatting is not assigned here, so on a new instance it stays false.
		player2Cheatting = Player2Cheatting;
		PlayerMode = false;
	}

	public void StartCombat()
	{
		IsActive = true;
	}

	private void InitGame(BaseControllerFigtherAFK player1Controller, BaseControllerFigtherAFK player2Controller)
	{
		this.player1Controller = player1Controller;
		this.player2Controller = player2Controller;
		// The game starts inactive, so UpdateGame, Attack and Deffense do nothing until
		// StartCombat is called.
		IsActive = false;
		player1Controller.ownFighter.onLifeEnded += OnEndGame;
		player2Controller.ownFighter.onLifeEnded += OnEndGame;
	}

	public void Attack()
	{
		// Input reaches player 1 only, and only in player mode while active.
		if (PlayerMode && IsActive && !player2Cheatting)
		{
			player1Controller.ownFighter.Attack();
		}
	}

	public void Deffense()
	{
		if (PlayerMode && IsActive && !player2Cheatting)
		{
			player1Controller.ownFighter.Defense();
		}
	}

	public void UpdateGame(float deltaTime)
	{
		if (IsActive)
		{
			if (!player2Cheatting)
			{
				player1Controller.UpdateFighter(deltaTime);
			}
			if (!player1Cheatting)
			{
				player2Controller.UpdateFighter(deltaTime);
			}
		}
	}

	public void ForceEndGame()
	{
		// A forced end is reported as a player 1 loss.
		EndGame(p1Win: false);
	}

	private void OnEndGame()
	{
		// The winner is player 1 exactly when player 1 is still alive, so player 2's death reports
		// true.
		EndGame(player1Controller.ownFighter.IsAlive);
	}

	private void EndGame(bool p1Win)
	{
		// The IsActive guard makes the end report at most once, even if both lives end or
		// ForceEndGame follows.
		if (IsActive)
		{
			IsActive = false;
			this.onGameEnded?.Invoke(p1Win);
		}
	}
}
