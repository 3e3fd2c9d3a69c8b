// Stand-in for Unity's Input System: actions, action maps and assets; a host triggers an action and its callbacks run.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public struct InputBinding
    {
        public InputBinding(string path) { this.path = path; }
        public string path { get; set; }
    }

    public class InputAction
    {
        public struct CallbackContext
        {
            readonly object m_Value;
            internal CallbackContext(InputAction action, InputActionPhase phase, object value, InputControl control, IInputInteraction interaction)
            {
                this.action = action; this.phase = phase; m_Value = value; this.control = control; this.interaction = interaction;
            }
            public InputAction action { get; }
            public InputActionPhase phase { get; }
            public InputControl control { get; }
            public IInputInteraction interaction { get; }
            public TValue ReadValue<TValue>() where TValue : struct => As<TValue>(m_Value);
            public bool ReadValueAsButton() => Magnitude(m_Value) >= ButtonPressPoint;
        }

        const float ButtonPressPoint = 0.5f;
        readonly List<InputBinding> m_Bindings = new();
        object m_Value;
        InputControl m_Control;

        public InputAction(string name = null, InputActionType type = default)
        {
            this.name = name;
            this.type = type;
        }

        public string name { get; }
        public InputActionType type { get; }
        public Guid id { get; internal set; } = Guid.NewGuid();
        public InputActionMap actionMap { get; internal set; }
        public bool enabled { get; private set; }
        public InputActionPhase phase { get; private set; }
        public ReadOnlyArray<InputBinding> bindings => new(m_Bindings.ToArray());
        public event Action<CallbackContext> started, performed, canceled;

        // The controls of the present devices that the binding paths name.
        public ReadOnlyArray<InputControl> controls
        {
            get
            {
                var result = new List<InputControl>();
                foreach (InputBinding b in m_Bindings)
                {
                    SplitPath(b.path, out string layout, out string control);
                    foreach (InputDevice d in InputSystem.s_Devices)
                        if (string.Equals(d.layout, layout, StringComparison.OrdinalIgnoreCase) && d.TryGetChildControl(control) is InputControl c)
                            result.Add(c);
                }
                return new(result.ToArray());
            }
        }

        internal void AddBinding(string path) => m_Bindings.Add(new InputBinding(path));

        public void Enable()
        {
            if (enabled) return;
            enabled = true;
            phase = InputActionPhase.Waiting;
        }

        // An action disabled while in progress is canceled first.
        public void Disable()
        {
            if (!enabled) return;
            if (phase == InputActionPhase.Started || phase == InputActionPhase.Performed) Fire(InputActionPhase.Canceled, null);
            m_Value = null;
            enabled = false;
            phase = InputActionPhase.Disabled;
        }

        public TValue ReadValue<TValue>() where TValue : struct => As<TValue>(m_Value);

        public string GetBindingDisplayString(int bindingIndex, out string deviceLayoutName, out string controlPath)
        {
            SplitPath(m_Bindings[bindingIndex].path, out deviceLayoutName, out controlPath);
            return controlPath;
        }

        // Host input: feeds a value as a control would (by default the first bound control of a present device).
        // A button starts and performs when pressed past the press point and cancels on release; a value action
        // starts when actuated, performs on every change and cancels when back at rest; a pass-through action
        // performs on every value.
        public void Trigger(object value, InputControl control = null)
        {
            if (!enabled) return;
            m_Control = control ?? (controls.Count > 0 ? controls[0] : null);
            if (type == InputActionType.PassThrough) { Fire(InputActionPhase.Performed, value); return; }
            float magnitude = Magnitude(value);
            bool actuated = type == InputActionType.Button ? magnitude >= ButtonPressPoint : magnitude > 0f;
            if (actuated)
            {
                bool waiting = phase == InputActionPhase.Waiting;
                if (waiting) Fire(InputActionPhase.Started, value);
                if (waiting || type == InputActionType.Value) Fire(InputActionPhase.Performed, value);
                else m_Value = value;
            }
            else if (phase == InputActionPhase.Started || phase == InputActionPhase.Performed)
                Fire(InputActionPhase.Canceled, value);
        }

        // Host input: runs the callbacks of one phase with the given value.
        public void Trigger(InputActionPhase phase, object value, InputControl control = null, IInputInteraction interaction = null)
        {
            if (!enabled) return;
            m_Control = control ?? (controls.Count > 0 ? controls[0] : null);
            Fire(phase, value, interaction);
        }

        void Fire(InputActionPhase newPhase, object value, IInputInteraction interaction = null)
        {
            m_Value = value;
            phase = newPhase;
            Action<CallbackContext> callbacks = newPhase switch
            {
                InputActionPhase.Started => started,
                InputActionPhase.Performed => performed,
                InputActionPhase.Canceled => canceled,
                _ => null
            };
            if (callbacks != null)
            {
                var context = new CallbackContext(this, newPhase, value, m_Control, interaction);
                foreach (Action<CallbackContext> callback in callbacks.GetInvocationList())
                {
                    try { callback(context); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
            if (newPhase == InputActionPhase.Canceled && enabled) { m_Value = null; phase = InputActionPhase.Waiting; }
        }

        internal static void SplitPath(string path, out string layout, out string control)
        {
            layout = control = string.Empty;
            if (string.IsNullOrEmpty(path)) return;
            int close = path.IndexOf('>');
            if (path[0] == '<' && close > 0)
            {
                layout = path.Substring(1, close - 1);
                control = path.Substring(close + 1).TrimStart('/');
            }
            else control = path.TrimStart('/');
        }

        internal static float Magnitude(object value) => value switch
        {
            null => 0f,
            bool b => b ? 1f : 0f,
            Vector2 v => v.magnitude,
            IConvertible c => Math.Abs(Convert.ToSingle(c)),
            _ => 1f
        };

        internal static T As<T>(object value) where T : struct
        {
            if (value is T t) return t;
            if (typeof(T) == typeof(float) && (value is bool || value is IConvertible)) return (T)(object)(value is bool b ? (b ? 1f : 0f) : Convert.ToSingle(value));
            return default;
        }
    }

    public class InputActionMap : IEnumerable<InputAction>
    {
        readonly List<InputAction> m_Actions = new();
        public InputActionMap(string name = null) { this.name = name; }
        public string name { get; }
        public Guid id { get; internal set; } = Guid.NewGuid();
        public bool enabled => m_Actions.Exists(a => a.enabled);
        public void Enable() { foreach (InputAction a in m_Actions) a.Enable(); }
        public void Disable() { foreach (InputAction a in m_Actions) a.Disable(); }
        public void Dispose() => Disable();

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            InputAction a = m_Actions.Find(x => string.Equals(x.name, actionNameOrId, StringComparison.OrdinalIgnoreCase) || x.id.ToString() == actionNameOrId);
            if (a == null && throwIfNotFound) throw new ArgumentException($"No action '{actionNameOrId}' in map '{name}'");
            return a;
        }

        internal void Add(InputAction action) { action.actionMap = this; m_Actions.Add(action); }
        public IEnumerator<InputAction> GetEnumerator() => m_Actions.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class InputActionAsset : ScriptableObject, IEnumerable<InputAction>
    {
        readonly List<InputActionMap> m_Maps = new();
        public ReadOnlyArray<InputActionMap> actionMaps => new(m_Maps.ToArray());
        public void Enable() { foreach (InputActionMap m in m_Maps) m.Enable(); }
        public void Disable() { foreach (InputActionMap m in m_Maps) m.Disable(); }

        public InputAction FindAction(Guid id) { foreach (InputAction a in this) if (a.id == id) return a; return null; }
        public InputActionMap FindActionMap(Guid id) => m_Maps.Find(m => m.id == id);
        internal void Add(InputActionMap map) => m_Maps.Add(map);
        public IEnumerator<InputAction> GetEnumerator()
        {
            foreach (InputActionMap m in m_Maps)
                foreach (InputAction a in m) yield return a;
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class InputActionSetupExtensions
    {
        public static InputActionMap AddActionMap(this InputActionAsset asset, string name)
        {
            var map = new InputActionMap(name);
            map.id = NameId(name); // an asset's maps and actions keep their ids in every copy of it
            asset.Add(map);
            return map;
        }

        static Guid NameId(string name) => new(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(name)));

        public static InputAction AddAction(this InputActionMap map, string name, InputActionType type = default)
        {
            var action = new InputAction(name, type);
            action.id = NameId(map.name + "/" + name);
            map.Add(action);
            return action;
        }

        public static void AddBinding(this InputAction action, string path) => action.AddBinding(path);
    }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; private set; }
        public static InputActionReference Create(InputAction action)
        {
            if (action == null) return null;
            var reference = CreateInstance<InputActionReference>();
            reference.action = action;
            return reference;
        }
    }
}
