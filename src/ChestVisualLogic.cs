/*
 * Chest logic asset that records whether the chest is open in the local variable "IsOpen" (1 or 0)
 * and then raises the matching event for scene listeners.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = ("Logic/Chest"))]
public class ChestVisualLogic : VisualLogic
{
    public Action OnChestOpen;
    public Action OnChestClose;

    public void Open()
    {
        // The variable is stored before the event fires, so listeners already see the new state.
        SetLocalVariable("IsOpen", 1);
        OnChestOpen?.Invoke();
    }

    public void Close()
    {
        SetLocalVariable("IsOpen", 0);
        OnChestClose?.Invoke();
    }
}
