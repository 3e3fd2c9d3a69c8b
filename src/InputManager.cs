/*
 * Wraps the Input System in a singleton manager that owns the generated Inputs object and switches
 * between action maps. It records every started and performed handler attached through it, keyed
 * by action, so handlers can be detached, frozen and reattached. Switching between keyboard/mouse
 * and gamepad enables and disables devices and rebuilds Inputs. The registered handlers and the
 * active map are then carried over to the new actions. Device connect and remove events re-check
 * the controller setting, refresh icons and broadcast game events. Each update can also pick
 * whichever of several gamepads is in use. Touch helpers turn finger drags into signed movement
 * between -1 and 1 and track one joystick and one finger.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using MelroTia;

public class InputManager : ManagerSingleton<InputManager>
{
    /// <summary>
    /// Mirrors the handlers attached through this class, so it must stay in step with the real
    /// event subscriptions; each key is an action from the current inputs.
    /// </summary>
    public readonly Dictionary<InputAction, InputCallbacks> _callbacks = new ();
    /// <summary>
    /// Copies of handler lists taken by FreezeInputActions; UnfreezeInputActions reattaches them
    /// and then empties this dictionary.
    /// </summary>
    public readonly Dictionary<InputAction, InputCallbacks> _frozenCallbacks = new ();
    /// <summary>
    /// Ids of the maps that were enabled when PauseInputs or DisableAllActionMaps last ran;
    /// RestoreInputs re-enables exactly these.
    /// </summary>
    private readonly List<Guid> _activeMapIds = new ();
    /// <summary>
    /// Lower-cased manufacturer of the gamepad last picked in OnUpdate. It is reset to this
    /// sentinel on every device change, so the next pick always counts as a change.
    /// </summary>
    private string currentGamepad = "emptydevice";
    /// <summary>
    /// -1 means no finger is tracked.
    /// </summary>
    public int currentFingerID = -1;

    /// <summary>
    /// Holds the started and performed handlers for one action; a null constructor argument leaves
    /// the matching list empty.
    /// </summary>
    public class InputCallbacks
    {
        public List<Action<InputAction.CallbackContext>> StartedActions;
        public List<Action<InputAction.CallbackContext>> PerformedActions;

        public InputCallbacks(Action<InputAction.CallbackContext> started, Action<InputAction.CallbackContext> performed, Action<InputAction.CallbackContext> canceled)
        {
            StartedActions = new List<Action<InputAction.CallbackContext>>();
            PerformedActions = new List<Action<InputAction.CallbackContext>>();
            if (started != null)
            {
                StartedActions.Add(started);

            }
            if (performed != null)
            {
                PerformedActions.Add(performed);
            }
        }
    }

    public static Inputs inputs;
    /// <summary>
    /// Only EnableChangeDevice sets this; while it is false, device changes do not re-run
    /// CheckEnableController.
    /// </summary>
    private bool canChangeController = false; // Flag used to avoid having to set the Controller option by hand

    [SerializeField]
    public GenericEvent currentDeviceChanged;
    /// <summary>
    /// The pending delayed map switch. EnableActionMap stops it before scheduling another, so only
    /// the latest request is applied.
    /// </summary>
    private Coroutine enableActionMapCoroutine;
    [SerializeField] private GameSettings gameSettings; 

    public bool ControllerActive { get; private set; } = false; //for mouse/controller input
    public bool CanChangeController => canChangeController;
    public InputActionMap ActiveMap => activeMap;
    private InputActionMap activeMap = null;

    [Header("Mobile")]
    [Range(0.1f, 1f)]
    public float percentageOfScreenForMaxMovementRange;
    /// <summary>
    /// Drag distance in pixels that counts as full movement; InitializeImpl sets it.
    /// </summary>
    private float maxTouchInputRange = 0;
    
    [Space]
    public GameEvent deviceLostEvent;
    public GameEvent deviceRegainedEvent;

    /// <summary>
    /// SetCurrentStaticJoystick sets these four fields. ClearCurrentJoystick resets only the type
    /// and leaves position, range and canvas size as they were.
    /// </summary>
    [HideInInspector] public JoystickType currentJoystick = JoystickType.None;
    [HideInInspector] public Vector2 currentJoystickPos = Vector2.zero;
    [HideInInspector] public float currentJoystickRange = 0;
    [HideInInspector] public Vector2 currentParentCanvas = Vector2.zero;

    public static InputAction GetInputAction(InputActionKey actionKey, bool checkEnableMap = true)
    {
        // Returns the first action whose map name and action name both match the key. With
        // checkEnableMap true, actions in disabled maps are skipped, so the result is null while
        // the map is off. The result is also null before inputs is built or when nothing matches.
        if (inputs == null || actionKey == null) return null;
        foreach (InputAction action in inputs)
        {
            // It has to be enabled, or at least its input map
            if ((action.actionMap.enabled || !checkEnableMap) &&
                action.actionMap.name.CompareTo(actionKey.Map) == 0 &&
                action.name.CompareTo(actionKey.Action) == 0)
            {
                return action;
            }
        }
        return null;
    }
    /// <summary>
    /// Collects the other enabled actions of the given type that share at least one resolved
    /// control path with action. Action itself is excluded by id. Example: if two button actions
    /// both resolve to the same keyboard key path, the other one is returned.
    /// </summary>
    public static List<InputAction> GetConflicts(InputAction action, InputActionType type = InputActionType.Button)
    {
        List<InputAction> result = new();
        if (inputs == null || action == null) return result;

        // Get all controls from the action
        List<InputControl> controlsFromAction = new(action.controls);
        Guid id = action.id;

        foreach (InputAction a in inputs)
        {
            // They must be the same type and enabled
            if (a.type == type && a.enabled && a.id != id)
            {
                // Get all control from the input we are comparing with
                List<InputControl> controlsFromInput = new(a.controls);
                bool foundConflict = false;

                // Check if any controls refers to the same device
                for (int i = 0; !foundConflict && i < controlsFromAction.Count; i++)
                {
                    // Get the device
                    for (int j = 0; j < controlsFromInput.Count; j++)
                    {
                        // If one name matches another, there is a conflict so we removed it from the active list
                        if (string.CompareOrdinal(controlsFromAction[i].path, controlsFromInput[j].path) == 0)
                        {
                            result.Add(a);
                            foundConflict = true;
                            break;
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// With enabled true, the current gamepad is disabled and the current keyboard and mouse are
    /// enabled; with false, the reverse. Inputs is then rebuilt, and the handlers and active map
    /// move onto the new actions. Only the current device of each kind is touched.
    /// </summary>
    public void SetKeyboard(bool enabled)
    {
        // Set the controller option in the Game Settings
        ControllerActive = !enabled;
        
        // Disable and Enable the needed devices
        if (enabled)
        {
            if (Gamepad.current != null)
            {
                DisableDevice(Gamepad.current.deviceId);
            }
            if (Keyboard.current != null)
            {
                EnableDevice(Keyboard.current.deviceId, false); // False to not disable Mouse (or if mouse handle by keyboard backend)
            }
            if (Mouse.current != null)
            {
                EnableDevice(Mouse.current.deviceId, false); // False to not disable Mouse (or if mouse handle by keyboard backend)
            }
        }
        else
        {
            if (Keyboard.current != null)
            {
                DisableDevice(Keyboard.current.deviceId);
            }
            if (Mouse.current != null)
            {
                DisableDevice(Mouse.current.deviceId);
            }
            if (Gamepad.current != null)
            {
                EnableDevice(Gamepad.current.deviceId, false); // False to not disable Mouse (or device which handle by keyboard backend)
            }
        }
        // Reload inputs
        Guid? previousMapId = activeMap?.id;
        // Held frozen entries must be copied first, because FreezeInputActions clears
        // _frozenCallbacks and refills it from _callbacks.
        List<KeyValuePair<InputAction, InputCallbacks>> heldFrozen = new(_frozenCallbacks);
        // This detaches every handler from the old actions and stores copies in _frozenCallbacks,
        // still keyed by the old actions.
        FreezeInputActions();
        inputs?.Dispose();
        inputs = new Inputs();
        // Register the callbacks again (RegisterInputAction takes a replaced action for the new one), keep those a popup holds frozen under it, and move the active map onto the new actions
        _callbacks.Clear();
        UnfreezeInputActions();
        // Held entries go back unchanged under their old keys; a later UnfreezeInputActions still
        // reaches the new actions through CurrentAction.
        foreach (KeyValuePair<InputAction, InputCallbacks> keyValuePair in heldFrozen)
        {
            _frozenCallbacks.Add(keyValuePair.Key, keyValuePair.Value);
        }
        // If no map was active, or the id is not found, activeMap becomes null and no map is
        // enabled here.
        activeMap = previousMapId.HasValue ? inputs.asset.FindActionMap(previousMapId.Value) : null;
        if (activeMap != null && !activeMap.enabled)
        {
            activeMap.Enable();
        }
        if (UIManager.get != null)
        {
            UIManager.get.RefreshEventSystemInputs();
        }
    }

    /// <summary>
    /// Builds inputs, subscribes to device changes and requests the first map as the active one.
    /// After a 0.1 s delay it applies the controller setting, and only then does it report
    /// completion.
    /// </summary>
    protected override void InitializeImpl(Action _onFinished)
    {
        #region Mobile
        inputs = new Inputs();

        // Subscribe to handle when change gamepad between others
        InputSystem.onDeviceChange += InputSystem_onDeviceChange;

        // Actions initialization
        EnableActionMap(inputs.asset.actionMaps[0]);
        // Example: a display width of 1920 with a percentage of 0.5 gives 960 pixels for full
        // movement.
        maxTouchInputRange = Screen.currentResolution.width * percentageOfScreenForMaxMovementRange;
        #endregion

        StartCoroutine(Utils.DelayedFunction(() =>
        {
            CheckEnableController();
            _onFinished?.Invoke();
        }, 0.1f));
    }

    public void EnableChangeDevice()
    {
        canChangeController = true;
    }

    /// <summary>
    /// Gamepad mode is used only when the setting asks for a controller and a gamepad is present;
    /// otherwise the mouse is enabled again. ControllerActive is not changed here.
    /// </summary>
    public void CheckEnableController()
    {
        bool setSetting = gameSettings.CurrentController == GameSettings.GameController.Controller;
        bool controllerConnected = Gamepad.current != null;
        bool enableControllerBool = setSetting && controllerConnected;
        EnableController(enableControllerBool);
    }

    /// <summary>
    /// With no manager instance, the gamepad branch runs. A key counts only if it was pressed this
    /// frame. Mouse and gamepad buttons count while held, so a held mouse button returns true on
    /// every frame.
    /// </summary>
    public static bool AnyControllerButtonPress()
    {
        if (get != null && !get.ControllerActive)
        {
            if (Keyboard.current is not null && Keyboard.current.anyKey.wasPressedThisFrame)
            {
                return true;
            }
            if (Mouse.current is not null)
            {
                foreach (InputControl control in Mouse.current.allControls)
                {
                    if (control is ButtonControl { isPressed: true })
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        else
        {
            if (Gamepad.current is not null)
            {
                foreach (InputControl control in Gamepad.current.allControls)
                {
                    if (control is ButtonControl { isPressed: true })
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Toggles the mouse through UIManager. Passing activeMap makes EnableActionMap stop any
    /// pending map switch and return without changing maps.
    /// </summary>
    private void EnableController(bool enableController)
    {
        if (enableController)
        {
            UIManager.get.DisableMouse();
        }
        else
        {
            UIManager.get.EnableMouse();
        }
        EnableActionMap(activeMap);
    }

    /// <summary>
    /// Detaches every recorded handler and then clears the registry. The loops run backwards
    /// because each removal shrinks the list being walked. base.EndManager clears the singleton
    /// reference.
    /// </summary>
    public override void EndManager()
    {
        base.EndManager();
        InputSystem.onDeviceChange -= InputSystem_onDeviceChange;

        foreach (KeyValuePair<InputAction, InputCallbacks> keyValuePair in _callbacks)
        {
            if (keyValuePair.Value != null)
            {
                for (int i = keyValuePair.Value.StartedActions.Count - 1; i >= 0; i--)
                {
                    RemoveInputAction(keyValuePair.Key, keyValuePair.Value.StartedActions[i], false);
                }

                for (int i = keyValuePair.Value.PerformedActions.Count - 1; i >= 0; i--)
                {
                    RemoveInputActionPerformed(keyValuePair.Key, keyValuePair.Value.PerformedActions[i]);
                }

                keyValuePair.Value.StartedActions.Clear();
                keyValuePair.Value.PerformedActions.Clear();
            }
        }

        _callbacks.Clear();
    }

    /// <summary>
    /// Every change kind resets currentGamepad, even kinds that only get logged here. Only Added,
    /// Reconnected and Removed trigger further handling.
    /// </summary>
    private void InputSystem_onDeviceChange(InputDevice device, InputDeviceChange change)
    {
        currentGamepad = "emptydevice";
        Debug.Log($"{device.name} {change}");
        switch (change)
        {
            case InputDeviceChange.Added:
            case InputDeviceChange.Reconnected:
                DeviceRegainedInput();
                break;
            case InputDeviceChange.Removed:
                DeviceLostInput();
                break;
        }
    }

    /// <summary>
    /// Schedules a switch to map. When the delayed function runs, the map in inputs with the same
    /// id becomes activeMap and is enabled, and every other enabled map is disabled and disposed. A
    /// request for the map that is already active returns at once, after cancelling any pending
    /// switch.
    /// </summary>
    public void EnableActionMap(InputActionMap map)
    {
        if (enableActionMapCoroutine != null)
        {
            StopCoroutine(enableActionMapCoroutine);
            enableActionMapCoroutine = null;
        }

        if (map == activeMap)
        {
            return;
        }
        enableActionMapCoroutine = StartCoroutine(Utils.DelayedFunction(() =>
        {
            for (int i = 0; i < inputs.asset.actionMaps.Count; ++i)
            {
                // Matching by id lets a map object from an older Inputs instance resolve to its
                // counterpart in the current one.
                if (map != null && inputs.asset.actionMaps[i].id == map.id)
                {
                    activeMap = inputs.asset.actionMaps[i];
                }
                else
                {
                    if(inputs.asset.actionMaps[i].enabled)
                    {
                        inputs.asset.actionMaps[i].Disable();
                        inputs.asset.actionMaps[i].Dispose();
                    }
                }
            }

            if (!activeMap.enabled)
            {
                activeMap.Enable();
            }

            // The UI event system is refreshed only while keyboard and mouse are in use.
            if (!ControllerActive)
            {
                UIManager.get.RefreshEventSystemInputs();
            }
            enableActionMapCoroutine = null;
        }, 0.0f));
    }

    /// <summary>
    /// Re-enables the recorded maps and turns UI navigation events back on. Ids not found in the
    /// current inputs are skipped. The record is kept, so a second call enables the same maps
    /// again.
    /// </summary>
    public void RestoreInputs()
    {
        Debug.Log("InputManager RestoreInputs");
        UIManager.get.EventSystem.sendNavigationEvents = true;

        for (int i = 0; i < _activeMapIds.Count; ++i)
        {
            for (int j = 0; j < inputs.asset.actionMaps.Count; ++j)
            {
                if (inputs.asset.actionMaps[j].id == _activeMapIds[i])
                {
                    inputs.asset.actionMaps[j].Enable();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Used to disable all input controls (ActionMaps) that are enable to avoid affecting other actions and add them to the active map controls list
    /// </summary>
    public void DisableAllActionMaps()
    {
        // Clear the list which contains the active action map controles
        _activeMapIds.Clear();

        // Add and Disable if that actionmap is enabled
        for (int i = 0; i < inputs.asset.actionMaps.Count; ++i)
        {
            // Unlike PauseInputs, this leaves UI navigation events on.
            if (inputs.asset.actionMaps[i].enabled)
            {
                _activeMapIds.Add(inputs.asset.actionMaps[i].id);
                inputs.asset.actionMaps[i].Disable();
            }
        }
    }

    /// <summary>
    /// Records the enabled maps, disables them and stops UI navigation events; RestoreInputs undoes
    /// both. A second call in a row finds no enabled map, so it records an empty list and the first
    /// record is lost.
    /// </summary>
    public void PauseInputs()
    {
        Debug.Log("InputManager PauseInputs");
        UIManager.get.EventSystem.sendNavigationEvents = false;

        _activeMapIds.Clear();

        for (int i = 0; i < inputs.asset.actionMaps.Count; ++i)
        {
            if (inputs.asset.actionMaps[i].enabled)
            {
                _activeMapIds.Add(inputs.asset.actionMaps[i].id);
                inputs.asset.actionMaps[i].Disable();
            }
        }
    }

    /// <summary>
    /// Used to handle the specific initiliazated device that we want to use
    /// By default is use for handle the device with this method
    /// </summary>
    /// <param name="deviceId"></param>
    /// <param name="deactiveAllOther"></param>
    public void EnableDevice(int deviceId, bool deactiveAllOther = true)
    {
        foreach (InputDevice device in InputSystem.devices)
        {
            if (device != null)
            {
                // With deactiveAllOther false, only the target is enabled and every other device
                // keeps its state. SetKeyboard relies on this to enable keyboard and mouse one
                // after the other.
                if (device.deviceId == deviceId)
                {
                    Debug.Log("Enabled device id " + device.deviceId + " = " + device.displayName);
                    InputSystem.EnableDevice(device);
                }
                else if (deactiveAllOther)
                {
                    Debug.Log("Disabled device id " + device.deviceId + " = " + device.displayName);
                    InputSystem.DisableDevice(device);
                }
            }
        }
    }

    /// <summary>
    /// Used to disable device/s except the device that you want to initialize
    /// </summary>
    /// <param name="deviceId"></param>
    public void DisableDevice(int deviceId)
    {
        // Unknown ids are ignored.
        InputDevice device = InputSystem.GetDeviceById(deviceId);
        if (device != null)
        {
            Debug.Log("Disabled device id " + device.deviceId + " = " + device.displayName);
            InputSystem.DisableDevice(device);
        }
    }


    /// <summary>
    /// Used to handle all devices online
    /// </summary>
    public static void EnableAllDevices()
    {
        // Only device state changes; ControllerActive and the action maps stay as they are.
        foreach (InputDevice device in InputSystem.devices)
        {
            if (device != null)
            {
                Debug.Log("Enabled device id " + device.deviceId + " = " + device.displayName);
                InputSystem.EnableDevice(device);
            }
        }
    }

    /// <summary>
    /// Used to disable the device or all devices except the device that you want to initialize
    /// </summary>
    public static void DisableAllDevices()
    {
        foreach (InputDevice device in InputSystem.devices)
        {
            if (device != null)
            {
                Debug.Log("Disabled device id " + device.deviceId + " = " + device.displayName);
                InputSystem.DisableDevice(device);
            }
        }
    }

    /// <summary>
    /// Re-checks the controller setting only after EnableChangeDevice has run. It then refreshes
    /// icons and broadcasts deviceLostEvent carrying a new GameEventData.
    /// </summary>
    private void DeviceLostInput()
    {
        if (canChangeController)
        {
            CheckEnableController();
        }
        IconsManager.get.SetIconPack();

        if (deviceLostEvent != null)
        {
            deviceLostEvent.data = new GameEventData();
            deviceLostEvent.Broadcast();
        }
    }

    private void DeviceRegainedInput()
    {
        Debug.Log("currentSelectedGameObject " + UIManager.get.EventSystem.currentSelectedGameObject);
        if (canChangeController)
        {
            CheckEnableController(); // Disable mouse when use controller
        }
        IconsManager.get.SetIconPack();
                
        // Unlike the two GameEvent fields, this event is broadcast without a null check, so it
        // must be assigned.
        currentDeviceChanged.Broadcast();

        if (deviceRegainedEvent != null)
        {
            deviceRegainedEvent.data = new GameEventData();
            deviceRegainedEvent.Broadcast();
        }
    }

    /// <summary>
    /// There is nothing to redo, so completion is reported at once.
    /// </summary>
    public override void Reinit(Action _onFinished)
    {
        _onFinished?.Invoke();
    }

    public override void FinishInit(Action _onFinished)
    {
        _onFinished?.Invoke();
    }

    // An action of the inputs that a device change replaced (a caller may still hold it) stands for the same action of the new ones
    private static InputAction CurrentAction(InputAction action)
    {
        // An action with no map, or whose map still belongs to the current asset, is returned as
        // is. Otherwise the action is looked up by id, falling back to the given action when the
        // new inputs lack that id.
        if (inputs == null || action.actionMap == null || inputs.asset.FindActionMap(action.actionMap.id) == action.actionMap)
        {
            return action;
        }
        return inputs.asset.FindAction(action.id) ?? action;
    }

    /// <summary>
    /// Attaches callback to the action's started event and records it. A handler already recorded
    /// for that action is not added twice, and null arguments are ignored.
    /// </summary>
    public void RegisterInputAction(InputAction action, Action<InputAction.CallbackContext> callback, bool swapActionChecking = true)
    {
        if (action == null || callback == null)
        {
            return;
        }
        // Normalizing first keeps every key pointing at a current action, so stale and current
        // objects reach the same entry.
        action = CurrentAction(action);

        if (_callbacks.ContainsKey(action))
        {
            if (!_callbacks[action].StartedActions.Contains(callback))
            {
                _callbacks[action].StartedActions.Add(callback);
                action.started += callback;
            }
        }
        else
        {
            _callbacks.Add(action, new InputCallbacks(callback, null, null));
            action.started += callback;
        }
    }

    /// <summary>
    /// Copies every handler list into _frozenCallbacks, replacing anything frozen before, then
    /// detaches all handlers. The _callbacks entries remain, with empty lists.
    /// </summary>
    public void FreezeInputActions()
    {
        _frozenCallbacks.Clear();

        foreach (KeyValuePair<InputAction, InputCallbacks> keyValuePair in _callbacks)
        {
            if (keyValuePair.Value != null)
            {
                InputCallbacks frozenCallbacks = new InputCallbacks(null, null, null);

                for (int i = 0; i < keyValuePair.Value.StartedActions.Count; i++)
                {
                    frozenCallbacks.StartedActions.Add(keyValuePair.Value.StartedActions[i]);
                }

                for (int i = 0; i < keyValuePair.Value.PerformedActions.Count; i++)
                {
                    frozenCallbacks.PerformedActions.Add(keyValuePair.Value.PerformedActions[i]);
                }

                _frozenCallbacks.Add(keyValuePair.Key, frozenCallbacks);
            }
        }

        // Copying must finish before this pass, because removal empties the lists being copied.
        foreach (KeyValuePair<InputAction, InputCallbacks> keyValuePair in _callbacks)
        {
            if (keyValuePair.Value != null)
            {
                // Each removal drops element 0, so the loop ends once the list is empty.
                while (keyValuePair.Value.StartedActions.Count > 0)
                {
                    RemoveInputAction(keyValuePair.Key, keyValuePair.Value.StartedActions[0], false);
                }

                while (keyValuePair.Value.PerformedActions.Count > 0)
                {
                    RemoveInputActionPerformed(keyValuePair.Key, keyValuePair.Value.PerformedActions[0]);
                }
            }
        }
    }

    /// <summary>
    /// Reattaches frozen handlers through the register methods, which skip duplicates and map stale
    /// actions to current ones, then empties the frozen set.
    /// </summary>
    public void UnfreezeInputActions()
    {
        foreach (KeyValuePair<InputAction, InputCallbacks> keyValuePair in _frozenCallbacks)
        {
            if (keyValuePair.Value != null)
            {
                for (int i = 0; i < keyValuePair.Value.StartedActions.Count; i++)
                {
                    if (keyValuePair.Value.StartedActions[i] != null)
                    {
                        RegisterInputAction(keyValuePair.Key, keyValuePair.Value.StartedActions[i], false);
                    }
                }

                for (int i = 0; i < keyValuePair.Value.PerformedActions.Count; i++)
                {
                    if (keyValuePair.Value.PerformedActions[i] != null)
                    {
                        RegisterInputActionPerformed(keyValuePair.Key, keyValuePair.Value.PerformedActions[i]);
                    }
                }
            }
        }

        _frozenCallbacks.Clear();
    }

    /// <summary>
    /// Does nothing unless the handler is recorded for that action, so removing twice or removing
    /// an unknown handler has no effect.
    /// </summary>
    public void RemoveInputAction(InputAction action, Action<InputAction.CallbackContext> callback, bool swapActionChecking = true)
    {
        if (action == null || callback == null)
        {
            return;
        }
        action = CurrentAction(action);

        if (_callbacks.ContainsKey(action) && _callbacks[action].StartedActions.Contains(callback))
        {
            _callbacks[action].StartedActions.Remove(callback);
            action.started -= callback;
        }
    }

    /// <summary>
    /// Performed-event counterpart of RegisterInputAction; it shares that action's _callbacks
    /// entry.
    /// </summary>
    public void RegisterInputActionPerformed(InputAction action, Action<InputAction.CallbackContext> callback)
    {
        if (action == null || callback == null)
        {
            return;
        }
        action = CurrentAction(action);

        if (_callbacks.ContainsKey(action))
        {
            if (!_callbacks[action].PerformedActions.Contains(callback))
            {
                _callbacks[action].PerformedActions.Add(callback);
                action.performed += callback;
            }
        }
        else
        {
            _callbacks.Add(action, new InputCallbacks(null, callback, null));
            action.performed += callback;
        }
    }

    /// <summary>
    /// Performed-event counterpart of RemoveInputAction.
    /// </summary>
    public void RemoveInputActionPerformed(InputAction action, Action<InputAction.CallbackContext> callback)
    {
        if (action == null || callback == null)
        {
            return;
        }
        action = CurrentAction(action);

        if (_callbacks.ContainsKey(action) && _callbacks[action].PerformedActions.Contains(callback))
        {
            _callbacks[action].PerformedActions.Remove(callback);
            action.performed -= callback;
        }
    }

    /// <summary>
    /// Runs only while ControllerActive is set, NorsatixController.Instance reports initialized,
    /// and two or more gamepads are connected. Any pad whose left stick is actuated or whose A
    /// button was pressed this frame is made current, so the last such pad in Gamepad.all wins. If
    /// that pad's manufacturer differs from the last one seen, icons refresh and
    /// currentDeviceChanged fires.
    /// </summary>
    public override void OnUpdate(float deltaTime)
    {
        base.OnUpdate(deltaTime);

        #region controller/device input change check
        bool controllerConnected = false;
        if (NorsatixController.Instance != null && NorsatixController.Instance.IsInitialized && ControllerActive)
        {
            if (Gamepad.all.Count > 1)
            {
                foreach (Gamepad gamepad in Gamepad.all)
                {
                    if (gamepad.leftStick.IsActuated(0) || gamepad.aButton.wasPressedThisFrame)
                    {
                        gamepad.MakeCurrent();
                        controllerConnected = true;
                    }
                }
                if (Gamepad.current != null && controllerConnected)
                {
                    // A null manufacturer becomes an empty string, so pads without one compare
                    // equal to each other.
                    string newGamepad = (Gamepad.current.description.manufacturer ?? string.Empty).ToLower();
                    if (newGamepad.CompareTo(currentGamepad) != 0)
                    {
                        currentGamepad = newGamepad;
                        IconsManager.get.SetIconPack();
                        currentDeviceChanged.Broadcast();
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Method used to control the mobile mecanics
    /// </summary>
    /// <param name="startPos"></param>
    /// <param name="newPos"></param>
    /// <param name="range"></param>
    /// <returns></returns>
    public Vector2 CalculateTouchScreenMovement(Vector2 startPos, Vector2 newPos, float range = -1) 
    {
        Vector2 result = Vector2.zero;
        result = newPos - startPos;
        float newX = 0;
        float newY = 0;
        // Each axis maps its distance over 0..range to a clamped 0..1 and then gets the drag's
        // sign back. Example: with range 200, a drag from (100,100) to (0,350) is (-100,250),
        // which gives (-0.5,1). A range of zero or less uses maxTouchInputRange. Before
        // initialization that value is 0, and InverseLerp then returns 0.
        if (range > 0)
        {
            newX = Mathf.InverseLerp(0, range, Mathf.Abs(result.x));
            newY = Mathf.InverseLerp(0, range, Mathf.Abs(result.y));
        }
        else
        {
            newX = Mathf.InverseLerp(0, maxTouchInputRange, Mathf.Abs(result.x));
            newY = Mathf.InverseLerp(0, maxTouchInputRange, Mathf.Abs(result.y));
        }
        if (result.x < 0)
        {
            newX = -newX;
        }
        if (result.y < 0)
        {
            newY = -newY;
        }
        return new Vector2(newX, newY);
    }

    public float GetMaxTouchInputRangeMovement() 
    { 
        return maxTouchInputRange;
    }

    public void SetCurrentStaticJoystick(JoystickType type, Vector2 joystickPos, float range, Vector2 canvasSize)
    {
        currentJoystick = type;
        currentJoystickPos = joystickPos;
        currentJoystickRange = range;
        currentParentCanvas = canvasSize;
    }

    public void ClearCurrentJoystick()
    {
        currentJoystick = JoystickType.None;
    }

    public void SetCurrentFingerID(int fingerID)
    {
        currentFingerID = fingerID;
    }

    public void ClearCurrentFingerID()
    {
        currentFingerID = -1;
    }

    public bool IsPrimaryTouchActive()
    {
        // Uses the legacy touch API and checks only touch 0, so a tracked finger that is not first
        // in the list reports false.
        if (Input.touchCount > 0)
        {
            return Input.GetTouch(0).fingerId == currentFingerID;
        }
        else
        {
            return false;
        }
    }
}

/// <summary>
/// Map and action names that GetInputAction resolves. Both stay null from the parameterless
/// constructor, or when the other constructor gets null.
/// </summary>
[Serializable]
public class InputActionKey
{
    public string Map;
    public string Action;

    public InputActionKey()
    {
        Action = null;
        Map = null;
    }

    public InputActionKey(InputAction action)
    {
        if(action != null)
        {
            Action = action.name;
            Map = action.actionMap.name;
        }
    }
}
