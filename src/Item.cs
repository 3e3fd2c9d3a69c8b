/*
 * Holds an item's catalog data and its placement in the house editor. Grid coordinates, rotation
 * and level live in config; positions are derived at 0.25 units per cell, and the second floor is
 * raised 2.27. Rotate steps 90 degrees, swapping width and height and moving the cosmetic anchor;
 * SetRotation rebuilds that state from the sizes captured in Awake. Clearing isNew snapshots the
 * placement for RestorePosition. Items compare by SortingOrder and count as available by release
 * date and time frame.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using DB;
using MelroTia.Manager;

public class Item : MonoBehaviour, IEqualityComparer<Item>, IComparable<Item>
{
    /// <summary>
    /// True flags a drone-feature item that has no feature set.
    /// </summary>
    private bool EditorCheckDroneFeature()
    {
        return itemType == InventoryItemType.DroneFeature && droneFeature == DroneFeature.None;
    }

    [Multiline]
    [SerializeField] string itemDescriptionDevOnly;
    public ItemID id;
    public Sprite icon;
    public InventoryItemType itemType;
    public List<FilterTag> filterTags;
    public DroneFeature droneFeature;
    public BrandID brand;
    public RealLifeSeasonName realSeason;
    public List<TrendName> Trends;
    public float SortingOrder;
    public FurnitureItemType furnitureType;
    public int width;
    public int height;
    /// <summary>
    /// Surface height for decorations placed on top; SetPosition adds it to a decoration's y, and
    /// the keyboard collider uses 1 when it is zero.
    /// </summary>
    [HideInInspector] public float topHeight;
    public bool isTable;
    public bool isDecoration;
    public bool isWallItem;
    public bool overlapWallItems;  // Wall lamp should go over other wall items.
    public int price;
    public BadgeType badgeBonus;
    public int tubiTicketsPrice;
    public int decorationPoints;
    public int homePoints = 1;  // 1 default so HP don't update when loading
    public YoutuberLevel RequiredLevel;
    public GameDateTime ReleaseDate;
    public TimeFrame AvailableTimeFrame;
    public ItemTier Tier;
    public UnlockType UnlockType;
    public ItemCollection collection;
    [HideInInspector]public string AddressableKey;

    public ItemRequeriments Requeriments
    {
        get
        {
            return requeriments;
        }
    }

    [SerializeField] ItemRequeriments requeriments;
    [SerializeField] public ItemReceiver itemReceiver;
    Transform _AnchorCosmetic;

    public bool SetupValidPos { get; set; } // If not true, don't highlight

    /// <summary>
    /// Holds the persisted x, y, rotation and level; placement, rotation and collider methods read
    /// it, so it must be assigned before they run.
    /// </summary>
    [HideInInspector] public DB.Inventory config;

    [HideInInspector] public Item parentFurniture;
    /// <summary>
    /// Grid offset from the parent furniture's cell; SetPosition recomputes it whenever there is a
    /// parent.
    /// </summary>
    [HideInInspector] public int parentOffsetX;
    [HideInInspector] public int parentOffsetY;

    [HideInInspector] public int idInventory;

    private bool _isNew;
    [SerializeField] private ItemCustomizer customizer;

    /// <summary>
    /// Snapshot taken by SavePosition and read back by RestorePosition and ResetParentOffset.
    /// </summary>
    private int previousX;
    private int previousY;
    private int previousParentOffsetX;
    private int previousParentOffsetY;
    private int previousRotation;
    private int previousLevel;
    /// <summary>
    /// Unrotated size and anchor position captured in Awake, so SetRotation can replay rotations
    /// from a known start.
    /// </summary>
    private int startWidth;
    private int startHeight;
    private Vector3 startCosmeticPos;

    public int Rotation => config.rotation;

    public bool isNew
    {
        get
        {
            return _isNew;
        }
        set
        {
            _isNew = value;

            // Clearing the flag snapshots the current placement as the one to restore.
            if (!_isNew)
                SavePosition();
        }
    }

    public ItemCustomizer Customizer => customizer;
    public bool HasCustomVariants => Customizer != null && Customizer.HasVariants;

    public Material GetFloorWallMaterial(int index)
    {
        // An index of -1 or less, or having no variants, falls back to the shared material of the
        // cosmetic anchor's first child.
        if (index <= -1 || !HasCustomVariants)
            return AnchorCosmetic.GetChild(0).GetComponent<Renderer>().sharedMaterial;
        else
            return Customizer.GetFloorWallMaterialVariant(index);
    }

    public void AddCollider_keyboard()
    {
        var collider = GetComponent<BoxCollider>();
        float itemHeight = topHeight != 0 ? topHeight : 1f;

        if (collider == null)
        {
            // The tag is set only when this method adds the collider itself.
            gameObject.tag = HouseEditor.TagHouseItem_keyboard;
            collider = gameObject.AddComponent<BoxCollider>();
            collider.isTrigger = true;
        }

        if (isWallItem)
        {
            if (AnchorCosmetic != null && AnchorCosmetic.childCount > 0)
            {
                var child = AnchorCosmetic.GetChild(0);
                if (child.GetComponent<MeshFilter>() != null)
                    collider.center = transform.InverseTransformPoint(child.position);
                else
                {
                    if (child.childCount > 0)
                    {
                        collider.center = transform.InverseTransformPoint(child.GetChild(0).position);
                    }
                    else
                        collider.enabled = false;
                }

                // Width and height are already swapped by Rotate. A wall item 4 wide, turned once,
                // is 1 by 4, so its collider is 0.125 by itemHeight by 1.0.
                if (config.rotation % 2 != 0)
                    collider.size = new Vector3(0.125f, itemHeight, height * 0.25f);
                else
                    collider.size = new Vector3(width * 0.25f, itemHeight, 0.125f);
            }
            else
            {
                collider.enabled = false;
            }
        }
        else
        {
            // Floor items fill their footprint from the pivot corner; a 2 by 3 item gets size
            // (0.5, h, 0.75) and centre (0.25, h/2, 0.375).
            collider.size = new Vector3(width * 0.25f, itemHeight, height * 0.25f);
            collider.center = collider.size * 0.5f;
        }
    }

    void SavePosition()
    {
        previousX = config.x;
        previousY = config.y;
        previousRotation = config.rotation;
        previousLevel = config.level;
        previousParentOffsetX = parentOffsetX;
        previousParentOffsetY = parentOffsetY;
    }

    public void RestorePosition()
    {
        config.x = previousX;
        config.y = previousY;
        config.rotation = previousRotation;
        config.level = previousLevel;

        // Parent offsets are not restored here; ResetParentOffset does that, and SetPosition
        // recomputes them when there is a parent.
        SetPosition(config.x, config.y, parentFurniture);
        SetRotation();
    }

    public void ResetParentOffset()
    {
        parentOffsetX = previousParentOffsetX;
        parentOffsetY = previousParentOffsetY;
    }

    public bool NeedsToFaceWall()
    {
        return furnitureType == FurnitureItemType.WorkbenchGaming ||
                furnitureType == FurnitureItemType.WorkbenchCooking ||
                furnitureType == FurnitureItemType.WorkbenchFashion ||
                isWallItem;
    }

    public bool CanStoreIt()
    {
        // Non-workbench items can always be stored; a workbench can only be stored while more than
        // one equipped copy sits in the home space.
        return itemType != InventoryItemType.Workbench ||
           ManagerSingleton<DataManager>.get.db.Inventory.FillData(
               o => o.space == InventorySpace.HomeSpace && o.id_item == id.ToString() && o.equiped,
               null, -1).Count > 1;
    }

    public bool CotainsArea(Item item, int markerX, int markerY)
    {
        // Tests whether item's footprint placed at the marker fits inside this item's footprint.
        // At (2,2) with size 4, a 2 by 2 item at (4,4) ends at 6 and fits, but at (5,4) it ends at
        // 7 and does not.
        if (markerX < config.x || markerY < config.y)
            return false;
        else if (markerX + item.width > config.x + width)
            return false;
        else if (markerY + item.height > config.y + height)
            return false;

        return true;
    }

    public Transform AnchorCosmetic
    {
        get
        {
            // Found once by name and cached; the this check avoids a lookup on a destroyed object.
            if (_AnchorCosmetic == null && this != null)
                _AnchorCosmetic = transform.Find("Cosmetic");

            return _AnchorCosmetic;
        }
    }

    void Awake()
    {
        // Removes any editor grid child when the item is created.
        var grid = transform.Find("HouseEditorGrid");
        if (grid != null)
            DestroyImmediate(grid.gameObject);

        startWidth = width;
        startHeight = height;
        // Requires a "Cosmetic" child, which is read here for the start position.
        startCosmeticPos = AnchorCosmetic.localPosition;
    }

    void OnValidate()
    {
        if (Application.isPlaying)
            return;

    }

    public void Rotate(bool rRight)
    {
        // Rotation cycles through 0 to 3 and wraps both ways.
        if (rRight)
        {
            if (config.rotation < 3)
            {
                config.rotation++;
            }
            else
            {
                config.rotation = 0;
            }
        }
        else
        {
            if (config.rotation > 0)
            {
                config.rotation--;
            }
            else
            {
                config.rotation = 3;
            }
        }

        Vector3 pos = AnchorCosmetic.localPosition;
        AnchorCosmetic.localRotation = Quaternion.Euler(0, config.rotation * 90, 0);
        // Swaps the anchor's x and z and zeroes its y to follow the quarter turn.
        pos = new Vector3(pos.z, 0f, pos.x);
        AnchorCosmetic.localPosition = pos;

        // Swap width <=> height according to rotation
        int temp = width;
        width = height;
        height = temp;

        if (parentFurniture != null)
        {
            // The offsets swap, then one axis is mirrored inside the parent. For a 4 by 4 parent,
            // a 1 by 2 decoration at (0,0) turned right becomes 2 by 1 at (0,3).
            temp = parentOffsetX;
            parentOffsetX = parentOffsetY;
            parentOffsetY = temp;

            if (rRight == true)
            {
                parentOffsetY = parentFurniture.height - parentOffsetY - height;
            }
            else
            {
                parentOffsetX = parentFurniture.width - parentOffsetX - width;
            }
        }
    }

    float GetHeight()
    {
        var renderers = AnchorCosmetic.GetComponentsInChildren<Renderer>();

        if (renderers.Length > 0)
        {
            Bounds bounds = renderers[0].bounds;
            for (int i = 1; i < renderers.Length; ++i)
            {
                bounds.Encapsulate(renderers[i].bounds);
            }

            // World-space vertical extent of the cosmetic renderers, or 0 if there are none.
            return bounds.max.y - bounds.min.y;
        }

        return 0f;
    }

    public Vector3 GetCenterOffset()
    {
        Vector3 center = transform.position;

        var renderers = GetComponentsInChildren<Renderer>();
        if (renderers.Length > 0)
        {
            Bounds bounds = renderers[0].bounds;
            for (int i = 1; i < renderers.Length; ++i)
            {
                bounds.Encapsulate(renderers[i].bounds);
            }
            center = bounds.center;
        }

        // World-space offset from the pivot to the centre of all child renderers.
        return center - transform.position;
    }

    public void SetPositionParent(int posX, int posY)
    {
        // Takes the parent's cell and adds the stored offsets.
        SetPosition(posX + parentOffsetX, posY + parentOffsetY, parentFurniture);
    }

    public void SetPosition(int posX, int posY, Item parentFurnit)
    {
        config.x = posX;
        config.y = posY;
        transform.localPosition = GetFurniturePosition(config.x, config.y);
        // Only decorations adopt the passed parent; for others the field is left as is.
        if (isDecoration)
            this.parentFurniture = parentFurnit;

        // Level 1 is the floor, level 2 is on top of parent furniture.
        config.level = 1;
        if (parentFurniture != null)
        {
            config.level = 2;
            parentOffsetX = config.x - parentFurniture.config.x;
            parentOffsetY = config.y - parentFurniture.config.y;
            transform.localPosition += new Vector3(0, parentFurniture.topHeight, 0);
        }
    }

    public void SetRotation()
    {
        // Resets to the unrotated state and replays Rotate(true) config.rotation times. A rotation
        // of 3 gives three right turns and ends back at 3, with sizes and offsets consistent.
        width = startWidth;
        height = startHeight;
        AnchorCosmetic.localPosition = startCosmeticPos;
        AnchorCosmetic.localRotation = Quaternion.Euler(0, 0, 0);
        var rotation = config.rotation;
        config.rotation = 0;
        for (int i = 0; i < rotation; i++)
        {
            Rotate(true);
        }
    }

    public void MoveWithParentTemporaryPosition(float posX, float posY, float selectedHeight)
    {
        SetTemporaryPosition(posX + parentOffsetX, posY + parentOffsetY, selectedHeight, parentFurniture);
    }

    public void SetTemporaryPosition(float posX, float posY, float selectedHeight, Item parentFurnit)
    {
        // Moves only the transform and leaves config untouched; the parent's top height is added
        // in world space.
        transform.localPosition = GetFurniturePosition(posX, posY) + new Vector3(0, selectedHeight, 0);
        if (parentFurnit != null)
        {
            transform.position += new Vector3(0, parentFurnit.topHeight, 0);
        }
    }

    Vector3 GetFurniturePosition(float x, float y)
    {
        // Each grid cell is 0.25 units; rows that HouseEditor counts as second floor sit at height
        // 2.27.
        return new Vector3(x * 0.25f, HouseEditor.IsSecondFloor(y) ? 2.27f : 0.0f, y * 0.25f);
    }

    void OnEnable()
    {
        // Only items with at least one trend other than None register as visible interest objects.
        if (Trends != null && Trends.Exists(x => x != TrendName.None) && ManagerSingleton<SceneManager>.get != null)
        {
            ManagerSingleton<SceneManager>.get.AddVisibleInterestObject(gameObject);
        }
    }

    void OnDisable()
    {
        if (Trends != null && Trends.Exists(x => x != TrendName.None) && ManagerSingleton<SceneManager>.get != null)
        {
            ManagerSingleton<SceneManager>.get.RemoveVisibleInterestObject(gameObject);
        }
    }

    public bool IsAvailable()
    {
        // While the controller or clock is not ready, every item counts as available.
        if (NorsatixController.Instance == null
            || !NorsatixController.Instance.IsInitialized
            || ManagerSingleton<TimeManager>.get == null)
            return true;

        // A release date of 0 means none is set.
        if (ReleaseDate.Value > 0 && ManagerSingleton<TimeManager>.get.Time < ReleaseDate)
            return false;

        if (!AvailableTimeFrame.IsActiveIn(ManagerSingleton<TimeManager>.get.Time))
            return false;

        return true;
    }

    public bool Equals(Item x, Item y)
    {
        if (ReferenceEquals(x, y))
            return true;
        if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
            return false;

        // Equality is by SortingOrder alone, and GetHashCode agrees: every value equal to 0f,
        // including -0f, hashes to 0.
        return x.SortingOrder == y.SortingOrder;
    }

    public int GetHashCode(Item obj)
    {
        return obj.SortingOrder == 0f ? 0 : obj.SortingOrder.GetHashCode();
    }

    public static bool IsAvailable(Item item)
    {
        return item.IsAvailable();
    }

    /// <summary>
    /// Answers through the callback after the prefab loads; a missing prefab gives false.
    /// </summary>
    public static void IsAvailable(ItemID id, Action<bool> available)
    {
        DB.Inventory.LoadItemPrefab(id, delegate (Item item)
        {
            available?.Invoke(item != null && item.IsAvailable());
        });
    }

    public static void IsAvailable(string id, Action<bool> available)
    {
        IsAvailable(new ItemID(id), available);
    }

    public int CompareTo(Item other)
    {
        // A null other sorts before this item.
        if (other == null)
            return 1;

        return SortingOrder.CompareTo(other.SortingOrder);
    }

    public void Shake()
    {
        // Wall decorations only bob vertically; other items also wobble.
        if (furnitureType != FurnitureItemType.WallDeco)
            AnchorCosmetic.DOShakeRotation(0.3f, 1f, 20, 90, true);

        AnchorCosmetic.DOShakePosition(0.3f, new Vector3(0f, 0.03f, 0f), 20, 90, false, true);
    }

    public void StopShake()
    {
        // Stops every tween on the anchor, including both shakes.
        AnchorCosmetic.DOKill();
    }
}
