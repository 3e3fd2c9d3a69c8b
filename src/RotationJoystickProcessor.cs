using UnityEngine;
using UnityEngine.InputSystem;

public class RotationJoystickProcessor : InputProcessor<Vector2>
{

#if UNITY_EDITOR
    static RotationJoystickProcessor()
    {
        Initialize();
    }
#endif //UNITY_EDITOR

    [RuntimeInitializeOnLoadMethod]
    static void Initialize()
    {
        InputSystem.RegisterProcessor<RotationJoystickProcessor>();
    }
    public override Vector2 Process(Vector2 value, InputControl control)
    {
        if (ManagerSingleton<InputManager>.get != null)
        {
            if (ManagerSingleton<InputManager>.get.currentJoystick == JoystickType.Rotation)
            {
                Vector2 startPos = ManagerSingleton<InputManager>.get.currentJoystickPos;

                value.x *= ManagerSingleton<InputManager>.get.currentParentCanvas.x / Screen.currentResolution.width;
                value.y *= ManagerSingleton<InputManager>.get.currentParentCanvas.y / Screen.currentResolution.height;

                return ManagerSingleton<InputManager>.get.CalculateTouchScreenMovement(startPos, value, ManagerSingleton<InputManager>.get.currentJoystickRange);
            }
        }

        return Vector2.zero;
    }
}
