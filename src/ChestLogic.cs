/*
 * Turns a chest lid to match a chest logic asset. It finds that asset through its Interactive or
 * its listener, subscribes to the open and close events while enabled, and sets the lid's rotation
 * in response.
 */
using UnityEngine;

public class ChestLogic : MonoBehaviour
{
    public Transform tapa;
    public Interactive interactive;

    public VisualLogicListener listener;

    void Start()
    {
        // Starts with the lid shut, whatever rotation it had in the scene.
        Close();
    }

    /// <summary>
    /// When interactive is assigned, only an InteractiveLogicInteraction holding a ChestVisualLogic
    /// counts, and listener is not checked. The listener is used only when interactive is null.
    /// Returns null if neither yields a chest.
    /// </summary>
    ChestVisualLogic GetLogicData()
    {
        if(interactive != null)
        {
            if (interactive is InteractiveLogicInteraction)
            {
                InteractiveLogicInteraction ground = (InteractiveLogicInteraction)interactive;
                if (ground.logic != null && ground.logic is ChestVisualLogic)
                {
                    return (ChestVisualLogic)ground.logic;
                }
            }
        }
        else if (listener != null)
        {
            return (ChestVisualLogic)listener.logic;
        }
        return null;
    }

    private void OnEnable()
    {
        ChestVisualLogic logic = GetLogicData();
        if(logic != null)
        {
            // Each subscription is removed in OnDisable, so repeated enable and disable cycles do
            // not stack handlers.
            logic.OnChestClose += Close;
            logic.OnChestOpen += Open;
        }
    }

    private void OnDisable()
    {
        ChestVisualLogic logic = GetLogicData();
        if (logic != null)
        {
            logic.OnChestClose -= Close;
            logic.OnChestOpen -= Open;
        }
    }

    void Open(){
        // An open lid is tilted 60 degrees around the local Z axis; closing puts it back to zero.
        tapa.localRotation = Quaternion.Euler(0, 0, 60);
    }

    void Close(){
        tapa.localRotation = Quaternion.Euler(0, 0, 0);
    }
}
