/*
 * Runs the player's free-walking state. On entry it may send the player straight back to the last
 * vehicle state. Otherwise it resets its idle tracking and leaves the rest of the setup to the
 * base class, which calls OnReallyEnterImp once the player is walking again. Each frame
 * OnUpdateImpl reads the move input and picks UpdateMovement or UpdateStopped; these share isIdle,
 * lastTimeMove and timeEnterIdleBreak to start a random idle-break animation after the player
 * stands still long enough and to end it after a set time. The shortcut handlers added here sit on
 * top of the base class's handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using MelroTia;
using MelroTia.Dialogues;
using MelroTia.Manager;
using MelroTia.UI;

/// <summary>
/// Made as an asset through the editor menu, so non-serialized fields keep their values on the
/// shared asset between entries; OnEnterImpl resets the idle-tracking ones.
/// </summary>
[CreateAssetMenu(menuName = "Game States/Idle")]
public class GameStateIdle : GameStateIdleBase
{
	[SerializeField]
	private GameEvent onStreamingEnd;

	[SerializeField]
	private GameEvent onPlayerMovementIdle;

	[SerializeField]
	private GameEvent onPlayerMovementMoving;

	[SerializeField]
	private float maxTimeIdleBreak = 5f;

	[SerializeField]
	private GameEvent onChangeHouseLights;

	[SerializeField]
	private DialogueGraph dialogueTheft;

	[SerializeField]
	private ItemEvent UnequippedItemEvent;

	/// <summary>
	/// One entry is picked at random for each break, so the list needs at least one entry whenever
	/// a break can start.
	/// </summary>
	[SerializeField]
	private List<AnimationDefinition> animationIdleBreaks;

	/// <summary>
	/// Seconds a break runs before CanStopAnimIdleBreak ends it, counted from timeEnterIdleBreak.
	/// </summary>
	[SerializeField]
	private float animationIdleBreakDuration;

	private float timeEnterIdleBreak;

	private float lastTimeIdle;

	/// <summary>
	/// True while an idle-break animation plays and walking is disabled; it decides whether
	/// UpdateMovement or UpdateStopped has to undo the break.
	/// </summary>
	private bool isIdle;

	/// <summary>
	/// Cleared at the end of every OnUpdateImpl, so it stays true for one frame at most; the base
	/// OnShowPause reads it to ignore keyboard pause in that frame.
	/// </summary>
	public bool justExitedAnchor;

	/// <summary>
	/// Time of the last frame with move input or anchoring; the stand-still timer for breaks counts
	/// from here.
	/// </summary>
	private float lastTimeMove;

	public override void OnEnterImpl()
	{
		// Goes back to the remembered vehicle only when the scene is outdoor, the previous state
		// exists and was not itself a vehicle state, and nothing is equipped; in that case the
		// base entry below never runs.
		if (GameStateVehicleBase.lastVehicle != null && ManagerSingleton<SceneManager>.get.sceneConfig.sceneStyle == SceneStyle.Outdoor && ManagerSingleton<GameStateManager>.get.previousState != null && !(ManagerSingleton<GameStateManager>.get.previousState is GameStateVehicleBase) && ManagerSingleton<PlayerManager>.get.EquippedItem == null)
		{
			ManagerSingleton<GameStateManager>.get.ChangeGameState(GameStateVehicleBase.lastVehicle.name);
			return;
		}
		// Clearing the vehicle here means this redirect fires once, until lastVehicle is set
		// again.
		GameStateVehicleBase.lastVehicle = null;
		this.lastTimeIdle = 0f;
		this.isIdle = false;
		// Starting the stand-still timer at entry means the first break comes no sooner than
		// maxTimeIdleBreak seconds after entering.
		this.lastTimeMove = Time.time;
		base.OnEnterImpl();
	}

	/// <summary>
	/// Called by the base only after the player is back to walking, has not fainted and has inputs,
	/// so listeners added here match the removals in OnExitImpl.
	/// </summary>
	protected override void OnReallyEnterImp()
	{
		if (ManagerSingleton<DataManager>.get.energy.IsExhaust() || ManagerSingleton<TimeManager>.get.IsMoreThanExhaustHour())
		{
			ManagerSingleton<PlayerManager>.get.EnableWalking();
		}
		this.onStreamingEnd.AddListener(this);
		ManagerSingleton<DataManager>.get.energy.exhaustEvent.AddListener(this);
		if (ManagerSingleton<DataManager>.get.saveGame.theft_Asleep)
		{
			// The coroutine runs on the controller instance, because this asset has no coroutine
			// host of its own.
			NorsatixController.Instance.StartCoroutine(this.TheftAlert());
		}
		this.CheckMonocycleHUDButton(true);
	}

	/// <summary>
	/// Clears the saved flag first, so the alert is used up even when the drone is not fine and
	/// nothing plays. It then waits for the controller to initialize and for idle, turns drone and
	/// player to face each other, and starts the dialogue. Idle is checked again before each step
	/// because the player may leave it during the waits.
	/// </summary>
	private IEnumerator TheftAlert()
	{
		ManagerSingleton<DataManager>.get.saveGame.theft_Asleep = false;
		if (ManagerSingleton<DataManager>.get.saveGame.drone_state == ItemState.Fine)
		{
			yield return Yielder.EndOfFrame;
			while (!NorsatixController.Instance.IsInitialized)
			{
				yield return Yielder.EndOfFrame;
			}
			NorsatixController.Instance.StartCoroutine(Utils.DelayedFunctionWaitForIdle(delegate
			{
				if (ManagerSingleton<GameStateManager>.get.IsInIdleState)
				{
					RotateActionTo.RotateTo(YoutuberID.Drone, YoutuberID.you, null, false);
					RotateActionTo.RotateTo(YoutuberID.you, YoutuberID.Drone, delegate
					{
						if (ManagerSingleton<GameStateManager>.get.IsInIdleState)
						{
							GameStateDialogue.LaunchDialogue(this.dialogueTheft, YoutuberID.Drone, false, null, true);
						}
					}, false);
				}
			}, 0.2f));
		}
		yield break;
	}

	private void OnHouseEdit(InputAction.CallbackContext context)
	{
		// Near-zero readings, such as a released button, are ignored so one press switches state
		// once.
		if (Mathf.Abs(context.ReadValue<float>()) <= Mathf.Epsilon)
		{
			return;
		}
		this.OnHouseEdit();
	}

	public void OnHouseEdit()
	{
		// Blocked while input is locked, during loading, or until the housing shortcut intro
		// variable equals exactly 1; it also needs the player to be at home.
		if (this.lockInput || UILoading.Get.IsActive || !GameStateIdleBase.IsIntroEnded("intro_shortcuts_housing_active", 1))
		{
			return;
		}
		if (!ManagerSingleton<SceneManager>.get.InHome)
		{
			return;
		}
		ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateHouseEdit");
	}

	public void OnDanceMenu(InputAction.CallbackContext context)
	{
		if (this.lockInput || ManagerSingleton<PlayerManager>.get.CharacterBase.isAnchored || UILoading.Get.IsActive || !context.ReadValueAsButton())
		{
			return;
		}
		if (!GameStateIdleBase.IsIntroEnded("intro_shortcuts_dance_active", 1))
		{
			return;
		}
		// With no unlocked dances there is nothing to show, so the menu does not open.
		if (ManagerSingleton<DataManager>.get.db.DancesUnlocked.Fill().Count <= 0)
		{
			return;
		}
		if (ManagerSingleton<PlayerManager>.get.EquippedItem != null)
		{
			ManagerSingleton<PlayerManager>.get.UnEquipItem();
		}
		// Walking inputs and walking are taken away while the radial menu is open; OnDanceCancel
		// gives both back, so the two must stay paired.
		base.RemoveInputs();
		ManagerSingleton<PlayerManager>.get.DisableWalking();
		(ManagerSingleton<UIManager>.get.popups.ShowPopup(PopupType.UIRadialMenu) as UIDancingMenuPopup).ShowMenu(delegate(DB.Dances dance)
		{
			Debug.Log("UIDancingMenuPopup finished. Do nothing");
		});
		// The cancel binding is the path registered here for closing the menu and restoring
		// walking.
		ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.UI.CancelClick, new Action<InputAction.CallbackContext>(this.OnDanceCancel), true);
	}

	public void OnDanceCancel(InputAction.CallbackContext context)
	{
		if (!context.ReadValueAsButton())
		{
			return;
		}
		ManagerSingleton<UIManager>.get.popups.HidePopup(PopupType.UIRadialMenu);
		// The handler unregisters itself, so a later cancel press does nothing until the menu
		// opens again.
		ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.CancelClick, new Action<InputAction.CallbackContext>(this.OnDanceCancel), true);
		// Calls the overridden AddInputs, so this class's handlers come back along with the base
		// ones.
		base.AddInputs();
		ManagerSingleton<PlayerManager>.get.EnableWalking();
	}

	public override void OnUpdateImpl()
	{
		base.OnUpdateImpl();
		// While anchored, lastTimeMove keeps being refreshed, so the break timer starts fresh once
		// the anchor is released.
		if (ManagerSingleton<PlayerManager>.get.CharacterBase.isAnchored)
		{
			this.lastTimeMove = Time.time;
		}
		// Idle-break logic runs only when the player is neither anchored nor heading to an anchor
		// position.
		if (!ManagerSingleton<PlayerManager>.get.CharacterBase.isAnchored && ManagerSingleton<PlayerManager>.get.CharacterBase.desiredPositionAnchor == null)
		{
			// The Waiting phase means no move input is active, so it counts as stopped. Otherwise
			// any non-zero stick component counts as moving: (0, -0.2) sums to 0.2.
			if (InputManager.inputs.Walking.Move.phase != InputActionPhase.Waiting)
			{
				Vector2 moveInput = InputManager.inputs.Walking.Move.ReadValue<Vector2>();
				if (Mathf.Abs(moveInput.x) + Mathf.Abs(moveInput.y) > 0f)
				{
					this.UpdateMovement();
				}
				else
				{
					this.UpdateStopped();
				}
			}
			else
			{
				this.UpdateStopped();
			}
		}
		this.justExitedAnchor = false;
	}

	/// <summary>
	/// Ends a running break at once when input arrives, then refreshes lastTimeMove, so standing
	/// still is timed from the last frame that had move input.
	/// </summary>
	private void UpdateMovement()
	{
		if (this.isIdle)
		{
			ManagerSingleton<PlayerManager>.get.RestoreAnimator();
			if (this.onPlayerMovementMoving != null)
			{
				this.onPlayerMovementMoving.Broadcast();
			}
			ManagerSingleton<PlayerManager>.get.EnableWalking();
			ManagerSingleton<PlayerManager>.get.CharacterBase.PlayGrounded();
			this.isIdle = false;
		}
		this.lastTimeMove = Time.time;
	}

	/// <summary>
	/// Example with maxTimeIdleBreak 5 and a break duration of 3: last move at t=10, the break
	/// starts on the first stopped frame at t≥15, ends at t≥18, and resetting lastTimeMove to 18
	/// makes the next break possible at t≥23.
	/// </summary>
	private void UpdateStopped()
	{
		if (!this.isIdle)
		{
			if (this.CanStartAnimIdleBreak())
			{
				this.isIdle = true;
				if (this.onPlayerMovementIdle != null)
				{
					this.onPlayerMovementIdle.Broadcast();
				}
				this.timeEnterIdleBreak = Time.time;
				ManagerSingleton<PlayerManager>.get.DisableWalking();
				// Random.Range with ints excludes its upper bound, so every index from 0 to
				// Count-1 can be picked; the animation goes onto the player's animator in the
				// variant for the saved youtuber's sex.
				this.animationIdleBreaks[UnityEngine.Random.Range(0, this.animationIdleBreaks.Count)].ReplaceAnimatorAndPlay(ManagerSingleton<PlayerManager>.get.animator, ManagerSingleton<DataManager>.get.youtuber.sex);
			}
		}
		else if (this.CanStopAnimIdleBreak())
		{
			ManagerSingleton<PlayerManager>.get.RestoreAnimator();
			ManagerSingleton<PlayerManager>.get.EnableWalking();
			ManagerSingleton<PlayerManager>.get.CharacterBase.PlayGrounded();
			this.isIdle = false;
			this.lastTimeMove = Time.time;
		}
	}

	/// <summary>
	/// When lastVehicle is set, exit only clears it; base teardown and listener removal run only
	/// when it is null.
	/// </summary>
	public override void OnExitImpl()
	{
		this.CheckMonocycleHUDButton(false);
		if (GameStateVehicleBase.lastVehicle == null)
		{
			base.OnExitImpl();
			this.onStreamingEnd.RemoveListener(this);
			ManagerSingleton<DataManager>.get.energy.exhaustEvent.RemoveListener(this);
			return;
		}
		GameStateVehicleBase.lastVehicle = null;
	}

	public override void OnReallyUnequip()
	{
		// The unequip event is broadcast, if assigned, before the item is actually removed.
		this.UnequippedItemEvent?.Broadcast();
		ManagerSingleton<PlayerManager>.get.UnEquipItem();
	}

	public override void OnBroadcast(GameEventData data)
	{
		// While input is locked, every broadcast is ignored, including the base class's day-end
		// handling.
		if (this.lockInput)
		{
			return;
		}
		base.OnBroadcast(data);
		if (data.GetEvent() == this.onStreamingEnd)
		{
			// The end of streaming hides the current screen and brings the HUD back.
			ManagerSingleton<UIManager>.get.HideScreen();
			ManagerSingleton<UIManager>.get.ShowHUD();
			return;
		}
		if (data.GetEvent() == ManagerSingleton<DataManager>.get.energy.exhaustEvent)
		{
			ManagerSingleton<PlayerManager>.get.EnableWalking();
		}
	}

	public void OnChangeHouseLights(InputAction.CallbackContext context)
	{
		this.onChangeHouseLights.Broadcast();
	}

	public void OnActiveMonocycle(InputAction.CallbackContext context)
	{
		if (Mathf.Abs(context.ReadValue<float>()) <= Mathf.Epsilon)
		{
			return;
		}
		this.OnActiveMonocycle();
	}

	/// <summary>
	/// Blocked while locked, during loading, in an indoor scene, or while the player is missing or
	/// picking up an item.
	/// </summary>
	public void OnActiveMonocycle()
	{
		if (this.lockInput || UILoading.Get.IsActive || (ManagerSingleton<SceneManager>.get != null && ManagerSingleton<SceneManager>.get.sceneConfig != null && ManagerSingleton<SceneManager>.get.sceneConfig.sceneStyle == SceneStyle.Indoor) || (ManagerSingleton<PlayerManager>.get == null || ManagerSingleton<PlayerManager>.get.CharacterBase == null || ManagerSingleton<PlayerManager>.get.CharacterBase.isPickingAnItem))
		{
			return;
		}
		GameStateMonocycle.MonocycleState monocycleState = GameStateMonocycle.GetMonocycleState();
		if (monocycleState == GameStateMonocycle.MonocycleState.Available)
		{
			// Available and GonnaBreak both enter the monocycle state. Broken only posts an error
			// notice that expires one unit of TimeManager time later. Any other state does
			// nothing.
			ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateMonocycle");
		}
		else if (monocycleState == GameStateMonocycle.MonocycleState.GonnaBreak)
		{
			ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateMonocycle");
		}
		if (monocycleState == GameStateMonocycle.MonocycleState.Broken)
		{
			ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
			{
				expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1f,
				extra_data = "",
				notification_queue = NotificationQueueType.GameError,
				text = "_drone_dialogue_unicycle_broken"
			}, true);
		}
	}

	/// <summary>
	/// Only touches the HUD button when the monocycle is unlocked and the scene is outdoor; it is
	/// shown on real entry and hidden on exit.
	/// </summary>
	private void CheckMonocycleHUDButton(bool shouldBeActive)
	{
		if (GameStateMonocycle.IsMonocycleUnlocked() && ManagerSingleton<UIManager>.get != null && ManagerSingleton<UIManager>.get.uiHUD != null && ManagerSingleton<SceneManager>.get != null && ManagerSingleton<SceneManager>.get.sceneConfig != null && ManagerSingleton<SceneManager>.get.sceneConfig.sceneStyle == SceneStyle.Outdoor)
		{
			ManagerSingleton<UIManager>.get.uiHUD.ShowEquipMonocyle(shouldBeActive);
		}
	}

	private bool CanStartAnimIdleBreak()
	{
		// A break also needs energy not to be exhausted and nothing equipped, so an exhausted or
		// item-holding player never plays one.
		return !this.isIdle && !ManagerSingleton<DataManager>.get.energy.IsExhaust() && Time.time - this.lastTimeMove >= this.maxTimeIdleBreak && ManagerSingleton<PlayerManager>.get.EquippedItem == null;
	}

	private bool CanStopAnimIdleBreak()
	{
		return Time.time - this.timeEnterIdleBreak >= this.animationIdleBreakDuration;
	}

	/// <summary>
	/// Base handlers are registered first, then the idle-only ones.
	/// </summary>
	protected override void AddInputs()
	{
		base.AddInputs();
		ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.Walking.HouseEdit, new Action<InputAction.CallbackContext>(this.OnHouseEdit), true);
		ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.Walking.ChangeHouseLights, new Action<InputAction.CallbackContext>(this.OnChangeHouseLights), true);
		ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.Walking.HouseEdit, new Action<InputAction.CallbackContext>(this.OnActiveMonocycle), true);
	}

	/// <summary>
	/// Each removal builds a delegate with the same target and method as its registration, and such
	/// delegates compare equal in C#.
	/// </summary>
	protected override void RemoveInputs()
	{
		base.RemoveInputs();
		ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.Walking.HouseEdit, new Action<InputAction.CallbackContext>(this.OnHouseEdit), true);
		ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.Walking.ChangeHouseLights, new Action<InputAction.CallbackContext>(this.OnChangeHouseLights), true);
		ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.Walking.HouseEdit, new Action<InputAction.CallbackContext>(this.OnActiveMonocycle), true);
	}
}
