/*
 * Records the camera's starting offset from either a spawner anchor or the player-tagged object,
 * first recentring it over them in PlayerTop mode, and registers non-map cameras as the main
 * camera. Start also stores each capture point's offset from the player. In Indoor mode the
 * capture getters move their point to the player's current position plus that offset before
 * returning it. The getters rely on Start having run, since playerObj and the offsets are set
 * there.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour
{
    GameObject playerObj;
    Vector3 cameraOffSet;

    [SerializeField]
    Transform capturePos;

    [SerializeField]
    Transform capturePosPortrait;
    public Transform CapturePosPortrait {
        get {
            if (capturePosType == CapturePosType.Normal) {
                return capturePosPortrait;
            }
            else {
                // Indoor mode keeps the portrait point at its Start-time offset from the player,
                // so it follows the player.
                capturePosPortrait.transform.position = playerObj.transform.position + capturePosPortraitOffset;
                return capturePosPortrait;
            }
        }
    }
    public Transform CapturePos {
        get { 
            if (capturePosType == CapturePosType.Normal) {
                return capturePos;
            }
            else {
                capturePos.transform.position = playerObj.transform.position + capturePosOffset;
                return capturePos;
            }
        }
    }
    public enum CapturePosType {
        Normal,
        Indoor
    }
    public CapturePosType capturePosType;
    Vector3 capturePosOffset;
    Vector3 capturePosPortraitOffset;
    /// <summary>
    /// Reads the component from the capture point directly, without the Indoor repositioning that
    /// the CapturePos getter applies.
    /// </summary>
    public CaptureCameraData GetCaptureData() {
        return capturePos.GetComponent<CaptureCameraData>();
    }

    public enum CameraFollowOffsetType
    {
        Custom,
        PlayerTop,
        None
    }
    public CameraFollowOffsetType followType;

    private void Start()
    {
        // When the controller instance exists, the offset is measured from the spawner's default
        // anchor instead of from the player.
        if(NorsatixController.Instance != null)
        {

            Transform anchorTransform = ManagerSingleton<SpawnerManager>.get.GetDefaultAnchor();
            playerObj = GameObject.FindGameObjectWithTag("Player");

            if (followType == CameraFollowOffsetType.PlayerTop)
            {
                // PlayerTop keeps the camera's height but moves x and z over the anchor; for
                // example, a camera at (5,10,3) with an anchor at origin ends at (0,10,0).
                Vector3 tmp = transform.position;
                tmp.x = anchorTransform.position.x;
                tmp.z = anchorTransform.position.z;

                transform.position = tmp;
            }

            cameraOffSet = transform.position - anchorTransform.position;             //stores initial camera offset

        }
        else
        {
            playerObj = GameObject.FindGameObjectWithTag("Player");     

            if (followType == CameraFollowOffsetType.PlayerTop)
            {
                Vector3 tmp = transform.position;
                tmp.x = playerObj.transform.position.x;
                tmp.z = playerObj.transform.position.z;

                transform.position = tmp;
            }

            cameraOffSet = transform.position - playerObj.transform.position;             //stores initial camera offset

        }

        // Cameras whose name contains Map are not registered, so they never become the Main Camera
        // reference.
        if (!name.Contains("Map")) {
            ReferencesManager.RegisterObject("Main Camera", gameObject);
        }

        // Offsets are measured once here, so Indoor placement keeps the arrangement that existed
        // when the scene started.
        if (capturePos != null) {
            capturePosOffset = capturePos.transform.position - playerObj.transform.position;
        }
        if (capturePosPortrait != null) {
            capturePosPortraitOffset = capturePosPortrait.transform.position - playerObj.transform.position;
        }
    }

    private void Update()
    {
        switch(followType)
        {
            case CameraFollowOffsetType.Custom:
            case CameraFollowOffsetType.PlayerTop:
                // everything just stays where it was
                break;

            default:
                break;
        }
    }
}
