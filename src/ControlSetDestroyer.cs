/*
 * On Awake, removes this object when a NorsatixController exists; otherwise it finds a
 * CustomThirdPersonUserControlArt among its children and points every Cinemachine virtual camera
 * in the scene at that character. SetupCamera assigns Follow only on cameras with a Body-stage
 * component and LookAt only on those with an Aim-stage component.
 */
using Cinemachine;
using UnityEngine;

public class ControlSetDestroyer : MonoBehaviour
{
    void Awake()
    {
        if (FindObjectOfType<NorsatixController>() != null)
            Destroy(gameObject);
        else
        {
            CustomThirdPersonUserControlArt userControl = gameObject.GetComponentInChildren<CustomThirdPersonUserControlArt>();
            if(userControl != null)
            {
                CinemachineVirtualCamera[] _vCams = FindObjectsOfType<CinemachineVirtualCamera>();
                foreach(var vCam in _vCams)
                {
                    SetupCamera(vCam, userControl.transform, userControl.transform);
                }
            }
        }
    }

    private void SetupCamera(CinemachineVirtualCamera cam, Transform targetBody, Transform targetAim)
    {
        if (cam == null)
            return;

        // A camera with neither stage keeps its targets; one with both stages gets both assigned.
        foreach (CinemachineComponentBase component in cam.GetComponentPipeline())
        {
            if (component.Stage == CinemachineCore.Stage.Body)
            {
                cam.Follow = targetBody.transform;
            }
            else if (component.Stage == CinemachineCore.Stage.Aim)
            {
                cam.LookAt = targetAim.transform;
            }
        }
    }
}
