/*
 * Builds an Inputs action set at Start and logs hold and tap clicks from its UI map. OnDestroy
 * unsubscribes, disables and disposes it, in that order.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class TestInputs : MonoBehaviour
{
    Inputs inputs;

    void Start()
    {
        inputs = new Inputs();

        inputs.UI.HoldClick.performed += HoldClick_performed;
        inputs.UI.TapClick.performed += TapClick_performed;

        inputs.UI.Enable();
        inputs.UI.HoldClick.Enable();

    }

    private void TapClick_performed(InputAction.CallbackContext obj)
    {
        // ReadValueAsButton reports whether the control is past its press threshold.
        Debug.LogError("Click "+ obj.ReadValueAsButton());
    }

    private void HoldClick_canceled(InputAction.CallbackContext obj)
    {
        Debug.LogError("Click cancel");
    }

    private void HoldClick_performed(InputAction.CallbackContext obj)
    {
        
        Debug.Log("HOLD " + obj.interaction);
    }

    private void HoldClick_started(InputAction.CallbackContext obj)
    {
        Debug.LogError("Click start");
    }

    void Update()
    {

    }

    void OnDestroy()
    {
        // The guard covers the case where Start never ran, so inputs is still null.
        if (inputs == null)
            return;

        inputs.UI.HoldClick.performed -= HoldClick_performed;
        inputs.UI.TapClick.performed -= TapClick_performed;

        inputs.UI.Disable();
        inputs.Dispose();
        // Clearing the field makes any later pass through this guard skip the cleanup.
        inputs = null;
    }
}
