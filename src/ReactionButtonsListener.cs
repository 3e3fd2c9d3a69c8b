/*
 * Maps the eight combo inputs of the CaptureGame action map to single characters and hands each
 * one to the callback given at construction. RegisterInput and RemoveInput belong together on the
 * same instance, because removal has to name the same handlers that registration added.
 */
using System;
using UnityEngine.InputSystem;

public class ReactionButtonsListener {
    public static int MAX_COMBO_LENGTH = 5;

    private bool isOnCombo;
    /// <summary>
    /// Receives one character per press and must not be null, since every handler calls it
    /// directly.
    /// </summary>
    private Action<char> onComboButtonCallback;

    /// <summary>
    /// Face buttons map to upper-case letters and arrows to the lower-case letter of the same
    /// direction (S/s, A/a, W/w, D/d), so a receiver can tell them apart by case alone.
    /// </summary>
    private const char South = 'S';
    private const char West = 'A';
    private const char North = 'W';
    private const char East = 'D';

    private const char Down = 's';
    private const char Left = 'a';
    private const char Up = 'w';
    private const char Right = 'd';

    public ReactionButtonsListener(Action<char> onComboButtonCallback) {
        this.onComboButtonCallback = onComboButtonCallback;
    }

    /// <summary>
    /// Hooks the four face buttons, then the four arrows; each handler only forwards its fixed
    /// character.
    /// </summary>
    public void RegisterInput() {
        ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.CaptureGame.ComboButtonSouth, SelectSouthButton, true);
        ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.CaptureGame.ComboButtonWest, SelectWestButton, true);
        ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.CaptureGame.ComboButtonNorth, SelectNorthButton, true);
        ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.CaptureGame.ComboButtonEast, SelectEastButton, true);

        ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.CaptureGame.ComboArrowDown, SelectDownArrow, true);
        ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.CaptureGame.ComboArrowLeft, SelectLeftArrow, true);
        ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.CaptureGame.ComboArrowUp, SelectUpArrow, true);
        ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.CaptureGame.ComboArrowRight, SelectRightArrow, true);
    }

    /// <summary>
    /// Handlers are passed as method groups, and delegates to the same method on the same object
    /// compare equal, which is what lets these calls find the ones added in RegisterInput.
    /// </summary>
    public void RemoveInput() {
        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.CaptureGame.ComboButtonSouth, SelectSouthButton, true);
        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.CaptureGame.ComboButtonWest, SelectWestButton, true);
        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.CaptureGame.ComboButtonNorth, SelectNorthButton, true);
        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.CaptureGame.ComboButtonEast, SelectEastButton, true);

        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.CaptureGame.ComboArrowDown, SelectDownArrow, true);
        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.CaptureGame.ComboArrowLeft, SelectLeftArrow, true);
        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.CaptureGame.ComboArrowUp, SelectUpArrow, true);
        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.CaptureGame.ComboArrowRight, SelectRightArrow, true);
    }

    /// <summary>
    /// The input context is ignored; only which action fired matters.
    /// </summary>
    public void SelectSouthButton(InputAction.CallbackContext obj) {
        onComboButtonCallback(South);
    }

    public void SelectWestButton(InputAction.CallbackContext obj) {
        onComboButtonCallback(West);
    }

    public void SelectNorthButton(InputAction.CallbackContext obj) {
        onComboButtonCallback(North);
    }

    public void SelectEastButton(InputAction.CallbackContext obj) {
        onComboButtonCallback(East);
    }

    public void SelectDownArrow(InputAction.CallbackContext obj) {
        onComboButtonCallback(Down);
    }

    public void SelectLeftArrow(InputAction.CallbackContext obj) {
        onComboButtonCallback(Left);
    }

    public void SelectUpArrow(InputAction.CallbackContext obj) {
        onComboButtonCallback(Up);
    }

    public void SelectRightArrow(InputAction.CallbackContext obj) {
        onComboButtonCallback(Right);
    }
}
