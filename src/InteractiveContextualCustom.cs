/*
 * Runs an inspector-configured UnityEvent as the interaction action, and SetLabel replaces the
 * shortcut label key.
 */
using UnityEngine;
using UnityEngine.Events;

public class InteractiveContextualCustom : InteractiveContextual
{
    [SerializeField]
    UnityEvent OnExecuteEvent;

	protected override void ExecuteAction()
	{
        if (OnExecuteEvent != null)
			OnExecuteEvent.Invoke();
	}

    public void SetLabel(string _label_key)
    {
        literal.key = _label_key;
    }
}
