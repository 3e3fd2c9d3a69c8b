/*
 * Base for idle-like game states. Entry resets the input lock and restores camera, HUD, time scale
 * and drone. It then asks PlayerManager to bring the player from an anchor back to walking; in
 * that callback, if this state is still current and the player does not faint, it adds inputs,
 * schedules a trigger check and calls the subclass's OnReallyEnterImp. Shortcut handlers check
 * lockInput, the loading screen and intro variables before switching to other states by name.
 * OnExitImpl undoes the inputs, listener, pending coroutine and indoor time scale set up on entry.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using MelroTia;
using MelroTia.Manager;
using MelroTia.UI;

public abstract class GameStateIdleBase : GameStateBase, IGameEventListener
{
	/// <summary>
	/// Called from OnUnequip once a press has passed its checks.
	/// </summary>
	public abstract void OnReallyUnequip();

	/// <summary>
	/// Runs only inside the walking-restore callback, after inputs are added; subclasses do their
	/// post-entry setup here.
	/// </summary>
	protected abstract void OnReallyEnterImp();

	public override void OnEnterImpl()
	{
		this.ResetLockInput();
		CameraManager.get.ClearTempCameras();
		ManagerSingleton<PlayerManager>.get.HooksManager.DespawnHooks();
		// The HUD is shown only after the user-creation variable is positive.
		if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable("intro_user_creation_complete", 0) > 0)
		{
			ManagerSingleton<UIManager>.get.ShowHUD();
		}
		SceneConfig sceneConfig = ManagerSingleton<SceneManager>.get.sceneConfig;
		if (sceneConfig != null && sceneConfig.sceneStyle == SceneStyle.Indoor)
		{
			// Indoors, time stops or runs depending on StopTimeIndoors. OnExitImpl sets the indoor
			// scale back to X1 either way.
			if (ManagerSingleton<TimeManager>.get.StopTimeIndoors)
			{
				ManagerSingleton<TimeManager>.get.indoorsTimeScale = ETimeScale.X0;
			}
			else
			{
				ManagerSingleton<TimeManager>.get.indoorsTimeScale = ETimeScale.X1;
			}
		}
		ManagerSingleton<TimeManager>.get.TimeScale = ETimeScale.X1;
		this.timeEventDayEnds.AddListener(this);
		if (CameraManager.get != null)
		{
			ManagerSingleton<PlayerManager>.get.SetLookAtCam(false);
			CameraManager.get.DisableCameraControl();
			CameraManager.get.DisableCameraVideoFilter();
			CameraManager.get.EnableCamera(CameraType.FollowCam, ManagerSingleton<SpawnerManager>.get.Player.transform, ManagerSingleton<SpawnerManager>.get.Player.transform, null);
		}
		if (ManagerSingleton<SpawnerManager>.get.Dron != null)
		{
			ManagerSingleton<SpawnerManager>.get.Dron.SetActive(true);
		}
		// The callback can run after other transitions; comparing the current state's name with
		// this one skips setup when another state has taken over.
		ManagerSingleton<PlayerManager>.get.RestoreFromPosAnchorToWalking(delegate()
		{
			ManagerSingleton<PlayerManager>.get.CharacterBase.CancelEmotion(true);
			ManagerSingleton<PlayerManager>.get.RestoreAnimator();
			if (ManagerSingleton<GameStateManager>.get.currentState.name == this.name)
			{
				Dron drone = ManagerSingleton<DataManager>.get.drone.GetDrone();
				if (drone != null)
				{
					drone.MoveInScreen();
				}
				// Past the end-day hour the player faints instead, and neither inputs nor
				// OnReallyEnterImp are set up.
				if (!GameStateIdleBase.CheckFaintPlayer())
				{
					this.AddInputs();
					// ignoreNextTimeInteractives skips exactly one trigger check and then clears
					// itself.
					if (!this.ignoreNextTimeInteractives)
					{
						// The trigger check is deferred with a zero delay on TimeManager's
						// coroutine host. The handle is kept so OnExitImpl can stop it if the
						// state exits first.
						this.checkingTriggers = ManagerSingleton<TimeManager>.get.StartCoroutine(Utils.DelayedFunction(delegate()
						{
							Interactor interactor = ManagerSingleton<PlayerManager>.get.Interactor;
							if (interactor != null)
							{
								interactor.CheckTrigger(true);
							}
							this.checkingTriggers = null;
						}, 0f));
					}
					else
					{
						this.ignoreNextTimeInteractives = false;
					}
					this.OnReallyEnterImp();
				}
			}
		}, false);
	}

	public override void OnUpdateImpl()
	{
		// F12 uses the legacy Input class and still goes through OnShowCheats' checks.
		if (Input.GetKeyDown(KeyCode.F12))
		{
			this.OnShowCheats();
		}
	}

	public override void OnExitImpl()
	{
		this.RemoveInputs();
		ManagerSingleton<PlayerManager>.get.DisableWalking();
		this.timeEventDayEnds.RemoveListener(this);
		// The unequip combo is reset so an unfinished sequence does not carry into the next entry.
		this.timeStartComboCheats = -1f;
		this.countComboCheats = 0;
		if (this.checkingTriggers != null)
		{
			ManagerSingleton<TimeManager>.get.StopCoroutine(this.checkingTriggers);
			this.checkingTriggers = null;
		}
		ManagerSingleton<TimeManager>.get.indoorsTimeScale = ETimeScale.X1;
	}

	public void SetIgnoreNextTimeInteractives(bool ignore)
	{
		this.ignoreNextTimeInteractives = ignore;
	}

	/// <summary>
	/// Needs an exact match and defaults to 0: with value 1, a stored 2 or a missing variable both
	/// give false.
	/// </summary>
	protected static bool IsIntroEnded(string varname, int value = 1)
	{
		return ManagerSingleton<DataManager>.get.db.Variable.GetVariable(varname, 0) == value;
	}

	/// <summary>
	/// A High request always applies; a Low request applies only while the current priority is Low.
	/// After SetLockInput(false, High), priority stays High, so Low requests are ignored until
	/// ResetLockInput or another High call.
	/// </summary>
	public void SetLockInput(bool lockInput, GameStateIdleBase.LockInputPriority lockPriority)
	{
		if (lockPriority == GameStateIdleBase.LockInputPriority.High || this.lockPriority == GameStateIdleBase.LockInputPriority.Low)
		{
			this.lockInput = lockInput;
			this.lockPriority = lockPriority;
		}
	}

	/// <summary>
	/// Called at the start of every entry, so a lock never outlasts the state.
	/// </summary>
	public void ResetLockInput()
	{
		this.lockInput = false;
		this.lockPriority = GameStateIdleBase.LockInputPriority.Low;
	}

	private void OnStartStreaming(InputAction.CallbackContext context)
	{
		if (Mathf.Abs(context.ReadValue<float>()) <= Mathf.Epsilon)
		{
			return;
		}
		this.OnStartStreaming();
	}

	public void OnStartStreaming()
	{
		// Streaming also needs the player unanchored, the streaming feature unlocked and the drone
		// able to record.
		if (this.lockInput || ManagerSingleton<PlayerManager>.get.CharacterBase.isAnchored || UILoading.Get.IsActive || !GameStateIdleBase.IsIntroEnded("intro_interactives_live_streaming_enabled", 1))
		{
			return;
		}
		if (!ManagerSingleton<DataManager>.get.drone.IsFeatureUnlocked(DroneFeature.Streaming))
		{
			return;
		}
		if (!ManagerSingleton<DataManager>.get.drone.CanRecord(true))
		{
			return;
		}
		ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateStremableIRL");
	}

	private void OnTakePhotoSlow(InputAction.CallbackContext context)
	{
		if (Mathf.Abs(context.ReadValue<float>()) <= Mathf.Epsilon)
		{
			return;
		}
		this.ActuallyTakePhoto(PhotoMode.ControlledCapture);
	}

	public void OnTakePhotoSlow()
	{
		this.ActuallyTakePhoto(PhotoMode.ControlledCapture);
	}

	/// <summary>
	/// Configures the photo state with the mode and an empty youtuber list before switching to it.
	/// </summary>
	private void ActuallyTakePhoto(PhotoMode photoMode)
	{
		if (this.lockInput || UILoading.Get.IsActive || !GameStateIdleBase.IsIntroEnded("intro_phone_app_instalife_installed", 1) || !ManagerSingleton<DataManager>.get.drone.CanRecord(true))
		{
			return;
		}
		ManagerSingleton<GameStateManager>.get.GetGameState<GameStateTakePhoto>("GameStateTakePhoto").Initialize(photoMode, new YoutuberID[0]);
		ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateTakePhoto");
	}

	public void OnShowMobile(InputAction.CallbackContext context)
	{
		if (Mathf.Abs(context.ReadValue<float>()) <= Mathf.Epsilon)
		{
			return;
		}
		this.OnShowMobile();
	}

	public void OnShowMobile()
	{
		if (this.lockInput || ManagerSingleton<PlayerManager>.get.CharacterBase.isAnchored || UILoading.Get.IsActive || !GameStateIdleBase.IsIntroEnded("intro_first_edition_complete", 1))
		{
			return;
		}
		ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIMobile");
	}

	public void OnShowInventory(InputAction.CallbackContext context)
	{
		if (Mathf.Abs(context.ReadValue<float>()) <= Mathf.Epsilon)
		{
			return;
		}
		this.OnShowInventory();
	}

	public void OnShowInventory()
	{
		if (this.lockInput || UILoading.Get.IsActive || !GameStateIdleBase.IsIntroEnded("intro_shortcuts_inventory_active", 1))
		{
			return;
		}
		// Any equipped item is unequipped before the inventory opens.
		if (ManagerSingleton<PlayerManager>.get.EquippedItem != null)
		{
			ManagerSingleton<PlayerManager>.get.UnEquipItem();
		}
		ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIInventory");
	}

	/// <summary>
	/// Each accepted press unequips and also counts toward a cheat combo: three presses within one
	/// real second of the first open cheats. Presses at 0.0, 0.4 and 0.8 s open it. A press after
	/// the window resets the count without counting itself, so the next press starts a new
	/// sequence.
	/// </summary>
	private void OnUnequip(InputAction.CallbackContext obj)
	{
		if (Mathf.Abs(obj.ReadValue<float>()) <= Mathf.Epsilon || this.lockInput || UILoading.Get.IsActive)
		{
			return;
		}
		this.OnReallyUnequip();
		if (this.timeStartComboCheats <= 0f)
		{
			this.timeStartComboCheats = Time.realtimeSinceStartup;
			this.countComboCheats = 1;
			return;
		}
		if (Time.realtimeSinceStartup - this.timeStartComboCheats < 1f)
		{
			this.countComboCheats++;
			if (this.countComboCheats >= 3)
			{
				this.OnShowCheats();
				this.timeStartComboCheats = -1f;
				this.countComboCheats = 0;
				return;
			}
		}
		else
		{
			this.timeStartComboCheats = -1f;
			this.countComboCheats = 0;
		}
	}

	/// <summary>
	/// Virtual so the idle state can add its own events after this day-end handling.
	/// </summary>
	public virtual void OnBroadcast(GameEventData data)
	{
		if (this.lockInput)
		{
			return;
		}
		if (data.GetEvent() == this.timeEventDayEnds)
		{
			ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStatePlayAnimFaint");
		}
	}

	private static bool CheckFaintPlayer()
	{
		// Returns true after starting the faint, so the caller stops setting up the idle state.
		if (ManagerSingleton<TimeManager>.get.IsMoreThanEndDayHour())
		{
			ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStatePlayAnimFaint");
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the asset's name.
	/// </summary>
	public string GetObjectName()
	{
		return base.name;
	}

	public void OnShowCheats()
	{
		// Cheats open only when the current channel's name matches a fixed value and the manager
		// reports an idle state.
		if (ManagerSingleton<DataManager>.get.utubeChannel.name != "DEVCHANNEL")
		{
			return;
		}
		if (!ManagerSingleton<GameStateManager>.get.IsInIdleState)
		{
			return;
		}
		ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateCheats");
	}

	public void OnShowMap(InputAction.CallbackContext context)
	{
		// Forwards every callback it gets without reading its value.
		this.OnShowMap();
	}

	public void OnShowMap()
	{
		if (this.lockInput || UILoading.Get.IsActive || !GameStateIdleBase.IsIntroEnded("intro_phone_app_map_installed", 1))
		{
			return;
		}
		// Pending app notifications whose param1 matches a fixed state name are removed before the
		// world map opens.
		ManagerSingleton<NotificationManager>.get.RemoveNotificationQueue(NotificationQueueType.NotificationApp, (DB.Notification n) => n.param1 == "GameStateUIWorldmap", false);
		ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIWorldMap");
	}

	public void OnShowPause(InputAction.CallbackContext context)
	{
		// Without an active controller, pause is ignored while anchored and, for GameStateIdle, in
		// the frame right after leaving an anchor.
		if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
		{
			if (ManagerSingleton<PlayerManager>.get.CharacterBase.isAnchored)
			{
				return;
			}
			GameStateIdle gameStateIdle = this as GameStateIdle;
			if (gameStateIdle != null && gameStateIdle.justExitedAnchor)
			{
				return;
			}
		}
		if (this.lockInput || UILoading.Get.IsActive)
		{
			return;
		}
		if (context.ReadValueAsButton())
		{
			ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIMobileMenu");
		}
	}

	protected virtual void AddInputs()
	{
		// The Walking action map is enabled before its handlers are registered; RemoveInputs
		// leaves the map enabled.
		ManagerSingleton<InputManager>.get.EnableActionMap(InputManager.inputs.Walking);
		ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.Walking.ShowInventory, new Action<InputAction.CallbackContext>(this.OnShowInventory), true);
		ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.Walking.ShowMobile, new Action<InputAction.CallbackContext>(this.OnShowMobile), true);
		ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.Walking.Unequip, new Action<InputAction.CallbackContext>(this.OnUnequip), true);
		ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.Walking.StartStreaming, new Action<InputAction.CallbackContext>(this.OnStartStreaming), true);
		ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.Walking.TakePhoto, new Action<InputAction.CallbackContext>(this.OnTakePhotoSlow), true);
		ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.Walking.ShowMap, new Action<InputAction.CallbackContext>(this.OnShowMap), true);
		ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.Walking.ShowPause, new Action<InputAction.CallbackContext>(this.OnShowPause), true);
	}

	protected virtual void RemoveInputs()
	{
		ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.Walking.ShowInventory, new Action<InputAction.CallbackContext>(this.OnShowInventory), true);
		ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.Walking.ShowMobile, new Action<InputAction.CallbackContext>(this.OnShowMobile), true);
		ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.Walking.Unequip, new Action<InputAction.CallbackContext>(this.OnUnequip), true);
		ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.Walking.StartStreaming, new Action<InputAction.CallbackContext>(this.OnStartStreaming), true);
		ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.Walking.TakePhoto, new Action<InputAction.CallbackContext>(this.OnTakePhotoSlow), true);
		ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.Walking.ShowMap, new Action<InputAction.CallbackContext>(this.OnShowMap), true);
		ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.Walking.ShowPause, new Action<InputAction.CallbackContext>(this.OnShowPause), true);
	}

	[SerializeField]
	private TimeEvent timeEventDayEnds;

	private GameStateIdleBase.LockInputPriority lockPriority;

	/// <summary>
	/// Serialized, so an asset can start locked, though ResetLockInput clears it on every entry.
	/// </summary>
	[SerializeField]
	protected bool lockInput;

	private bool ignoreNextTimeInteractives;

	/// <summary>
	/// Any value of 0 or below means no combo is in progress.
	/// </summary>
	private float timeStartComboCheats = -1f;

	private int countComboCheats;

	/// <summary>
	/// Handle to the pending trigger check, or null when none is queued.
	/// </summary>
	private Coroutine checkingTriggers;

	public enum LockInputPriority
	{
		Low,
		High
	}
}
