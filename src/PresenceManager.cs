/*
 * Logs its concrete type name, then runs the inherited standalone presence initialization.
 */
using UnityEngine;
using DB;
using System;

public class PresenceManager : PresenceManagerStandalone
{
    public override void Initialize(Action _onFinished)
    {
        Debug.Log("Initialized " + GetType().Name);
        base.Initialize(_onFinished);
    }
}
