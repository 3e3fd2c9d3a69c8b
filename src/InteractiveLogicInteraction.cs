/*
 * Forwards enter, execute and exit to an assigned VisualLogic as Enter, Interact and Exit
 * interactions, logging each call; with no logic assigned the calls only log.
 */
using UnityEngine;

public class InteractiveLogicInteraction : Interactive {

    public VisualLogic logic;

    public override void Init() {
        if (logic != null) {
            logic.SetGameObject(gameObject);
            // A VisualLogicListener is added and given the logic only when the object has none
            // yet, so repeated Init calls do not stack listeners.
            if (this.GetComponent<VisualLogicListener>() == null) {
                this.gameObject.AddComponent<VisualLogicListener>().SetLogic(logic);
            }
        }
    }

    public override void OnEnter(System.Action completed = null) {

        Debug.Log("ENTER "+name);
        if (logic != null) {
            logic.Interaction(InteractionType.Enter);
        }
    }

    public override void OnExecute(System.Action completed = null) {
        Debug.Log("EXECUTE " + name);
        if (logic != null) {
            logic.Interaction(InteractionType.Interact);
        }
    }

    public override void OnExit(System.Action completed = null) {
        Debug.Log("EXIT " + name);
        if (logic != null) {
            logic.Interaction(InteractionType.Exit);
        }
    }
}
