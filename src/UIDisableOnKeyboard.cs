/*
 * Deactivates its GameObject when it is enabled if the flag for the current device is set:
 * disableOnGamepad when a controller is active, disableOnKeyboard otherwise. Nothing here
 * reactivates it, and without an InputManager nothing happens.
 */
using UnityEngine;

public class UIDisableOnKeyboard: MonoBehaviour
{
    [SerializeField] bool disableOnKeyboard;
    [SerializeField] bool disableOnGamepad;

    void OnEnable()
    {
        CheckDisable();
    }

    private void CheckDisable()
    {
        if (ManagerSingleton<InputManager>.get != null)
        {
            if (ManagerSingleton<InputManager>.get.ControllerActive)
            {
                if (disableOnGamepad)
                {
                    gameObject.SetActive(false);
                }
            }
            else if (disableOnKeyboard)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
