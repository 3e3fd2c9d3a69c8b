global using EGameState = GameState;

// The names of the game states (the state assets under Resources/GameStates); None marks no state.
public static class GameState
{
    public const string None = "None";
    public const string GameStateIdle = "GameStateIdle";
    public const string GameStateChangeScene = "GameStateChangeScene";
    public const string GameStateHeartScene = "GameStateHeartScene";
}
