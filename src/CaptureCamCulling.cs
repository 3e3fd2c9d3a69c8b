/*
 * Per-camera helper that, once set up, hides its configured layer on the main camera and shows or
 * hides the walls layer each frame based on the camera and player positions. isInit marks a setup
 * not yet undone, and active records whether this helper has the walls shown, so ShowWalls and
 * HideWalls act only on a real change. Setup comes from CameraManager or, with autoSetupOnEnable,
 * from OnEnable; disabling the component undoes it.
 */
using UnityEngine;
using Cinemachine;

public class CaptureCamCulling : MonoBehaviour
{
    private bool isInit = false;
    private bool active = false;
    public LayerMask layerToDisable;
    public bool autoSetupOnEnable = false;

    private void OnEnable()
    {
        if(autoSetupOnEnable)
        {
            Setup();
        }
    }

    public void Setup()
    {
        isInit = true;
        active = false;
        ShowWalls();
        if (layerToDisable.value > 0 && CameraManager.get)
        {
            CameraManager.get.HideLayerMask(layerToDisable);
        }
    }

    private void OnDisable()
    {
        if (isInit)
        {
            Unsetup();
            isInit = false;
        }
    }

    public void Unsetup()
    {
        if (layerToDisable.value > 0 && CameraManager.get)
        {
            CameraManager.get.ShowLayerMask(layerToDisable);
        }
        HideWalls();
        active = false;
    }

    private void ShowWalls()
    {
        if (!isInit || active)
            return;

        active = true;
        if (CameraManager.get && CameraManager.get.ShowWalls())
        {
            // Showing the walls also makes this object the player's forced look target.
            ManagerSingleton<PlayerManager>.get.forceLookObj = gameObject;
        }
    }

    private void HideWalls()
    {
        if (!isInit || !active)
            return;

        active = false;
        if (CameraManager.get)
        {
            CameraManager.get.HideWalls();
        }
    }

    private void Update()
    {
        if (isInit && ManagerSingleton<PlayerManager>.get != null)
        {
            Vector3 camPosition = this.transform.position;
            Vector3 charPosition = ManagerSingleton<PlayerManager>.get.Player.transform.position;
            // Walls hide when the player is below height 1 and the camera z is below 0, or the
            // player is above height 1 and the camera z is below 9; a player at exactly 1 always
            // reaches the show branch.
            if (charPosition.y < 1.0f && camPosition.z < 0.0f || (charPosition.y > 1.0f && camPosition.z < 9.0f))
            {
                HideWalls();
            }
            else
            {
                if (CameraManager.get.cameraBrain != null && CameraManager.get.cameraBrain.IsBlending == true)
                    return;

                ShowWalls();
            }
        }
    }
}
