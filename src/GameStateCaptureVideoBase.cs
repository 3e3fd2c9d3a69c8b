/*
 * Shared base for video capture states. On entry it may force-unlock a temporary screenplay, hides
 * the "Dron" scene object, caches the main camera, hides the HUD, stops walking and sets the
 * TimeManager scale to X0. UI input is set up 0.1 s later. Exit reverses these steps, clears the
 * temporary screenplay and stops every coroutine on the shared controller. Subclasses extend input
 * handling through SetupInput, UnsetupInput and OnCancel, and call ShowUIDron to show the capture
 * screen for the current phase in videoData.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using MelroTia.UI;

public class GameStateCaptureVideoBase : GameStateBase, IGameEventListener
{
	[SerializeField]
	private UICaptureVideo iuDronPrefab;

	[SerializeField]
	public VideoCreationData videoData;

	[SerializeField]
	protected bool canCancel;

	/// <summary>
	/// Treated as one-shot: it is force-unlocked on entry, locked again on exit and then set to
	/// null.
	/// </summary>
	public Screenplay unlockTmpScreenplay;

	protected Camera cam;

	protected GameObject dron;

	protected UICaptureVideo uiDron;

	public override void OnEnterImpl()
	{
		if (unlockTmpScreenplay != null)
		{
			UnlockableTrees.ScreenplayNodeData screenplayNode = DataManager.instance.ScreenplayTrees.GetScreenplayNode(unlockTmpScreenplay, initTree: false);
			if (screenplayNode != null)
			{
				screenplayNode.SetUnlockForced(unlock: true);
			}
		}
		dron = ReferencesManager.GetObject("Dron");
		if (dron != null)
		{
			dron.SetActive(value: false);
		}
		cam = CameraManager.instance.GetMainCamera();
		ManagerSingleton<UIManager>.instance.HideHUD();
		ManagerSingleton<PlayerManager>.instance.DisableWalking();
		// The delayed setup checks that this state is still current, so input is not registered
		// for a state left within the 0.1 s.
		NorsatixController.Instance.StartCoroutine(Utils.DelayedFunction(delegate
		{
			if (ManagerSingleton<GameStateManager>.instance != null && ManagerSingleton<GameStateManager>.instance.currentState == this)
			{
				SetupInput();
			}
		}, 0.1f));
		if (ManagerSingleton<TimeManager>.instance != null)
		{
			ManagerSingleton<TimeManager>.instance.TimeScale = ETimeScale.X0;
		}
		// Only the poses subclass announces that recording has started.
		if (this is GameStateCaptureVideoPoses)
		{
			DataManager.instance.videosQueue.videoStartRecording?.Broadcast();
		}
	}

	protected virtual void SetupInput()
	{
		ManagerSingleton<InputManager>.instance.EnableActionMap(InputManager.inputs.UI);
		if (canCancel)
		{
			ManagerSingleton<InputManager>.instance.RegisterInputAction(InputManager.inputs.UI.Cancel, OnCancel);
		}
	}

	/// <summary>
	/// Mirrors SetupInput: the cancel handler is removed only when canCancel allowed it to be
	/// registered.
	/// </summary>
	protected virtual void UnsetupInput()
	{
		if (canCancel)
		{
			ManagerSingleton<InputManager>.instance.RemoveInputAction(InputManager.inputs.UI.Cancel, OnCancel);
		}
	}

	/// <summary>
	/// With no callback given, keyboard cancel calls OnCancel with a default callback context.
	/// </summary>
	protected void ShowUIDron(System.Action onCancel_keyboard = null)
	{
		if (onCancel_keyboard == null)
		{
			onCancel_keyboard = delegate
			{
				OnCancel(default(InputAction.CallbackContext));
			};
		}
		ManagerSingleton<UIManager>.instance.ShowScreen(iuDronPrefab);
		// The cast gives null when the current screen is not a UICaptureVideo.
		uiDron = ManagerSingleton<UIManager>.instance.currentScreen as UICaptureVideo;
		uiDron.ChangePhase(videoData.capturePhase, onCancel_keyboard);
	}

	protected virtual void OnCancel(InputAction.CallbackContext obj)
	{
		// Skips the change when already in GameStateIdle.
		if (ManagerSingleton<GameStateManager>.instance.currentState.name != "GameStateIdle")
		{
			ManagerSingleton<GameStateManager>.instance.ChangeGameState("GameStateIdle");
		}
	}

	public override void OnExitImpl()
	{
		if (unlockTmpScreenplay != null)
		{
			UnlockableTrees.ScreenplayNodeData screenplayNode = DataManager.instance.ScreenplayTrees.GetScreenplayNode(unlockTmpScreenplay, initTree: false);
			if (screenplayNode != null)
			{
				screenplayNode.SetUnlockForced(unlock: false);
			}
			unlockTmpScreenplay = null;
		}
		if (dron != null)
		{
			dron.SetActive(value: true);
		}
		UnsetupInput();
		// This also stops the pending delayed input setup and any other coroutine started on the
		// shared controller, such as the delayed switch to the prepare state.
		NorsatixController.Instance.StopAllCoroutines();
		ManagerSingleton<UIManager>.instance.HideScreen();
		if (ManagerSingleton<TimeManager>.instance != null)
		{
			ManagerSingleton<TimeManager>.instance.TimeScale = ETimeScale.X1;
		}
	}

	public override void OnUpdateImpl()
	{
	}

	public string GetObjectName()
	{
		return base.name;
	}

	public virtual void OnBroadcast(GameEventData data)
	{
	}
}
