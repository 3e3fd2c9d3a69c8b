/*
 * Switches between Cinemachine virtual cameras and controls what the main camera draws. A
 * serialized map from CameraType to a virtual camera, plus temporary per-type overrides, decides
 * which single camera is live. EnableCamera is the one path that changes cameras: it resets the
 * old camera's FOV, undoes its culling helpers, retargets and activates the new camera, then sets
 * up that camera's helpers. A static instance set in Awake lets those helpers add or remove layers
 * on the main camera's culling mask. Zoom is a 0..1 level mapped onto FOV around the active
 * camera's default. A control mode, started by EnableCameraControl and ended by
 * DisableCameraControl, feeds the right stick into Cinemachine's axes, pans a follow object each
 * frame and binds two buttons.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Cinemachine;
using UnityEngine.InputSystem;
using System;
using UnityEngine.Rendering;
using MelroTia;


/// <summary>
/// Closed, serializable subclass of the generic dictionary, so the camera map can be stored as a
/// field.
/// </summary>
[System.Serializable]
public class CameraTypeDictionary : SerializableDictionary<CameraType, CinemachineVirtualCameraBase> { }

public class CameraManager : MonoBehaviour
{
    [HideInInspector]
    public CinemachineBrain cameraBrain;
    /// <summary>
    /// Name of the layer that ShowWalls and HideWalls add to or remove from the main camera's
    /// culling mask.
    /// </summary>
    public const string cullingLayer = "CaptureCamOnly";
    /// <summary>
    /// Assigned in Awake to the most recently awakened instance; Get, Instance and instance all
    /// return this same field.
    /// </summary>
    public static CameraManager get;
    public static CameraManager Get => get;
    public static CameraManager Instance => get;
    public static CameraManager instance => get;
    private ForwardRendererData rendererData;
    /// <summary>
    /// EnableCamera loops over these keys, so a type can only be activated if it has an entry here,
    /// even when a temporary override exists for it.
    /// </summary>
    public CameraTypeDictionary cameras;
    /// <summary>
    /// Created lazily by SetTempCamera; when it holds a type, that camera is used instead of the
    /// entry in cameras.
    /// </summary>
    private CameraTypeDictionary camerasTemp;
    private GameObject player;
    public Camera camera;
    public CameraType currentCamera;
    /// <summary>
    /// Camera last activated by EnableCameraInternal; the FOV helpers and the culling setup act on
    /// it.
    /// </summary>
    private CinemachineVirtualCameraBase currentVCamera;
    /// <summary>
    /// FOV read from the camera when it was enabled; zoom is computed around it, and it is written
    /// back before the next switch.
    /// </summary>
    private float defaultFOV;
    /// <summary>
    /// Ranges 0 to 1, where 0.5 means defaultFOV; reset to 0.5 on every camera switch.
    /// </summary>
    private float zoomLevel;
    public float ZoomAmount;
    public float ZoomSpeed;
    public float PanXMaxRange;
    public float PanYMaxRange;
    public float PanSpeed;
    /// <summary>
    /// True while GetAxisCustom is subscribed to Cinemachine's input hook; it gates zoom and pan in
    /// Update and the cleanup in OnDestroy.
    /// </summary>
    private bool customControlEnabled;

    /// <summary>
    /// Hidden helper used as the follow and look-at target when an action or open-package camera
    /// frames two characters.
    /// </summary>
    private GameObject actionCam2CharsTarget;
    private Transform char1Target;
    private Transform char2Target;

    private CaptureCamCulling captureCamCulling;
    private LayersCamCulling layersCamCulling;

    private Coroutine stopCullingCameraCoroutine;
    /// <summary>
    /// Mask saved before the main camera's culling is cleared to 0; null means there is nothing to
    /// restore. Only the first save is kept, so repeated stop calls cannot overwrite it with 0.
    /// </summary>
    private int? savedCullingMask;

    /// <summary>
    /// Target created by control mode; Update places it at originalCamPos plus the pan offset plus
    /// followGameObjectBasePos.
    /// </summary>
    private GameObject followGameObject;
    private Vector3 followGameObjectBasePos;
    private Vector3 originalCamPos;
    private Coroutine enableCameraControlCoroutine;

    private void Awake()
    {
        get = this;
        this.ExtractScriptableRendererData();
        this.DisableCameraVideoFilter();

        // The two-character target is parented under this manager and starts inactive until
        // EnableCamera needs it.
        actionCam2CharsTarget = new GameObject("actionCam2CharsTarget");
        actionCam2CharsTarget.transform.SetParent(transform);
        actionCam2CharsTarget.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        // CaptureCamCulling reads this brain to skip wall changes while a blend is running.
        cameraBrain = GetMainCamera().GetComponent<CinemachineBrain>();
    }

    private void OnDestroy()
    {
        // The axis hook and button bindings are undone only if control mode is on; the input
        // manager is null-checked because it may already be gone during teardown.
        if (customControlEnabled)
        {
            DisableCameraAxisCustom();
            var inputManager = ManagerSingleton<InputManager>.get;
            if (inputManager != null)
            {
                inputManager.RemoveInputAction(InputManager.inputs.UI.AlternateButton2, ToggleLookAtCam);
                inputManager.RemoveInputAction(InputManager.inputs.UI.AlternateButton1, ToggleSwitchCam);
            }
        }
        StopCaptureCamCulling();
        DisableCameraVideoFilter();
    }

    /// <summary>
    /// Finds culling helpers on the newly live camera and sets each one up; the references are kept
    /// so StopCaptureCamCulling can undo them on the next switch.
    /// </summary>
    void StartCamCulling()
    {
        captureCamCulling = currentVCamera.GetComponent<CaptureCamCulling>();
        if (captureCamCulling != null)
        {
            captureCamCulling.Setup();
        }
        layersCamCulling = currentVCamera.GetComponent<LayersCamCulling>();
        if (layersCamCulling != null)
        {
            layersCamCulling.Setup();
        }
    }

    void StopCaptureCamCulling()
    {
        if (captureCamCulling != null)
        {
            captureCamCulling.Unsetup();
        }
        captureCamCulling = null;

        // The layers helper is fetched again from the current camera, so it is undone whenever
        // that camera object still exists.
        if (currentVCamera != null && currentVCamera.gameObject != null)
            layersCamCulling = currentVCamera.GetComponent<LayersCamCulling>();
        if (layersCamCulling)
        {
            layersCamCulling.Unsetup();
        }
        layersCamCulling = null;
    }

    int LayerMaskToInt(LayerMask myLayer)
    {
        int layerNumber = 0;
        int layer = myLayer.value;
        while (layer > 0)
        {
            layer = layer >> 1;
            if (layer > 0)
                layerNumber++;
        }
        return layerNumber;
    }

    
    /// <summary>
    /// Adds the mask's bits to the main camera's culling mask; the bool result says whether a main
    /// camera was found.
    /// </summary>
    public bool ShowLayerMask(LayerMask layer)
    {
        var mainCam = GetMainCamera();
        if (mainCam != null)
        {
            mainCam.cullingMask |= layer;
        }

        // Unity's implicit conversion makes this false when no camera was found.
        return mainCam;

    }

    public bool HideLayerMask(LayerMask layer)
    {
        var mainCam = GetMainCamera();
        if (mainCam != null)
        {
            // Clears only the given bits; every other layer keeps its state.
            mainCam.cullingMask &= ~(layer);
        }

        return mainCam;
    }

    public bool ShowWalls()
    {
        var mainCam = GetMainCamera();
        if (mainCam != null)
        {
            // NameToLayer gives the layer index, and 1 << index is its single bit; for example,
            // index 9 gives 512.
            mainCam.cullingMask |= 1 << LayerMask.NameToLayer(cullingLayer);
        }

        return mainCam;

    }

    public bool HideWalls()
    {
        var mainCam = GetMainCamera();
        if (mainCam != null)
        {
            mainCam.cullingMask &= ~(1 << LayerMask.NameToLayer(cullingLayer));
        }

        return mainCam;
    }


    /// <summary>
    /// Only standard and free-look virtual cameras have their lens read; any other kind, or no
    /// camera, yields 0, and EnableCameraInternal then stores that 0 as defaultFOV.
    /// </summary>
    private float GetCurrentCamFOV()
    {
        CinemachineVirtualCamera vCamStandard = currentVCamera as CinemachineVirtualCamera;
        if (vCamStandard != null)
        {
            return vCamStandard.m_Lens.FieldOfView;
        }
        CinemachineFreeLook vCamFree = currentVCamera as CinemachineFreeLook;
        if (vCamFree != null)
        {
            return vCamFree.m_Lens.FieldOfView;
        }
        return 0;
    }

    /// <summary>
    /// Other camera kinds are left unchanged.
    /// </summary>
    private void SetCurrentCamFOV(float newFov)
    {
        CinemachineVirtualCamera vCamStandard = currentVCamera as CinemachineVirtualCamera;
        if (vCamStandard != null)
        {
            vCamStandard.m_Lens.FieldOfView = newFov;
            return;
        }

        CinemachineFreeLook vCamFree = currentVCamera as CinemachineFreeLook;
        if (vCamFree != null)
        {
            vCamFree.m_Lens.FieldOfView = newFov;
            return;
        }
    }


    /// <summary>
    /// Reads the non-public renderer data list from the active render pipeline asset through
    /// reflection and keeps its first entry. The asset must be a URP asset; if the field is not
    /// found, the null-conditional operators leave rendererData null.
    /// </summary>
    private void ExtractScriptableRendererData()
    {
        var settings = (UniversalRenderPipelineAsset)GraphicsSettings.renderPipelineAsset;
        FieldInfo rendererDataListField = settings.GetType().GetField(
            "m_RendererDataList", BindingFlags.Instance | BindingFlags.NonPublic);
        this.rendererData = (ForwardRendererData)((ScriptableRendererData[])rendererDataListField?.GetValue(settings))?[0];
    }

    public void SetPlayerObject(GameObject _player)
    {
        // The player is stored so SetTempCamera can retarget on it later.
        this.player = _player;
        EnableCamera(CameraType.FollowCam, player.transform, player.transform);
    }

    /// <summary>
    /// Adds or replaces the override for one type; if that type is live, it is re-enabled at once
    /// so the override takes effect, aimed at the stored player.
    /// </summary>
    public void SetTempCamera(CameraType cameraType, CinemachineVirtualCameraBase tempCam)
    {
        if (camerasTemp == null)
            camerasTemp = new CameraTypeDictionary();
        camerasTemp[cameraType] = tempCam;
        if (cameraType == currentCamera)
        {
            EnableCamera(cameraType, player.transform, player.transform);
        }
    }

    /// <summary>
    /// Deactivates every override, empties the map and returns to the follow camera, which then
    /// uses its permanent entry again.
    /// </summary>
    public void ClearTempCameras()
    {
        if (camerasTemp != null)
        {
            foreach (var cam in camerasTemp.Values)
            {
                if (cam && cam.gameObject)
                    cam.gameObject.SetActive(false);
            }
            camerasTemp.Clear();
        }
        BackToFollow();
    }

    /// <summary>
    /// Targets the player reported by the spawner manager, not the player stored by
    /// SetPlayerObject.
    /// </summary>
    public void BackToFollow()
    {
        EnableCamera(CameraType.FollowCam, ManagerSingleton<SpawnerManager>.get.Player.transform, ManagerSingleton<SpawnerManager>.get.Player.transform);
    }

    public void EnableCamera(CameraType cameraType, Transform targetBody, Transform targetAim, Transform secondaryTarget = null)
    {
        Debug.Log("Enable Camera: " + cameraType.ToString() + " " + (targetBody != null ? targetBody.name : "null"));
        if (currentVCamera != null)
        {
            // The FOV is restored before leaving, so a zoomed camera is at its default when it is
            // enabled again.
            SetCurrentCamFOV(defaultFOV);
            StopCaptureCamCulling();
        }

        // Walls start hidden on every switch; a CaptureCamCulling helper on the new camera may
        // show them again.
        HideWalls();

        actionCam2CharsTarget.SetActive(false);
        if (cameraType == CameraType.ActionCam || cameraType == CameraType.OpenPackage)
        {
            if (secondaryTarget != null)
            {
                char1Target = targetBody;
                char2Target = secondaryTarget;

                // Example: characters at (0,1,0) and (4,3,2) give (2,1,1); x and z are averaged
                // and y takes the lower height.
                Vector3 pos = (char1Target.position + char2Target.position) / 2.0f;
                pos.y = Mathf.Min(char1Target.position.y, char2Target.position.y);
                actionCam2CharsTarget.transform.position = pos;

                actionCam2CharsTarget.SetActive(true);
                targetBody = actionCam2CharsTarget.transform;
                targetAim = actionCam2CharsTarget.transform;
            }
        }


        // Only the requested type is activated, and every other permanent camera and override is
        // deactivated.
        foreach (CameraType type in cameras.Keys)
        {
            if (type == cameraType)
            {
                if (camerasTemp != null && camerasTemp.Contains(cameraType))
                {
                    EnableCameraInternal(camerasTemp[type], targetBody, targetAim);
                    // The permanent camera of the same type is hidden, so only the override is
                    // live.
                    cameras[type].gameObject.SetActive(false);
                }
                else
                {
                    EnableCameraInternal(cameras[type], targetBody, targetAim);
                }

                currentCamera = type;
            }
            else
            {
                cameras[type].gameObject.SetActive(false);
                if (camerasTemp != null && camerasTemp.Contains(type))
                    camerasTemp[type].gameObject.SetActive(false);
            }
        }

        StartCamCulling();
    }

    /// <summary>
    /// An override entry takes precedence over the permanent map, even when that entry is null.
    /// </summary>
    private bool HasCam(CameraType cameraType)
    {
        if (camerasTemp != null && camerasTemp.Contains(cameraType))
        {
            return camerasTemp[cameraType] != null;
        }
        else
        {
            return cameras[cameraType] != null;
        }
    }


    /// <summary>
    /// Null cameras are ignored. A free-look camera has three rigs (indices 0 to 2), each with its
    /// own component pipeline, so all three are targeted; other camera kinds are left as they are.
    /// </summary>
    public void SetupCamera(CinemachineVirtualCameraBase cam, Transform targetBody, Transform targetAim)
    {
        if (cam == null) return;

        CinemachineComponentBase[] components = null;
        CinemachineVirtualCamera vCamStandard = cam as CinemachineVirtualCamera;
        if (vCamStandard != null)
        {
            components = vCamStandard.GetComponentPipeline();
            SetupComponents(cam, components, targetBody, targetAim);
            return;
        }
        CinemachineFreeLook vCamFree = cam as CinemachineFreeLook;
        if (vCamFree != null)
        {
            components = vCamFree.GetRig(0).GetComponentPipeline();
            SetupComponents(cam, components, targetBody, targetAim);

            components = vCamFree.GetRig(1).GetComponentPipeline();
            SetupComponents(cam, components, targetBody, targetAim);

            components = vCamFree.GetRig(2).GetComponentPipeline();
            SetupComponents(cam, components, targetBody, targetAim);
        }
    }

    /// <summary>
    /// Only Body and Aim stage components assign targets. A Body component also moves the camera
    /// onto the body target's position. A camera without an Aim component keeps its previous
    /// LookAt.
    /// </summary>
    private void SetupComponents(CinemachineVirtualCameraBase cam, CinemachineComponentBase[] components, Transform targetBody, Transform targetAim)
    {
        if (components != null)
        {
            foreach (CinemachineComponentBase component in components)
            {
                if (component.Stage == CinemachineCore.Stage.Body)
                {
                    cam.transform.position = targetBody.position;
                    cam.Follow = targetBody.transform;
                }
                else if (component.Stage == CinemachineCore.Stage.Aim)
                {
                    cam.LookAt = targetAim.transform;
                }
            }
        }
    }

    /// <summary>
    /// Targets are assigned before activation. The FOV read afterwards becomes the zoom baseline,
    /// and zoom returns to 0.5, which maps exactly to that FOV.
    /// </summary>
    private void EnableCameraInternal(CinemachineVirtualCameraBase cam, Transform targetBody, Transform targetAim)
    {
        SetupCamera(cam, targetBody, targetAim);

        cam.gameObject.SetActive(true);
        currentVCamera = cam;
        defaultFOV = GetCurrentCamFOV();
        zoomLevel = 0.5f;
    }

    /// <summary>
    /// Lowers the level at ZoomSpeed per second, clamped at 0; a lower level gives a smaller FOV.
    /// Example: ZoomSpeed 0.5 at 60 fps moves the level by about 0.0083 per frame.
    /// </summary>
    public void ZoomIn()
    {
        float newZoomLevel = zoomLevel - (ZoomSpeed * Time.deltaTime);
        if (newZoomLevel < 0)
            newZoomLevel = 0;
        SetZoomLevel(newZoomLevel);
    }

    public void ZoomOut()
    {
        // Raises the level at the same rate, clamped at 1.
        float newZoomLevel = zoomLevel + (ZoomSpeed * Time.deltaTime);
        if (newZoomLevel > 1)
            newZoomLevel = 1;
        SetZoomLevel(newZoomLevel);
    }

    /// <summary>
    /// FOV = defaultFOV + (zoom - 0.5) * ZoomAmount; for example, defaultFOV 60 and ZoomAmount 20
    /// give 50 at 0, 60 at 0.5 and 70 at 1. This setter does not clamp, so values outside 0..1 go
    /// past that range.
    /// </summary>
    public void SetZoomLevel(float zoom)
    {
        zoomLevel = zoom;
        SetCurrentCamFOV(defaultFOV + ((zoomLevel - 0.5f) * ZoomAmount));
    }

    public float GetZoomLevel()
    {
        return zoomLevel;
    }

    /// <summary>
    /// Caches the Camera after the first successful lookup in the reference registry; a failed
    /// lookup returns null and is retried on the next call.
    /// </summary>
    public Camera GetMainCamera()
    {
        if (this.camera == null)
        {
            GameObject mainCam = ReferencesManager.GetObject("Main Camera");
            if (mainCam != null)
            {
                this.camera = mainCam.GetComponent<Camera>();
            }
        }
        return this.camera;
    }

    /// <summary>
    /// Blanks the main camera by setting its culling mask to 0. This happens at once only when the
    /// delay is exactly 0; otherwise a coroutine does it after delayToHide seconds.
    /// </summary>
    public void StopCullingMainCamera(float delayToHide)
    {
        if (delayToHide == 0)
        {
            if (savedCullingMask == null)
                savedCullingMask = GetMainCamera().cullingMask;
            GetMainCamera().cullingMask = 0;
        }
        else
        {
            stopCullingCameraCoroutine = StartCoroutine(StopCullingCameraDelay(delayToHide));
        }
    }

    /// <summary>
    /// Cancels a pending delayed blank first, so it cannot clear the mask after the restore; then
    /// restores the saved mask, if any, and forgets it.
    /// </summary>
    public void ResumeMainCameraCulling()
    {
        if (stopCullingCameraCoroutine != null)
        {
            StopCoroutine(stopCullingCameraCoroutine);
            stopCullingCameraCoroutine = null;
        }
        if (savedCullingMask != null)
        {
            GetMainCamera().cullingMask = savedCullingMask.Value;
            savedCullingMask = null;
        }
    }

    /// <summary>
    /// Runs the same save-then-clear steps as the immediate path, then drops its handle so
    /// ResumeMainCameraCulling sees nothing pending.
    /// </summary>
    IEnumerator StopCullingCameraDelay(float delay)
    {
        yield return Yielder.Seconds(delay, "CameraManager");
        if (savedCullingMask == null)
            savedCullingMask = GetMainCamera().cullingMask;
        GetMainCamera().cullingMask = 0;
        stopCullingCameraCoroutine = null;
    }

    public void EnableCullingLayer(string cullingLayer)
    {
        // Called only to fill the camera field, which the next line uses directly. The parameter
        // hides the cullingLayer constant, so the caller's layer name is used.
        GetMainCamera();
        camera.cullingMask |= 1 << LayerMask.NameToLayer(cullingLayer);
    }

    public void DisableCullingLayer(string cullingLayer)
    {
        GetMainCamera();
        camera.cullingMask &= ~(1 << LayerMask.NameToLayer(cullingLayer));
    }

    /// <summary>
    /// Pan offset along the camera's right (x) and up (y), clamped per axis to the PanXMaxRange and
    /// PanYMaxRange values; reset when control mode starts.
    /// </summary>
    private Vector3 currentPan = Vector3.zero;
    /// <summary>
    /// Replaces Cinemachine's axis reader while control mode is on. If the input manager reports no
    /// active controller, the right stick counts only while keypad Enter is held; with a
    /// controller, or without an input manager, the stick is always read. The stick is normalized,
    /// so any real deflection reads at full length. Axis names other than Mouse X and Mouse Y read
    /// 0.
    /// </summary>
    private float GetAxisCustom(string axisName)
    {
        if (ManagerSingleton<InputManager>.get != null && ManagerSingleton<InputManager>.get.ControllerActive == false)
        {
            if (Input.GetKey(KeyCode.KeypadEnter))
            {
                var stick = InputManager.inputs.UI.RightStick.ReadValue<Vector2>();
                stick.Normalize();

                if (axisName == "Mouse X")
                {
                    return stick.x;
                }
                else if (axisName == "Mouse Y")
                {
                    return stick.y;
                }
                return 0;
            }
            else
            {
                return 0;
            }
        }
        else
        {
            var stick = InputManager.inputs.UI.RightStick.ReadValue<Vector2>();
            stick.Normalize();
            if (axisName == "Mouse X")
            {
                return stick.x;
            }
            else if (axisName == "Mouse Y")
            {
                return stick.y;
            }
            return 0;
        }

    }

    private void Update()
    {
        if (customControlEnabled)
        {
            // The right trigger must be past half to zoom in, while any left trigger pressure
            // zooms out; both can act in the same frame.
            if (GetZoomInInput() > 0.5f)
            {
                get.ZoomIn();
            }
            if (GetZoomOutInput() > 0)
            {
                get.ZoomOut();
            }
            // Pan input is integrated over time and then clamped. Example: PanSpeed 2 and
            // PanXMaxRange 1, with full right held for 1 s, adds 2 to x, which is clamped to 1.
            var pan = InputManager.inputs.UI.CameraPan.ReadValue<Vector2>();
            currentPan.x += pan.x * Time.deltaTime * PanSpeed;
            currentPan.y += pan.y * Time.deltaTime * PanSpeed;
            currentPan.x = Mathf.Clamp(currentPan.x, -PanXMaxRange, PanXMaxRange);
            currentPan.y = Mathf.Clamp(currentPan.y, -PanYMaxRange, PanYMaxRange);

            if (followGameObject != null)
            {
                // The position is rebuilt each frame from fixed bases along the main camera's
                // current up and right, so panning does not accumulate drift.
                followGameObject.transform.position = originalCamPos + (camera.transform.up * currentPan.y) + (camera.transform.right * currentPan.x) + followGameObjectBasePos;
            }
        }

        
        // Keeps the two-character target on the characters' midpoint as they move; Unity's
        // overloaded null checks skip destroyed characters.
        if(currentCamera == CameraType.ActionCam || currentCamera == CameraType.OpenPackage)
        {
            if (actionCam2CharsTarget.activeSelf && char1Target!=null && char2Target != null && char1Target.gameObject != null && char2Target.gameObject != null)
            {
                Vector3 pos = (char1Target.position + char2Target.position) / 2.0f;
                pos.y = Mathf.Min(char1Target.position.y, char2Target.position.y);
                actionCam2CharsTarget.transform.position = pos;
            }
        }
    }

    float GetZoomOutInput()
    {
        return InputManager.inputs.UI.LeftTrigger.ReadValue<float>();
    }

    float GetZoomInInput()
    {
        return InputManager.inputs.UI.RightTrigger.ReadValue<float>();
    }

    public void EnableCameraVideoFilter()
    {

    }

    public void DisableCameraVideoFilter()
    {

    }

    /// <summary>
    /// Does nothing while CaptureCam or CapturePortraitCam is current. Otherwise it starts the
    /// setup coroutine, and its handle lets DisableCameraControl cancel the setup before it runs.
    /// </summary>
    public void EnableCameraControl(bool canLookCamera = true, bool canSwitchCamera = true)
    {
        if (currentCamera == CameraType.CaptureCam || currentCamera == CameraType.CapturePortraitCam)
            return;
        enableCameraControlCoroutine = StartCoroutine(cEnableCameraControl(canLookCamera, canSwitchCamera));
    }

    IEnumerator cEnableCameraControl(bool canLookCamera = true, bool canSwitchCamera = true)
    {
        yield return null; //wait to prevent issues with button presses and toggles, let characters position themselves

        // A new follow object at the player's position becomes the capture camera's target. After
        // EnableCamera it is reparented under that camera's parent, keeping its world position,
        // and turned 180 degrees about Y.
        followGameObject = new GameObject("Cam  Follow Object");
        followGameObject.transform.position = ManagerSingleton<PlayerManager>.get.Player.transform.position;
        EnableCamera(CameraType.CaptureCam, followGameObject.transform, followGameObject.transform);
        followGameObject.transform.SetParent(currentVCamera.transform.parent, true);
        followGameObject.transform.localRotation = Quaternion.Euler(0, 180, 0);
        // Both bases are recorded once here; with zero pan, Update's sum originalCamPos +
        // followGameObjectBasePos gives back the follow object's starting position.
        originalCamPos = currentVCamera.transform.position;
        followGameObjectBasePos = followGameObject.transform.position - originalCamPos;
        currentPan = Vector3.zero;

        // A free-look capture camera gets preset axes. Under this manager it uses Y 0.7 and X 0;
        // otherwise it uses Y 0.5 and X at the middle of its range, so -180..180 gives 0.
        CinemachineFreeLook cam = currentVCamera as CinemachineFreeLook;
        if (cam != null)
        {
            if (cam.transform.parent == this.transform)
            {
                cam.m_YAxis.Value = 0.7f;
                cam.m_XAxis.Value = 0;
            }
            else
            {
                cam.m_YAxis.Value = 0.5f;
                cam.m_XAxis.Value = (cam.m_XAxis.m_MaxValue + cam.m_XAxis.m_MinValue) / 2;
            }

        }

        EnableCameraAxisCustom();

        // Buttons are bound only as requested, while DisableCameraControl removes both regardless.
        if (canLookCamera)
            ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.UI.AlternateButton2, ToggleLookAtCam);
        if (canSwitchCamera)
            ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.UI.AlternateButton1, ToggleSwitchCam);

        enableCameraControlCoroutine = null;
    }

    /// <summary>
    /// The hook is static, so while it is subscribed it feeds every Cinemachine camera that reads
    /// input axes.
    /// </summary>
    public void EnableCameraAxisCustom()
    {
        CinemachineCore.GetInputAxis += GetAxisCustom;
        customControlEnabled = true;
    }

    public void DisableCameraAxisCustom()
    {
        CinemachineCore.GetInputAxis -= GetAxisCustom;
        customControlEnabled = false;
    }

    /// <summary>
    /// Destroys the follow object, unhooks the axes, removes both bindings and cancels a setup that
    /// has not run yet. The live camera is not switched here.
    /// </summary>
    public void DisableCameraControl()
    {
        if (followGameObject != null)
        {
            Destroy(followGameObject);
        }

        DisableCameraAxisCustom();
        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.AlternateButton2, ToggleLookAtCam);
        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.AlternateButton1, ToggleSwitchCam);
        if (enableCameraControlCoroutine != null)
        {
            StopCoroutine(enableCameraControlCoroutine);
            enableCameraControlCoroutine = null;
        }
    }

    /// <summary>
    /// Parameterless form for direct calls; the overload below matches the input callback
    /// signature.
    /// </summary>
    public void ToggleLookAtCam()
    {
        ManagerSingleton<PlayerManager>.get.ToggleLookAtCam();
    }

    protected void ToggleLookAtCam(InputAction.CallbackContext obj)
    {
        ManagerSingleton<PlayerManager>.get.ToggleLookAtCam();
    }

    /// <summary>
    /// Cycles CaptureCam, then CapturePortraitCam, then CaptureBackCam (only if one exists), then
    /// back to CaptureCam; from any other camera it goes to CaptureCam. Every target is the follow
    /// object, so control mode must have created it.
    /// </summary>
    protected void ToggleSwitchCam(InputAction.CallbackContext obj)
    {
        Transform playerTransform = ManagerSingleton<PlayerManager>.get.Player.transform;
        if (currentCamera == CameraType.CaptureCam)
        {
            EnableCamera(CameraType.CapturePortraitCam, followGameObject.transform, followGameObject.transform);
        }
        else if (currentCamera == CameraType.CapturePortraitCam && HasCam(CameraType.CaptureBackCam))
        {
            EnableCamera(CameraType.CaptureBackCam, followGameObject.transform, followGameObject.transform);
        }
        else
        {
            EnableCamera(CameraType.CaptureCam, followGameObject.transform, followGameObject.transform);
        }
    }

    /// <summary>
    /// Same cycle as the input-callback overload, for direct calls.
    /// </summary>
    public void ToggleSwitchCam()
    {
        Transform playerTransform = ManagerSingleton<PlayerManager>.get.Player.transform;
        if (currentCamera == CameraType.CaptureCam)
        {
            EnableCamera(CameraType.CapturePortraitCam, followGameObject.transform, followGameObject.transform);
        }
        else if (currentCamera == CameraType.CapturePortraitCam && HasCam(CameraType.CaptureBackCam))
        {
            EnableCamera(CameraType.CaptureBackCam, followGameObject.transform, followGameObject.transform);
        }
        else
        {
            EnableCamera(CameraType.CaptureCam, followGameObject.transform, followGameObject.transform);
        }
    }
}
