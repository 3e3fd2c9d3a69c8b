/*
 * Base for interactives that show an interact shortcut when the player enters and run a subclass
 * action when it is pressed. OnEnter refuses entry for an NPC-occupied anchor, a spent one-time
 * use, an existing entry, or failed conditions when no fail dialogue is set. Otherwise it
 * registers the shortcut, which locks input and calls OnExecute. OnExecute may launch the fail
 * dialogue or warp the player to the position anchor before EndExecute runs the action. The
 * has_entered and lockInput flags are shared across these calls and reset by EndExecute, OnExit
 * and OnDisable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelroTia.Dialogues;
using MelroTia.UI;
using UnityEngine.InputSystem;
using MelroTia.Manager;

public abstract class InteractiveContextual : Interactive
{
    [SerializeField]
    private bool ActionCamera = true;

    [SerializeField]
    private CameraType cameraType = CameraType.ActionCam;

    [SerializeField]
    private CustomFilter _filters;

    [SerializeField]
    private DialogueGraph dialogueOnFail;

    [SerializeField]
    private YoutuberID dialogueCharacter;

    [SerializeField]
    private bool requiresItem;

    [SerializeField]
    private bool checkAlsoInBag;

    [SerializeField]
    private List<ItemID> validItems;

    [SerializeField]
    protected LocaleKey literal;

    public bool dissapearShortcutsOnInteraction = true;

    [SerializeField]
    protected PositionAnchor positionAnchor;

    [SerializeField]
    private bool cameraLookThis;

    [SerializeField]
    private GlobalVarCondition globalVarChangeOnInteract;

    [SerializeField]
    private bool destroyOnInteract;

    [SerializeField]
    private GameEvent eventOnExecute;

    [SerializeField]
    public bool onlyOneTime;
    /// <summary>
    /// Set by EndExecute when onlyOneTime is on and never cleared here, so OnEnter refuses for the
    /// rest of this component's life.
    /// </summary>
    private bool onlyOneTimeDone;

    public bool forceIdleState = true;

    protected abstract void ExecuteAction();

    protected virtual void ExecuteEnter() {}

    protected virtual void ExecuteExit() {}

    /// <summary>
    /// True from a successful OnEnter until EndExecute or OnExit, which keeps repeated OnEnter
    /// calls from registering the shortcut twice.
    /// </summary>
    private bool has_entered;

    /// <summary>
    /// Mirrors the last LockInput call, so the shortcut callback ignores presses while an action is
    /// pending and OnDisable knows to release the lock.
    /// </summary>
    private bool lockInput;

    private UIShortcutsPopup _shortcuts;

    private InputAction currentInteractionAction;

    private Action onCompleted;

    public bool activatePresenceExecute;
    public PresenceID presenceId;
    public bool doOncePerScene;
    bool presenceCalled;

    public override void Init()
	{
		has_entered = false;
		lockInput = false;
	}

	/// <summary>
	/// Disabling mid-interaction releases the input lock so the idle state is not left locked.
	/// </summary>
	private void OnDisable()
	{
		has_entered = false;
		if (lockInput)
		{
			LockInput(hasToLock: false);
		}
	}

	private InputAction GetInteractAction()
	{
		return InputManager.inputs.Walking.Interact;
	}

	/// <summary>
	/// Filters receive the current scene, this object and the game time. In equipped mode an item
	/// must be held, and if validItems is non-empty its id must be listed. In bag mode, bag entries
	/// whose id_item matches any listed ItemID as a string are counted; an empty validItems always
	/// passes. Example: validItems [A, B] with only C in the bag gives zero entries and returns
	/// false.
	/// </summary>
	bool IsValid()
	{
		if (!_filters.IsValid(new object[] {
			ManagerSingleton<MelroTia.Manager.SceneManager>.get.currentScene,
			gameObject,
			ManagerSingleton<TimeManager>.get.Time
		}))
		{
			return false;
		}
		if (requiresItem)
		{
			if (!checkAlsoInBag)
			{
				if (ManagerSingleton<PlayerManager>.get.EquippedItem == null)
				{
					return false;
				}
				if (validItems.Count > 0 && !validItems.Contains(ManagerSingleton<PlayerManager>.get.EquippedItem.id))
				{
					return false;
				}
			}
			else
			{
				List<DB.Inventory> bagItems = ManagerSingleton<DataManager>.get.db.Inventory.FillData((DB.Inventory x) => x.space == InventorySpace.Bag && validItems.Find((ItemID y) => y.ToString() == x.id_item) != null);
				if (validItems.Count > 0 && bagItems.Count == 0)
				{
					return false;
				}
			}
		}
		return true;
	}

	public override void OnEnter(Action completed = null)
	{
		if (positionAnchor != null && positionAnchor.IsOccupiedByNPC())
		{
			return;
		}

		if (onlyOneTimeDone)
			return;

		if (has_entered)
			return;

		// With a fail dialogue set, validity is not checked on enter, so the player can still
		// press and get the dialogue from OnExecute.
		if (null == dialogueOnFail && !IsValid())
			return;

		has_entered = true;
		onCompleted = completed;
		_shortcuts = ManagerSingleton<UIManager>.get.popups.ShowPopup(PopupType.UIShortcutButtons) as UIShortcutsPopup;
        if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
        {
            UIShortcutsPopup_keyboard mode = _shortcuts as UIShortcutsPopup_keyboard;
            if (mode != null)
                mode.InitMode(1);
        }
		currentInteractionAction = GetInteractAction();
		// Locks before executing so a second press during the action is ignored by the !lockInput
		// check.
		_shortcuts.ShowShortcut(currentInteractionAction, literal.key, delegate
		{
			if (!lockInput)
			{
				LockInput(true);
				ButtonExecute();
			}
		});
		ExecuteEnter();
	}

	private void ButtonExecute()
	{
		OnExecute();
	}

	public override void OnExecute(Action completed = null)
	{
		ManagerSingleton<SoundManager>.get.PlaySound("onSelectableClick");
		if (forceIdleState && ManagerSingleton<GameStateManager>.get.currentState is GameStateVehicleBase)
		{
			ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
		}
		if (has_entered)
		{
			// This return skips the shortcut hiding, presence and event steps below, and
			// has_entered stays true, so the shortcut can be pressed again after the dialogue.
			if (!IsValid() && dialogueOnFail != null)
			{
				LockInput(hasToLock: false);
				GameStateDialogue.LaunchDialogue(dialogueOnFail, dialogueCharacter);
				return;
			}
			if (positionAnchor != null)
			{
				// Occupation is rechecked at press time; an NPC on the anchor skips the warp but
				// the action still runs.
				positionAnchor.CheckOccupation();
				if (positionAnchor.IsOccupiedByNPC())
				{
					EndExecute();
					return;
				}

				if (ManagerSingleton<PlayerManager>.get.CharacterBase != null)
				{
					ManagerSingleton<PlayerManager>.get.UnEquipItem();

					// An anchor held by something other than an NPC is freed first. EndExecute is
					// the warp's completion callback, so the steps after this block run before the
					// action when the warp is deferred.
					if (positionAnchor.IsOccupied())
					{
						positionAnchor.ForceFree(delegate
						{
							ManagerSingleton<PlayerManager>.get.WarpToPositionAnchor(positionAnchor, true, EndExecute);
						});
					}
					else
					{
						ManagerSingleton<PlayerManager>.get.WarpToPositionAnchor(positionAnchor, true, EndExecute);
					}
				}
				else
				{
					EndExecute();
				}
			}
			else
			{
				EndExecute();
			}
		}
		else
		{
			EndExecute();
		}
		if (_shortcuts != null && dissapearShortcutsOnInteraction)
		{
			_shortcuts.HideShortcut(currentInteractionAction);
			ManagerSingleton<UIManager>.get.popups.HidePopup(PopupType.UIShortcutButtons);
		}

        // presenceCalled belongs to this component, so doOncePerScene limits activation to once
        // per instance.
        if (activatePresenceExecute && (!doOncePerScene || (doOncePerScene && !presenceCalled)))
        {
            PresenceManagerBase<PresenceManagerStandalone>.Get.ActivatePresence(presenceId);
            presenceCalled = true;
        }

		if (eventOnExecute!= null)
        {
            eventOnExecute.Broadcast();
        }
	}

	/// <summary>
	/// Order: action camera, subclass action, global variable change, the OnEnter completion
	/// callback, then state reset and unlock. Destroying the object and marking one-time use come
	/// last, so ExecuteAction still runs on a live object.
	/// </summary>
	private void EndExecute()
	{
		if (ActionCamera)
		{
			// cameraLookThis passes this transform as the look target; otherwise null is passed.
			Transform interactCam = ManagerSingleton<PlayerManager>.get.actionCameraTarget.CalibrateInteractCam((!cameraLookThis) ? null : base.transform, cameraType);
			CameraManager.get.EnableCamera(cameraType, interactCam, interactCam);
		}
		ExecuteAction();
		globalVarChangeOnInteract.ChangeValue();
		if(onCompleted != null)
			onCompleted();
		has_entered = false;
		LockInput(hasToLock: false);
		if (destroyOnInteract && base.gameObject != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		if(onlyOneTime)
		{
			onlyOneTimeDone = true;
		}

	}

	public override void OnExit(Action completed = null)
	{
		// If OnEnter was refused for an NPC-occupied anchor there is nothing to undo.
		if (!has_entered && positionAnchor != null && positionAnchor.IsOccupiedByNPC())
		{
			return;
		}
		has_entered = false;
		LockInput(hasToLock: false);
		if (_shortcuts == null)
		{
			_shortcuts = (ManagerSingleton<UIManager>.get.popups.GetPopup(PopupType.UIShortcutButtons) as UIShortcutsPopup);
		}
		if (_shortcuts != null)
		{
			if (currentInteractionAction != null)
			{
				_shortcuts.HideShortcut(currentInteractionAction);
			}
			ManagerSingleton<UIManager>.get.popups.HidePopup(PopupType.UIShortcutButtons);
		}
		// The follow camera is restored only if the managers exist, game time is at least 1 and
		// the action camera type is still current. A camera the action switched to is therefore
		// kept.
		if (ActionCamera && CameraManager.get != null && ManagerSingleton<SpawnerManager>.get != null && ManagerSingleton<SpawnerManager>.get.Player != null && ManagerSingleton<TimeManager>.get != null && ManagerSingleton<TimeManager>.get.Time.Value >= 1f && CameraManager.get.currentCamera == cameraType)
		{
			CameraManager.get.EnableCamera(CameraType.FollowCam, ManagerSingleton<SpawnerManager>.get.Player.transform, ManagerSingleton<SpawnerManager>.get.Player.transform);
		}
		ExecuteExit();
		if (completed != null)
		{
			completed();
		}
	}

	public void HideShortcut()
	{
		if (_shortcuts == null)
		{
			_shortcuts = (ManagerSingleton<UIManager>.get.popups.GetPopup(PopupType.UIShortcutButtons) as UIShortcutsPopup);
		}
		if (currentInteractionAction != null)
		{
			_shortcuts.HideShortcut(currentInteractionAction);
		}
	}

	/// <summary>
	/// Forwards the lock to the game state manager at low priority, which applies it if the game is
	/// idle.
	/// </summary>
	private void LockInput(bool hasToLock)
	{
		lockInput = hasToLock;
		ManagerSingleton<GameStateManager>.get.LockInputIfIdle(hasToLock, GameStateIdleBase.LockInputPriority.Low);
	}
}
