/*
 * Base game state for screens shown over gameplay. On entry it hides the HUD, applies the
 * configured time scale and plays an NPC action. When that action's callback fires, it shows the
 * launch screen unless a subclass set holdForLaterUI, and for full-screen UIs it stops main-camera
 * culling. Exit undoes these steps in turn: it restores the camera, hides the screen, sets the
 * time scale back to X1 and unlocks the NPC. The culling mask saved by HideMainCamera is the state
 * ShowMainCamera later restores.
 */
using MelroTia.Dialogues;
using MelroTia.UI;
using MelroTia.Manager;
using UnityEngine;
using UnityEngine.InputSystem;

[CreateAssetMenu(menuName = "Game States/" + "UI Generic")]
public class GameStateUIGeneric : GameStateBase {
	[Space]
	public bool IsFullScreenUI;
	[Space]
	public ETimeScale _timeScale;
	[Space]
	public UIScreen LaunchScreen;
	public UIGenericData Data;
	public int StartupParam;
	[Space]
	[Header("if true, you can cancel the state the button")]
	public bool EnableCancel;
	[Header("if true, on cancel returs to the prev state in the GameStateManager")]
	public bool PreviousStateOnCancel;
	[Header("if PreviousStateOnCancel false, returns to this GameState")]
	[GameStateName]
	public string PlayerStateOnCancel;
	[SerializeField]
	protected CysaniaConfigNPC npcActionBeforeShowUI;
	[Space]
	[SerializeField]
	public float secondsInputDisabled = .1f;

	private int previousCullingMask = 0;
	protected bool holdForLaterUI = false;

	#region GameState impl

	public override void OnEnterImpl () {
		ManagerSingleton<UIManager>.get.HideHUD ();

		if (ManagerSingleton<TimeManager>.get != null) {
			ManagerSingleton<TimeManager>.get.TimeScale = _timeScale;
		}

		// With no input delay the UI action map is enabled right away; otherwise the screen
		// receives the delay through DisableStartInput.
		if (secondsInputDisabled <= 0) {
			ManagerSingleton<InputManager>.get.EnableActionMap (InputManager.inputs.UI);
		}

		npcActionBeforeShowUI.Play( NorsatixController.Instance, 
		() => {
			// Subclasses that set holdForLaterUI must call ActuallyShowUI themselves. The camera
			// is hidden either way.
			if (!holdForLaterUI) {
				ActuallyShowUI();
			}
			HideMainCamera();
		});
	}

    private void HideMainCamera()
    {
		if (IsFullScreenUI)
        {
			Camera camera = CameraManager.get.GetMainCamera();
			if (camera != null) {
				previousCullingMask = camera.cullingMask;
				CameraManager.get.StopCullingMainCamera(secondsInputDisabled);
			}
		}
    }

	private void ShowMainCamera()
	{
		if (IsFullScreenUI)
		{
			Camera camera = CameraManager.get.GetMainCamera();
			if (camera != null) {
				// A mask of 0 counts as nothing saved, so the restore is skipped. Clearing the
				// mask afterwards keeps a later exit from reapplying an old one.
				if (previousCullingMask != 0) {
					camera.cullingMask = previousCullingMask;
					previousCullingMask = 0;
				}
				CameraManager.get.ResumeMainCameraCulling();
			}
		}
	}

	protected void ActuallyShowUI() {
		if (Data != null) {
			// Data is replaced by the pooled instance before loading, so later reads of Data see
			// that instance.
			Data = ScriptableObjectsPool.AddScriptableObjectToPool (Data);
			Data.LoadGameData(ManagerSingleton<DataManager>.get.db);
		}

		ManagerSingleton<UIManager>.get.ShowScreen (LaunchScreen);
		if (ManagerSingleton<UIManager>.get.currentScreen != null) {
			UIScreen screen = ManagerSingleton<UIManager>.get.currentScreen;

			screen.SetStartingParam(StartupParam);
			// The cancel target is either the name of the state active before this one or the
			// configured PlayerStateOnCancel.
			screen.SetPlayerStateOnClose(EnableCancel, PreviousStateOnCancel ? ManagerSingleton<GameStateManager>.get.previousState.name : PlayerStateOnCancel);
			screen.DisableStartInput(secondsInputDisabled);
		}
	}

	public override void OnExitImpl () {
		ShowMainCamera();
		ManagerSingleton<UIManager>.get.HideScreen ();
		if (ManagerSingleton<TimeManager>.get != null) {
			ManagerSingleton<TimeManager>.get.TimeScale = ETimeScale.X1;
		}
		npcActionBeforeShowUI.UnlockNPC();
	}

	#endregion


	public override void OnUpdateImpl () {
	}
}
