/*
 * Lets other code change, at runtime, the label and listeners of inherited actions whose button
 * matches an input action. Matching compares action map and action names with each action's
 * ButtonId. In keyboard one-action mode, Walking.Interact replaces the given action first, since
 * every action is shown on that button there.
 */
using UnityEngine.InputSystem;


public class InteractiveMultipleContextualCustom : InteractiveMultipleContextual
{
    public void SetLabel(InputAction action, string labelKey)
    {
        for (int i = 0; i < _actions.Length; i++)
        {

            InputActionKey inputKey = _actions[i].ButtonId;

            // Here both sides become Walking.Interact, so every action's label is set to labelKey.
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive && oneActionMode_keyboard)
            {
                action = InputManager.inputs.Walking.Interact;
                inputKey = new InputActionKey(action);
            }
            if (action.actionMap.name.CompareTo(inputKey.Map) == 0 && action.name.CompareTo(inputKey.Action) == 0)
                _actions[i].Literal.key = labelKey;
        }
    }

    public void AddListener(InputAction action, System.Action onAction, bool emptyhands = true)
    {

        if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive && oneActionMode_keyboard)
        {
            action = InputManager.inputs.Walking.Interact;
        }

        for (int i = 0; i < _actions.Length; i++)
        {
            InputActionKey actionKey = _actions[i].ButtonId;
            if (action.actionMap.name.CompareTo(actionKey.Map) == 0 && action.name.CompareTo(actionKey.Action) == 0)
            {
                // Listeners accumulate across calls, and the empty-hands rule is overwritten for
                // every matching action.
                _actions[i].OnExecuteEvent.AddListener(new UnityEngine.Events.UnityAction(onAction));
                _actions[i].onlyEmptyHands = emptyhands;
            }
        }
    }

    public void RemoveListener(InputAction action)
    {
        if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive && oneActionMode_keyboard)
        {
            action = InputManager.inputs.Walking.Interact;
        }

        for (int i = 0; i < _actions.Length; i++)
        {
            InputActionKey actionKey = _actions[i].ButtonId;
            // RemoveAllListeners drops only runtime listeners, so inspector-assigned persistent
            // events stay.
            if (action.actionMap.name.CompareTo(actionKey.Map) == 0 && action.name.CompareTo(actionKey.Action) == 0)
                _actions[i].OnExecuteEvent.RemoveAllListeners();
        }
    }
}
