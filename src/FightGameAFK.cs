using System;

[Serializable]
public class FightGameAFK
{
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
		FighterAFK fighterAFK = new FighterAFK(FighterData, "Player");
		FighterAFK fighterAFK2 = new FighterAFK(FighterData, "AI(1)");
		fighterAFK.InitActions(fighterAFK2.OnReceiveAttack);
		fighterAFK2.InitActions(fighterAFK.OnReceiveAttack);
		PlayerControllerFigtherAFK playerController = new PlayerControllerFigtherAFK(fighterAFK);
		AIControllerFigtherAFK aIController = new AIControllerFigtherAFK(fighterAFK2, fighterAFK, AIData, levelAI, "AICONT(1)");
		InitGame(playerController, aIController);
		player2Cheatting = Player2Cheatting;
		player1Cheatting = Player1Cheatting;
		PlayerMode = true;
	}

	public void InitAIvsAI(float levelAI1, float levelAI2, bool Player2Cheatting)
	{
		FighterAFK fighterAFK = new FighterAFK(FighterData, "AI(1)");
		FighterAFK fighterAFK2 = new FighterAFK(FighterData, "AI(2)");
		fighterAFK.InitActions(fighterAFK2.OnReceiveAttack);
		fighterAFK2.InitActions(fighterAFK.OnReceiveAttack);
		AIControllerFigtherAFK player1Controller = new AIControllerFigtherAFK(fighterAFK, fighterAFK2, AIData, levelAI1, "AICONT(1)");
		AIControllerFigtherAFK player2Controller = new AIControllerFigtherAFK(fighterAFK2, fighterAFK, AIData, levelAI2, "AICONT(2)");
		InitGame(player1Controller, player2Controller);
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
		IsActive = false;
		player1Controller.ownFighter.onLifeEnded += OnEndGame;
		player2Controller.ownFighter.onLifeEnded += OnEndGame;
	}

	public void Attack()
	{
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
		EndGame(p1Win: false);
	}

	private void OnEndGame()
	{
		EndGame(player1Controller.ownFighter.IsAlive);
	}

	private void EndGame(bool p1Win)
	{
		if (IsActive)
		{
			IsActive = false;
			this.onGameEnded?.Invoke(p1Win);
		}
	}
}
