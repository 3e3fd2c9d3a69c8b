// Stand-in for Unity's Input System: devices and their controls, the InputSystem registry, processors and interactions.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public enum InputDeviceChange { Added, Removed, Reconnected, Enabled, Disabled }

    public class InputControl
    {
        public string name { get; internal set; }
        public InputControl parent { get; internal set; }
        public InputDevice device { get; internal set; }
        public string displayName { get; set; }
        public string path => parent == null ? "/" + name : parent.path + "/" + name;
        public virtual float EvaluateMagnitude() => 0f;
        public bool IsActuated(float threshold = 0f)
        {
            float magnitude = EvaluateMagnitude();
            return threshold == 0f ? magnitude > 0f : magnitude >= threshold;
        }
    }

    public struct InputDeviceDescription
    {
        public string manufacturer { get; set; }
    }

    public class InputDevice : InputControl
    {
        readonly List<InputControl> m_Controls = new();
        public InputDevice() { name = displayName = layout = GetType().Name; device = this; }
        public int deviceId { get; internal set; }
        public string layout { get; }
        public bool enabled { get; internal set; } = true;
        public InputDeviceDescription description { get; internal set; }
        public ReadOnlyArray<InputControl> allControls => new(m_Controls.ToArray());

        public InputControl TryGetChildControl(string path) =>
            m_Controls.Find(c => string.Equals(c.path, this.path + "/" + path, StringComparison.OrdinalIgnoreCase));

        protected T Add<T>(string controlName, T control) where T : InputControl
        {
            control.name = controlName;
            control.parent = this;
            control.device = this;
            control.displayName = controlName;
            m_Controls.Add(control);
            if (control is Vector2Control v) { Add(controlName + "/x", v.x); Add(controlName + "/y", v.y); }
            return control;
        }

        public virtual void MakeCurrent() { }
        protected internal virtual void OnRemoved() { }
    }

    public class Gamepad : InputDevice
    {
        public Gamepad()
        {
            foreach (string b in new[] { "buttonSouth", "buttonEast", "buttonNorth", "buttonWest", "leftShoulder", "rightShoulder",
                "leftTrigger", "rightTrigger", "start", "select", "leftStickPress", "rightStickPress", "dpad/up", "dpad/down", "dpad/left", "dpad/right" })
                Add(b, new ButtonControl());
            aButton = (ButtonControl)TryGetChildControl("buttonSouth");
            leftStick = Add("leftStick", new StickControl());
            Add("rightStick", new StickControl());
        }
        public static Gamepad current { get; private set; }
        public static ReadOnlyArray<Gamepad> all => new(InputSystem.s_Devices.OfType<Gamepad>().ToArray());
        public ButtonControl aButton { get; }
        public StickControl leftStick { get; }
        public override void MakeCurrent() => current = this;
        protected internal override void OnRemoved() { if (current == this) current = null; }
    }

    public class Keyboard : InputDevice
    {
        public Keyboard()
        {
            var keys = "abcdefghijklmnopqrstuvwxyz0123456789".Select(c => c.ToString())
                .Concat("space enter tab escape backspace upArrow downArrow leftArrow rightArrow leftShift leftCtrl leftAlt".Split(' '));
            var buttons = keys.Select(k => Add(k, new ButtonControl())).ToArray();
            anyKey = Add("anyKey", new AnyKeyControl(buttons));
        }
        public static Keyboard current { get; private set; }
        public AnyKeyControl anyKey { get; }
        public override void MakeCurrent() => current = this;
        protected internal override void OnRemoved() { if (current == this) current = null; }
    }

    public class Mouse : InputDevice
    {
        public Mouse()
        {
            Add("position", new Vector2Control());
            delta = Add("delta", new Vector2Control());
            scroll = Add("scroll", new Vector2Control());
            leftButton = Add("leftButton", new ButtonControl());
            rightButton = Add("rightButton", new ButtonControl());
            Add("middleButton", new ButtonControl());
        }
        public static Mouse current { get; private set; }
        public Vector2Control delta { get; }
        public Vector2Control scroll { get; }
        public ButtonControl leftButton { get; }
        public ButtonControl rightButton { get; }
        public override void MakeCurrent() => current = this;
        protected internal override void OnRemoved() { if (current == this) current = null; }
    }

    public static class InputSystem
    {
        internal static readonly List<InputDevice> s_Devices = new();
        static readonly Dictionary<string, Type> s_Processors = new(StringComparer.OrdinalIgnoreCase);
        static int s_NextDeviceId = 1;

        public static ReadOnlyArray<InputDevice> devices => new(s_Devices.ToArray());
        public static event Action<InputDevice, InputDeviceChange> onDeviceChange;
        internal static void ClearEvents() => onDeviceChange = null;

        // Host: plugs in a device with the description it reports itself with; it becomes the current one of its kind.
        public static TDevice AddDevice<TDevice>(InputDeviceDescription description = default) where TDevice : InputDevice, new()
        {
            var device = new TDevice { deviceId = s_NextDeviceId++, description = description };
            s_Devices.Add(device);
            device.MakeCurrent();
            onDeviceChange?.Invoke(device, InputDeviceChange.Added);
            return device;
        }

        public static void RemoveDevice(InputDevice device)
        {
            if (!s_Devices.Remove(device)) return;
            device.OnRemoved();
            onDeviceChange?.Invoke(device, InputDeviceChange.Removed);
        }

        public static InputDevice GetDeviceById(int deviceId) => s_Devices.Find(d => d.deviceId == deviceId);

        public static void EnableDevice(InputDevice device)
        {
            if (device.enabled) return;
            device.enabled = true;
            onDeviceChange?.Invoke(device, InputDeviceChange.Enabled);
        }

        public static void DisableDevice(InputDevice device, bool keepSendingEvents = false)
        {
            if (!device.enabled) return;
            device.enabled = false;
            onDeviceChange?.Invoke(device, InputDeviceChange.Disabled);
        }

        public static void RegisterProcessor<T>(string name = null)
        {
            name ??= typeof(T).Name.EndsWith("Processor") ? typeof(T).Name[..^"Processor".Length] : typeof(T).Name;
            s_Processors[name] = typeof(T);
        }
    }

    public abstract class InputProcessor<TValue> where TValue : struct
    {
        public abstract TValue Process(TValue value, InputControl control);
    }

    public interface IInputInteraction
    {
        void Process(ref InputInteractionContext context);
        void Reset();
    }

    // What an interaction sees of the action it drives.
    public struct InputInteractionContext
    {
        readonly IInputInteraction m_Interaction;
        readonly object m_Value;
        public InputAction action { get; }
        public bool ControlIsActuated(float threshold = 0f)
        {
            float magnitude = InputAction.Magnitude(m_Value);
            return threshold == 0f ? magnitude > 0f : magnitude >= threshold;
        }
        public void Started() => action.Trigger(InputActionPhase.Started, m_Value, null, m_Interaction);
        public void Performed() => action.Trigger(InputActionPhase.Performed, m_Value, null, m_Interaction);
        public void Canceled() => action.Trigger(InputActionPhase.Canceled, m_Value, null, m_Interaction);
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class AxisControl : InputControl
    {
        float m_Value;
        public float ReadValue() => m_Value;
        public override float EvaluateMagnitude() => Math.Abs(m_Value);
        // Host input: sets the control's value.
        public virtual void SetValue(float value) => m_Value = value;
    }

    public class ButtonControl : AxisControl
    {
        const float PressPoint = 0.5f;
        int m_PressFrame = -1;
        public virtual bool isPressed => ReadValue() >= PressPoint;
        public virtual bool wasPressedThisFrame => isPressed && m_PressFrame == Time.frameCount;
        public override void SetValue(float value)
        {
            bool was = isPressed;
            base.SetValue(value);
            if (!was && isPressed) m_PressFrame = Time.frameCount + 1; // host input comes between frames: pressed in the next one
        }
    }

    public class AnyKeyControl : ButtonControl
    {
        readonly ButtonControl[] m_Keys;
        public AnyKeyControl(ButtonControl[] keys) { m_Keys = keys; }
        public override bool isPressed => Array.Exists(m_Keys, k => k.isPressed);
        public override bool wasPressedThisFrame => Array.Exists(m_Keys, k => k.wasPressedThisFrame);
    }

    public class Vector2Control : InputControl
    {
        public AxisControl x { get; } = new AxisControl();
        public AxisControl y { get; } = new AxisControl();
        public Vector2 ReadValue() => new Vector2(x.ReadValue(), y.ReadValue());
        public override float EvaluateMagnitude() => ReadValue().magnitude;
    }

    public class StickControl : Vector2Control { }
}
