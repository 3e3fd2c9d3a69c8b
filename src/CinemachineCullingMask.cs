/*
 * While this component is enabled, it adds the listed layers to the registered main camera's
 * culling mask and removes the other listed layers; disabling it reverses both.
 */
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;

public class CinemachineCullingMask : MonoBehaviour
{
    public List<string> cullingLayerEnable;
    public List<string> cullingLayerDisable;

    private void OnEnable()
    {
        // If no main camera has been registered yet, the mask is left unchanged.
        GameObject mainCamera = ReferencesManager.GetObject("Main Camera");

        if (mainCamera != null) {

            var camera = mainCamera.GetComponent<Camera>();

            foreach (var layer in cullingLayerEnable)
            {
                // Each layer name becomes a single bit; for example, layer 8 sets 1 << 8 = 256.
                camera.cullingMask |= 1 << LayerMask.NameToLayer(layer);
            }

            foreach (var layer in cullingLayerDisable)
            {
                camera.cullingMask &= ~(1 << LayerMask.NameToLayer(layer));
            }
        }
    }

    private void OnDisable()
    {
        GameObject mainCamera = ReferencesManager.GetObject("Main Camera");

        if (mainCamera != null) {

            var camera = mainCamera.GetComponent<Camera>();

            // The reversal clears and sets bits outright, so a layer that was already visible
            // before enabling ends up hidden.
            foreach (var layer in cullingLayerEnable)
            {
                camera.cullingMask &= ~(1 << LayerMask.NameToLayer(layer));
            }

            foreach (var layer in cullingLayerDisable)
            {
                camera.cullingMask |= 1 << LayerMask.NameToLayer(layer);
            }
        }
    }
}
