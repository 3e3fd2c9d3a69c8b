/*
 * Singleton that owns the active game state and switches between ScriptableObject states, which
 * are loaded by name from Resources and cached. Initialization records the initial state name,
 * preferring one set through SetInitialGameState over the serialized one, and can preload listed
 * states. FinishInit then enters that state. ChangeGameState exits the current state, enters the
 * new one, refreshes the idle, heart and photo flags, and notifies listeners through both a
 * StringEvent and a C# event. OnUpdate forwards every frame to the current state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class GameStateManager : ManagerSingleton<GameStateManager>
{
    // GameState Events
    public StringEvent GameStateChangedEvent = default;

    // Game States
    [HideInInspector]
    public GameStateBase currentState;

    [HideInInspector]
    public GameStateBase previousState;

    private GameStateBase nextState = null;

    [GameStateName, SerializeField] string InitialGameState = default;
	string InitialGameStateSaved = null;

	/// <summary>
	/// Set only when GameStateUIMobile or GameStateIdle is entered, so it holds whichever of the
	/// two was entered last.
	/// </summary>
	public string lastGameStateBeforePause = string.Empty;

    static string GameStateNoControl = "GameStateNoControl";

    static string GameStateHeartName = "GameStateHeartScene";
    static string GameStatePhotoName = "GameStateTakePhoto";

    public List<GameStateBase> gameStatesToLoad;

    [Tooltip("if true load some gamestates that needs to be in memory in order to optimize performance (should be used only when starting a game)")]
    public bool loadGameStates = true;

    private readonly Dictionary<string, GameStateBase> _loadedGameStates = new();

    public GameStateBase NextState => nextState;

    public event Action<GameStateBase> OnGameStateChanged ;
    
	/// <summary>
	/// Has an effect only if called before FinishInit, which enters this state and then clears the
	/// saved name.
	/// </summary>
	public void SetInitialGameState(string statename)
	{
		InitialGameStateSaved = statename;
	}


    // Flags
    private bool isInIdleState = false;
    public bool IsInIdleState { get { return isInIdleState; } }

    private bool isInHeartScene = false;
    public bool IsInHeartScene { get { return isInHeartScene; } }


    private bool isInphotoScene = false;
    public bool IsInphotoScene { get { return isInphotoScene; } }

    void CheckFlags()
    {

        // Idle covers any GameStateIdleBase subclass, plus the heart and no-control states by
        // asset name.
        isInIdleState = (currentState != null) &&
                           (currentState is GameStateIdleBase ||
                            currentState.name == GameStateHeartName ||
                            currentState.name == GameStateNoControl);

        isInHeartScene = (currentState != null) && (currentState.name == GameStateHeartName);

        isInphotoScene = (currentState != null) && (currentState.name == GameStatePhotoName);
    }

    /// <summary>
    /// currentState is cleared so the first ChangeGameState has no state to exit.
    /// </summary>
    protected override void InitializeImpl(System.Action _onFinished)
    {
        if (string.IsNullOrEmpty(InitialGameStateSaved))
        {
            InitialGameStateSaved = InitialGameState;
        }

        PreLoadGameStates();
        currentState = null;
        _onFinished?.Invoke();
    }

	/// <summary>
	/// Unlike InitializeImpl, this neither preloads states nor clears currentState.
	/// </summary>
	public override void Reinit(System.Action _onFinished)
	{
		if (string.IsNullOrEmpty(InitialGameStateSaved))
		{
			InitialGameStateSaved = InitialGameState;
		}

		_onFinished?.Invoke();
	}

	public override void FinishInit(System.Action _onFinished )
    {
        // Only null skips the change. FinishInit resets the name to null afterwards, so a later
        // FinishInit without a new name changes nothing.
        if (InitialGameStateSaved != null)
        {
			ChangeGameState(InitialGameStateSaved);
		}

		InitialGameStateSaved = null;
        _onFinished?.Invoke();
    }

    public override void EndManager()
    {
        UnloadGameStates();
        base.EndManager();
    }

    public override void OnUpdate(float deltaTime)
    {
        if (currentState != null)
        {
            currentState.OnUpdate();
        }
    }

    /// <summary>
    /// States are cached under the requested name after the first load from
    /// "GameStates/&lt;name&gt;". A missing asset is not cached, so each lookup of it goes back to
    /// Resources.
    /// </summary>
    public GameStateBase GetGameState(string gameState)
    {
        if (_loadedGameStates.ContainsKey(gameState))
        {
            return _loadedGameStates[gameState];
        }
        var gs = Resources.Load<GameStateBase>("GameStates/" + gameState);
        if (gs != null)
        {
            _loadedGameStates.Add(gameState, gs);
            return gs;
        }
        else
        {
            return null;
        }
    }

    void PreLoadGameStates()
    {
        // Runs only while the cache is empty, so a second initialization does not reload. The
        // asset names become the cache keys.
        if (loadGameStates && _loadedGameStates.Count <= 0)
        {
            for (int i = 0; i < gameStatesToLoad.Count; i++)
            {
                GetGameState(gameStatesToLoad[i].name);
            }
        }
    }

    void UnloadGameStates()
    {

    }

    public T GetGameState<T>(string desiredGameState) where T : GameStateBase
    {
        // Returns null when the state is missing or is not of type T.
        return GetGameState(desiredGameState) as T;
    }

    public void ChangeGameState(string gameState)
    {
        // Asking for the current state by name does nothing, so no exit and re-entry take place.
        if (currentState != null && currentState.name.CompareTo(gameState) == 0)
            return;

        GameStateBase desiredGameState = GetGameState(gameState);
        if (desiredGameState != null)
        {
            nextState = desiredGameState;
        }
        else
        {
            nextState = null;
            Debug.LogError("GameState \"" + gameState + "\" not found");
            return;
        }

        Debug.Log("<color=olive>Updated GameState from \"" + ((currentState != null) ? currentState.name : "null") + "\" to \"" + ((nextState != null) ? nextState.name : "null") + "\"</color>", nextState);

        // previousState is updated only when the state object actually differs.
        if (currentState != nextState)
        {
            previousState = currentState;
        }

        if (currentState != null)
        {
            currentState.OnExit();
        }

        currentState = nextState;

        // Flags are refreshed before OnEnter, so the entering state already sees the new flags.
        CheckFlags();

        if (currentState.name == "GameStateUIMobile" || currentState.name == "GameStateIdle")
        {
            lastGameStateBeforePause = currentState.name;
        }
        currentState.OnEnter();

        // Avisa a los que se hayan registrado para cuando hay un cambio de GameState
        if (GameStateChangedEvent != null)
        {
            GameStateChangedEvent.data = new StringEventData { Text = currentState.name };
            GameStateChangedEvent.Broadcast();
        }
        // An exception in a C# subscriber is logged rather than propagated, after the StringEvent
        // has already been broadcast.
        try {
            OnGameStateChanged?.Invoke(currentState);
        }
        catch (Exception e) {
            Debug.LogError($"OnGameStateChanged :: {e.Message}\n{Environment.StackTrace}");
        }
    }

    public void LockInputIfIdle(bool hasToLock, GameStateIdleBase.LockInputPriority priority)
    {
        // The lock always goes to the cached GameStateIdle asset, whichever GameStateIdleBase
        // subclass is current.
        if (currentState is GameStateIdleBase)
        {
            (GetGameState("GameStateIdle") as GameStateIdle).SetLockInput(hasToLock, priority);
        }
    }
}
