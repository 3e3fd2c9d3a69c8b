/*
 * Opens the cooking inventory screen by switching to a fixed game state name.
 */
using UnityEngine;
using MelroTia.UI;

public class ItemActionWorkbenchCooking : ItemActions
{
    public void ShowStorage()
    {
        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIInventoryCooking");
    }
}
