/*
 * Keeps one helper transform that action cameras can follow, and places and turns it for
 * interaction shots or workbench shots. CalibrateInteractCam puts it on the conversation target,
 * or on the player when there is none. It yaws the helper just enough that the camera's view of
 * target and player is not too close to lined up. It then asks CheckValidCamPos whether a point
 * along the helper's forward axis lands on the NavMesh, and resets the yaw if not. Start must run
 * before either calibration call, because it creates the helper object that OnDestroy removes.
 */
using UnityEngine;
using UnityEngine.AI;
using Cinemachine;

public class ActionCameraTarget : MonoBehaviour
{
    [Header("Desired minimum angle between the target of the conversation and the player")]
    [Header("Angle = Vector.Angle((CameraPos - TargetPos), (PlayerPos - TargetPos))")]
    [SerializeField] float angleNeeded = 30;

    Transform cameraTr;
    Transform playerTr;
    Transform otherTr;

    /// <summary>
    /// The same transform is returned by both calibration methods, so a later calibration also
    /// moves whatever an earlier caller is following.
    /// </summary>
    Transform actionTarget;

    NavMeshHit hit;

    CinemachineTransposer actionTrans;
    CinemachineVirtualCamera actionCamera;

    /// <summary>
    /// Together with actionTrans, this caches which camera's transposer was last looked up, so the
    /// lookup only repeats when the camera type changes.
    /// </summary>
    CameraType lastActiveCamera = CameraType.ActionCam;

    void Start()
    {
        actionTarget = new GameObject("ActionCamera Target").transform;
    }

    private void OnDestroy()
    {
        if (actionTarget)
        {
            Destroy(actionTarget.gameObject);
        }
    }

    public Transform CalibrateInteractCam(Transform target, CameraType camType)
    {
        // Resetting first makes the yaw added below absolute rather than piling up over repeated
        // calls.
        actionTarget.rotation = Quaternion.identity;

        // Refreshed on every call because CheckValidCamPos and GetAngleNeeded read it.
        playerTr = SpawnerManager.get.Player.transform;
        if (target != null)
        {
            otherTr = target;
            cameraTr = CameraManager.get.GetMainCamera().transform;

            Vector3 newRotation = actionTarget.rotation.eulerAngles;
            newRotation.y += GetAngleNeeded();
            actionTarget.rotation = Quaternion.Euler(newRotation);

            actionTarget.position = otherTr.position;
        }
        else
        {
            actionTarget.position = playerTr.position;
        }

        // The adjusted yaw is tested only once; on failure the helper keeps its position but falls
        // back to identity rotation without a second check.
        if (!CheckValidCamPos(camType))
        {
            actionTarget.rotation = Quaternion.identity;
        }

        return actionTarget;
    }

    bool CheckValidCamPos(CameraType camType)
    {
        // If the action cam has changed since the last check, update the camera check
        if (actionTrans == null || lastActiveCamera != camType)
        {
            lastActiveCamera = camType;
            actionCamera = (CinemachineVirtualCamera)CameraManager.get.cameras[camType];
            actionTrans = actionCamera.GetCinemachineComponent<CinemachineTransposer>();
        }

        // Move from the player position in the direction of the action camera
        Vector3 point = playerTr.position;
        // The follow offset's z is used as a distance along the helper's forward axis; for
        // example, z = -4 steps four units backwards from the player.
        point += actionTarget.forward * actionTrans.m_FollowOffset.z;

        // Check if we hit obstacles 
        bool hitted = NavMesh.SamplePosition(point, out hit, 0.25f, NavMesh.AllAreas);
        // If we didn't hit, try with the height of the camera target to avoid obstacles from the ground
        if (!hitted)
        {
            // The helper's height is the target's height, or the player's when there was no
            // target.
            point = new Vector3(point.x, actionTarget.position.y, point.z);
            hitted = NavMesh.SamplePosition(point, out hit, 0.25f, NavMesh.AllAreas);
        }

        return hitted;
    }

    public Transform CalibrateWorkbenchCam(Transform target)
    {
        actionTarget.rotation = target.rotation;
        actionTarget.position = target.position;

        // Turning 180 degrees about Y makes the helper face the opposite way from the workbench
        // transform.
        actionTarget.rotation *= Quaternion.Euler(0, 180, 0);

        return actionTarget;
    }

    float GetAngleNeeded()
    {
        Vector2 tmpVector2Camera = new Vector2(cameraTr.position.x, cameraTr.position.z);
        Vector2 tmpVector2Player = new Vector2(playerTr.position.x, playerTr.position.z);
        Vector2 tmpVector2Other = new Vector2(otherTr.position.x, otherTr.position.z);

        // This holds the vector from the other transform to the camera, and the next line holds
        // the vector from the other transform to the player, both flattened to XZ.
        Vector2 tmpVectorOtherPlayer = tmpVector2Camera - tmpVector2Other;
        Vector2 tmpVectorOtherCam = tmpVector2Player - tmpVector2Other;
        float tmpAngle = Vector2.Angle(tmpVectorOtherPlayer, tmpVectorOtherCam);

        float result = 0;
        if (tmpAngle > 90)
        {
            // Example with angleNeeded 30: a raw angle of 170 folds to 10, giving a yaw of 20
            // whose sign depends on which side of the other transform the player lies on the X
            // axis.
            tmpAngle = Mathf.Abs(tmpAngle - 180);

            if (tmpAngle < angleNeeded)
            {
                result = angleNeeded - tmpAngle;
                result = (tmpVector2Player.x - tmpVector2Other.x < 0) ? result : -result;
            }
        }
        else
        {
            if (tmpAngle < angleNeeded)
            {
                // Example: a raw angle of 12 gives 30 - 12 = 18; angles of at least angleNeeded
                // give 0 and leave the helper unrotated.
                result = angleNeeded - tmpAngle;
                result = (tmpVector2Player.x - tmpVector2Other.x > 0) ? result : -result;
            }
        }
        return result;
    }
}
