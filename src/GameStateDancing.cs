/*
 * Starts a dance: walking is disabled, the HUD and Walking input map are enabled, and the assigned
 * animator controller plays its "GangnamStyle" trigger. Two input handlers switch to the
 * capture-clip or idle state.
 */
using UnityEngine;
using UnityEngine.InputSystem;

[CreateAssetMenu(menuName = "Game States/Dancing")]
public class GameStateDancing : GameStateBase
{
	[Space]
	public RuntimeAnimatorController animatorController;
	
	public override void OnEnterImpl()
    {
	    ManagerSingleton<PlayerManager>.Instance.DisableWalking();

	    ManagerSingleton<UIManager>.Instance.ShowHUD();
	    
	    ManagerSingleton<InputManager>.Instance.EnableActionMap(InputManager.inputs.Walking);
  
	    // The controller is set before the trigger fires, so the trigger must exist in this
	    // controller.
	    ManagerSingleton<PlayerManager>.Instance.SetAnimatorController(animatorController);
	    ManagerSingleton<PlayerManager>.Instance.SetAnimTrigger("GangnamStyle");	
    }

    public override void OnExitImpl()
    {
	}

    public override void OnUpdateImpl()
    {
    }
    
    // Input Updates //
    
    private void OnCaptureClip(InputAction.CallbackContext context)
    {
	    // Leaving the dance to record a clip.
	    ManagerSingleton<GameStateManager>.Instance.ChangeGameState("GameStateCaptureClip");	
    }
    
    
    private void OnStopDance(InputAction.CallbackContext context)
    {
	    // Stopping the dance returns the player to idle.
	    ManagerSingleton<GameStateManager>.Instance.ChangeGameState("GameStateIdle");	
    }
}
