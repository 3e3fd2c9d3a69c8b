/*
 * Per-camera helper that removes each configured mask from the main camera's culling mask on Setup
 * and adds it back on Unsetup; empty masks are skipped, and nothing happens without a
 * CameraManager instance.
 */
using UnityEngine;
using Cinemachine;

public class LayersCamCulling : MonoBehaviour
{
    [SerializeField]
    private LayerMask[] layersToDisable;

    public void Setup()
    {
        foreach (LayerMask layerToDisable in layersToDisable)
        {
            if (layerToDisable.value > 0 && CameraManager.get)
            {
                CameraManager.get.HideLayerMask(layerToDisable);
            }
        }
    }

    public void Unsetup()
    {
        foreach (LayerMask layerToDisable in layersToDisable)
        {
            if (layerToDisable.value > 0 && CameraManager.get)
            {
                CameraManager.get.ShowLayerMask(layerToDisable);
            }
        }
    }
}
