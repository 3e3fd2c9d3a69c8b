/*
 * Shows the player's drone in a RawImage through a camera rig spawned away from the scene, lets
 * the Orbit input turn it about its vertical axis, and can capture it into a 128×128 texture. Init
 * creates the rig once and spawns a fresh drone under its anchor. UpdateDrone, CaptureDrone and
 * cosmetic refreshes all work on that drone, so Init must have completed first. After each
 * cosmetic change dronePositionSet is cleared, and the next Update zeroes the item and cosmetic
 * offsets again. The rig and drone are destroyed together with this component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UIDronRawImage : MonoBehaviour
    {
        /// <summary>
        /// When false, the image stays hidden until Init is called from elsewhere.
        /// </summary>
        [SerializeField] private bool _autoStart = true;
        [SerializeField] private bool _refreshDrone = true;
        [SerializeField] private RawImage _rawImageDrone;
        [SerializeField] private SteadyCamController _prefabSteadyCam;
        [SerializeField] private float delayLights;
        [SerializeField] private float _rotationSpeed;
        [SerializeField] private AnimationDefinition _droneAnimation;
        private SteadyCamController _steadyCamera;

        [HideInInspector] public Dron DroneInstance;

        private bool _enableRotationControl = true;

        private ItemID lastDroneId;
        private bool dronePositionSet;

        /// <summary>
        /// Read only when Init first creates the rig, so it must be set before that call.
        /// </summary>
        public bool needLightChange;

        public void EnableControl(bool enable)
        {
            _enableRotationControl = enable;
        }

        void Awake()
        {
            if (!_autoStart)
            {
                ActiveImage(false);
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            if(_autoStart && this.gameObject.activeInHierarchy)
            {
                Init(rotationControl:true);
            }
        }

        /// <summary>
        /// Subscribes to drone refresh events only while enabled; OnDisable removes the same
        /// handler.
        /// </summary>
        private void OnEnable()
        {
            if (_refreshDrone && ManagerSingleton<DataManager>.get != null)
            {
                ManagerSingleton<DataManager>.get.drone.OnRefreshDrone += OnRefreshDrone;
            }
        }

        private void OnDisable()
        {
            if (_refreshDrone && ManagerSingleton<DataManager>.get != null)
            {
                ManagerSingleton<DataManager>.get.drone.OnRefreshDrone -= OnRefreshDrone;
            }
        }

        /// <summary>
        /// The rig is instantiated without a parent, so it is not removed with this object unless
        /// it is destroyed here.
        /// </summary>
        private void OnDestroy()
        {
            if (DroneInstance != null && DroneInstance.gameObject != null)
            {
                Destroy(DroneInstance.gameObject);
            }
            if (_steadyCamera != null && _steadyCamera.gameObject != null)
            {
                Destroy(_steadyCamera.gameObject);
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (DroneInstance == null) return;
            //keep the drone anchor in the origin to take the picture and repeat it each cosmetic change
            if (!dronePositionSet)
            {
                var droneItem = DroneInstance.GetDroneItem();
                if(droneItem != null)
                {
                    // x and z are zeroed but the height is kept.
                    droneItem.transform.localPosition = new Vector3(0, droneItem.transform.localPosition.y, 0);
                    droneItem.AnchorCosmetic.localPosition = Vector3.zero;
                }
                var cosmetic = DroneInstance.GetCosmetic();
                if(cosmetic != null)
                {
                    cosmetic.transform.localPosition = Vector3.zero;
                    cosmetic.transform.localRotation = Quaternion.identity;
                }
                dronePositionSet = true;
            }
            if (!_enableRotationControl || DroneInstance == null) return;

            Vector2 look = InputManager.inputs.UI.Orbit.ReadValue<Vector2>();
            // Turns about local Y only, scaled by frame time: look.x of 1 with _rotationSpeed 90
            // turns −90 degrees per second.
            DroneInstance.transform.Rotate(0, -look.x * _rotationSpeed * Time.deltaTime, 0, Space.Self);
        }

        public void Init(bool rotationControl = false, bool activeImage = true)
        {
            _enableRotationControl = rotationControl;

            // The rig is created once, placed at (1000, 1000, 1000), and reused on later calls.
            if(_steadyCamera == null)
            {
                _steadyCamera = GameObject.Instantiate(_prefabSteadyCam);
                if(delayLights > 0) _steadyCamera.lightScript.DelayLighting = delayLights;
                _steadyCamera.lightScript.enabled = needLightChange;

                _steadyCamera.transform.localPosition = Vector3.one * 1000;
                _steadyCamera.transform.localScale = Vector3.one;
            }

            var imgRect = _rawImageDrone.rectTransform.rect;
            // The camera aspect follows the image rect (400×300 gives about 1.33), so the render
            // is not stretched.
            _steadyCamera.SetCamAspect(imgRect.width / imgRect.height);
            ActiveImage(activeImage);
            // Any earlier drone is destroyed before a new one is spawned under the rig's anchor.
            if (DroneInstance != null && DroneInstance.gameObject != null)
            {
                Destroy(DroneInstance.gameObject);
            }
            ManagerSingleton<DataManager>.get.drone.InstantiateDrone(_steadyCamera.DroneAnchor, (newDron) =>
            {
                DroneInstance = newDron;
                // Moved with all its children to the CaptureCamOnly layer, and its movement is
                // disabled.
                DroneInstance.gameObject.ChangeLayerRecursive(LayerMask.NameToLayer("CaptureCamOnly"));
                DroneInstance.EnableMovement(false);

                var droneItem = DroneInstance.GetDroneItem();
                if(droneItem)
                    droneItem.AnchorCosmetic.localPosition = droneItem.GetCenterOffset();

                DroneInstance.transform.GetChild(0).rotation = Quaternion.identity;

                PlayMenuAnimation();
                EnableDroneCamera();
            }, true);
        }

        public void UpdateDrone(ItemID droneId, System.Action<bool> onComplete = null)
        {
            // Cleared on every call so Update zeroes the offsets again. On a failed cosmetic
            // change lastDroneId becomes null, so the same id is retried next time.
            dronePositionSet = false;
            if (droneId != lastDroneId)
            {
                DroneInstance.SetCosmetic(droneId, (result) =>
                {
                    PlayMenuAnimation();
                    onComplete?.Invoke(result);
                    lastDroneId = result ? droneId : null;
                });
               
            }
            else
            {
                onComplete?.Invoke(true);
            }
        }

        public void CaptureDrone(System.Action<Texture2D> onComplete)
        {
            // Rotation input and the live image are switched off, and the drone is reset to
            // identity rotation so the snapshot uses a fixed pose.
            _enableRotationControl = false;
            _rawImageDrone.enabled = false;
            EnableDroneCamera();

            DroneInstance.transform.rotation = Quaternion.identity;
            StartCoroutine(CaptureImage(onComplete));
        }

        System.Collections.IEnumerator CaptureImage(System.Action<Texture2D> onComplete)
        {
            PlayMenuAnimation();

            // Two frames pass after the animation starts before anything is rendered.
            yield return null;
            yield return null;

            // Renders at 1024×1024 with a 32-bit depth buffer and reads the result into an RGBA32
            // texture. Afterwards it restores the camera target and the active render texture and
            // destroys the render texture.
            RenderTexture rt = new RenderTexture(1024, 1024, 32);
            rt.antiAliasing = 0;
            Texture2D texture = new Texture2D(rt.width, rt.height, TextureFormat.RGBA32, true);
            texture.filterMode = FilterMode.Bilinear;
            var cam = _steadyCamera.cam;
            cam.targetTexture = rt;
            cam.enabled = true;
            cam.Render();

            RenderTexture.active = rt;
            texture.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
            texture.Apply();

            cam.enabled = false;
            cam.targetTexture = null;
            RenderTexture.active = null;
            Destroy(rt);
            // Scaled down to 128×128; the full-size texture is destroyed, and only the scaled
            // result is passed on.
            StartCoroutine(Utils.ScaleTexture(texture, 128, 128, (result) => {
                Destroy(texture);
                onComplete?.Invoke(result);
            }));
        }

        public void ActiveImage(bool active)
        {
            _rawImageDrone.enabled = active;
        }

        private void EnableDroneCamera()
        {
            if(_steadyCamera != null)
            {
                _steadyCamera.EnableDrone();
            }
        }

        /// <summary>
        /// Coroutines need an active object, so when the object is inactive the animation plays at
        /// once, provided an animator exists.
        /// </summary>
        private void PlayMenuAnimation()
        {
            if (this.gameObject.activeInHierarchy)
                StartCoroutine(WaitingForAnimation(() => {
                    if(DroneInstance != null && DroneInstance.Animator != null){
                        DroneInstance.Animator.Play(_droneAnimation.animation);
                    }
                }));
            else
            {
                if(DroneInstance != null && DroneInstance.Animator != null){
                    DroneInstance.Animator.Play(_droneAnimation.animation);
                }  
            }
        }

        /// <summary>
        /// Waits frame by frame until the drone's animator exists and is active and enabled.
        /// </summary>
        System.Collections.IEnumerator WaitingForAnimation(System.Action onFinish)
        {
            while(DroneInstance.Animator == null || !DroneInstance.Animator.isActiveAndEnabled)
            {
                yield return Yielder.EndOfFrame;
            }

            onFinish?.Invoke();
        }

        /// <summary>
        /// Refreshes the cosmetic, replays the menu animation when it finishes, and clears
        /// dronePositionSet so Update zeroes the offsets again.
        /// </summary>
        private void OnRefreshDrone()
        {
            if (_refreshDrone && DroneInstance != null)
            {
                DroneInstance.RefreshCosmetic(null, PlayMenuAnimation, false);
                dronePositionSet = false;
            }
        }
    }
}
