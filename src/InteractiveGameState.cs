/*
 * Switches to the configured game state on enter, at most once per enter and exit pair:
 * executeCount only advances when it equals exitCount, so repeated enters without an exit in
 * between are ignored.
 */
using System;
using UnityEngine;
using Console = MelroTia.Core.Console;

public class InteractiveGameState : Interactive
{
    [Space, SerializeField, GameStateName] private string _nextState = String.Empty;
    
    int executeCount = 0;
    int exitCount = 0;
    
    public override void Init() {
    }

    public override void OnEnter(Action completed = null) {
        OnExecute();
    }

    public override void OnExecute(Action completed = null) {
        if (executeCount == exitCount) {
            ManagerSingleton<GameStateManager>.get.ChangeGameState(_nextState);
            executeCount++;
        }
    }

    public override void OnExit(Action completed = null) {
        exitCount++;
    }
}
