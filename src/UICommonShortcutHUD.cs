/*
 * Updates one HUD hint according to HUDAction. The four input entries get the gamepad icon of
 * their Walking binding, while Streaming shows or hides go depending on whether the drone's
 * streaming feature is unlocked. The update runs on enable if NorsatixController is already
 * initialized, and otherwise waits for its OnInitialized event.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICommonShortcutHUD : MonoBehaviour
{
    public enum EHUDAction
    {
        Inventory,
        Mobile,
        Unequip,
        HouseEdit,
        Streaming
    }

    [SerializeField]
    private EHUDAction HUDAction;

    [SerializeField]
    private Image image;

    [SerializeField]
    private GameObject go;

    private void OnEnable()
    {
        if (NorsatixController.Instance.IsInitialized)
        {
            UpdateButtons();
            return;
        }
        
        // Subscribing here covers the case where initialization finishes after this object is
        // enabled.
        NorsatixController.Instance.OnInitialized += UpdateButtons;
    }

    private void UpdateButtons()
    {
        // Unsubscribing first makes a deferred call run only once; removing a delegate that is not
        // attached has no effect, so the direct call path is unaffected.
        NorsatixController.Instance.OnInitialized -= UpdateButtons;

        switch (HUDAction)
        {
            case EHUDAction.Inventory:
                image.sprite = ManagerSingleton<IconsManager>.get.GetGamepadIcon(InputManager.inputs.Walking.ShowInventory);
                break;    
            case EHUDAction.Mobile:
                image.sprite = ManagerSingleton<IconsManager>.get.GetGamepadIcon(InputManager.inputs.Walking.ShowMobile);
                break;    
            case EHUDAction.Unequip:
                image.sprite = ManagerSingleton<IconsManager>.get.GetGamepadIcon(InputManager.inputs.Walking.Unequip);
                break;    
            case EHUDAction.HouseEdit:
                image.sprite = ManagerSingleton<IconsManager>.get.GetGamepadIcon(InputManager.inputs.Walking.HouseEdit);
                break;
            case EHUDAction.Streaming:
                if (ManagerSingleton<DataManager>.get.drone.IsFeatureUnlocked(DroneFeature.Streaming))
                {
                    go.SetActive(true);
                }
                else
                {
                    go.SetActive(false);
                }
                break;
        }
    }

    private void OnDestroy()
    {
        // Removes the handler in case the object is destroyed before initialization fires, so the
        // controller keeps no reference to it.
        NorsatixController.Instance.OnInitialized -= UpdateButtons;
    }
}
