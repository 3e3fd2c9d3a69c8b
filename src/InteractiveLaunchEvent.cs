/*
 * Broadcasts one event when the player enters and another on exit; the entered flag suppresses
 * repeated enter broadcasts until an exit resets it, and either event may be left unassigned.
 */
using System;
using MelroTia.Core;
using UnityEngine;

public class InteractiveLaunchEvent : Interactive
{
    [Space, SerializeField]
    private GameEvent onEnterEvent;
    [SerializeField]
    private GameEvent onExitEvent;

    private bool entered;
    
    public override void Init()  { }
    
    public override void OnEnter(Action completed = null) {
        if (!entered) {
            onEnterEvent?.Broadcast();
            entered = true;
        }
    }
    public override void OnExecute(Action completed = null) { }
    public override void OnExit(Action completed = null) {
        entered = false;
        onExitEvent?.Broadcast();
    }
 
}
