/*
 * Game state that hands control to the darts minigame on entry and restores the player on exit.
 * Entry hides the HUD, the player and any drone, enables the darts action map, then finds the
 * Darts component and starts it, or returns to idle if none is found. Each update returns to idle
 * once the end-of-day hour has passed.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game States/Minigames/Play Darts")]
public class GameStatePlayDarts : GameStateBase
{
    Darts darts;
    public override void OnEnterImpl()
    {
        ManagerSingleton<UIManager>.get.HideHUD();
        ManagerSingleton<PlayerManager>.get.DisableWalking();
        ManagerSingleton<PlayerManager>.get.Player.SetActive(false);
        if (ManagerSingleton<DataManager>.get.drone.GetDrone() != null)
            ManagerSingleton<DataManager>.get.drone.GetDrone().gameObject.SetActive(false);
        ManagerSingleton<InputManager>.get.EnableActionMap(InputManager.inputs.MinigameDarts);

        // Searches the children of the interactive object's parent, so the Darts component can be
        // on a sibling object.
        darts = ManagerSingleton<PlayerManager>.get.Interactor.CurrentIteractive != null
            ? ManagerSingleton<PlayerManager>.get.Interactor.CurrentIteractive.transform.parent.GetComponentInChildren<Darts>()
            : null;
        if (darts == null)
        {
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
            return;
        }
        darts.StartGame();
    }

    public override void OnUpdateImpl()
    {
        if (ManagerSingleton<TimeManager>.get.IsMoreThanEndDayHour())
        {
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
        }
    }

    public override void OnExitImpl()
    {
        if (darts != null) darts.EndGame();
        ManagerSingleton<PlayerManager>.get.Player.SetActive(true);
        if (ManagerSingleton<DataManager>.get.drone.GetDrone() != null)
            ManagerSingleton<DataManager>.get.drone.GetDrone().gameObject.SetActive(true);
    }
}
