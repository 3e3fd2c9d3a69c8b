/*
 * Hands control to the FightGameAFKController singleton. Entering hides the HUD, switches to the
 * UI action map, freezes game time, stops walking, moves the drone off screen, binds UI Cancel to
 * the controller's ExitGame and starts the game. With no controller instance it goes straight to
 * idle. Exiting restores normal time, brings the drone back and unbinds Cancel.
 */
using UnityEngine;
using UnityEngine.InputSystem;

[CreateAssetMenu(menuName = "Game States/Minigame AFK")]
public class GameStateMinigameAFK : GameStateBase
{
    private FightGameAFKController gameController;

    public override void OnEnterImpl()
    {
        gameController = FightGameAFKController.Instance;
        if (gameController)
        {
            UIManager.get.HideHUD();
            InputManager.get.EnableActionMap(InputManager.inputs.UI);
            TimeManager.get.TimeScale = ETimeScale.X0;
            PlayerManager.get.DisableWalking();

            Dron dron = DataManager.get.drone.GetDrone();
            if (dron)
            {
                dron.MoveOutScreen();
            }

            // register exit action
            InputManager.get.RegisterInputAction(InputManager.inputs.UI.Cancel, gameController.ExitGame);

            gameController.InitGame();
        }
        else
        {
            GameStateManager.get.ChangeGameState("GameStateIdle");
        }
    }

    public override void OnExitImpl()
    {
        // A cached controller marks a successful enter; when entry went straight to idle there is
        // nothing to undo.
        if (gameController)
        {
            TimeManager.get.TimeScale = ETimeScale.X1;
            Dron dron = DataManager.get.drone.GetDrone();
            if (dron)
            {
                dron.MoveInScreen();
            }

            // unregister exit action
            InputManager.get.RemoveInputAction(InputManager.inputs.UI.Cancel, gameController.ExitGame);

            // Cleared so that a later exit without a fresh successful enter does nothing.
            gameController = null;
        }
    }

    public override void OnUpdateImpl()
    { 
    }
}
