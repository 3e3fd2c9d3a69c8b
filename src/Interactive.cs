/*
 * Base for trigger-zone components that switch between Out and In. EnterAction and ExitAction do
 * nothing until InitImpl has run; they then invoke the inspector events and, only when the game is
 * idle or the object is a DroneRestrictedArea, change state and call the subclass OnEnter or
 * OnExit. An optional InteractiveGroup is registered on enable and disable and told about state
 * changes. CheckRequeriments combines availability, the heart-scene rule, the enabled flag and a
 * global variable condition that can be inverted.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider))]
public abstract class Interactive : NorsatixInitializer
{
    public enum EState
    {
        Out,
        In
    }

    [TooltipAttribute("If Group is not null then its behaviour will be equals than the toggle groups with their toggles")]
    [SerializeField, Space]
    private InteractiveGroup _group;

    [SerializeField]
    protected UnityEvent OnEnterEvent;

    [SerializeField]
    protected UnityEvent OnExitEvent;

    public bool validOnHeartScenes;
    public EState State { get; private set; }
    [SerializeField]
    GlobalVarCondition globalVarCondition;
    [SerializeField]
    bool invertVarCondition;

    bool isInitialize;
    private void Reset()
    {
        // Only assigns the layer in the editor outside play mode, when the component is added or
        // reset.
        if (Application.isEditor && !Application.isPlaying)
            gameObject.layer = LayerMask.NameToLayer("Interactive");
    }

    void Awake()
    {
    }

    void OnEnable()
    {
        if (_group != null)
        {
            _group.AddInteractive(this);
        }
    }

    void OnDisable()
    {
        if (_group != null)
        {
            _group.RemoveInteractive(this);
        }
    }

    protected override void OnDestroy()
    {
        // Destroying while In first tells the player's Interactor that this collider was exited,
        // then runs ExitAction so the group and subclass see the exit.
        if (this.State == EState.In)
        {
            if (ManagerSingleton<PlayerManager>.get != null && ManagerSingleton<PlayerManager>.get.Player != null)
            {
                Interactor inter = ManagerSingleton<PlayerManager>.get.Interactor;
                if (inter != null)
                {
                    inter.OnTriggerExit(GetComponent<Collider>());
                }
            }
            ExitAction();
        }
        base.OnDestroy();
    }

    protected override void InitImpl()
    {
        isInitialize = true;
        Init();
    }
    public abstract void Init();
    ///Funcion que se ejecuta al entrar un triggerzone
    public void EnterAction(System.Action completed = null)
    {
        if (!isInitialize)
            return;
        if (OnEnterEvent != null)
        {
            // The inspector event fires even when the state gate below blocks the change.
            OnEnterEvent.Invoke();
        }
        if (ManagerSingleton<GameStateManager>.get.IsInIdleState || this.GetType() == typeof(DroneRestrictedArea))
        {
            // The group is told only on a change from Out to In; it exits the other active members
            // first.
            if (_group != null && State != EState.In)
            {
                _group.EnabledInteractive(this);
            }
            State = EState.In;
            OnEnter(completed);
        }
    }

    ///Funcion que se ejecuta al salir un triggerzone
    public void ExitAction(System.Action completed = null)
    {
        if (!isInitialize)
            return;
        if (OnExitEvent != null)
        {
            OnExitEvent.Invoke();
        }
        // Unlike EnterAction, this tolerates a missing GameStateManager.
        if ((ManagerSingleton<GameStateManager>.get != null && ManagerSingleton<GameStateManager>.get.IsInIdleState) || this.GetType() == typeof(DroneRestrictedArea))
        {
            if (_group != null && State != EState.Out)
            {
                _group.DisabledInteractive(this);
            }
            State = EState.Out;
            OnExit(completed);
        }
    }
    public abstract void OnEnter(System.Action completed = null);
    public abstract void OnExit(System.Action completed = null);

    ///Funcion que se ejecuta por defecto al lanzar el trigerzone
    public abstract void OnExecute(System.Action completed = null);
    public bool CheckRequeriments()
    {
        // Availability is set only through UpdateAvailability and starts as true.
        if (!_isAvailable) return false;

        if(ManagerSingleton<GameStateManager>.get.IsInHeartScene && !validOnHeartScenes)
            return false;

        return enabled && CheckConditionFlags();
    }
    protected virtual bool CheckConditionFlags()
    {
        // Works as an exclusive or: the result is the flag when invertVarCondition is false, and
        // its opposite when it is true. Example: flag false with invert true gives true.
        return (globalVarCondition.CheckConditionFlag() && !invertVarCondition ||
               !globalVarCondition.CheckConditionFlag() && invertVarCondition);
    }
    bool _isAvailable = true;
    public void UpdateAvailability(bool isAvailable)
    {
        _isAvailable = isAvailable;
    }
}
