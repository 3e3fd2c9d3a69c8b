/*
 * Holds one entry of an item's contextual menu: a locale key for its label, the callback to run,
 * an optional input binding, a sort position and, for sale entries, a price callback that is
 * evaluated when asked.
 */
using UnityEngine.InputSystem;
using UnityEngine.Events;
using System;

public class ContextualMenuAction
{
    /// <summary>
    /// The optional arguments default to no input binding, not a sale, no price callback and an
    /// interactable entry.
    /// </summary>
    public ContextualMenuAction(string label_key, UnityAction actionFunc, int sort_order, InputAction input = null, bool isSell = false, Func<int> _GetPrice = null, bool interactable = true)
    {
        Label_Key = label_key;
        ActionFunc = actionFunc;
        Input = input;
        SortOrder = sort_order;
        IsSell = isSell;
        GetPrice = _GetPrice;
        Interactable = interactable;
    }

    public string Label_Key;
    public UnityAction ActionFunc;
    public InputAction Input;
    public int SortOrder;
    public bool IsSell;
    public int sellPrice;
    public Func<int> GetPrice;
    public bool Interactable;
}
