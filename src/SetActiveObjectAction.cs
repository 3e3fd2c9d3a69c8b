/*
 * Action node that sets an active state through the owning VisualLogic graph. With an empty bind
 * key it calls SetGameObjectActive; otherwise it targets the object bound under that key. The
 * state comes from the 'active' port when connected, else from the field.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Gameplay/Change active GameObject")]
public class SetActiveObjectAction : ActionNode
{
    public bool active;
    public string gameObjectBindKey;

    public override void ExecuteAction()
    {
        bool _active = GetInputValue("active", active);
        VisualLogic visualLogic = graph as VisualLogic;
        if (visualLogic != null)
        {
            if (string.IsNullOrEmpty(gameObjectBindKey))
            {
                visualLogic.SetGameObjectActive(_active);
            }
            else
            {
                visualLogic.SetBindedGameObjectActive(gameObjectBindKey, _active);
            }
        }
    }
}
