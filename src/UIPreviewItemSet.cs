/*
 * Previews an item set whose asset is loaded by key through the asset manager, shown through a
 * preview camera and orbited with the same controls as the single-item preview. ShowSet ignores a
 * repeat call for the same set and tears down the previous one. When the asynchronous load
 * returns, it instantiates the asset only if that set is still the one requested; otherwise it
 * unloads the late asset. DestroyItem unloads the held asset and destroys its instance. Update
 * stops reacting to input while a confirm or alert popup is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPreviewItemSet : MonoBehaviour
{
    public const float cellSize = 0.5f;
    
    [SerializeField] private Camera prevCamera;
    [SerializeField] private Transform cameraTarget;
    [SerializeField] private Transform cameraTargetRot;
    [SerializeField] private float camAngle;
    [SerializeField] private float cameraDistMult;
    [SerializeField] private RawImage rawImage;
    [SerializeField] private GameObject preview;
    
    GameObject item;
    
    [SerializeField] private float speed;
    private Vector3 rotVel;
    private Vector3 dirAxis;
    private Vector2 input;

    [SerializeField] private float maxAngle;
    private Vector2 limitsAngle;
    private Vector3 from;
    private Vector3 to;

    private void OnEnable()
    {
        Setup();
    }

    private void Setup()
    {
        var imgBounds = rawImage.rectTransform.rect;
        prevCamera.aspect = imgBounds.width / imgBounds.height;
        Show(false);
    }

    /// <summary>
    /// Holds the most recently requested set, so a load callback can tell whether it is stale.
    /// </summary>
    private DB.ItemSets currentSet;
    private GameObject _loadedAsset;
    public void ShowSet(DB.ItemSets itemSet)
    {
        // Compares by reference. Passing null clears the preview and leaves nothing loading.
        if (currentSet != itemSet)
        {
            DestroyItem();
            currentSet = itemSet;
            if (itemSet != null)
            {
                ManagerSingleton<AssetsManager>.get.LoadGameAsset<GameObject>(itemSet.asset_key, delegate (GameObject obj)
                {
                    if (obj != null)
                    {
                        // A later ShowSet call may have replaced currentSet before this load
                        // finished.
                        if (currentSet == itemSet)
                        {
                            // Clears anything shown since the request before this callback takes
                            // ownership of the new asset in _loadedAsset.
                            DestroyItem();
                            _loadedAsset = obj;
                            item = Object.Instantiate(obj, cameraTargetRot);
                            item.transform.localPosition = Vector3.zero;

                            float itemSize = GetItemSize(item) * 1.05f;

                            itemSize = Mathf.Max(itemSize, cellSize / 40f);

                            // Uses the same sizing as the single-item preview, e.g. an extent of 2
                            // gives about 1.17.
                            prevCamera.orthographicSize = itemSize * 1.115f * cellSize;
                            prevCamera.transform.LookAt(cameraTargetRot);
                            ItemConfigRotation();
                            
                            Show(true);
                        }
                        else
                        {
                            ManagerSingleton<AssetsManager>.get.UnloadGameAsset<GameObject>(obj);
                        }
                    }
                });
            }
        }
    }

    /// <summary>
    /// Every set starts at a 45° yaw; there is no per-type angle here.
    /// </summary>
    public void ItemConfigRotation()
    {
        cameraTarget.rotation = Quaternion.identity;
        
        Vector3 refToCentreOffset = item.transform.position - GetRealCentre();
        item.transform.position = cameraTargetRot.position + refToCentreOffset; 
        
        cameraTarget.rotation = Quaternion.Euler(0, 45, 0);
    }

    public void DestroyItem()
    {
        Show(false);
        if (_loadedAsset != null)
        {
            ManagerSingleton<AssetsManager>.get.UnloadGameAsset<GameObject>(_loadedAsset);
            _loadedAsset = null;
        }
        if (item != null)
        {
            if(item.gameObject != null) Destroy(item.gameObject);
            item = null;
        }
    }

    private void Show(bool b)
    {
        if (rawImage != null) rawImage.enabled = b;
        if (preview != null) preview.SetActive(b);
    }

    void Update()
    {
        if (item)
        {
            if (ManagerSingleton<UIManager>.get != null)
            {
                // Input is ignored while a confirm or alert popup is up, so the orbit stick does
                // not also turn the set.
                if (ManagerSingleton<UIManager>.get.popups.IsPopupActive(PopupType.UIConfirm) ||
                    ManagerSingleton<UIManager>.get.popups.IsPopupActive(PopupType.UIAlert))
                    return;
            }
            
            input = InputManager.inputs.UI.Orbit.ReadValue<Vector2>();
            
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
                dirAxis = new Vector3(0, -input.x, 0);
            else
                dirAxis = new Vector3(-input.y, -input.x, 0);

            rotVel = dirAxis * speed;
            rotVel.x *= speed * speed;
            
            from = cameraTarget.rotation.eulerAngles;
            // Converts pitch to a signed angle, so 350 becomes -10 before it is clamped.
            if (from.x > 180) from.x -= 360;
            to = from + rotVel;
            
            limitsAngle = GetMinMax();
            to.x = ClampAngle(to.x, limitsAngle.x, limitsAngle.y);
            to.z = ClampAngle(to.z, limitsAngle.x, limitsAngle.y);
            
            // For any horizontal input, yaw is pinned to maxAngle or 360 - maxAngle, so sets only
            // turn a short way.
            if (input.x < 0)
                to.y = maxAngle;
            else if (input.x > 0)
                to.y = 360 - maxAngle;
            
            var targetRotation = Quaternion.Euler(to);
            cameraTarget.rotation = Quaternion.Slerp(cameraTarget.rotation, targetRotation, Time.deltaTime * 4);
            
            Vector3 refToCentreOffset = item.transform.position - GetRealCentre();
            item.transform.position = cameraTargetRot.position + refToCentreOffset; 
        }
    }

    /// <summary>
    /// Unlike the single-item version, this clamps the wrapped value directly without a DeltaAngle
    /// conversion.
    /// </summary>
    private float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        if (Mathf.Abs(angle) > 360)
            return ClampAngle(angle, min, max);
        return Mathf.Clamp(angle, min, max);
    }

    /// <summary>
    /// Same limits as the item preview: maxAngle 60 with y 0.5 gives (-15, 0).
    /// </summary>
    private Vector2 GetMinMax()
    {
        float f = Mathf.Abs(input.y);
        
        if (input.y < -.4f)
            return new Vector2(0, Mathf.Lerp(0, maxAngle, f));

        if (input.y > .4f)
            return new Vector2(-(Mathf.Lerp(0, maxAngle/2f, f)), 0);

        return Vector2.zero;
    }
    
    private Vector3 GetRealCentre()
    {
        Vector3 centre = item.transform.position;
        Renderer[] renderers = item.GetComponentsInChildren<Renderer>();
        if (renderers.Length > 0)
        {
            var bounds = renderers[0].bounds;
            for (int i = 1; i < renderers.Length; i++)
            {
                bounds.Encapsulate(renderers[i].bounds);
            }
            centre = bounds.center;
        }

        return centre;
    }
    
    static float GetItemSize(GameObject item)
    {
        Bounds bounds = GetItemBounds(item);
        return Mathf.Max(bounds.size.x, bounds.size.y, bounds.size.z);
    }

    /// <summary>
    /// Includes inactive renderers and skips near-zero-size bounds after the first.
    /// </summary>
    static Bounds GetItemBounds(GameObject item)
    {
        Renderer[] renderers = item.GetComponentsInChildren<Renderer>(true);
        if (renderers.Length == 0) return new Bounds();
        
        var bounds = renderers[0].bounds;
        for (int i = 1; i < renderers.Length; i++)
        {
            var b = renderers[i].bounds;
            if (b.size.sqrMagnitude > Mathf.Epsilon)
                bounds.Encapsulate(renderers[i].bounds);
        }

        return bounds;
    }
}
