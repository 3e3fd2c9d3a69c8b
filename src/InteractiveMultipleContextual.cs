/*
 * On enter, shows a shortcut popup with a button for each action that passes its filters. Pressing
 * a button locks input, may walk the player to CharacterDistance from this object, and checks
 * energy in ExecuteInputAction. OnExecute may then warp the player to the position anchor, and
 * EndExecute runs the action and resets state. Inputs that conflict with the shown buttons stay
 * disabled while the popup is up and are re-enabled on completion, exit or disable. _hasEntered,
 * lockInput and _selectedAction carry state across these asynchronous callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using MelroTia.UI;
using System;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.AI;
using Console = MelroTia.Core.Console;
using MelroTia.Dialogues;

public abstract class InteractiveMultipleContextual : Interactive
{
    [SerializeField]
    public ActionData[] _actions = new ActionData[0];
    public bool forceIdleState = true;

    [SerializeField] private PositionAnchor _positionAnchor;
    [SerializeField] private bool _cameraLookThis;
    /// <summary>
    /// ValidAction reads the filter fields to decide whether an action is offered; ExecuteAction
    /// reads the dialogue, event, global-var and presence fields when it runs.
    /// </summary>
    [Serializable]
    public class ActionData
    {
        public InputActionKey ButtonId;
        public bool useAnchor = true;
        public bool onlyEmptyHands = true;
        public LocaleKey Literal;
        public UnityEvent OnExecuteEvent;
        public GlobalVarCondition globalVarChangeOnInteract;
        public float CharacterDistance = 0f;
        public bool isExercise = false;
        public float EnergyCost = 0f;
        public GlobalVarCondition globalVarFilter;
        public bool validOnHeartScenes = false;
        public bool requiresItem = false;
        public ValidItemsFilter validItemsFilter;
        public bool hasItemsFilter => validItemsFilter != null && validItemsFilter.hasItems;
        public bool socialRelationRequired = false;
        public bool customDialogue = false;
        public DialogueGraph dialogueGraph;
        public YoutuberID youtuberID;
        public DialogueEvent dialogueEvent;
        public SocialRelationLevel relationLevel;
        public bool needMissionActive = false;
        public MissionLogic mission;
        public bool activatePresenceExecute = false;
        public PresenceID presenceId;
        public bool doOncePerScene = false;
        /// <summary>
        /// Once set, it blocks later activations when doOncePerScene is on; nothing here resets it.
        /// </summary>
        [HideInInspector] public bool presenceCalled = false;
        public GameEvent eventOnExecute;
    }
    /// <summary>
    /// When this event has persistent listeners, it replaces the default dialogue launch in
    /// ExecuteAction.
    /// </summary>
    [Serializable]
    public class DialogueEvent : UnityEvent<DialogueGraph> { }

    /// <summary>
    /// Conflicts are the actions InputManager.GetConflicts reports for the shown buttons; they stay
    /// disabled while the shortcuts are shown.
    /// </summary>
    protected readonly List<InputAction> _inputActions = new List<InputAction>();
    protected readonly List<InputAction> _conflictActions = new List<InputAction>();
    protected MelroTia.UI.UIShortcutsPopup _shortcuts;
    /// <summary>
    /// _hasEntered blocks re-entry and gates OnExecute; lockInput makes extra presses ignored while
    /// one action is in progress.
    /// </summary>
    private bool _hasEntered;
    private bool lockInput = false;
    private ActionData _selectedAction;
    private Action onCompleted;
    /// <summary>
    /// Set by the keyboard popup; when true, every action is shown on Walking.Interact.
    /// </summary>
    protected bool oneActionMode_keyboard = false;
    private YoutuberID youtuberID;

    /// <summary>
    /// The interactive is available only if the base conditions hold and at least one action passes
    /// ValidAction, so an empty _actions array never makes it available.
    /// </summary>
    protected override bool CheckConditionFlags()
    {
        bool conditionsMet = base.CheckConditionFlags();
        if (conditionsMet)
        {
            bool valid = false;
            foreach (var item in _actions)
            {
                if (ValidAction(item))
                {
                    valid = true;
                    break;
                }
            }
            conditionsMet = valid;
        }
        return conditionsMet;
    }

    /// <summary>
    /// Undoes what OnEnter set up, so a disabled object leaves no conflicts disabled, no input lock
    /// and no shortcut bindings.
    /// </summary>
    void OnDisable()
    {
        _hasEntered = false;
        _selectedAction = null;
        if (lockInput)
            LockInput(false);
        ReactiveConflicts();
        RemoveAllInputActions();
    }
    /// <summary>
    /// A custom dialogue goes to dialogueEvent when it has persistent listeners and to
    /// GameStateDialogue otherwise; a non-dialogue action invokes OnExecuteEvent. The global-var
    /// change, presence and eventOnExecute then apply either way.
    /// </summary>
    protected virtual void ExecuteAction(ActionData action)
    {
        ManagerSingleton<SoundManager>.get.PlaySound(SoundType.onSelectableClick.ToString());
        if (action.customDialogue)
        {
            if (action.dialogueGraph != null)
            {
                if (action.dialogueEvent != null && action.dialogueEvent.GetPersistentEventCount() > 0)
                {
                    action.dialogueEvent.Invoke(action.dialogueGraph);
                }
                else
                {
                    GameStateDialogue.LaunchDialogue(action.dialogueGraph, action.youtuberID);
                }
            }
        }
        else
        {
            if (action.OnExecuteEvent != null)
            {
                action.OnExecuteEvent.Invoke();
            }
        }

        action.globalVarChangeOnInteract.ChangeValue();

        if (action.activatePresenceExecute)
        {
            // With doOncePerScene only the first call activates presence; without it every call
            // does.
            if (action.doOncePerScene && !action.presenceCalled)
            {
                PresenceManagerBase<PresenceManagerStandalone>.Get.ActivatePresence(action.presenceId);
            }
            else if (!action.doOncePerScene)
            {
                PresenceManagerBase<PresenceManagerStandalone>.Get.ActivatePresence(action.presenceId);
            }

            action.presenceCalled = true;
        }

        if (action.eventOnExecute != null)
        {
            action.eventOnExecute.Broadcast();
        }
    }
    /// <summary>
    /// Subclass hooks: ExecuteEnter runs at the end of OnEnter after conflicts are disabled, and
    /// ExecuteExit runs in OnExit before the shortcuts are cleared.
    /// </summary>
    protected virtual void ExecuteEnter()
    {
    }

    protected virtual void ExecuteExit()
    {
    }

    /// <summary>
    /// Takes youtuberID from a StoryNPCController on the same object for the relation display in
    /// OnEnter; without one, the field is left unchanged.
    /// </summary>
    public override void Init()
    {
        StoryNPCController npc = GetComponent<StoryNPCController>();
        if (npc != null)
        {
            youtuberID = npc.youtuberID;
        }
        lockInput = false;
        _hasEntered = false;
    }

    /// <summary>
    /// The global-var filter fails at once; the other checks are combined with AND. Example: if
    /// requiresItem is true and onlyEmptyHands false, an equipped item whose id fails
    /// validItemsFilter makes the action unavailable.
    /// </summary>
    private bool ValidAction(ActionData actionData)
    {
        bool result = true;
        bool resultItem = true;
        bool resultDialogue = true;
        bool validRelation = true;
        bool missionIsActive = true;
        Item item = ManagerSingleton<PlayerManager>.get.EquippedItem;

        if (actionData.globalVarFilter != null)
        {
            if (!actionData.globalVarFilter.CheckConditionFlag())
            {
                return false;
            }
        }

        if (actionData.onlyEmptyHands)
            result = item == null;

        if (actionData.requiresItem)
        {
            resultItem = item != null;
            if (resultItem && actionData.hasItemsFilter)
                resultItem &= actionData.validItemsFilter.IsValid(item.id);
        }

        if (actionData.customDialogue)
            resultDialogue = actionData.dialogueGraph != null;

        if (actionData.socialRelationRequired)
        {
            var personRelation = ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(actionData.youtuberID);

            // A youtuber missing from the database passes; otherwise relationLevel is used as
            // flags and must include the current relation level.
            validRelation = personRelation == null || actionData.relationLevel.HasFlag(personRelation.relation_level);
        }  
        
        if (actionData.needMissionActive)
        {
            // needMissionActive without an assigned mission always fails.
            if (actionData.mission != null)
                missionIsActive = ManagerSingleton<MissionManager>.get.IsActiveMission(actionData.mission); 
            else
                missionIsActive = false;
        }
            
        return result && resultItem && resultDialogue && validRelation && missionIsActive;
    }

    /// <summary>
    /// Returns early if an NPC holds the anchor or the player has already entered. Old conflicts
    /// and bindings are reset, and each valid action gets a button that locks input, relocates the
    /// player and calls ExecuteInputAction. completed runs right away and again later as
    /// onCompleted in EndExecute.
    /// </summary>
    public override void OnEnter(Action completed = null)
    {
        if (_positionAnchor != null && _positionAnchor.IsOccupiedByNPC())
            return;

        if (_hasEntered)
            return;

        _hasEntered = true;

        onCompleted = completed;

        // The popup returned for UIShortcutButtons is used as a UIShortcutsPopup right away.
        _shortcuts = ManagerSingleton<UIManager>.get.popups.ShowPopup(PopupType.UIShortcutButtons) as UIShortcutsPopup;
        
        _shortcuts.gameObject.SetActive(true);

        if (youtuberID != YoutuberID.None)
            _shortcuts.ShowRelation(youtuberID);

        ReactiveConflicts();
        RemoveAllInputActions();
        // Must run before the loop because it sets oneActionMode_keyboard, which the loop reads.
        InitShortcuts_keyboard();
        for (int i = 0; i < _actions.Length; i++)
        {
            if (!ValidAction(_actions[i]))
                continue;

            int capturedIndex = i; // Capture the current value of i
            InputAction inputAction = InputManager.GetInputAction(_actions[capturedIndex].ButtonId);

            // In keyboard one-action mode every valid action is bound to Walking.Interact, so
            // several shortcuts can share that button.
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive && oneActionMode_keyboard)
            {
                inputAction = InputManager.inputs.Walking.Interact;
            }

            if (inputAction != null)
            {
                AddInputAction(inputAction);
                _shortcuts.ShowShortcut(inputAction, _actions[capturedIndex].Literal.key, () =>
                {
                    if (!lockInput)
                    {
                        LockInput(true);
                        RelocatePlayer(_actions[capturedIndex], () =>
                        {
                            ExecuteInputAction(_actions[capturedIndex]);
                        });
                    }
                }, true);
            }
        }

        DeactiveConflicts();
        ExecuteEnter();
        completed?.Invoke();
    }

    /// <summary>
    /// Only for keyboard input with a keyboard popup: the popup picks its mode from the number of
    /// distinct buttons among valid actions, e.g. three actions on two buttons give InitMode(2).
    /// </summary>
    private void InitShortcuts_keyboard()
    {
        if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
        {
            UIShortcutsPopup_keyboard shortcuts = _shortcuts as UIShortcutsPopup_keyboard;
            if (shortcuts != null)
            {
                List<InputAction> actions = new List<InputAction>();
                for (int i = 0; i < _actions.Length; i++)
                {
                    if (!ValidAction(_actions[i]))
                        continue;

                    int capturedIndex = i; // Capture the current value of i
                    InputAction inputAction = InputManager.GetInputAction(_actions[capturedIndex].ButtonId);
                    if (!actions.Exists(x => x == inputAction))
                        actions.Add(inputAction);
                }
                
                oneActionMode_keyboard = shortcuts.InitMode(actions.Count);
            }
        }
    }

    /// <summary>
    /// Skipped only when not entered and an NPC holds the anchor; otherwise it unlocks input,
    /// restores conflicts, clears bindings and hides the popup.
    /// </summary>
    public override void OnExit(Action completed = null)
    {
        if (!_hasEntered && _positionAnchor != null && _positionAnchor.IsOccupiedByNPC())
            return;

        _hasEntered = false;
        LockInput(false);
        ReactiveConflicts();
        ExecuteExit();
        RemoveAllInputActions();
        if (_shortcuts != null && _shortcuts.gameObject != null)
        {
            ManagerSingleton<UIManager>.get.popups.HidePopup(PopupType.UIShortcutButtons);
        }
        completed?.Invoke();
    }

    /// <summary>
    /// Refuses and unlocks if an NPC holds the anchor or the player has not entered. It may force
    /// the Idle state, then warps the player to the anchor, freeing it first, with EndExecute as
    /// callback; with no anchor, or an action that does not use it, EndExecute runs directly.
    /// </summary>
    public override void OnExecute(Action completed = null)
    {
        if (_positionAnchor != null && _positionAnchor.IsOccupiedByNPC())
        {
            LockInput(false);
            return;
        }

        if (!_hasEntered)
        {
            LockInput(false);
            return;
        }

        if(forceIdleState && !(ManagerSingleton<GameStateManager>.get.currentState is GameStateIdle))
            ManagerSingleton<GameStateManager>.get.ChangeGameState(nameof(GameStateIdle)); 

        if (_positionAnchor != null && _selectedAction.useAnchor)
        {
            if (ManagerSingleton<PlayerManager>.get.CharacterBase != null)
            {
                if (_selectedAction != null)
                {
                    // The item stays equipped only when the action requires an item and does not
                    // demand empty hands.
                    if (_selectedAction.onlyEmptyHands || !_selectedAction.requiresItem)
                    {
                        ManagerSingleton<PlayerManager>.get.UnEquipItem();
                    }
                }

                if (_positionAnchor.IsOccupied())
                {
                    _positionAnchor.ForceFree(() =>
                    {
                        ManagerSingleton<PlayerManager>.get.WarpToPositionAnchor(_positionAnchor, true, EndExecute);
                    });
                }      
                else
                {
                    ManagerSingleton<PlayerManager>.get.WarpToPositionAnchor(_positionAnchor, true, EndExecute);
                }
            }
        }
        else
        {
            EndExecute();
        }
    }

    /// <summary>
    /// Exercise actions overwrite EnergyCost with the current exercise cost; if energy is below the
    /// cost, an error notification is queued and input unlocked, otherwise OnExecute continues.
    /// </summary>
    public virtual void ExecuteInputAction(ActionData inputAction)
    {
        Debug.Log("ExecuteInputAction");
        _selectedAction = inputAction;

        if (inputAction.isExercise)
            inputAction.EnergyCost = ManagerSingleton<DataManager>.get.energy.GetEnergyToExercise();

        if (ManagerSingleton<DataManager>.get.energy.CurrentEnergy < inputAction.EnergyCost)
        {
            ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification()
            {
                expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1.0f, // one second expiry
                extra_data = "",
                notification_queue = NotificationQueueType.GameError,
                text = "_error_message_not_enough_energy"
            });

            LockInput(false);
            return;
        }

        OnExecute();
    }

    /// <summary>
    /// Aims the action camera at this object only if _cameraLookThis is set. It re-enables
    /// conflicts, runs the action, clears bindings and fires onCompleted, then resets entry and
    /// lock so the player must enter again to see shortcuts.
    /// </summary>
    private void EndExecute()
    {
        Debug.Log("EndExecute");
        ManagerSingleton<PlayerManager>.get.actionCameraTarget.CalibrateInteractCam(_cameraLookThis? this.transform: null, CameraType.ActionCam);
        ReactiveConflicts();
        ExecuteAction(_selectedAction);
        RemoveAllInputActions();
        onCompleted?.Invoke();
        _hasEntered = false;
        LockInput(false);
    }


    #region Input Management
    /// <summary>
    /// Conflicts matching a shown button by id are dropped so DeactiveConflicts never disables a
    /// button the popup uses.
    /// </summary>
    private void AddInputAction(InputAction action)
    {
        _inputActions.Add(action);

        foreach (InputAction conflict in InputManager.GetConflicts(action, InputActionType.Button))
        {
            _conflictActions.Add(conflict);
        }

        _conflictActions.RemoveAll(x => _inputActions.Exists(y => x.id == y.id));
    }

    private void DeactiveConflicts()
    {
        foreach (InputAction action in _conflictActions)
        {
            action.Disable();
        }
    }

    private void ReactiveConflicts()
    {
        foreach (InputAction action in _conflictActions)
        {
            action.Enable();
        }

        _conflictActions.Clear();
    }

    /// <summary>
    /// The Unity object check also treats a destroyed popup as absent.
    /// </summary>
    private void RemoveAllInputActions()
    {
        if (_shortcuts)
        {
            _shortcuts.ClearAll();
        }
        _inputActions.Clear();
    }
    #endregion


    /// <summary>
    /// Walks the player to a point CharacterDistance from this object, on the side where the player
    /// stands. It skips movement with no player, a distance of zero or less, or in the monocycle
    /// state. With no path it uses the nearest NavMesh point within that distance, or else
    /// continues without moving. Example: player 5 units east, distance 2, target 2 units east.
    /// </summary>
    void RelocatePlayer(ActionData data, Action onComplete)
    {
        if (ManagerSingleton<PlayerManager>.get == null || ManagerSingleton<PlayerManager>.get.Player == null || data.CharacterDistance <= 0 || ManagerSingleton<GameStateManager>.get.currentState is GameStateMonocycle)
        {
            onComplete?.Invoke();
            return;
        }

        Vector3 direction = (ManagerSingleton<PlayerManager>.get.Player.transform.position - transform.position).normalized;
        Vector3 desiredPos = transform.position + direction * data.CharacterDistance;
        NavMeshAgent agent = ManagerSingleton<PlayerManager>.get.Player.GetComponent<NavMeshAgent>();

        NavMeshPath path = new NavMeshPath();

        if (!NavMesh.CalculatePath(ManagerSingleton<PlayerManager>.get.Player.transform.position, desiredPos, NavMesh.AllAreas, path))
        {
            if (NavMesh.SamplePosition(desiredPos, out NavMeshHit hit, data.CharacterDistance, NavMesh.AllAreas))
            {
                Debug.Log($"Player cannot reach the desired position for \"{data.Literal.locale?? "null"}\", but a closest point is reachable inside the NavMesh");
                desiredPos = hit.position;
            }
            else
            {
                Debug.LogError($"Player cannot reach the desired position for \"{data.Literal.locale ?? "null"}\"");
                onComplete?.Invoke();
                return;
            }
        }

        CustomThirdPersonUserControl playerThirdperson = ManagerSingleton<PlayerManager>.get.CustomThirdPersonUserControl;
        Quaternion desiredRot = Quaternion.LookRotation(transform.position - desiredPos);

        // On arrival the pose is snapped exactly, control returns to the player and _hasEntered is
        // set again before continuing.
        playerThirdperson.SetTarget (desiredPos, desiredRot, delegate
        {
            playerThirdperson.transform.position = desiredPos;
            playerThirdperson.transform.rotation = desiredRot;
            direction = new Vector3();
            desiredPos = new Vector3();
            playerThirdperson.SetControlledByPlayer();
            _hasEntered = true;
            onComplete?.Invoke();
        });
    }
    
    /// <summary>
    /// Keeps the local flag and the game state manager's low-priority input lock in step.
    /// </summary>
    void LockInput(bool hasToLock){
        lockInput = hasToLock;
        ManagerSingleton<GameStateManager>.get.LockInputIfIdle(hasToLock, GameStateIdleBase.LockInputPriority.Low);
    }
}
