/*
 * Names the game status values that can be queried.
 */
namespace MelroTia
{
    public enum GameStatus
    {
        CurrentScene,
        CurrentGameState,
        CurrentTime
    }
}
