/*
 * Opens the store UI for the prefab's catalogue. It writes a catalogue instance and the
 * non-clothing flag into the store state's shared data, then switches to that state.
 */
using UnityEngine;
using MelroTia.UI;


public class NetworkVendingMachine : NetworkUpgradeItem
{
    // =========================================================================================================================

    //To edit in prefab
    [SerializeField] StoreCatalogue _catalogue;

    // =========================================================================================================================


    public override void ApplyInteraction()
    {
        base.ApplyInteraction();

        if (_catalogue == null)
        {
            Debug.LogError("No found StoreSettings in " + gameObject.name);
            // A machine without a catalogue disables its own GameObject, so it cannot be used
            // again until it is reactivated.
            gameObject.SetActive(false);
            return;
        }

        UIStoreData uiStoreData = (UIStoreData)((GameStateUIGeneric)ManagerSingleton<GameStateManager>.get.GetGameState("GameStateUIStore")).Data;
        uiStoreData.Catalogue = ManagerSingleton<DataManager>.get.storeCatalogues.GetInstance(_catalogue);
        uiStoreData.IsClothingStore = false;
        
        // The state change comes last so the store reads the data written just above.
        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIStore");
    }
}
