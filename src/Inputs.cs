using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

// The C# wrapper of the game's input actions asset: the maps UI, Walking, CaptureGame and MinigameDarts.
public class Inputs : IEnumerable<InputAction>, IDisposable
{
    const InputActionType B = InputActionType.Button, V = InputActionType.Value, P = InputActionType.PassThrough;

    public InputActionAsset asset { get; }
    private readonly InputActionMap m_UI, m_Walking, m_CaptureGame, m_MinigameDarts;

    public Inputs()
    {
        asset = ScriptableObject.CreateInstance<InputActionAsset>();
        asset.name = "Inputs";
        m_UI = AddMap("UI",
            ("Navigate", V, "<Gamepad>/leftStick;<Gamepad>/dpad;<Keyboard>/upArrow;<Keyboard>/downArrow;<Keyboard>/leftArrow;<Keyboard>/rightArrow"),
            ("Submit", B, "<Gamepad>/buttonSouth;<Keyboard>/enter"),
            ("Cancel", B, "<Gamepad>/buttonEast;<Keyboard>/escape"),
            ("Point", P, "<Mouse>/position;<Touchscreen>/position"),
            ("Click", B, "<Mouse>/leftButton;<Touchscreen>/press"),
            ("RightClick", B, "<Mouse>/rightButton"),
            ("MiddleClick", B, "<Mouse>/middleButton"),
            ("ScrollWheel", P, "<Mouse>/scroll"),
            ("TapClick", B, "<Gamepad>/buttonSouth;<Keyboard>/enter;<Mouse>/leftButton;<Touchscreen>/primaryTouch/tap"),
            ("HoldClick", B, "<Mouse>/leftButton;<Touchscreen>/primaryTouch/press"),
            ("CancelClick", B, "<Gamepad>/buttonEast;<Mouse>/rightButton"),
            ("StartClick", B, "<Gamepad>/start;<Keyboard>/space"),
            ("KeyboardConfirm", B, "<Keyboard>/enter"),
            ("AlternateButton1", B, "<Gamepad>/buttonNorth;<Keyboard>/f"),
            ("AlternateButton2", B, "<Gamepad>/buttonWest;<Keyboard>/r"),
            ("Sort", B, "<Gamepad>/rightStickPress;<Keyboard>/t"),
            ("LeftShoulder", B, "<Gamepad>/leftShoulder;<Keyboard>/q"),
            ("RightShoulder", B, "<Gamepad>/rightShoulder;<Keyboard>/e"),
            ("LeftTrigger", B, "<Gamepad>/leftTrigger;<Keyboard>/1"),
            ("RightTrigger", B, "<Gamepad>/rightTrigger;<Keyboard>/3"),
            ("DPAdUp", B, "<Gamepad>/dpad/up;<Keyboard>/upArrow"),
            ("DPadDown", B, "<Gamepad>/dpad/down;<Keyboard>/downArrow"),
            ("DPadLeft", B, "<Gamepad>/dpad/left;<Keyboard>/leftArrow"),
            ("DpadRight", B, "<Gamepad>/dpad/right;<Keyboard>/rightArrow"),
            ("NavigateAsButton", V, "<Gamepad>/leftStick/x;<Keyboard>/leftArrow;<Keyboard>/rightArrow"),
            ("Move", V, "<Gamepad>/leftStick;<Keyboard>/w;<Keyboard>/a;<Keyboard>/s;<Keyboard>/d"),
            ("RightStick", V, "<Gamepad>/rightStick"),
            ("Orbit", V, "<Gamepad>/rightStick;<Mouse>/delta"),
            ("CameraPan", V, "<Gamepad>/leftStick;<Mouse>/delta"),
            ("ChangeHouseLights", B, "<Gamepad>/leftStickPress;<Keyboard>/l"),
            ("TouchStart", V, "<Touchscreen>/primaryTouch/startPosition"),
            ("TouchDelta", V, "<Touchscreen>/primaryTouch/delta"));
        m_Walking = AddMap("Walking",
            ("Move", V, "<Gamepad>/leftStick;<Keyboard>/w;<Keyboard>/a;<Keyboard>/s;<Keyboard>/d"),
            ("Interact", B, "<Gamepad>/buttonSouth;<Keyboard>/e"),
            ("InteractionSouth", B, "<Gamepad>/buttonSouth;<Keyboard>/1"),
            ("InteractionEast", B, "<Gamepad>/buttonEast;<Keyboard>/2"),
            ("InteractionNorth", B, "<Gamepad>/buttonNorth;<Keyboard>/3"),
            ("InteractionWest", B, "<Gamepad>/buttonWest;<Keyboard>/4"),
            ("Cancel", B, "<Gamepad>/buttonEast;<Keyboard>/escape"),
            ("ShowInventory", B, "<Gamepad>/dpad/down;<Keyboard>/i"),
            ("ShowMobile", B, "<Gamepad>/select;<Keyboard>/tab"),
            ("ShowPause", B, "<Gamepad>/start;<Keyboard>/p"),
            ("ShowMap", B, "<Gamepad>/dpad/up;<Keyboard>/m"),
            ("OpenMission", B, "<Gamepad>/rightStickPress;<Keyboard>/j"),
            ("HouseEdit", B, "<Gamepad>/dpad/left;<Keyboard>/h"),
            ("TakePhoto", B, "<Gamepad>/dpad/right;<Keyboard>/c"),
            ("StartStreaming", B, "<Gamepad>/rightShoulder;<Keyboard>/v"),
            ("Unequip", B, "<Gamepad>/leftShoulder;<Keyboard>/u"),
            ("ChangeHouseLights", B, "<Gamepad>/leftStickPress;<Keyboard>/l"),
            ("Point", P, "<Mouse>/position;<Touchscreen>/position"),
            ("Click", B, "<Mouse>/leftButton;<Touchscreen>/press"),
            ("TouchStart", V, "<Touchscreen>/primaryTouch/startPosition"),
            ("TouchDelta", V, "<Touchscreen>/primaryTouch/delta"));
        m_CaptureGame = AddMap("CaptureGame",
            ("ComboButtonSouth", B, "<Gamepad>/buttonSouth;<Keyboard>/k"),
            ("ComboButtonEast", B, "<Gamepad>/buttonEast;<Keyboard>/l"),
            ("ComboButtonNorth", B, "<Gamepad>/buttonNorth;<Keyboard>/i"),
            ("ComboButtonWest", B, "<Gamepad>/buttonWest;<Keyboard>/j"),
            ("ComboArrowUp", B, "<Gamepad>/dpad/up;<Keyboard>/upArrow"),
            ("ComboArrowDown", B, "<Gamepad>/dpad/down;<Keyboard>/downArrow"),
            ("ComboArrowLeft", B, "<Gamepad>/dpad/left;<Keyboard>/leftArrow"),
            ("ComboArrowRight", B, "<Gamepad>/dpad/right;<Keyboard>/rightArrow"));
        m_MinigameDarts = AddMap("MinigameDarts",
            ("Interact", B, "<Gamepad>/buttonSouth;<Keyboard>/space;<Mouse>/leftButton"));
    }

    private InputActionMap AddMap(string name, params (string name, InputActionType type, string bindings)[] actions)
    {
        InputActionMap map = asset.AddActionMap(name);
        foreach (var (actionName, type, bindings) in actions)
        {
            InputAction action = map.AddAction(actionName, type);
            foreach (string path in bindings.Split(';'))
            {
                action.AddBinding(path);
            }
        }
        return map;
    }

    public void Dispose()
    {
        UnityEngine.Object.Destroy(asset);
    }

    public void Enable() => asset.Enable();
    public void Disable() => asset.Disable();
    public IEnumerator<InputAction> GetEnumerator() => asset.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public UIActions UI => new UIActions(this);
    public WalkingActions Walking => new WalkingActions(this);
    public CaptureGameActions CaptureGame => new CaptureGameActions(this);
    public MinigameDartsActions MinigameDarts => new MinigameDartsActions(this);

    public struct UIActions
    {
        private readonly Inputs m_Wrapper;
        public UIActions(Inputs wrapper) { m_Wrapper = wrapper; }
        private InputAction A(string name) => m_Wrapper.m_UI.FindAction(name, true);
        public InputAction Navigate => A("Navigate");
        public InputAction Submit => A("Submit");
        public InputAction Cancel => A("Cancel");
        public InputAction Point => A("Point");
        public InputAction Click => A("Click");
        public InputAction RightClick => A("RightClick");
        public InputAction MiddleClick => A("MiddleClick");
        public InputAction ScrollWheel => A("ScrollWheel");
        public InputAction TapClick => A("TapClick");
        public InputAction HoldClick => A("HoldClick");
        public InputAction CancelClick => A("CancelClick");
        public InputAction StartClick => A("StartClick");
        public InputAction KeyboardConfirm => A("KeyboardConfirm");
        public InputAction AlternateButton1 => A("AlternateButton1");
        public InputAction AlternateButton2 => A("AlternateButton2");
        public InputAction Sort => A("Sort");
        public InputAction LeftShoulder => A("LeftShoulder");
        public InputAction RightShoulder => A("RightShoulder");
        public InputAction LeftTrigger => A("LeftTrigger");
        public InputAction RightTrigger => A("RightTrigger");
        public InputAction DPAdUp => A("DPAdUp");
        public InputAction DPadDown => A("DPadDown");
        public InputAction DPadLeft => A("DPadLeft");
        public InputAction DpadRight => A("DpadRight");
        public InputAction NavigateAsButton => A("NavigateAsButton");
        public InputAction Move => A("Move");
        public InputAction RightStick => A("RightStick");
        public InputAction Orbit => A("Orbit");
        public InputAction CameraPan => A("CameraPan");
        public InputAction ChangeHouseLights => A("ChangeHouseLights");
        public InputAction TouchStart => A("TouchStart");
        public InputAction TouchDelta => A("TouchDelta");
        public InputActionMap Get() => m_Wrapper.m_UI;
        public void Enable() => Get().Enable();
        public void Disable() => Get().Disable();
        public bool enabled => Get().enabled;
        public static implicit operator InputActionMap(UIActions set) => set.Get();
    }

    public struct WalkingActions
    {
        private readonly Inputs m_Wrapper;
        public WalkingActions(Inputs wrapper) { m_Wrapper = wrapper; }
        private InputAction A(string name) => m_Wrapper.m_Walking.FindAction(name, true);
        public InputAction Move => A("Move");
        public InputAction Interact => A("Interact");
        public InputAction InteractionSouth => A("InteractionSouth");
        public InputAction InteractionEast => A("InteractionEast");
        public InputAction InteractionNorth => A("InteractionNorth");
        public InputAction InteractionWest => A("InteractionWest");
        public InputAction Cancel => A("Cancel");
        public InputAction ShowInventory => A("ShowInventory");
        public InputAction ShowMobile => A("ShowMobile");
        public InputAction ShowPause => A("ShowPause");
        public InputAction ShowMap => A("ShowMap");
        public InputAction OpenMission => A("OpenMission");
        public InputAction HouseEdit => A("HouseEdit");
        public InputAction TakePhoto => A("TakePhoto");
        public InputAction StartStreaming => A("StartStreaming");
        public InputAction Unequip => A("Unequip");
        public InputAction ChangeHouseLights => A("ChangeHouseLights");
        public InputAction Point => A("Point");
        public InputAction Click => A("Click");
        public InputAction TouchStart => A("TouchStart");
        public InputAction TouchDelta => A("TouchDelta");
        public InputActionMap Get() => m_Wrapper.m_Walking;
        public void Enable() => Get().Enable();
        public void Disable() => Get().Disable();
        public bool enabled => Get().enabled;
        public static implicit operator InputActionMap(WalkingActions set) => set.Get();
    }

    public struct CaptureGameActions
    {
        private readonly Inputs m_Wrapper;
        public CaptureGameActions(Inputs wrapper) { m_Wrapper = wrapper; }
        private InputAction A(string name) => m_Wrapper.m_CaptureGame.FindAction(name, true);
        public InputAction ComboButtonSouth => A("ComboButtonSouth");
        public InputAction ComboButtonEast => A("ComboButtonEast");
        public InputAction ComboButtonNorth => A("ComboButtonNorth");
        public InputAction ComboButtonWest => A("ComboButtonWest");
        public InputAction ComboArrowUp => A("ComboArrowUp");
        public InputAction ComboArrowDown => A("ComboArrowDown");
        public InputAction ComboArrowLeft => A("ComboArrowLeft");
        public InputAction ComboArrowRight => A("ComboArrowRight");
        public InputActionMap Get() => m_Wrapper.m_CaptureGame;
        public void Enable() => Get().Enable();
        public void Disable() => Get().Disable();
        public bool enabled => Get().enabled;
        public static implicit operator InputActionMap(CaptureGameActions set) => set.Get();
    }

    public struct MinigameDartsActions
    {
        private readonly Inputs m_Wrapper;
        public MinigameDartsActions(Inputs wrapper) { m_Wrapper = wrapper; }
        public InputAction Interact => m_Wrapper.m_MinigameDarts.FindAction("Interact", true);
        public InputActionMap Get() => m_Wrapper.m_MinigameDarts;
        public void Enable() => Get().Enable();
        public void Disable() => Get().Disable();
        public bool enabled => Get().enabled;
        public static implicit operator InputActionMap(MinigameDartsActions set) => set.Get();
    }
}
