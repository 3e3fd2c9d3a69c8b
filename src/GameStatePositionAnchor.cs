/*
 * Switches to the UI action map and binds UI Cancel to a handler that returns to idle. Exiting
 * only unbinds that handler, so the action map stays as it is until the next state sets it.
 */
using UnityEngine;
using UnityEngine.InputSystem;

[System.Obsolete]
[CreateAssetMenu(menuName = "Game States/Position Anchor")]
public class GameStatePositionAnchor : GameStateBase
{
    public override void OnEnterImpl()
    {
        InputManager.get.EnableActionMap(InputManager.inputs.UI);
        InputManager.get.RegisterInputAction(InputManager.inputs.UI.Cancel, OnCancel);
    }

    private void OnCancel(InputAction.CallbackContext obj)
    {
        GameStateManager.get.ChangeGameState("GameStateIdle");
    }

    public override void OnUpdateImpl()
    {
    }

    public override void OnExitImpl()
    {
        InputManager.get.RemoveInputAction(InputManager.inputs.UI.Cancel, OnCancel);
    }
}
