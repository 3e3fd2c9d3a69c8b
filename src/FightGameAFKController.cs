/*
 * Scene component that runs the AFK fight game around a FightGameAFK. The Config methods set the
 * mode, difficulties, cheating flags and locker objects, and OnEnable applies the player-vs-bot
 * setup. InitGame or InitAIVsBotLoop calls Setup, which shows the monitor screen, builds the game,
 * broadcasts the start event and starts combat two seconds later. Update ticks the game each
 * frame. When a match ends, the winner is broadcast outside the bot loop, and four seconds later
 * EndGame tears it down and may start the next match. All delays share one coroutine slot, so
 * starting a new delay cancels a pending one.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using MelroTia;

public class FightGameAFKController : MonoBehaviour
{
	/// <summary>
	/// Set in OnEnable and cleared in OnDisable.
	/// </summary>
	public static FightGameAFKController Instance;

	[SerializeField]
	private FighterDataAFK fighterData;

	[SerializeField]
	private AIDataAFK AIData;

	private FightGameAFK fightGame;

	[SerializeField]
	private UIMonitorAFK uiMonitorScreenPref;

	private UIMonitorAFK uiMonitorScreen;

	[SerializeField]
	[Range(0f, 1f)]
	private float difficulty_AI_1;

	[SerializeField]
	[Range(0f, 1f)]
	private float difficulty_AI_2;

	[SerializeField]
	[Range(0f, 1f)]
	private float difficulty_bot;

	[SerializeField]
	private bool player2Cheatting;

	[SerializeField]
	private bool player1Cheatting;

	[SerializeField]
	private bool playervsAI;

	[SerializeField]
	private bool canCancel;

	[SerializeField]
	private bool canPlayMoreThanOne;

	[SerializeField]
	private bool loopAIvsBot;

	/// <summary>
	/// Set once a one-time player match ends, so that later endings restart the bot loop; it is
	/// also passed in the start event.
	/// </summary>
	private bool loopAIvsBotAfterPlayer;

	/// <summary>
	/// True only while InitGame is ending a running bot loop, so that EndGame stops before chaining
	/// into another match.
	/// </summary>
	private bool endingForInit;

	[SerializeField]
	private BoolEvent onPlayer1Win;

	[SerializeField]
	private GameAFKStartsEvent onStartsGame;

	[SerializeField]
	private InteractiveContextual interactiveContextual;

	[SerializeField]
	private GameObject areaP1andP2Locker;

	[SerializeField]
	private GameObject areaP2Locker;

	[SerializeField]
	private GameObject chairP2Locker;

	private IEnumerator delayAction;

	public void InitGame()
	{
		// A running bot loop is ended first; loopAIvsBot is still true during that EndGame, so no
		// winner is broadcast and no game state change happens.
		if (loopAIvsBot)
		{
			endingForInit = true;
			EndGame();
			endingForInit = false;
		}
		loopAIvsBot = false;
		Setup(difficulty_AI_1, difficulty_AI_2, player2Cheatting, player1Cheatting);
	}

	public void InitAIVsBotLoop()
	{
		// A bot loop starts only when no game exists, with fixed difficulties 0.3 and 1 and no
		// cheating.
		if (fightGame == null)
		{
			loopAIvsBot = true;
			Setup(0.3f, 1f, player2Cheatting: false, player1Cheatting: false);
		}
	}

	private void Setup(float difficulty_AI_1, float difficulty_AI_2, bool player2Cheatting, bool player1Cheatting)
	{
		// The screen must exist before the Init methods call uiMonitorScreen.Setup.
		uiMonitorScreen = (UIMonitorAFK)ManagerSingleton<UIManager>.get.monitorScreens.ShowScreen(uiMonitorScreenPref, MonitorScreenID.AFKBar, 0);
		// The bot loop forces AI vs AI even when playervsAI is set.
		if (playervsAI && !loopAIvsBot)
		{
			// In player vs AI, difficulty_AI_2 sets the AI opponent's level.
			InitPlayervsAI(difficulty_AI_2, player2Cheatting, player1Cheatting);
		}
		else
		{
			InitAIvsAI(difficulty_AI_1, difficulty_AI_2, loopAIvsBot ? false : player2Cheatting);
		}
		onStartsGame.data = new GameAFKStartsEventData(playervsAI, loopAIvsBot, loopAIvsBotAfterPlayer);
		onStartsGame.Broadcast();
		// Subscription happens after the Init call has replaced fightGame.
		fightGame.onGameEnded += OnEndGame;
		// Any pending delayed action is stopped before this two-second delay starts.
		StartDelayAction(StartCombat, 2f);
	}

	private void InitPlayervsAI(float difficulty_AI_2, bool player2Cheatting, bool player1Cheatting)
	{
		fightGame = new FightGameAFK(fighterData, AIData);
		fightGame.InitPlayervsAI(difficulty_AI_2, player2Cheatting, player1Cheatting);
		uiMonitorScreen.Setup(fightGame);
	}

	private void InitAIvsAI(float difficulty_AI_1, float difficulty_AI_2, bool player2Cheatting)
	{
		fightGame = new FightGameAFK(fighterData, AIData);
		fightGame.InitAIvsAI(difficulty_AI_1, difficulty_AI_2, player2Cheatting);
		uiMonitorScreen.Setup(fightGame);
	}

	private void StartCombat()
	{
		fightGame.StartCombat();
	}

	public void ConfigPlayerVsAI(bool canCancel, float difficulty_AI, bool player2Cheatting, bool player1Cheatting, bool canPlayMoreThanOne)
	{
		playervsAI = true;
		this.canCancel = canCancel;
		difficulty_AI_1 = difficulty_AI;
		difficulty_AI_2 = difficulty_AI;
		this.player2Cheatting = player2Cheatting;
		this.player1Cheatting = player1Cheatting;
		this.canPlayMoreThanOne = canPlayMoreThanOne;
		interactiveContextual.enabled = true;
		// A match that cannot be replayed makes the interaction usable once.
		interactiveContextual.onlyOneTime = !canPlayMoreThanOne;
		areaP1andP2Locker.SetActive(value: false);
		areaP2Locker.SetActive(value: true);
		chairP2Locker.SetActive(value: false);
	}

	public void ConfigAIVsAI(float difficulty_AI_1, float difficulty_AI_2, bool player2Cheatting)
	{
		playervsAI = false;
		canCancel = false;
		this.difficulty_AI_1 = difficulty_AI_1;
		this.difficulty_AI_2 = difficulty_AI_2;
		this.player2Cheatting = player2Cheatting;
		player1Cheatting = false;
		interactiveContextual.enabled = false;
		areaP1andP2Locker.SetActive(value: true);
		areaP2Locker.SetActive(value: false);
		chairP2Locker.SetActive(value: false);
	}

	private void ConfigPlayerVsBot()
	{
		// The bot setup is a cancelable, repeatable player-vs-AI match at difficulty_bot; only the
		// chair locker stays active afterwards.
		ConfigPlayerVsAI(canCancel: true, difficulty_bot, player2Cheatting: false, player1Cheatting: false, canPlayMoreThanOne: true);
		areaP1andP2Locker.SetActive(value: false);
		areaP2Locker.SetActive(value: false);
		chairP2Locker.SetActive(value: true);
	}

	private void OnEndGame(bool player1Win)
	{
		// Bot loop matches end without broadcasting a winner.
		if (!loopAIvsBot)
		{
			onPlayer1Win.data = new BoolEventData(player1Win);
			onPlayer1Win.Broadcast();
		}
		StartDelayAction(EndGame, 4f);
	}

	private void EndGame()
	{
		if (fightGame == null)
		{
			return;
		}
		// PlayerMode is read before fightGame is cleared, because the reference is dropped right
		// after.
		uiMonitorScreen.Unsetup();
		ManagerSingleton<UIManager>.get.monitorScreens.HideScreen();
		bool playerMode = fightGame.PlayerMode;
		fightGame = null;
		if (!loopAIvsBot)
		{
			// After a one-time player match, the next ending restarts the bot loop, and the
			// shortcut buttons popup is hidden.
			if (!canPlayMoreThanOne && playervsAI)
			{
				loopAIvsBotAfterPlayer = true;
				ManagerSingleton<UIManager>.get.popups.HidePopup(PopupType.UIShortcutButtons);
			}
			if (playerMode)
			{
				ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
			}
		}
		// When called from InitGame, teardown stops here so that InitGame starts the requested
		// match itself.
		if (endingForInit)
		{
			return;
		}
		// AI vs AI configs restart through InitGame; the bot loop, or a one-time player match,
		// continues through InitAIVsBotLoop, which finds fightGame null now. A repeatable player
		// match ends without a restart unless loopAIvsBotAfterPlayer was set earlier.
		if (!loopAIvsBot && !playervsAI)
		{
			InitGame();
		}
		else if (loopAIvsBot || loopAIvsBotAfterPlayer)
		{
			InitAIVsBotLoop();
		}
	}

	public void ExitGame(InputAction.CallbackContext obj)
	{
		if (canCancel && fightGame != null && fightGame.IsActive)
		{
			// This raises onGameEnded(false), which reaches OnEndGame like a normal ending.
			fightGame.ForceEndGame();
		}
	}

	private void Update()
	{
		if (fightGame != null && fightGame.IsActive)
		{
			fightGame.UpdateGame(Time.deltaTime);
		}
	}

	private void OnEnable()
	{
		Instance = this;
		// Each enable resets the setup to player vs bot.
		ConfigPlayerVsBot();
	}

	private void OnDisable()
	{
		Instance = null;
	}

	private void StartDelayAction(Action action, float delay)
	{
		if (delayAction != null)
		{
			StopCoroutine(delayAction);
		}
		delayAction = DelayAction(action, delay);
		StartCoroutine(delayAction);
	}

	private IEnumerator DelayAction(Action action, float delay)
	{
		yield return Yielder.Seconds(delay, "FightGameAFKController");
		// The slot is cleared before the action runs, because the action may start another delay.
		delayAction = null;
		action();
	}
}
