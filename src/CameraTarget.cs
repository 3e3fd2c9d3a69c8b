using UnityEngine;

/// <summary>
/// This class allow UI elements to face the camera when the camera turn
/// </summary>
public class CameraTarget : MonoBehaviour
{
    [Header("Axis")]
    [SerializeField] bool _axisX;
    [SerializeField] bool _axisY;
    [SerializeField] bool _axisZ;

    private Transform _target;          //the camera we are looking for

    private void Awake()
    {
        if (_target == null)
        {
            GameObject cameraObject = GameObject.FindGameObjectWithTag("MainCamera");       //search for camera

            if (cameraObject != null)
            {
                _target = cameraObject.transform;
            }
            else
            {
                Debug.LogWarning("No UI World Camera can be found");
                enabled = false;                                        //deactivate this class if no camera was found
            }
        }
    }

    // Use LateUpdate to ensure everything has been updated before processing
    private void LateUpdate()
    {
        Vector3 direction = _target.transform.position - transform.position;    //get direction of object to camera

        if (_axisX) direction.x = 0;
        if (_axisY) direction.y = 0;
        if (_axisZ) direction.z = 0;

        transform.rotation = Quaternion.LookRotation(direction);                //rotate object around to face camera
    }
}
