/*
 * Renders an item prefab into a 256x256 PNG icon, also in edit mode, and writes it into the
 * project's sprite folders. CaptureItem spawns the item under the anchor and prepares it:
 * workbench parts, hidden skin materials, the variant, and removal of the editor grid. It then
 * frames the orthographic camera on the item's bounds and starts a coroutine. The coroutine
 * renders, re-frames clothing if needed, saves the file, and destroys everything it created before
 * invoking the callback. itemInstance, itemPrefab, currentVariantIndex, callback and
 * instancedMaterials are overwritten by each CaptureItem call, and the coroutine reads them when
 * it finishes.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

[ExecuteInEditMode]
public class ItemImageCapturer : MonoBehaviour
{
    public Transform anchor;
    
    public Camera captureCam;
    
    private Item itemInstance;
    
    private Item itemPrefab;

    public Shader shader;

    /// <summary>
    /// Receives the source prefab, the variant index and the full path of the written PNG.
    /// </summary>
    private Action<Item, int, string> callback;

    private int currentVariantIndex = 0;

    /// <summary>
    /// Material copies created by reading Renderer.materials on clothing; they are destroyed after
    /// saving.
    /// </summary>
    private System.Collections.Generic.List<Material> instancedMaterials = new System.Collections.Generic.List<Material>();
    
    /// <summary>
    /// path supplies the file name and the "Items..." folder used for the output; a negative
    /// variant index means no variant is applied and no suffix is added.
    /// </summary>
    public void CaptureItem(Item item, string path, int _currentVariantIndex, Action<Item, int, string> _callback)
    {
        this.callback = _callback;
        
        this.itemPrefab = item;
        this.currentVariantIndex = _currentVariantIndex;
        
        // spawn item
        itemInstance = Instantiate(item, anchor) as Item;
        
        itemInstance.transform.localPosition = Vector3.zero;
        itemInstance.transform.localRotation = Quaternion.identity;
        itemInstance.transform.localScale = Vector3.one;

        if (item.itemType == InventoryItemType.Workbench)
        {
            this.CreateWorkbenchItems(item);
        }
        
        if (item.itemType == InventoryItemType.Torso || item.itemType == InventoryItemType.Legs || item.itemType == InventoryItemType.Shoes || item.itemType == InventoryItemType.Dress)
        {
            // Reading materials yields per-renderer copies, so setting _Vanish here changes only
            // the spawned instance, not the prefab's shared materials.
            Renderer[] renderers = itemInstance.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                Material[] mats = renderers[i].materials;
                instancedMaterials.AddRange(mats);
                for (int j = 0; j < mats.Length; j++)
                {
                    // a bit hacky, but will do the trick
                    if (mats[j].name.ToLower().Contains("_skin"))
                    {
                        mats[j].SetFloat("_Vanish", 1);
                    }
                }
            }
        }

        if (currentVariantIndex >= 0 && itemInstance.Customizer != null)
        {
            itemInstance.Customizer.ApplyVariant(currentVariantIndex);
        }

        // The grid is removed before SetupCamera so its renderers do not count toward the framing
        // bounds.
        Transform gridTransform = itemInstance.transform.Find("HouseEditorGrid");

        if (gridTransform != null)
        {
            DestroyImmediate(gridTransform.gameObject);
        }

        // initialise camera
        SetupCamera();

        StartCoroutine(cCaptureItem(path));
    }

    private IEnumerator cCaptureItem(string path)
    {
        // 32-bit depth buffer and 8x MSAA; the readback texture below has mipmaps and trilinear
        // filtering.
        RenderTexture rt = new RenderTexture(256, 256, 32);
        rt.antiAliasing = 8;

        Texture2D myTexture2D = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, true);
        myTexture2D.filterMode = FilterMode.Trilinear;

        // Waits one frame after the spawn before rendering.
        yield return null;
        
        // render to texture
        captureCam.targetTexture = rt;

        captureCam.enabled = true;
        captureCam.Render();

        RenderTexture.active = rt;
        myTexture2D.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        myTexture2D.Apply();

        // Torso, legs and dress (not shoes) get a second pass: the first render is scanned for
        // opaque pixels, and the camera is moved and zoomed to fit them.
        if (itemPrefab.itemType == InventoryItemType.Torso || itemPrefab.itemType == InventoryItemType.Legs || itemPrefab.itemType == InventoryItemType.Dress)
        {
            // xMin and yMin start at -1 as unset markers that the first column with content
            // replaces.
            RectInt bounds = new RectInt(-1, -1, 2000, 2000);

            // Rows are scanned upward from y = 0. For each column, top becomes the row just under
            // the first opaque pixel (0 if row 0 is opaque), and bottom becomes one past the last
            // opaque row.
            for (int px = 0; px < myTexture2D.width; px++)
            {
                int top = 0;
                int bottom = 0;
                bool hasImage = false;
                for (int py = 0; py < myTexture2D.height; py++)
                {
                    if (myTexture2D.GetPixel(px, py).a == 0)
                    {
                        if (!hasImage && py > top)
                        {
                            top = py;
                        }
                        continue;
                    }

                    hasImage = true;
                    
                    if (py > bottom)
                    {
                        bottom = py + 1;
                    }
                }

                if (hasImage)
                {
                    if (top < bounds.yMin || bounds.yMin < 0)
                    {
                        bounds.yMin = top;
                    }
                    
                    // The initial height of 2000 is above 1000, so the first content column always
                    // overwrites yMax; after that, yMax only grows.
                    if (bottom > bounds.yMax || bounds.height > 1000)
                    {
                        bounds.yMax = bottom;
                    }

                    if (bounds.xMin < 0)
                    {
                        bounds.xMin = px - 1;
                    }
                    bounds.xMax = px + 1;
                }
            }

            if (bounds.xMin < 0)
            {
                bounds.xMin = 0;
            }
            
            if (bounds.xMax > myTexture2D.width - 1)
            {
                bounds.xMax = myTexture2D.width - 1;
            }
            
            // Distance of the content centre below the image centre, as a fraction of the height.
            // Example: a centre at y = 100 gives (256 - 100 - 128) / 256 ≈ 0.109, and the camera
            // moves down by 0.109 × 2 × orthographicSize, a fraction of the full view height.
            float relativeOffset = (myTexture2D.height - bounds.center.y - myTexture2D.height / 2) / myTexture2D.height;
            
            Vector3 newPos = captureCam.transform.localPosition;
            newPos.y -= relativeOffset * captureCam.orthographicSize * 2;

            // Converts the larger content side from pixels to world units, and dividing by 0.9
            // makes it fill 90% of the frame. Example: orthographicSize 1 and content 128 px tall
            // give 0.5, then 0.556.
            float bigAssRelativeDimension = captureCam.orthographicSize * Mathf.Max(bounds.width, bounds.height) / myTexture2D.height;
            captureCam.orthographicSize = bigAssRelativeDimension / 0.9F;
            
            captureCam.transform.localPosition = newPos;
            captureCam.Render();
            
            myTexture2D.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
            myTexture2D.Apply();
        }
        
        
        // Example: path ".../ItemsFurniture/Chair.prefab" with variant 2 is written under
        // Application.dataPath as UI/UICommon/Sprites/ItemsFurniture/Chair_2.png.
        string newFileName = Path.GetFileNameWithoutExtension(path);

        if (currentVariantIndex >= 0)
        {
            newFileName += "_" + currentVariantIndex;
        }

        string dir = Path.GetDirectoryName(path);

        // If several path components start with "Items", the last one wins.
        string root = null;
        string[] components = dir.Replace('\\', '/').Split('/');
        for (int i = 0; i < components.Length; i++)
        {
            if (components[i].StartsWith("Items"))
            {
                root = components[i];
            }
        }

        // dir now holds the full PNG path, which is also what the callback receives.
        dir = Application.dataPath + "/UI/UICommon/Sprites/" + root + "/" + newFileName + ".png";
        
        // save to png
        File.WriteAllBytes(dir, myTexture2D.EncodeToPNG());

        // cleanup
        captureCam.enabled = false;
        
        captureCam.targetTexture = null;
        RenderTexture.active = null;
        DestroyImmediate(rt);
        DestroyImmediate(myTexture2D);

        // Workbench parts are children of the instance and are destroyed with it.
        DestroyImmediate(itemInstance.gameObject);

        for (int i = 0; i < instancedMaterials.Count; i++)
        {
            if (instancedMaterials[i] != null)
            {
                DestroyImmediate(instancedMaterials[i]);
            }
        }
        instancedMaterials.Clear();

        if (callback != null)
        {
            callback(itemPrefab, currentVariantIndex, dir);
        }
    }

    /// <summary>
    /// Keeps the camera's current offset from the anchor but applies it from the centre of the
    /// item's bounds, so the viewing direction stays the same. orthographicSize is half the view
    /// height: a largest side of 2 gives 2 × 1.05 = 2.1 and a size of 1.3125, a view 2.625 high.
    /// Tiny or renderer-less items are clamped to 0.0125.
    /// </summary>
    private void SetupCamera()
    {
        Vector3 camToAnchor = captureCam.transform.position - anchor.position;
        
        Vector3 itemPos = itemInstance.transform.position;
        itemPos = GetItemBounds(itemInstance).center;
        
        float itemSize = GetItemSize(itemInstance) * 1.05f;
        itemSize = Mathf.Max(itemSize, 0.0125F);

        captureCam.orthographicSize = itemSize * 0.625F;
        captureCam.transform.position = itemPos + camToAnchor;
        captureCam.transform.LookAt(itemPos);
    }
    
    private void CheckRenderer(Renderer r)
    {
        Material[] mat = r.materials;
        for (int i = 0; i < mat.Length; i++)
        {
            if (mat[i].shader.name.Contains("sh_char_body"))
            {
            }

            if (mat[i].shader.name.Contains("sh_char_hair"))
            {
            }
        }
    }
    /// <summary>
    /// Largest side of the combined renderer bounds.
    /// </summary>
    private static float GetItemSize(Item item)
    {
        Bounds bounds = GetItemBounds(item);
        return Mathf.Max(new float[3] { bounds.size.x, bounds.size.y, bounds.size.z });
    }

    /// <summary>
    /// Includes inactive renderers. The first renderer's bounds are the starting box even when
    /// empty, and later ones count only with a non-zero size. With no renderers, the default bounds
    /// have zero size at the origin.
    /// </summary>
    private static Bounds GetItemBounds(Item item)
    {
        Renderer[] renderers = item.GetComponentsInChildren<Renderer>(true);
        if (renderers.Length == 0)
        {
            return default(Bounds);
        }
        Bounds result = renderers[0].bounds;
        for (int i = 1; i < renderers.Length; i++)
        {
            if (renderers[i].bounds.size.sqrMagnitude > Mathf.Epsilon)
            {
                result.Encapsulate(renderers[i].bounds);
            }
        }
        return result;
    }

    /// <summary>
    /// Parts load asynchronously. The callback captures this capture's instance rather than the
    /// field, and once that instance is destroyed Unity's null check makes it compare equal to
    /// null, so late parts are skipped.
    /// </summary>
    private void CreateWorkbenchItems(Item wbPref)
    {
        Item instance = this.itemInstance;
        ManagerSingleton<AssetsManager>.Get.GetAllAssetsWithKeysStr(new string[] { wbPref.furnitureType.ToString() }, "DEFAULT", delegate(System.Collections.Generic.List<string> list)
        {
            if (list != null)
            {
                foreach (string item in list)
                {
                    DB.Inventory.LoadItemPrefabURL(item, delegate(Item wb)
                    {
                        if (wb != null && instance != null)
                        {
                            this.InstantiateWorkbenchElem(wb, instance.AnchorCosmetic);
                        }
                    });
                }
            }
        });
    }

    /// <summary>
    /// SetParent with worldPositionStays false turns the spawn position into a local offset from
    /// the anchor. Example: width 2 and height 4 give (-0.5, 0, -1).
    /// </summary>
    private void InstantiateWorkbenchElem(Item _item, Transform p)
    {
        Item item = global::UnityEngine.Object.Instantiate<Item>(_item, -new global::UnityEngine.Vector3(_item.width / 4f, 0f, _item.height / 4f), global::UnityEngine.Quaternion.identity);
        item.transform.SetParent(p, false);
    }
}
