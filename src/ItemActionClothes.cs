/*
 * Offers a single Equip entry for clothing; choosing it equips the Item on the same object as a
 * cloth, with -1 as the second argument, and switches the game back to the idle state.
 */
using UnityEngine;

public class ItemActionClothes : ItemActions
{
    public ESex sex;
    public bool availableAtStartup = false;
    public bool specialCase = false;
    public bool lockForRandomNPCs;

    protected override void LoadActionsImpl()
    {
        ContextualMenuActions.Add(new ContextualMenuAction("_ui_inventory_equip", new UnityEngine.Events.UnityAction(Equip), 20));
    }

    void Equip()
    {
        var item = GetComponent<Item>();
        ManagerSingleton<DataManager>.get.inventory.EquipCloth(item, -1);
        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
    }
}
