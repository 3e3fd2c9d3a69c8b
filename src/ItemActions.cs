/*
 * Base component for item menus. LoadActions replaces ContextualMenuActions with a fresh list and
 * lets the subclass's LoadActionsImpl fill it, and Start does this once automatically. Calling
 * LoadActions again rebuilds the list, so entries never pile up.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemActions : MonoBehaviour
{
    protected MelroTia.UI.UIInventoryItem invItem;

    [HideInInspector] 
    public DB.Inventory inv;
    
    [HideInInspector]
    public List<ContextualMenuAction> ContextualMenuActions = new List<ContextualMenuAction>();
    
    // Start is called before the first frame update
    void Start()
    {
        LoadActions();
    }

    public void LoadActions()
    {
        ContextualMenuActions = new List<ContextualMenuAction>();
        LoadActionsImpl();   
    }

    protected virtual void LoadActionsImpl()
    {
    }

    /// <summary>
    /// Stores the inventory item for subclasses to use; changing it does not rebuild the menu.
    /// </summary>
    public void UpdateActualItem(MelroTia.UI.UIInventoryItem tempItem)
    {
        invItem = tempItem;
    }
}
