/*
 * Renders an item prefab in front of a preview camera whose output appears in a RawImage, and lets
 * the player orbit it. ShowItem destroys any previous item, instantiates the new one under the
 * rotation pivot, sizes the orthographic camera to the item's largest bound extent and picks a
 * starting angle by item type. For workbenches, it loads the cosmetic pieces before showing.
 * Update reads the orbit input every frame, limits pitch by how far the stick is pushed, pins yaw
 * for items that can only turn a little, slerps the pivot, and keeps the item centred on its
 * renderer bounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DB;

public class UIPreviewItem : MonoBehaviour
{
    public const float cellSize = 0.5f;
    
    [SerializeField] private Camera prevCamera;
    [SerializeField] private Transform cameraTarget;
    [SerializeField] private Transform cameraTargetRot;
    [SerializeField] private float camAngle;
    [SerializeField] private float cameraDistMult;
    [SerializeField] private RawImage rawImage;
    [SerializeField] private GameObject preview;
    
    private Item item;
    
    [SerializeField] private float speed;
    private Vector3 rotVel;
    private Vector3 dirAxis;
    private Vector2 input;

    [SerializeField] private float maxAngle;
    private Vector2 limitsAngle;
    private Vector3 from;
    private Vector3 to;
    private bool limitRot;
    private Action<Item> onComplete;

    private void OnEnable()
    {
        Setup();
    }

    /// <summary>
    /// Matching the camera aspect to the RawImage rect keeps the rendered texture from stretching.
    /// The preview stays hidden until an item is shown.
    /// </summary>
    private void Setup()
    {
        var imgBounds = rawImage.rectTransform.rect;
        prevCamera.aspect = imgBounds.width / imgBounds.height;
        Show(false);
    }

    public Item ShowItem(Item itemPref)
    {
        DestroyItem();
        if (itemPref != null)
        {
            item = Instantiate(itemPref, cameraTargetRot);
            item.transform.localPosition = Vector3.zero;
            
            // Adds 5% padding. The floor of cellSize / 40 = 0.0125 keeps the camera size above
            // zero for an item with no renderers, whose size is 0.
            float itemSize = GetItemSize(item) * 1.05f;
            
            itemSize = Mathf.Max(itemSize, cellSize / 40f);
            
            // Example: a largest extent of 2 becomes 2.1, giving an orthographic size of 2.1 ×
            // 1.115 × 0.5 ≈ 1.17.
            prevCamera.orthographicSize = itemSize * 1.115f * cellSize;
            prevCamera.transform.LookAt(cameraTargetRot);
            ItemConfigRotation();
            
            // A workbench is only shown once all its cosmetic pieces have reported back.
            if (item.itemType == InventoryItemType.Workbench) CreateWorkbenchItems(item, () => { Show(true); });
            else Show(true);
            return item;
        }
        return null;
    }

    public void ItemConfigRotation()
    {
        cameraTarget.rotation = Quaternion.identity;
        // The first matching branch wins, so the order matters. For example, a wall item that is
        // also Floor furniture gets the 40/180 angle, not -20.
        if (item.itemType == InventoryItemType.VideoGame || item.itemType == InventoryItemType.Carpet)
            cameraTargetRot.rotation = Quaternion.Euler(new Vector3(55, 0, 0));
        else if (item.furnitureType == FurnitureItemType.Floor || item.furnitureType == FurnitureItemType.Wall)
            cameraTargetRot.rotation = Quaternion.Euler(new Vector3(40, 180, 0));
        else if (item.itemType == InventoryItemType.Workbench)
            cameraTargetRot.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        else if (item.isWallItem)
            cameraTargetRot.rotation = Quaternion.Euler(new Vector3(-20, 0, 0));
        else if (item.itemType == InventoryItemType.Decoration ||
                 item.itemType == InventoryItemType.Console) cameraTargetRot.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        else cameraTargetRot.rotation = Quaternion.identity;

        // Items in this set only turn a short way from their starting yaw; see Update.
        limitRot = item.itemType == InventoryItemType.VideoGame 
                   || item.itemType == InventoryItemType.Carpet 
                   || item.furnitureType == FurnitureItemType.Floor 
                   || item.furnitureType == FurnitureItemType.Wall
                   || item.itemType == InventoryItemType.Console
                   || item.itemType == InventoryItemType.Workbench
                   || item.isWallItem;
        // Moves the item so that the centre of its combined renderer bounds sits on the pivot,
        // rather than its transform origin.
        Vector3 refToCentreOffset = item.transform.position - GetRealCentre();
        item.transform.position = cameraTargetRot.position + refToCentreOffset; 
        
        // Items that can turn freely start at a 45° yaw.
        if(!limitRot) cameraTarget.rotation = Quaternion.Euler(0, 45, 0);    
    }

    public void DestroyItem()
    {
        Show(false);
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
            input = InputManager.inputs.UI.Orbit.ReadValue<Vector2>();
            
            // Without an active controller, the input only turns yaw. With a controller, the
            // vertical axis also tilts pitch.
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
                dirAxis = new Vector3(0, -input.x, 0);
            else
                dirAxis = new Vector3(-input.y, -input.x, 0);

            rotVel = dirAxis * speed;
            // The pitch component is multiplied by speed twice more. For example, with speed 2 and
            // input y of 1, pitch changes by -1 × 2 × 4 = -8 each frame.
            rotVel.x *= speed * speed;
            
            from = cameraTarget.rotation.eulerAngles;
            to = from + rotVel;
            
            limitsAngle = GetMinMax();
            // ClampAngle converts to a signed angle before clamping, so 350 read from eulerAngles
            // becomes -10.
            to.x = ClampAngle(to.x, limitsAngle.x, limitsAngle.y);
            to.z = ClampAngle(to.z, limitsAngle.x, limitsAngle.y);
            
            
            // For limited items, yaw jumps to maxAngle or 360 - maxAngle depending on the
            // horizontal direction. With no horizontal input it keeps its current value.
            if (limitRot)
            {
                if (input.x < 0)
                    to.y = maxAngle;
                else if (input.x > 0)
                    to.y = 360 - maxAngle;
            }
            
            var targetRotation = Quaternion.Euler(to);
            // A factor of deltaTime × 4 eases the pivot toward the target rather than snapping to
            // it.
            cameraTarget.rotation = Quaternion.Slerp(cameraTarget.rotation, targetRotation, Time.deltaTime * 4);
            
            // The item is re-centred every frame, because turning the pivot moves the bounds
            // centre.
            Vector3 refToCentreOffset = item.transform.position - GetRealCentre();
            item.transform.position = cameraTargetRot.position + refToCentreOffset; 
        }
    }

    /// <summary>
    /// Wraps the angle by one turn at a time, recursing while it is still beyond ±360, then clamps
    /// the signed result from DeltaAngle.
    /// </summary>
    private float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        if (Mathf.Abs(angle) > 360)
            return ClampAngle(angle, min, max);
        return Mathf.Clamp(Mathf.DeltaAngle(0f, angle), min, max);
    }

    /// <summary>
    /// Pitch limits scale with stick deflection past 0.4. Down allows 0 to maxAngle × |y|, up
    /// allows -maxAngle/2 × |y| to 0, and otherwise both limits are 0, which pulls pitch back
    /// level. Example: maxAngle 60 and y -0.5 give (0, 30).
    /// </summary>
    private Vector2 GetMinMax()
    {
        float f = Mathf.Abs(input.y);
        
        if (input.y < -.4f)
        {
            return new Vector2(0, Mathf.Lerp(0, maxAngle, f));
        }

        if (input.y > .4f)
            return new Vector2(-(Mathf.Lerp(0, maxAngle/2f, f)), 0);

        return Vector2.zero;
    }
    
    /// <summary>
    /// Uses active renderers only. If there are none, it falls back to the transform position.
    /// </summary>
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
    
    void CreateWorkbenchItems(Item wbPref, Action onComplete)
    {
        ManagerSingleton<AssetsManager>.get.GetAllAssetsWithKeysStr(new[] { wbPref.furnitureType.ToString() }, "DEFAULT", delegate(List<string> list)
        {
            if (list != null && wbPref != null && list.Count > 0)
            {
                // The count goes up on every callback, loaded or not, so onComplete fires once the
                // last piece answers. A null or empty key list completes at once.
                var numToLoad = list.Count;
                var numToLoaded = 0;
                foreach (var t in list)
                {
                    DB.Inventory.LoadItemPrefabURL(t, delegate (Item wb)
                    {
                        if (wb != null && wbPref != null)
                        {
                            InstantiateWorkbenchElem(wb, wbPref.AnchorCosmetic);
                        }

                        if(++numToLoaded == numToLoad) onComplete?.Invoke();
                    });
                }
            }
            else onComplete?.Invoke();
        });
    }
    
    void InstantiateWorkbenchElem(Item _item, Transform p)
    {
        // Instantiated at this negated offset with no parent, then parented with
        // worldPositionStays false, so the offset becomes its local position under the anchor.
        var itemPosition = new Vector3(_item.width / 4f, 0, _item.height / 4f);
        var elem = Instantiate(_item, -itemPosition, Quaternion.identity);
        elem.transform.SetParent(p, false);
    }
    
    static float GetItemSize(Item item)
    {
        Bounds bounds = GetItemBounds(item);
        return Mathf.Max(bounds.size.x, bounds.size.y, bounds.size.z);
    }

    /// <summary>
    /// Includes inactive renderers. After the first renderer, any with near-zero size are skipped,
    /// so they do not drag the bounds toward their position.
    /// </summary>
    static Bounds GetItemBounds(Item item)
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
