/*
 * Runs the home furniture editor on a grid of cells with four layers: bottom for carpets, middle
 * for furniture and tables, top for items on tables, and walls for wall items. LoadHouse builds
 * the grids and loads equipped home inventory into instantiated items. Workbench parts load
 * asynchronously, and a counter waits for them. Items with no valid saved cell are then stored or
 * moved, companion furniture follows, and SetHoseLoaded finishes the load. During editing, a 2x2
 * cell marker is moved by MoveMarker or the keyboard helpers, Select picks up or drops the focused
 * item, and UpdateSelectedPos animates the held item each frame. FinishEdit ends the session. Most
 * methods share the marker cell, the current layer and grid, the held and focused items, and a
 * per-layer cache of the items under the marker, which GetAllLayersItems refreshes.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using Cinemachine;
using DB;

public class HouseEditor : MonoBehaviour
{
    public static readonly string TagHouse_keyboard = "HouseEditorSurface";
    public static readonly string TagHouseItem_keyboard = "HouseEditorItem";

    /// <summary>
    /// Scriptable events raised by this editor: itemPlacedHome after a successful drop,
    /// itemGrabbedEvent on pick-up, changedFocusItem whenever the focus is reassigned, changedRoom
    /// when the marker crosses into another room area, and movedItem whenever the marker moves
    /// while an item is held.
    /// </summary>
    [SerializeField]
    public ItemEvent itemPlacedHome;
    [SerializeField]
    public GenericEvent itemGrabbedEvent;
    [SerializeField]
    public GenericEvent changedFocusItem;
    [SerializeField]
    public GenericEvent changedRoom;
    [SerializeField]
    public GenericEvent movedItem;

    [SerializeField]
    private GameObject grid;
    [SerializeField]
    HouseEditorMarker markerPref;
    /// <summary>
    /// Marker instance for the current edit session. StartEdition creates it and FinishEdit
    /// destroys it, so code that touches it checks for null between sessions.
    /// </summary>
    HouseEditorMarker marker;
    /// <summary>
    /// Grid size in cells, shared by all four layer grids. The marker origin is clamped so that its
    /// footprint stays inside these bounds.
    /// </summary>
    [SerializeField]
    private int width;
    [SerializeField]
    private int height;

    /// <summary>
    /// The marker covers markerSize by markerSize cells, and one cell is cellSize world units. For
    /// example, a player at local x 3.1 maps to cell 12, because 3.1 / 0.25 = 12.4 rounds to 12.
    /// </summary>
    public const int markerSize = 2;
    public const float cellSize = .25f;
    /// <summary>
    /// Height a held item is lifted to while it is carried, and a small offset used for the marker
    /// on non-bottom layers.
    /// </summary>
    public const float selectedItemHeight = .2f;
    public const float selectedItemNotBottom = .01f;
    /// <summary>
    /// Grid rows at or above secondFloorY count as the upper floor for the camera confiner and the
    /// stairs helpers. The offset is only passed on to the marker.
    /// </summary>
    public const int secondFloorY = 32;
    public const float secondFloorOffset = 2.27f;

    private const string spawnAnchorBedMarriedName = "SpawnAnchorBedMarried";
    private const string spawnAnchorBedMateName = "SpawnAnchorBedMate";
    private const string doubleCosmeticName = "double";
    private const string singleCosmeticName = "single";

    /// <summary>
    /// Upper bound, in seconds, for the interpolation of a held item toward the marker cell.
    /// </summary>
    public const float maxDelayMove = .1f;
    /// <summary>
    /// Fallback marker cell used by StartEdition when the player's position would put the marker
    /// inside the companion room.
    /// </summary>
    [SerializeField]
    Vector2Int companionPosMarker;

    /// <summary>
    /// Installed workbench parts keyed by part type, so a later part of the same type replaces the
    /// earlier entry. workbenchesPlaced holds the furniture type of each placed workbench and is
    /// compared against the house limit in CanAddWorkbench.
    /// </summary>
    Dictionary<InventoryItemType, Item> WorkbenchItems;
    List<FurnitureItemType> workbenchesPlaced;

    [SerializeField]
    List<LockedArea> lockedAreas;

    [SerializeField]
    List<RoomArea> roomAreas;

    /// <summary>
    /// Sticky layer chosen by MoveCellLayer. While tryToStayInLayer is set, AutoSelectCellLayer and
    /// MoveMarkerInNewArea prefer this layer over the highest occupied one.
    /// </summary>
    HouseLayer selectLayer;
    bool tryToStayInLayer = false;

    /// <summary>
    /// Singleton reference, set in Awake and cleared in OnDestroy.
    /// </summary>
    public static HouseEditor Instance { get; private set; }

    public HouseLayer currentLayer { get; private set; }
    public string currentLayerValue
    {
        get
        {
            return currentMap.Value;
        }
    }
    /// <summary>
    /// One grid per layer. CreateMap builds them, and currentMap always points at the grid of
    /// currentLayer.
    /// </summary>
    HouseEditorGrid mapTop;
    HouseEditorGrid mapMiddle;
    HouseEditorGrid mapBottom;
    HouseEditorGrid mapWalls;
    HouseEditorGrid currentMap;
    /// <summary>
    /// Found once in the scene on first use by SetWallsOrFloor.
    /// </summary>
    RoomReferences roomReferences;
    public Room currentRoom;
    public Item SelectItem { get; private set; }
    public Item FocusItem { get; private set; }
    /// <summary>
    /// Items taken off the top grid together with a table picked up from the middle layer. They
    /// travel with it and are put back when it is dropped, stored or restored.
    /// </summary>
    List<Item> selectItemChilds;
    /// <summary>
    /// Focus before the current free-marker move. CheckMoveMarkerAreaHigher only switches layer
    /// when the move reaches a different item, and MoveLayer passes this to HasChilds.
    /// </summary>
    Item prevFocusItem;
    /// <summary>
    /// Table under the marker: the middle-layer item if it is a table or, after loading, any table
    /// overlapping the marker or held-item footprint. Top-layer placement and the Top marker height
    /// depend on it.
    /// </summary>
    Item currentTable;
    /// <summary>
    /// Items at the marker origin on each layer, cached by GetAllLayersItems. They go stale after
    /// any marker move until that method runs again.
    /// </summary>
    Item itemTop;
    Item itemMiddle;
    Item itemBottom;
    Item itemWalls;
    int markerX;
    int markerY;
    /// <summary>
    /// Interpolation state for the held item: total and remaining delay, the interpolated cell
    /// position and lift height, and the start values of the current interpolation.
    /// </summary>
    float delayMoveTotal;
    float delayMove;
    float markerXlerp;
    float markerYlerp;
    float selectHeightlerp;
    float startSelectHeightlerp;
    float prevMarkerX;
    float prevMarkerY;

    public event Action<string> onLayerChange;
    public event Action onSelectionChange;
    public static event Action<List<PositionAnchorHome>> OnEndEdition;
    public static event Action onStartEdition;

    /// <summary>
    /// Catalogue item data, loaded lazily on the first IsItemInCatalogue call and kept for the
    /// lifetime of the editor.
    /// </summary>
    List<DB.ItemData> itemCatalogueDatas;

    /// <summary>
    /// False until SetHoseLoaded runs. While it is false, ChangeLayer only records the layer and
    /// does not touch focus, marker or events. GetAllLayersItems also skips the table overlap
    /// search, and CheckValidPosition passes the flag on to the grid.
    /// </summary>
    bool isInitialize;

    Action onLoadHouse;

    public Vector2Int MarkerPosition { get { return new Vector2Int(markerX, markerY); } }
    public bool IsActive { get; private set; }

    [SerializeField]
    Cinemachine.CinemachineVirtualCameraBase editorCam;
    [SerializeField]
    HouseCamConfiner houseCamConfiner;
    [SerializeField]
    PickHomeItem pickHomeItemPref;

    /// <summary>
    /// True only while companion furniture is being created. Those items skip workbench tracking,
    /// keyboard colliders and pick handles, and the flag is also passed to the grid validity check.
    /// </summary>
    bool companionMode;
    DB.Youtuber companion;

    [SerializeField]
    List<PickHomeItem> pickHomeItems;
    [SerializeField]
    List<PositionAnchorHome> CompanionPosAnchors;
    /// <summary>
    /// Wall and floor inventories recorded per room. Wall and floor items are never instantiated as
    /// furniture.
    /// </summary>
    Dictionary<Room, RoomWallsFoor> roomWallsFoors;

    [SerializeField]
    HouseLevelTriggers_keyboard HouseLevelTriggersPref_keyboard;
    HouseLevelTriggers_keyboard HouseLevelTriggers_keyboard;

    private void Awake()
    {
        // The editor camera stays off until StartEdition turns it on.
        Instance = this;
        editorCam.gameObject.SetActive(false);
    }
    private void Start()
    {
        // Defers grid manager setup until the controller reports initialization. The handler
        // unsubscribes itself, so it runs once.
        if (!NorsatixController.Instance.IsInitialized)
        {
            NorsatixController.Instance.OnInitialized += InitializeHomeSetupManager;
            return;
        }

        InitializeHomeSetupManager();
    }
    private void InitializeHomeSetupManager()
    {
        DataManager.Instance.homeSetupManager.Init(DataManager.Instance.saveGame);
        NorsatixController.Instance.OnInitialized -= InitializeHomeSetupManager;
    }
    private void OnDestroy()
    {
        Instance = null;
        // Drops every subscription this object may still hold, including the setup worth handlers
        // if a session was never ended.
        HouseEditorGrid.OnItemPlaced -= AddSetupWorthAcum;
        HouseEditorGrid.OnItemRemoved -= RemoveSetupWorthAcum;
        if (NorsatixController.Instance != null)
        {
            NorsatixController.Instance.OnInitialized -= InitializeHomeSetupManager;
        }
        if (DataManager.Instance != null)
        {
            DataManager.Instance.homeSetupManager.ResetSystem();
        }
    }
    /// <summary>
    /// Returns the area of the first matching room entry, or a default RectInt when none matches.
    /// </summary>
    public RectInt GetRoomArea(Room room)
    {
        foreach (RoomArea room_area in roomAreas)
        {
            if (room_area.room == room) return room_area.area;
        }

        return new RectInt();
    }
    /// <summary>
    /// Running sum of the prices of the items placed while worth evaluation is on. lastRoom holds
    /// the room the marker left on its last room change in MoveMarkerPos.
    /// </summary>
    float setupWorthAcum;
    public Room lastRoom;

    /// <summary>
    /// Seeds the sum and listens to the grid placement events. Each call must be paired with
    /// EndEvalSetupWorth, because a second subscription would count every placement twice.
    /// </summary>
    void StartEvalSetupWorth(float initVal)
    {
        setupWorthAcum = initVal;
        HouseEditorGrid.OnItemPlaced += AddSetupWorthAcum;
        HouseEditorGrid.OnItemRemoved += RemoveSetupWorthAcum;
    }

    /// <summary>
    /// Saves the sum to the milestones record, then resets it and unsubscribes.
    /// </summary>
    void EndEvalSetupWorth()
    {
        DataManager.Instance.db.GoalsMilestonesUnlocked.SetupWorth = setupWorthAcum;
        setupWorthAcum = 0;
        HouseEditorGrid.OnItemPlaced -= AddSetupWorthAcum;
        HouseEditorGrid.OnItemRemoved -= RemoveSetupWorthAcum;
    }

    /// <summary>
    /// Called for every item the grids report as placed. Workbench parts are not placed on a grid,
    /// so InstantiateWorkbenchElem calls this directly.
    /// </summary>
    private void AddSetupWorthAcum(Item item)
    {
        setupWorthAcum += item.price;
    }

    void RemoveSetupWorthAcum(Item item)
    {
        setupWorthAcum -= item.price;
    }

    /// <summary>
    /// Starts the asynchronous load. The chain continues through CreateFurnitures,
    /// OnPlayerItemsLoaded and, with a companion, LoadCompanionItems. It ends in SetHoseLoaded,
    /// which invokes onComplete. The worth sum starts at 0, so it is rebuilt from the items as they
    /// are placed.
    /// </summary>
    public void LoadHouse(Action onComplete = null)
    {
        IsActive = true;
        StartEvalSetupWorth(0);

        onLoadHouse = onComplete;

        WorkbenchItems = new Dictionary<InventoryItemType, Item>();
        workbenchesPlaced = new List<FurnitureItemType>();
        companion = DataManager.Instance.db.Youtuber.GetByLiving_With_Player(true);
        CompanionPosAnchors = new List<PositionAnchorHome>();
        pickHomeItems = new List<PickHomeItem>();

        roomWallsFoors = new Dictionary<Room, RoomWallsFoor>();

        HouseLevel houseLevel = DataManager.Instance.saveGame.house_level;
        // Drops areas that don't apply to the current house level or companion state, permanently
        // for this component.
        lockedAreas.RemoveAll((LockedArea la) => !la.IsValid(houseLevel, companion != null));
        // Stairs areas come first. Among the rest, non-OutHouse areas come before OutHouse ones,
        // because ThenBy on a bool sorts false ahead of true.
        lockedAreas = lockedAreas.OrderByDescending(l => l.type == LockedAreaType.Stairs)
            .ThenBy(l => l.type == LockedAreaType.OutHouse).ToList();

        roomAreas.RemoveAll((RoomArea room) => !room.IsValid(houseLevel));

        // The grids must exist before any furniture is created, because SetupNewFurniture places
        // items into them.
        CreateMap();

        // Loads only top-level equipped home items, those with parent_id 0. Workbench parts have a
        // parent id and are loaded by CreateWorkbenchItems.
        DataManager.Instance.db.Inventory.LoadInventories(
            (DB.Inventory o) => o.space == InventorySpace.HomeSpace && o.equiped && o.parent_id == 0,
            null,
            CreateFurnitures);

        LoadLevelTriggers_keyboard(houseLevel);
    }



    /// <summary>
    /// Ends loading. It clears the held item left over from SetupNewFurniture, saves the worth sum
    /// and centers the marker on room A. For example, an area with x 10 and xMax 20 gives markerX
    /// 15. IsActive goes back to false until StartEdition.
    /// </summary>
    void SetHoseLoaded()
    {
        companionMode = false;
        isInitialize = true;
        SelectItem = null;
        EndEvalSetupWorth();

        RoomArea room_a = roomAreas.Find((RoomArea r) => { return r.room == Room.A; });
        markerX = (room_a.area.x + room_a.area.xMax) / 2;
        markerY = (room_a.area.y + room_a.area.yMax) / 2;
        currentRoom = GetCurrentRoom(markerX, markerY);

        IsActive = false;

        onLoadHouse?.Invoke();
        OnEndEdition?.Invoke(CompanionPosAnchors);
    }

    /// <summary>
    /// Tables are created first, so that when a top-layer item is set up its table is already on
    /// the middle grid. Without that, the Top check in CheckValidPosition would fail for lack of
    /// currentTable.
    /// </summary>
    void CreateFurnitures(List<DB.Inventory> inventories)
    {
        if (inventories.Count > 0)
        {
            inventories = inventories.OrderByDescending((DB.Inventory inv) => inv.item.isTable)
                .ToList();

            List<InvInstance> invsNoValidPos = null;
            // Completion is counted rather than awaited, because workbenches report back only
            // after their parts load. The last callback to arrive, in any order, finishes the
            // batch.
            int itemsToLoad = inventories.Count;
            int itemsToLoaded = 0;
            foreach (var inv in inventories)
            {
                CreateFurniture(inv, true, (Item inst) =>
                {
                    // Wall and floor items report null, so they are counted but never treated as
                    // misplaced.
                    if (inst != null && !inst.SetupValidPos)
                    {
                        Debug.LogError("HouseEditor :: " + inst.id.Locale + " No valid position");
                        if (invsNoValidPos == null)
                            invsNoValidPos = new List<InvInstance>();

                        invsNoValidPos.Add(new InvInstance(inst, inv));
                    }

                    if (++itemsToLoaded == itemsToLoad)
                    {
                        // Misplaced items are resolved only after every item has been placed, so
                        // they can be checked against the final layout.
                        if (invsNoValidPos != null)
                            PlaceFurnituresNoValidPos(invsNoValidPos);

                        OnPlayerItemsLoaded();
                    }
                });
            }
        }
        else
        {
            OnPlayerItemsLoaded();
        }
    }

    /// <summary>
    /// Companion furniture is loaded only when a companion lives with the player. Either path ends
    /// in SetHoseLoaded.
    /// </summary>
    void OnPlayerItemsLoaded()
    {
        if (companion != null)
            LoadCompanionItems(companion.id, companion.relation_level);
        else
            SetHoseLoaded();
    }

    /// <summary>
    /// Builds one furniture item from an inventory record. For workbenches it first runs the
    /// inventory's part repair and duplicate checks. It always fills the record's child inventories
    /// into the data layer before instantiating.
    /// </summary>
    public void CreateFurniture(DB.Inventory inv, bool with_setup, Action<Item> onLoaded = null)
    {
        if (inv.type == InventoryItemType.Workbench)
        {
            DataManager.Instance.inventory.FixBrokenWorkbenchParts();
            DataManager.Instance.inventory.CheckDuplicatedFurnitures();
        }

        DataManager.Instance.db.Inventory.FillData((DB.Inventory o) => o.parent_id == inv.id, null, -1, false);

        Item furniturePref = inv.item;

        // Wall and floor purchases only change the room materials. The callback receives null, and
        // there is no instance to place.
        if (furniturePref.furnitureType == FurnitureItemType.Wall || furniturePref.furnitureType == FurnitureItemType.Floor)
        {
            SetWallsOrFloor(furniturePref, inv);
            onLoaded?.Invoke(null);
            return;
        }

        Item furniture = Instantiate(furniturePref, Vector3.zero, Quaternion.identity);
        furniture.transform.SetParent(transform);
        furniture.config = inv;
        furniture.idInventory = inv.id;

        // A skin_variant of -1 means no variant is applied.
        if (inv.skin_variant > -1 && furniture.HasCustomVariants)
            furniture.Customizer.ApplyVariant(inv.skin_variant);

        // The load path places the item on a grid. The purchase path passes false, so the new item
        // is handed to OnPurchasedLoaded to be held instead.
        if (with_setup) SetupNewFurniture(furniture);

        CreatePositionAnchorHome(furniture);
        CreatePickHomeItem(furniture);
        if (!companionMode)
            AddItemCollider_keyboard(furniture);

        // In companion mode a workbench is finished at once, without parts, tracking or an edit
        // tooltip.
        if (furniturePref.itemType == InventoryItemType.Workbench && !companionMode)
        {
            CreateWorkbenchItems(inv, furniture, onLoaded);
        }
        else
        {
            onLoaded?.Invoke(furniture);
        }
    }

    /// <summary>
    /// Shows only the cosmetic children whose name contains the double marker text and hides every
    /// other child.
    /// </summary>
    void ActiveMarriedCosmetic(Item furniture)
    {
        foreach (Transform cosmetic in furniture.AnchorCosmetic)
        {
            cosmetic.gameObject.SetActive(cosmetic.name.CaseContains(doubleCosmeticName, StringComparison.CurrentCultureIgnoreCase));
        }
    }

    /// <summary>
    /// Records where the companion can stand or rest, and only when a companion exists. Beds get
    /// special handling: in companion mode the companion's own bed uses its single-bed anchor,
    /// while the player's bed is recorded only when married, so an unmarried player's bed gets no
    /// anchor.
    /// </summary>
    void CreatePositionAnchorHome(Item furniture)
    {
        if (companion != null)
        {
            if (furniture.itemType == InventoryItemType.Furniture || furniture.itemType == InventoryItemType.Workbench)
            {
                PositionAnchor posAnchor = furniture.gameObject.FindChildRecursive<PositionAnchor>();
                if (posAnchor)
                {
                    if (furniture.furnitureType == FurnitureItemType.WorkbenchBed && companion != null)
                    {
                        if (companionMode)
                        {
                            CreatePositionAnchorBedMate(furniture, posAnchor);
                        }
                        else if (companion.relation_level == SocialRelationLevel.Married)
                        {
                            CreatePositionAnchorBedMarried(furniture, posAnchor);
                        }
                    }
                    else
                    {
                        CompanionPosAnchors.Add(new PositionAnchorHome(furniture.idInventory, posAnchor, furniture.furnitureType));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Switches the bed to its double cosmetic. Children whose name contains neither marker are
    /// left as they are. A dedicated married spawn anchor replaces the default anchor when it
    /// exists and carries a PositionAnchor.
    /// </summary>
    void CreatePositionAnchorBedMarried(Item furniture, PositionAnchor positionAnchor)
    {
        foreach (Transform cosmetic in furniture.AnchorCosmetic)
        {
            if (cosmetic.name.CaseContains(doubleCosmeticName, StringComparison.CurrentCultureIgnoreCase))
            {
                cosmetic.gameObject.SetActive(true);
            }
            else if (cosmetic.name.CaseContains(singleCosmeticName, StringComparison.CurrentCultureIgnoreCase))
            {
                cosmetic.gameObject.SetActive(false);
            }
        }

        GameObject positAnchorBedMarried = furniture.gameObject.FindChildRecursive(spawnAnchorBedMarriedName);
        if (positAnchorBedMarried != null)
        {
            PositionAnchor temp_posit_anchor = positAnchorBedMarried.GetComponent<PositionAnchor>();
            if (temp_posit_anchor)
            {
                positionAnchor = temp_posit_anchor;
            }
        }

        CompanionPosAnchors.Add(new PositionAnchorHome(furniture.idInventory, positionAnchor, furniture.furnitureType));
    }

    void CreatePositionAnchorBedMate(Item furniture, PositionAnchor positionAnchor)
    {
        // The single-bed child's Interactive is disabled, and the anchor beneath it is used
        // instead of the default.
        GameObject bed_single = furniture.AnchorCosmetic.gameObject.FindChildRecursive(singleCosmeticName);
        if (bed_single)
        {
            Interactive interactive = bed_single.GetComponent<Interactive>();
            if (interactive)
            {
                interactive.enabled = false;
                positionAnchor = interactive.GetComponentInChildren<PositionAnchor>();
            }
        }

        CompanionPosAnchors.Add(new PositionAnchorHome(furniture.idInventory, positionAnchor, furniture.furnitureType));
    }

    /// <summary>
    /// Places a loaded item at its saved cell. It moves the marker there, makes the item both held
    /// and focused, and tries the layers in the order Top, Middle, Botom, Walls. The first layer
    /// where the cell is valid and MoveLayer accepts the held item wins. For example, a carpet
    /// fails the Top and Middle MoveLayer rules and lands on Botom. The item is left as SelectItem.
    /// </summary>
    public bool SetupNewFurniture(Item furniture)
    {
        furniture.SetupValidPos = false;
        markerX = furniture.config.x;
        markerY = furniture.config.y;
        SelectItem = furniture;
        FocusItem = furniture;
        changedFocusItem?.Broadcast();

        // Refreshes currentTable under the saved cell, which the Top validity check needs.
        GetAllLayersItems();
        furniture.SetRotation();
        furniture.SetPosition(markerX, markerY, currentTable);
        if ((CheckValidPosition(furniture, HouseLayer.Top)
            && MoveLayer(HouseLayer.Top)) ||
            (CheckValidPosition(furniture, HouseLayer.Middle)
            && MoveLayer(HouseLayer.Middle)) ||
            (CheckValidPosition(furniture, HouseLayer.Botom)
            && MoveLayer(HouseLayer.Botom)) ||
            (CheckValidPosition(furniture, HouseLayer.Walls)
            && MoveLayer(HouseLayer.Walls)))
        {
            currentMap.AddHouseEditFurniture(furniture);
            furniture.SetupValidPos = true;
        }
        return furniture.SetupValidPos;
    }

    /// <summary>
    /// Sets up the edit tooltip and records the workbench type. It then loads each equipped part
    /// prefab asynchronously. When the last load returns, every WorkbenchPartParams under the
    /// workbench is installed and onComplete runs. With no parts, onComplete runs at once.
    /// </summary>
    void CreateWorkbenchItems(DB.Inventory inventory, Item instance, Action<Item> onComplete)
    {
        SetupWorkbenchEdit(inventory, instance);

        if (!companionMode)
            workbenchesPlaced.Add(instance.furnitureType);

        List<DB.Inventory> invs = DataManager.Instance.db.Inventory.
            FillData((DB.Inventory o) => o.parent_id == inventory.id && o.equiped, null, -1, false);
        // Part loading may only start once each part type appears at most once.
        RemoveRepeatedEquipedTypes(invs);

        int invLoaded = 0;
        int invToLoad = invs.Count;
        if (invs.Count > 0)
        {
            for (int i = 0; i < invs.Count; i++)
            {
                DB.Inventory inv = invs[i];
                DB.Inventory.LoadItemPrefabURL(DB.Inventory.GetPathFromItemID(inv.id_item), (Item _item) =>
                {
                    // A failed prefab load or a destroyed workbench still counts toward
                    // completion, so the batch always finishes.
                    if (_item != null && instance != null)
                    {
                        InstantiateWorkbenchElem(_item, instance.AnchorCosmetic, inv.skin_variant);
                    }

                    if (++invLoaded == invToLoad)
                    {
                        foreach (WorkbenchPartParams workbenchPart in instance.GetComponentsInChildren<WorkbenchPartParams>())
                        {
                            workbenchPart.Install();
                        }
                        onComplete(instance);
                    }
                });
            }
        }
        else
        {
            onComplete(instance);
        }
    }

    /// <summary>
    /// Walks the list from the end and keeps the last record of each part type. Earlier records of
    /// the same type are unequipped and removed. For example, with [saw type X, lamp type Y, drill
    /// type X], the drill is kept and the saw is unequipped.
    /// </summary>
    void RemoveRepeatedEquipedTypes(List<DB.Inventory> inventories)
    {
        if (inventories != null)
        {
            int invs_count = inventories.Count;
            List<InventoryItemType> types = new List<InventoryItemType>(invs_count);

            for (int i = invs_count - 1; i >= 0; i--)
            {
                DB.Inventory inv = inventories[i];
                InventoryItemType type = inv.type;
                if (types.Contains(type))
                {
                    inv.equiped = false;
                    inventories.Remove(inv);
                }
                else
                {
                    types.Add(type);
                }
            }
        }
    }

    /// <summary>
    /// Only the audio and video post-production workbenches carry an edit progress component. The
    /// three methods below initialize, reposition and close it, and they do nothing for any other
    /// workbench.
    /// </summary>
    void SetupWorkbenchEdit(DB.Inventory inventory, Item instance)
    {
        if (instance.furnitureType == FurnitureItemType.WorkbenchPostpoAudio
            || instance.furnitureType == FurnitureItemType.WorkbenchPostpoEdit)
        {
            WorkbenchEditProgress editProgress = instance.GetComponent<WorkbenchEditProgress>();
            if (editProgress)
            {
                editProgress.Init(inventory.id);
            }
        }
    }

    void UpdateWorkbenchEditPos(Item instance)
    {
        if (instance.furnitureType == FurnitureItemType.WorkbenchPostpoAudio
            || instance.furnitureType == FurnitureItemType.WorkbenchPostpoEdit)
        {
            WorkbenchEditProgress editProgress = instance.GetComponent<WorkbenchEditProgress>();
            if (editProgress)
            {
                editProgress.UpdateTooltipPos();
            }
        }
    }

    void UnsetupWorkbenchEdit(Item instance)
    {
        if (instance.furnitureType == FurnitureItemType.WorkbenchPostpoAudio
            || instance.furnitureType == FurnitureItemType.WorkbenchPostpoEdit)
        {
            WorkbenchEditProgress editProgress = instance.GetComponent<WorkbenchEditProgress>();
            if (editProgress)
            {
                editProgress.Close();
            }
        }
    }

    /// <summary>
    /// Offsets the part by half its footprint: width cells times 0.25 units, halved, is width / 8.
    /// A 4-cell-wide part therefore sits 0.5 units back, as a local position, because the parent is
    /// set with worldPositionStays false. Outside companion mode the part is registered by type,
    /// replacing any earlier one, and its price is added to the worth sum.
    /// </summary>
    public void InstantiateWorkbenchElem(Item wbPartPref, Transform workbench, int skin_variant)
    {
        Vector3 pos = new Vector3(wbPartPref.width / 8f, 0, wbPartPref.height / 8f);
        Item wbElem = Instantiate(wbPartPref, -pos, Quaternion.identity);
        wbElem.transform.SetParent(workbench, false);

        if (skin_variant > -1 && wbElem.HasCustomVariants)
            wbElem.Customizer.ApplyVariant(skin_variant);

        if (!companionMode)
        {
            WorkbenchItems[wbPartPref.itemType] = wbElem;
            AddSetupWorthAcum(wbElem);
            if (companion != null && wbPartPref.furnitureType == FurnitureItemType.WorkbenchBedPart
                && companion.relation_level == SocialRelationLevel.Married)
            {
                ActiveMarriedCosmetic(wbElem);
            }
        }
    }

    void LoadCompanionItems(YoutuberID companion, SocialRelationLevel relationLevel)
    {
        List<DB.Inventory> inventories = DataManager.Instance.house.GetCompanionFurnitures(companion).CreateInventories(relationLevel);
        DataManager.Instance.db.Inventory.LoadInventories(inventories, null, OnCompanionInvLoaded);
    }

    /// <summary>
    /// The flag is set before creation so that companion items skip player-only features.
    /// SetHoseLoaded clears it again.
    /// </summary>
    private void OnCompanionInvLoaded(List<DB.Inventory> invs)
    {
        companionMode = true;
        foreach (var inv in invs)
            CreateFurniture(inv, true);

        SetHoseLoaded();
    }

    /// <summary>
    /// Resolves items whose saved cell was invalid. Wall-facing items come first, then tables
    /// before other items, and beds last. Every non-bed is sent out of the house through
    /// StoreSelected, while a bed is forced to a fixed cell.
    /// </summary>
    void PlaceFurnituresNoValidPos(List<InvInstance> invsNoValidPos)
    {
        invsNoValidPos = invsNoValidPos.OrderByDescending(inv => inv.instance.NeedsToFaceWall())
            .ThenBy(inv => !inv.instance.isTable)
            .ThenBy(inv => inv.instance.furnitureType == FurnitureItemType.WorkbenchBed)
            .ToList();

        foreach (var invNoValid in invsNoValidPos)
        {
            if (invNoValid.instance.furnitureType != FurnitureItemType.WorkbenchBed)
            {
                StoreFurnitureNoValidPos(invNoValid.instance);
            }
            else
            {
                FixBedPosition(invNoValid);
            }
        }
    }

    /// <summary>
    /// Moves the bed to cell (35, 5) and rotates it until its rotation index is 2. Every
    /// middle-layer item it overlaps there is then stored, together with any top-layer items on
    /// those tables. Finally the bed is set up normally at its new position.
    /// </summary>
    void FixBedPosition(InvInstance inv)
    {
        Item bed = inv.instance;
        if (bed.furnitureType == FurnitureItemType.WorkbenchBed)
        {
            bed.SetPosition(35, 5, null);
            while (bed.Rotation != 2)
                bed.Rotate(true);

            List<Item> itemInPos = mapMiddle.GetItemsOverlapOtherItem(bed, 35, 5);
            foreach (var item in itemInPos)
            {
                if (item.isTable)
                {
                    List<Item> topItems = mapTop.GetItemsOverlapOtherItem(item, item.config.x, item.config.y);
                    foreach (var topIetm in topItems)
                    {
                        mapTop.RemoveHouseEditFurniture(topIetm);
                        StoreFurnitureNoValidPos(topIetm);
                    }
                }

                mapMiddle.RemoveHouseEditFurniture(item);
                StoreFurnitureNoValidPos(item);
            }

            SetupNewFurniture(bed);
        }
    }

    /// <summary>
    /// StoreSelected always acts on SelectItem, so the item is swapped in for the call and the
    /// previous selection is restored right after.
    /// </summary>
    void StoreFurnitureNoValidPos(Item item)
    {
        Item oldSelected = SelectItem;
        SelectItem = item;
        StoreSelected();
        SelectItem = oldSelected;
    }

    /// <summary>
    /// The last argument is the value currentLayerValue reports for each grid.
    /// </summary>
    public void CreateMap()
    {
        mapMiddle = new HouseEditorGrid(HouseLayer.Middle, width, height, "1");
        mapTop = new HouseEditorGrid(HouseLayer.Top, width, height, "2");
        mapBottom = new HouseEditorGrid(HouseLayer.Botom, width, height, "0");
        mapWalls = new HouseEditorGrid(HouseLayer.Walls, width, height, "3");
    }

    /// <summary>
    /// Starts a session. The marker goes to the player's cell, for example local x 3.1 gives cell
    /// 12, and is clamped so the 2x2 marker fits: a width of 64 allows origins 0 to 62. The worth
    /// sum continues from the saved total. Returns the marker transform the camera follows.
    /// </summary>
    public Transform StartEdition(bool reinitPosition)
    {
        IsActive = true;
        onStartEdition?.Invoke();

        ShowLevelTriggers_keyboard(true);

        StartEvalSetupWorth(DataManager.Instance.db.GoalsMilestonesUnlocked.SetupWorth);

        Vector3 playerPos = PlayerManager.Instance.Player.transform.position - transform.position;
        if (reinitPosition)
        {
            markerX = Mathf.RoundToInt(playerPos.x / cellSize);
            markerY = Mathf.RoundToInt(playerPos.z / cellSize);
            markerX = Mathf.Clamp(markerX, 0, width - markerSize);
            markerY = Mathf.Clamp(markerY, 0, height - markerSize);

            if (IsMarkerInCompanionRoom(markerX, markerY))
            {
                markerX = companionPosMarker.x;
                markerY = companionPosMarker.y;
            }
        }
        else
        {
            markerX = Mathf.Clamp(markerX, 0, width - markerSize);
            markerY = Mathf.Clamp(markerY, 0, height - markerSize);
        }
        marker = CreateMarker();
        CameraManager.Instance.SetupCamera(editorCam, marker.transform, marker.transform);
        editorCam.gameObject.SetActive(true);

        // Starting from Walls makes AutoSelectCellLayer treat any move to a lower layer as a layer
        // change.
        currentLayer = HouseLayer.Walls;
        AutoSelectCellLayer();

        tryToStayInLayer = false;
        return marker.transform;
    }

    HouseEditorMarker CreateMarker()
    {
        // The marker is parented to the editor and given its Unity layer.
        HouseEditorMarker marker = Instantiate(markerPref, transform);
        marker.gameObject.layer = gameObject.layer;
        marker.Init(markerSize, cellSize, secondFloorY, secondFloorOffset);
        return marker;
    }

    /// <summary>
    /// Cycles the free marker through the occupied layers at its cell; it does nothing while an
    /// item is held. From Walls it tries Top, Middle, then Botom. From Top it goes to Middle. From
    /// Middle it tries Botom, Walls, then Top. From Botom it tries Walls, Top, then Middle. Each
    /// attempt falls back to an item inside the focused item's area. Landing on any layer other
    /// than Walls makes that layer sticky.
    /// </summary>
    public void MoveCellLayer()
    {
        if (SelectItem == null)
        {
            GetAllLayersItems();

            HouseLayer prev_select_layer = currentLayer;
            switch (currentLayer)
            {
                case HouseLayer.Walls:
                    if (!TryMoveLayerAndArea(HouseLayer.Top, FocusItem))
                    {
                        if (itemMiddle != null)
                        {
                            MoveLayer(HouseLayer.Middle);
                        }
                        else if (FocusItem != null
                            && mapMiddle.GetItemInArea(FocusItem) != null)
                        {
                            if (MoveLayerInArea(HouseLayer.Middle, FocusItem))
                            {
                                // A table reached this way jumps straight on to its top layer.
                                if (currentTable != null)
                                {
                                    prev_select_layer = currentLayer;
                                    MoveLayer(HouseLayer.Top);
                                }
                            }
                        }
                        else
                        {
                            TryMoveLayerAndArea(HouseLayer.Botom, FocusItem);
                        }
                    }
                    break;
                case HouseLayer.Top:
                    {
                        MoveLayer(HouseLayer.Middle);
                    }
                    break;
                case HouseLayer.Middle:
                    if (!TryMoveLayerAndArea(HouseLayer.Botom, FocusItem))
                    {
                        if (!TryMoveLayerAndArea(HouseLayer.Walls, FocusItem))
                        {
                            TryMoveLayerAndArea(HouseLayer.Top, FocusItem);
                        }
                    }
                    break;
                case HouseLayer.Botom:
                    if (!TryMoveLayerAndArea(HouseLayer.Walls, FocusItem))
                    {
                        if (!TryMoveLayerAndArea(HouseLayer.Top, FocusItem))
                        {
                            if (itemMiddle != null)
                            {
                                MoveLayer(HouseLayer.Middle);
                            }
                            else if (FocusItem != null
                                && mapMiddle.GetItemInArea(FocusItem) != null)
                            {
                                if (MoveLayerInArea(HouseLayer.Middle, FocusItem))
                                {
                                    if (currentTable != null)
                                    {
                                        prev_select_layer = currentLayer;
                                        MoveLayer(HouseLayer.Top);
                                    }
                                }
                            }
                            else
                            {
                                MoveLayer(HouseLayer.Middle);
                            }
                        }
                    }
                    break;
            }

            // On entering Top with nothing at the marker origin, the marker jumps to an item
            // standing on the table.
            if (prev_select_layer != HouseLayer.Top && currentLayer == HouseLayer.Top && itemTop == null)
            {
                MoveLayerInArea(HouseLayer.Top, currentTable);
            }

            if (currentLayer < HouseLayer.Walls)
            {
                tryToStayInLayer = true;
                selectLayer = currentLayer;
            }

            CheckRelocateMarker();
        }
    }

    /// <summary>
    /// Chooses the layer for the marker's new cell. A held item takes the first layer from Walls
    /// down whose MoveLayer rule accepts it. A free marker keeps a sticky layer if that layer still
    /// applies, and otherwise takes the topmost occupied layer, with Middle chosen unless only a
    /// bottom item is present.
    /// </summary>
    private void AutoSelectCellLayer()
    {
        GetAllLayersItems();

        if (SelectItem != null)
        {
            if (!MoveLayer(HouseLayer.Walls))
                if (!MoveLayer(HouseLayer.Top))
                    if (!MoveLayer(HouseLayer.Middle))
                        MoveLayer(HouseLayer.Botom);
        }
        else
        {
            HouseLayer prev_layer = currentLayer;
            if (tryToStayInLayer)
            {
                if (!MoveLayer(selectLayer))
                {
                    tryToStayInLayer = false;
                    // Stickiness is dropped before the retry, so this recursion runs at most once.
                    AutoSelectCellLayer();
                }
            }
            else
            {
                if (!MoveLayer(HouseLayer.Walls))
                    if (!MoveLayer(HouseLayer.Top))
                        if (itemMiddle != null || itemBottom == null)
                            MoveLayer(HouseLayer.Middle);
                        else
                            MoveLayer(HouseLayer.Botom);
            }

            if (prev_layer != HouseLayer.Top && currentLayer == HouseLayer.Top && itemTop == null)
            {
                MoveLayerInArea(HouseLayer.Top, currentTable);
            }

            CheckRelocateMarker();
        }
    }

    /// <summary>
    /// Refreshes the per-layer cache at the marker origin and recomputes currentTable. Stickiness
    /// is dropped when every layer is empty there.
    /// </summary>
    void GetAllLayersItems()
    {
        itemTop = GetFurnitureAtLayer(HouseLayer.Top);
        itemMiddle = GetFurnitureAtLayer(HouseLayer.Middle);
        currentTable = itemMiddle != null && itemMiddle.isTable ? itemMiddle : null;
        if (currentTable == null && isInitialize)
        {
            currentTable = CheckSelectedAreaTable();
        }

        itemBottom = GetFurnitureAtLayer(HouseLayer.Botom);
        itemWalls = GetFurnitureAtLayer(HouseLayer.Walls);

        if (tryToStayInLayer && itemTop == null && itemMiddle == null && itemBottom == null && itemWalls == null)
        {
            tryToStayInLayer = false;
        }

        onSelectionChange?.Invoke();
    }

    /// <summary>
    /// Uses the held item's footprint, or the 2x2 marker when nothing is held.
    /// </summary>
    Item CheckSelectedAreaTable()
    {
        if (SelectItem != null)
        {
            return mapMiddle.CheckOverlapsTable(markerX, markerY, SelectItem.width, SelectItem.height, SelectItem);
        }
        else
        {
            return mapMiddle.CheckOverlapsTable(markerX, markerY, markerSize, markerSize, null);
        }
    }

    public bool isATableInPosition(int x, int y, int width, int height)
    {
        Item table = mapMiddle.CheckOverlapsTable(x, y, width, height, null);
        return table != null;
    }

    /// <summary>
    /// A cell counts as empty only inside the grid with nothing on any layer. There is one
    /// exception: on the Top layer a table cell on the middle grid still counts as empty. Cells
    /// outside the grid count as occupied.
    /// </summary>
    private bool IsEmptyCell(int posX, int posY)
    {
        return posX > -1 && posY > -1 && posX < width && posY < height
            && mapTop.IsemptyPosition(posX, posY)
            && mapBottom.IsemptyPosition(posX, posY)
            && mapWalls.IsemptyPosition(posX, posY)
            && ((currentLayer == HouseLayer.Top && mapMiddle.IsTable(posX, posY)) || mapMiddle.IsemptyPosition(posX, posY));
    }

    /// <summary>
    /// Returns the highest occupied layer above currentLayer at the cell, checking Walls, then Top,
    /// then Middle. The comparisons treat the layers as ordered Botom &lt; Middle &lt; Top &lt;
    /// Walls. Botom is returned when nothing higher is found or the cell is outside the grid.
    /// </summary>
    HouseLayer GetHigherCellLayerNotEmpty(int posX, int posY, HouseLayer currentLayer)
    {
        if (posX > -1 && posY > -1 && posX < width && posY < height)
        {
            if (currentLayer < HouseLayer.Walls && !mapWalls.IsemptyPosition(posX, posY))
            {
                return HouseLayer.Walls;
            }
            else if (currentLayer < HouseLayer.Top && !mapTop.IsemptyPosition(posX, posY))
            {
                return HouseLayer.Top;
            }
            else if (currentLayer < HouseLayer.Middle && !mapMiddle.IsemptyPosition(posX, posY))
            {
                return HouseLayer.Middle;
            }
        }

        return HouseLayer.Botom;
    }
    
    /// <summary>
    /// Topmost occupied layer at the cell, or Botom when none is occupied or the cell is outside
    /// the grid.
    /// </summary>
    HouseLayer GetHigherCellLayer(int posX, int posY)
    {
        if (posX > -1 && posY > -1 && posX < width && posY < height)
        {
            if (!mapWalls.IsemptyPosition(posX, posY))
            {
                return HouseLayer.Walls;
            }

            if (!mapTop.IsemptyPosition(posX, posY))
            {
                return HouseLayer.Top;
            }

            if (!mapMiddle.IsemptyPosition(posX, posY))
            {
                return HouseLayer.Middle;
            }
        }

        return HouseLayer.Botom;
    }

    /// <summary>
    /// After a free move that lands on nothing, the marker slides toward the first occupied cell
    /// among its other three cells: right, up, then diagonal. It therefore snaps onto an item it
    /// only partly covers. With a sticky layer and no focus, only the current grid is checked.
    /// </summary>
    void CheckMoveMarkerAreaEmpty(int x, int y)
    {
        if ((x > -1 || y > -1)
            && itemTop == null && itemBottom == null && itemWalls == null
            && (itemMiddle == null || currentLayer == HouseLayer.Top))
        {
            if (!IsEmptyCell(markerX + 1, markerY))
            {
                MoveEmptyMarker(1, 0);
            }
            else if (!IsEmptyCell(markerX, markerY + 1))
            {
                MoveEmptyMarker(0, 1);
            }
            else if (!IsEmptyCell(markerX + 1, markerY + 1))
            {
                MoveEmptyMarker(1, 1);
            }
        }
        else if (tryToStayInLayer && FocusItem == null)
        {
            if (!currentMap.IsemptyPosition(markerX + 1, markerY))
            {
                MoveEmptyMarker(1, 0);
            }
            else if (!currentMap.IsemptyPosition(markerX, markerY + 1))
            {
                MoveEmptyMarker(0, 1);
            }
            else if (!currentMap.IsemptyPosition(markerX + 1, markerY + 1))
            {
                MoveEmptyMarker(1, 1);
            }
        }
    }

    /// <summary>
    /// Outside the grid this is false. On any layer but Middle it is true, and on Middle only when
    /// a bottom or wall item shares the cell.
    /// </summary>
    bool CanChangeCellLayer(int posX, int posY)
    {
        if (posX > -1 && posY > -1 && posX < width && posY < height)
        {
            if (currentLayer != HouseLayer.Middle || (!mapBottom.IsemptyPosition(posX, posY) || !mapWalls.IsemptyPosition(posX, posY)))
                return true;
        }

        return false;
    }

    /// <summary>
    /// True when any of the four marker cells offers another layer, the current table holds items,
    /// or the focused item overlaps a wall item.
    /// </summary>
    public bool CanChangeMarkerLayer()
    {
        if (CanChangeCellLayer(markerX, markerY))
            return true;

        if (CanChangeCellLayer(markerX + 1, markerY))
            return true;

        if (CanChangeCellLayer(markerX, markerY + 1))
            return true;

        if (CanChangeCellLayer(markerX + 1, markerY + 1))
            return true;

        if ((currentTable != null && mapTop.HasChilds(currentTable, null))
            || (FocusItem != null && mapWalls.CheckOverlapsOtherItem(FocusItem, FocusItem.config.x, FocusItem.config.y)))
            return true;

        return false;
    }

    /// <summary>
    /// For a free move with no negative component, the step is scaled to skip the focused item.
    /// With a focus 3 wide, a step of 1 looks 3 cells ahead, and a zero component stays 0. The
    /// destination and its neighbours are searched for a higher occupied layer. The marker jumps
    /// there only when a neighbour cell wins and the move reaches a table with items or a different
    /// item; otherwise the marker cell is restored.
    /// </summary>
    bool CheckMoveMarkerAreaHigher(int x, int y)
    {
        if (!tryToStayInLayer && x > -1 && y > -1 && currentLayer < HouseLayer.Walls)
        {
            if (FocusItem != null)
            {
                if (x > 0)
                    x *= FocusItem.width;
                else
                    x *= 2;

                if (y > 0)
                    y *= FocusItem.height;
                else
                    y *= 2;
            }


            int prevX = markerX;
            int prevY = markerY;
            var higherPoint = GetHighterAreaCellNotEmpty(markerX + x, markerY + y, HouseLayer.Walls);
            if (higherPoint.Item1 != 0 || higherPoint.Item2 != 0)
            {
                markerX = markerX + x + higherPoint.Item1;
                markerY = markerY + y + higherPoint.Item2;
                GetAllLayersItems();
                HouseEditorGrid newMap = GetMapAtLayer(higherPoint.Item3);
                Item newFurniture = newMap.GetFurnitureAtPosition(markerX, markerY);
                if (higherPoint.Item3 == HouseLayer.Middle
                    && currentTable != null
                    && mapTop.HasChilds(currentTable, null))
                {
                    MoveLayerInArea(HouseLayer.Top, currentTable);
                    CheckRelocateMarker();
                    return true;
                }
                else if (newFurniture != prevFocusItem)
                {
                    ChangeLayer(newMap);
                    CheckRelocateMarker();
                    return true;
                }

                markerX = prevX;
                markerY = prevY;
            }
        }

        return false;
    }

    (int, int, HouseLayer) GetHighterAreaCellNotEmpty(int posX, int posY, HouseLayer limitLayer)
    {
        // Starts from the topmost layer at the origin cell, then checks the right, upper and
        // diagonal neighbours in that order. A neighbour replaces the result only with a strictly
        // higher occupied layer that is not above limitLayer, so the last of the highest wins. The
        // returned offset is 0 or 1 per axis. Inside the companion room only the origin is
        // considered.
        int x = 0;
        int y = 0;
        HouseLayer higherCheck = GetHigherCellLayer(posX, posY);

        if (!IsMarkerInCompanionRoom(posX, posY))
        {
            HouseLayer newHigherCheck = GetHigherCellLayerNotEmpty(posX + 1, posY, higherCheck);
            if (newHigherCheck > higherCheck && newHigherCheck <= limitLayer)
            {
                higherCheck = newHigherCheck;
                x = 1;
                y = 0;
            }

            newHigherCheck = GetHigherCellLayerNotEmpty(posX, posY + 1, higherCheck);
            if (newHigherCheck > higherCheck && newHigherCheck <= limitLayer)
            {
                higherCheck = newHigherCheck;
                x = 0;
                y = 1;
            }

            newHigherCheck = GetHigherCellLayerNotEmpty(posX + 1, posY + 1, higherCheck);
            if (newHigherCheck > higherCheck && newHigherCheck <= limitLayer)
            {
                higherCheck = newHigherCheck;
                x = 1;
                y = 1;
            }
        }

        return (x, y, higherCheck);
    }

    /// <summary>
    /// Switches to the desired layer only if its rule allows it. Top needs a current table, plus
    /// either items on it for a free marker or a decoration in hand. Middle takes a free marker or
    /// any held item that is not a carpet or wall item. Botom and Walls take a held carpet or wall
    /// item, or a free marker that has an item there. Returns whether the layer changed.
    /// </summary>
    bool MoveLayer(HouseLayer desirelayer)
    {
        bool changed = false;
        switch (desirelayer)
        {
            case HouseLayer.Top:
                if (currentTable != null)
                {
                    if ((SelectItem == null && mapTop.HasChilds(currentTable, prevFocusItem))
                        || (SelectItem != null && SelectItem.isDecoration))
                    {
                        ChangeLayer(mapTop);
                        changed = true;
                    }
                }
                break;
            case HouseLayer.Middle:
                if (SelectItem == null
                    || (SelectItem.itemType != InventoryItemType.Carpet && !SelectItem.isWallItem))
                {
                    ChangeLayer(mapMiddle);
                    changed = true;
                }
                break;
            case HouseLayer.Botom:
                if ((SelectItem != null && SelectItem.itemType == InventoryItemType.Carpet)
                    || ((SelectItem == null) && itemBottom != null))
                {
                    ChangeLayer(mapBottom);
                    changed = true;
                }
                break;
            case HouseLayer.Walls:
                if ((SelectItem != null && SelectItem.isWallItem)
                    || ((SelectItem == null) && itemWalls != null))
                {
                    ChangeLayer(mapWalls);
                    changed = true;
                }
                break;
        }

        return changed;
    }

    bool TryMoveLayerAndArea(HouseLayer desirelayer, Item areaItem)
    {
        bool changed = MoveLayer(desirelayer);
        if (!changed && areaItem != null)
        {
            changed = MoveLayerInArea(desirelayer, areaItem);
        }

        return changed;
    }

    /// <summary>
    /// Looks for an item on the given layer inside areaItem's footprint. If one is found, the
    /// marker moves to that item's origin, the layer changes and stickiness is cleared.
    /// </summary>
    bool MoveLayerInArea(HouseLayer layer, Item areaItem)
    {
        if (areaItem != null)
        {
            HouseEditorGrid grid = GetMapAtLayer(layer);
            Item item = grid.GetItemInArea(areaItem);
            if (item != null)
            {
                tryToStayInLayer = false;
                MovesFocusItemLayer(item, grid);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Keeps the free marker aligned with the focused item's origin cell.
    /// </summary>
    void CheckRelocateMarker()
    {
        if (SelectItem == null && FocusItem != null)
        {
            if (markerX != FocusItem.config.x || markerY != FocusItem.config.y)
            {
                MovesFocusItemLayer(FocusItem, currentMap);
            }
        }
    }

    void MovesFocusItemLayer(Item item, HouseEditorGrid map)
    {
        // The cache must be refreshed before the layer changes, because MoveMarkerLayer reads
        // currentTable for the Top height.
        markerX = item.config.x;
        markerY = item.config.y;
        GetAllLayersItems();
        ChangeLayer(map);
    }

    void ChangeLayer(HouseEditorGrid desireMap)
    {
        currentLayer = desireMap.Layer;
        currentMap = desireMap;
        // During loading only the layer is recorded, so SetupNewFurniture neither moves focus nor
        // raises events.
        if (isInitialize)
        {
            if (SelectItem)
            {
                FocusItem = SelectItem;
            }
            else
            {
                // With nothing held, the focus becomes whatever sits at the marker origin on the
                // new grid, which may be null.
                FocusItem = currentMap.GetFurnitureAtPosition(markerX, markerY);
            }

            MoveMarkerLayer();
            changedFocusItem?.Broadcast();
            onLayerChange?.Invoke(currentMap.Value);
            onSelectionChange?.Invoke();
        }
    }

    void MoveMarkerLayer()
    {
        switch (currentLayer)
        {
            case HouseLayer.Walls:
                ChangeMarkerLayer(selectedItemNotBottom);
                break;
            case HouseLayer.Top:
                // currentTable must be set whenever the current layer is Top, because the marker
                // height is read from it.
                ChangeMarkerLayer(currentTable.topHeight + selectedItemNotBottom);
                break;
            case HouseLayer.Middle:
                ChangeMarkerLayer(selectedItemNotBottom);
                break;
            case HouseLayer.Botom:
                ChangeMarkerLayer(0);
                break;
        }
    }

    void ChangeMarkerLayer(float height)
    {
        if (marker != null)
        {
            // The marker is told whether the held item could be dropped here. With nothing held,
            // the position always counts as valid.
            bool validPosition = SelectItem == null || CheckValidPosition(SelectItem, markerX, markerY, currentLayer);
            marker.UpdateMarker(markerX, markerY, height, FocusItem, validPosition);

            bool isUpperFloorY = IsSecondFloor();
            // Switches the camera bounds once the marker row reaches secondFloorY.
            houseCamConfiner.ChangeFloor(isUpperFloorY);
        }
    }

    Item GetFurnitureAtLayer(HouseLayer layer)
    {
        HouseEditorGrid map = GetMapAtLayer(layer);
        return map.GetFurnitureAtPosition(markerX, markerY);
    }

    HouseEditorGrid GetMapAtLayer(HouseLayer layer)
    {
        switch (layer)
        {
            case HouseLayer.Top:
                return mapTop;
            case HouseLayer.Middle:
                return mapMiddle;
            case HouseLayer.Botom:
                return mapBottom;
            case HouseLayer.Walls:
                return mapWalls;
        }

        // Only reached for a layer value not handled above.
        return null;
    }

    bool CheckValidPosition(Item item, HouseLayer layer)
    {
        return CheckValidPosition(item, item.config.x, item.config.y, layer);
    }

    /// <summary>
    /// Adds checks that depend on the layer before the grid's own test. Items flagged
    /// overlapWallItems must not overlap any walls-layer item. A wall item is rejected where
    /// HasOverlapWallsItems reports a conflict on the middle or top grid. A top item must fit
    /// inside the current table. The parameters shadow the marker fields, so callers may test any
    /// cell.
    /// </summary>
    bool CheckValidPosition(Item item, int markerX, int markerY, HouseLayer layer)
    {
        HouseEditorGrid map = GetMapAtLayer(layer);
        if (item.overlapWallItems)
        {
            if (GetMapAtLayer(HouseLayer.Walls).CheckOverlapsOtherItem(item, markerX, markerY))
            {
                return false;
            }
        }
        else if (layer == HouseLayer.Walls)
        {
            if (GetMapAtLayer(HouseLayer.Middle).HasOverlapWallsItems(item, markerX, markerY)
                || GetMapAtLayer(HouseLayer.Top).HasOverlapWallsItems(item, markerX, markerY))
            {
                return false;
            }
        }
        else if (layer == HouseLayer.Top)
        {
            if (currentTable == null || !currentTable.CotainsArea(item, markerX, markerY))
            {
                return false;
            }
        }

        return map.IsValidPosition(item, markerX, markerY, lockedAreas, companionMode, isInitialize);
    }

    /// <summary>
    /// One input both picks up and drops: it grabs the focus when nothing is held and places the
    /// held item otherwise.
    /// </summary>
    public bool Select()
    {
        if (SelectItem == null)
        {
            return SelectFurniture();
        }
        else
        {
            return PlaceCurrentFurniture();
        }
    }

    /// <summary>
    /// Takes the focused item off its grid. If it came from Middle, it also takes the items
    /// standing on it, so they move with it as a group. The layer is then reselected for the held
    /// item, and the lift starts from height 0.
    /// </summary>
    private bool SelectFurniture()
    {
        if (FocusItem != null)
        {
            FocusItem.StopShake();
            SelectItem = FocusItem;
            changedFocusItem?.Broadcast();
            SelectItem.isNew = false;
            currentMap.RemoveHouseEditFurniture(SelectItem);
            itemGrabbedEvent?.Broadcast();

            if (currentLayer == HouseLayer.Middle)
            {
                selectItemChilds = mapTop.RemoveAllChilds(SelectItem);
                selectItemChilds.ForEach((Item f) => f.isNew = false);
            }

            AutoSelectCellLayer();
            StartSelectItemMove(true, maxDelayMove);

            SoundManager.Instance.PlaySound("housing_take_item", 0f, 1f);

            return true;
        }

        return false;
    }

    /// <summary>
    /// On a valid cell, writes the cell, rotation and room to the inventory record. Carried top
    /// items are put back relative to the new origin. The item is positioned, with the table as
    /// parent on Top, and added back to the grid. Dropping a workbench deletes the unused-workbench
    /// records with the same item id. Otherwise an error notification appears and the item stays
    /// held.
    /// </summary>
    private bool PlaceCurrentFurniture()
    {
        if (SelectItem != null && CheckValidPosition(SelectItem, markerX, markerY, currentLayer))
        {
            DB.Inventory inventory = DataManager.Instance.db.Inventory.GetByID(SelectItem.idInventory);
            if (inventory != null)
            {
                inventory.x = markerX;
                inventory.y = markerY;
                inventory.rotation = SelectItem.config.rotation;
                DataManager.Instance.homeSetupManager.UpdateItemRoom(inventory, currentRoom);
            }

            if (selectItemChilds != null)
            {
                selectItemChilds.ForEach((Item f) => f.SetPositionParent(markerX, markerY));
                mapTop.AddAllChilds(selectItemChilds, SelectItem.config.x, SelectItem.config.y);
                selectItemChilds = null;
            }

            SelectItem.SetPosition(markerX, markerY, (currentLayer == HouseLayer.Top ? currentTable : null));
            currentMap.AddHouseEditFurniture(SelectItem);
            AddItemCollider_keyboard(SelectItem);

            UpdateWorkbenchEditPos(SelectItem);
            UpdatePickHomeItem(SelectItem);

            if (SelectItem.itemType == InventoryItemType.Workbench)
            {
                DataManager.Instance.db.Inventory.DeleteData((DB.Inventory inv)
                    => inv.id_item == SelectItem.id.ToString() && 
                    inv.space == InventorySpace.WorkbenchUnused);
            }

            // SelectItem must be cleared before the focus moves, so that ChangeLayer picks the
            // placed item from the grid as the new focus.
            Item tempItem = SelectItem;
            SelectItem = null;
            MovesFocusItemLayer(tempItem, currentMap);

            if (itemPlacedHome != null)
            {
                itemPlacedHome.data = new ItemEventData
                {
                    item = DB.Inventory.LoadItemData(tempItem.id)
                };
                itemPlacedHome.Broadcast();
            }

            tempItem.Shake();
            SoundManager.Instance.PlaySound("housing_drop_item", 0f, 1f);

            return true;
        }
        else
        {
            NotificationManager.Instance.AddNotification(new DB.Notification
            {
                expiry_date = TimeManager.Instance.Time.Value + 1,
                extra_data = string.Empty,
                notification_queue = NotificationQueueType.GameError,
                text = LocaleManager.getLiteral("_ui_home_no_valid_position")
            }, true);

            return false;
        }
    }

    /// <summary>
    /// A held item moves with interpolation. A free marker first tries to jump to a higher item,
    /// then falls back to a plain step followed by snapping onto a partly covered item. Returns the
    /// resulting focus.
    /// </summary>
    public Item MoveMarker(int x, int y, float delay)
    {
        if (SelectItem == null)
        {
            prevFocusItem = FocusItem;
            if (!CheckMoveMarkerAreaHigher(x, y))
            {
                MoveEmptyMarker(x, y);
                CheckMoveMarkerAreaEmpty(x, y);
            }
        }
        else
        {
            MoveSelectedMarker(x, y, delay);
        }

        return FocusItem;
    }

    /// <summary>
    /// The delay is capped at maxDelayMove. A plain move on the Walls layer finishes in half a
    /// frame. A pick-up (height true) starts the lift from 0; any other move continues from the
    /// current lift.
    /// </summary>
    void StartSelectItemMove(bool height = false, float delay = maxDelayMove)
    {
        if (SelectItem != null)
        {
            if (delay > maxDelayMove)
                delay = maxDelayMove;

            if (currentLayer == HouseLayer.Walls && !height)
                delay = Time.deltaTime * 0.5f;

            startSelectHeightlerp = height ? 0 : selectHeightlerp;
            prevMarkerX = markerX;
            prevMarkerY = markerY;
            delayMoveTotal = delay;
            delayMove = delayMoveTotal;
        }
    }

    /// <summary>
    /// Called each frame. The progress is 1 minus the remaining share: with a total of 0.1 and 0.04
    /// remaining it is 0.6, so the item is drawn 60% of the way from its previous cell to the
    /// marker cell while rising toward selectedItemHeight.
    /// </summary>
    public void UpdateSelectedPos()
    {
        if (delayMove > 0 && SelectItem)
        {
            delayMove -= Time.deltaTime;
            if (delayMove < 0)
                delayMove = 0;

            float delayability = 1 - (delayMove / delayMoveTotal);
            markerXlerp = Mathf.Lerp(prevMarkerX, markerX, delayability);
            markerYlerp = Mathf.Lerp(prevMarkerY, markerY, delayability);
            selectHeightlerp = Mathf.Lerp(startSelectHeightlerp, selectedItemHeight, delayability);
            SetSelectedPosition(markerXlerp, markerYlerp, selectHeightlerp);
        }
    }

    /// <summary>
    /// Temporary placement only. The grid and inventory are unchanged until a drop, and the carried
    /// items follow the table.
    /// </summary>
    void SetSelectedPosition(float markerX, float markerY, float selectHeight)
    {
        Item tempTable = (currentLayer == HouseLayer.Top ? currentTable : null);

        SelectItem.SetTemporaryPosition(markerX, markerY, selectHeight, tempTable);
        if (selectItemChilds != null)
        {
            selectItemChilds.ForEach((Item f) => f.MoveWithParentTemporaryPosition(markerX, markerY, selectHeight));
        }
    }

    void MoveSelectedMarker(int x, int y, float delay = maxDelayMove)
    {
        StartSelectItemMove(false, delay);

        MoveMarkerPos(x, y);

        AutoSelectCellLayer();
    }

    /// <summary>
    /// Scales a free step to skip the focused item. A positive component is multiplied by its width
    /// or height, and a negative one by 2, the marker size. With a focus 4 wide, +1 moves 4 cells
    /// and -1 moves 2. Any item under the new position is picked up as the focus through
    /// AutoSelectCellLayer.
    /// </summary>
    void MoveEmptyMarker(int x, int y)
    {
        if (FocusItem != null)
        {
            if (x > 0)
                x *= FocusItem.width;
            else
                x *= 2;

            if (y > 0)
                y *= FocusItem.height;
            else
                y *= 2;
        }

        MoveMarkerPos(x, y);
        AutoSelectCellLayer();
    }

    /// <summary>
    /// Moves the marker origin by one step. A free marker stepping forward into an occupied cell
    /// jumps straight there. Otherwise the step is corrected for grid edges and locked areas and is
    /// refused if it would enter an out-of-house or companion area. Each axis is then applied only
    /// when the footprint stays inside the grid.
    /// </summary>
    void MoveMarkerPos(int x, int y)
    {
        RectInt markerRect;
        int nextX = markerX + x;
        int nextY = markerY + y;

        if (SelectItem != null)
        {
            markerRect = new RectInt(nextX, nextY, SelectItem.width, SelectItem.height);
        }
        else
        {
            markerRect = new RectInt(nextX, nextY, markerSize, markerSize);

            if (x > -1 && y > -1 && nextX > -1 && nextY > -1 && nextX < width && nextY < height)
            {
                if (MoveMarkerInNewArea(nextX, nextY))
                {
                    return;
                }
            }
        }

        var fixedMove = FixMoveOnLockedAreas(x, y, markerRect);
        x = fixedMove.Item1;
        y = fixedMove.Item2;

        if (!CheckIsOutHouseAreas(x, y, markerRect))
        {
            // For example, with a width of 64, markerX 61, a footprint 3 wide and x = 1, the right
            // edge would be 65, so the x move is skipped.
            if (x > 0 && (markerX + x + markerRect.width) <= width)
            {
                markerX += x;
            }
            else if (x < 0 && (markerX + x) >= 0)
            {
                markerX += x;
            }

            if (y > 0 && (markerY + y + markerRect.height) <= height)
            {
                markerY += y;
            }
            else if (y < 0 && (markerY + y) >= 0)
            {
                markerY += y;
            }

            // A jump of more than one cell cuts the interpolation to one frame, so the held item
            // does not glide across the gap.
            if (delayMove > 0 && (x > 1 || x < -1 || y > 1 || y < -1))
            {
                delayMove = Time.deltaTime;
            }
        }

        Room new_current_room = GetCurrentRoom(markerX, markerY);
        if (currentRoom != new_current_room)
        {
            lastRoom = currentRoom;
            currentRoom = new_current_room;
            changedRoom?.Broadcast();
        }

        if (SelectItem != null)
            movedItem?.Broadcast();
    }

    /// <summary>
    /// Only when the target cell is occupied does the marker jump there and then shift toward the
    /// highest neighbour. A sticky layer limits that search. Returns true so that MoveMarkerPos
    /// skips its normal step.
    /// </summary>
    bool MoveMarkerInNewArea(int nexX, int nexY)
    {
        if (!IsEmptyCell(nexX, nexY))
        {
            markerX = nexX;
            markerY = nexY;

            HouseLayer limitLayer = tryToStayInLayer ? selectLayer : HouseLayer.Walls;
            var higherPoint = GetHighterAreaCellNotEmpty(markerX, markerY, limitLayer);
            if (higherPoint.Item1 != 0 || higherPoint.Item2 != 0)
            {
                markerX = markerX + higherPoint.Item1;
                markerY = markerY + higherPoint.Item2;
            }

            Room new_current_room = GetCurrentRoom(markerX, markerY);
            if (currentRoom != new_current_room)
            {
                currentRoom = new_current_room;

                changedRoom?.Broadcast();
            }

            return true;
        }

        return false;
    }

    bool IsMarkerInCompanionRoom(int markerX, int markerY)
    {
        // Without a companion the room never blocks. Otherwise the 2x2 marker at the given cell is
        // tested against the CompanionRoom area.
        if (companion == null)
            return false;

        return lockedAreas.Find((LockedArea l) => l.type == LockedAreaType.CompanionRoom)
            .CheckOverlaps(new RectInt(markerX, markerY, markerSize, markerSize));
    }

    (int, int) FixMoveOnLockedAreas(int x, int y, RectInt markerRect)
    {
        // Corrects a move before it is applied. First it pulls back any overshoot past the far
        // edges: for example, with a width of 64, a rect at x 63 and 2 wide ends at 65, so x gains
        // -1. Then each overlapping locked area, in list order, pushes the rect out (stairs and
        // walls) or pulls it in (other types). The rect is rebuilt after each correction so later
        // areas see the corrected move.
        if ((markerRect.x + markerRect.width) > width)
        {
            int widthOut = width - (markerRect.x + markerRect.width);
            x += widthOut;
        }

        if ((markerRect.y + markerRect.height) > height)
        {
            int heightOut = height - (markerRect.y + markerRect.height);
            y += heightOut;
        }

        foreach (var areaRect in lockedAreas)
        {
            if (areaRect.type != LockedAreaType.None && areaRect.CheckOverlaps(markerRect))
            {
                if (areaRect.type == LockedAreaType.Stairs || areaRect.type == LockedAreaType.Wall)
                {
                    var newMove = areaRect.MoveOut(x, y, markerRect);
                    x = newMove.Item1;
                    y = newMove.Item2;
                }
                else
                {
                    var newMove = areaRect.MoveIn(x, y, markerRect);
                    x = newMove.Item1;
                    y = newMove.Item2;
                }

                markerRect.x = markerX + x;
                markerRect.y = markerY + y;
            }
        }

        return (x, y);
    }

    /// <summary>
    /// True means the corrected move would put the footprint inside an out-of-house or companion
    /// area and must be refused.
    /// </summary>
    bool CheckIsOutHouseAreas(int x, int y, RectInt markerRect)
    {
        markerRect.x = markerX + x;
        markerRect.y = markerY + y;

        foreach (var areaRect in lockedAreas)
        {
            if (areaRect.type == LockedAreaType.OutHouse || areaRect.type == LockedAreaType.CompanionRoom)
            {
                if (areaRect.CheckOverlaps(markerRect)) return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Rotates the held item and keeps the carried top items on it at the current interpolated
    /// position. If the new footprint crosses the grid edge or a locked area, the item is shifted
    /// back. Those shifts already reselect the layer, so AutoSelectCellLayer runs here only when no
    /// shift happened.
    /// </summary>
    public void RotateSelected(bool rRight)
    {
        if (SelectItem != null)
        {
            SelectItem.Rotate(rRight);
            if (SelectItem.isTable && selectItemChilds != null)
            {
                selectItemChilds.ForEach((Item f) =>
                {
                    f.Rotate(rRight);
                    f.MoveWithParentTemporaryPosition(markerXlerp, markerYlerp, selectHeightlerp);
                });
            }

            RectInt itemRect = new RectInt(markerX, markerY, SelectItem.width, SelectItem.height);
            if (!FixRotationOnLimits(itemRect)
                && !FixRotationOnLockedAreas(itemRect))
            {
                AutoSelectCellLayer();
            }
        }
    }

    /// <summary>
    /// Shifts by the difference between the two sides. With a width of 64 and an item now 4 wide
    /// and 2 tall at markerX 61, 61 + 4 reaches the edge, so the item moves 2 - 4 = -2 to x 59.
    /// Touching the edge exactly also triggers the shift.
    /// </summary>
    bool FixRotationOnLimits(RectInt objectRect)
    {
        bool rotationFixed = false;

        if (SelectItem.width > SelectItem.height && (markerX + objectRect.width) >= width)
        {
            int distance = SelectItem.height - SelectItem.width;
            MoveSelectedMarker(distance, 0);
            rotationFixed = true;
        }
        else if (SelectItem.height > SelectItem.width && (markerY + objectRect.height) >= height)
        {
            int distance = SelectItem.width - SelectItem.height;
            MoveSelectedMarker(0, distance);
            rotationFixed = true;
        }

        return rotationFixed;
    }

    /// <summary>
    /// The shift is applied once for every overlapping area, so several overlaps shift the item
    /// several times.
    /// </summary>
    bool FixRotationOnLockedAreas(RectInt objectRect)
    {
        bool rotationFixed = false;

        foreach (var areaRect in lockedAreas)
        {
            if (areaRect.type != LockedAreaType.None && areaRect.CheckOverlaps(objectRect))
            {
                if (SelectItem.width > SelectItem.height)
                {
                    int distance = SelectItem.height - SelectItem.width;
                    MoveSelectedMarker(distance, 0);
                    rotationFixed = true;
                }
                else
                {
                    int distance = SelectItem.width - SelectItem.height;
                    MoveSelectedMarker(0, distance);
                    rotationFixed = true;
                }
            }
        }

        return rotationFixed;
    }

    /// <summary>
    /// Used by event broadcast
    /// </summary>
    public void NewFurniturePurchased(GameEventData data)
    {
        // Purchases are ignored until the house has loaded. Wall and floor purchases apply to the
        // marker's room straight away. Any other item is created at the marker without being
        // placed on a grid, so that OnPurchasedLoaded can hand it to the player.
        if (!isInitialize)
            return;

        FurniturePurchasedEventData purchaseData = data as FurniturePurchasedEventData;
        if (purchaseData != null)
        {
            DB.Inventory inventory = purchaseData.inventory;
            inventory.item = purchaseData.furniture;
            if (inventory.item.furnitureType == FurnitureItemType.Wall || inventory.item.furnitureType == FurnitureItemType.Floor)
            {
                inventory.x = markerX;
                inventory.y = markerY;
                SetWallsOrFloor(purchaseData.furniture, inventory);
                ManagerSingleton<GameStateManager>.Instance.ChangeGameState("GameStateHouseEdit");
            }
            else
            {
                inventory.x = markerX;
                inventory.y = markerY;
                CreateFurniture(inventory, false, OnPurchasedLoaded);
            }
        }
    }

    /// <summary>
    /// A purchase becomes the held item with isNew set, so FinishEdit stores it if it is never
    /// dropped. The zero move starts the lift and picks a layer, and then the item is rotated right
    /// twice.
    /// </summary>
    private void OnPurchasedLoaded(Item item)
    {
        SelectItem = item;
        FocusItem = item;
        changedFocusItem?.Broadcast();
        SelectItem.isNew = true;

        MoveSelectedMarker(0, 0);
        RotateSelected(true);
        RotateSelected(true);

        ManagerSingleton<GameStateManager>.Instance.ChangeGameState("GameStateHouseEdit");
    }

    /// <summary>
    /// An item flagged as decoration in the item data is never reported as in the catalogue for the
    /// Decoration type. Otherwise both the unlock and type check and an ID match in the cached
    /// catalogue must pass. The IDs are compared as strings.
    /// </summary>
    public bool IsItemInCatalogue(string itemID, UnlockType unlockType, FurnitureItemType type)
    {
        if (itemCatalogueDatas == null)
        {
            itemCatalogueDatas = StoreCatalogue.LoadItemDatasOfCtalogue(
                DataManager.Instance.inventory.catalogueHosingDecoration,
                TimeManager.Instance.Time);
        }

        if (type == FurnitureItemType.Decoration)
        {
            DB.ItemData itemData = DataManager.Instance.db.ItemData.GetByID(itemID);
            if (itemData != null && itemData.is_decoration)
                return false;
        }

        return InventoryManager.IsItemInCatalogue(unlockType, type)
            && itemCatalogueDatas.Exists((DB.ItemData x) => x.ItemID.ToString().CompareTo(itemID) == 0);
    }

    /// <summary>
    /// Removes the held item from the house once its prefab loads. A workbench goes to unused
    /// workbenches, a catalogue item back to the catalogue, and anything else to storage. A
    /// matching notification is queued for when the game is idle. The item's anchors, pick handle
    /// and game object are then removed.
    /// </summary>
    public void StoreSelected()
    {
        if (SelectItem != null)
        {
            DB.Inventory inventory = DataManager.Instance.db.Inventory.GetByID(SelectItem.idInventory);
            if (inventory == null)
            {
                Debug.LogError("Inventory cannot be found for \"" + (SelectItem?.id?.ToString() ?? "null") + "\"");
                return;
            }

            inventory.LoadItem((Item loadedItem) =>
            {
                if (loadedItem == null)
                    return;

                string message = "";

                if (loadedItem.itemType == InventoryItemType.Workbench)
                {
                    DataManager.Instance.inventory.Move(inventory, InventorySpace.WorkbenchUnused, false);
                    if (loadedItem.furnitureType == FurnitureItemType.WorkbenchChest)
                        message = "_error_home_storage_missing";
                    else
                        message = "_error_home_workbench_sent_to_storage";
                }
                else if (IsItemInCatalogue(loadedItem.id.ToString(), loadedItem.UnlockType, loadedItem.furnitureType))
                {
                    DataManager.Instance.inventory.Move(inventory, InventorySpace.FurnitureUnused, false);
                    message = "_error_home_item_sent_to_catalogue";
                }
                else
                {
                    DataManager.Instance.inventory.Move(inventory, InventorySpace.Storage, false);
                    message = "_error_home_item_sent_to_storage";
                }

                NorsatixController.Instance.StartCoroutine(Utils.DelayedFunctionWaitForIdle(() => NotificationManager.Instance.AddNotification(new DB.Notification
                {
                    expiry_date = TimeManager.Instance.Time.Value + 1,
                    extra_data = "",
                    notification_queue = NotificationQueueType.GameError,
                    text = LocaleManager.getLiteral(message, loadedItem.id.Locale)
                }, true), 0f));

                // Items carried on a table that was already in the house are put back on the
                // middle grid, at their own saved cells and without a parent.
                if (!SelectItem.isNew && selectItemChilds != null && selectItemChilds.Count > 0)
                {
                    foreach (Item child in selectItemChilds)
                    {
                        mapMiddle.AddHouseEditFurniture(child);
                        child.SetPosition(child.config.x, child.config.y, null);
                    }
                    mapTop.RemoveAllChilds(SelectItem);
                    selectItemChilds = null;
                }

                // The workbench's parts are removed from the part registry and its edit tooltip is
                // closed.
                if (SelectItem.itemType == InventoryItemType.Workbench)
                {
                    RemoveWorkbeckFurnitures(inventory);
                }

                int posAnchorIndex = CompanionPosAnchors.FindIndex((PositionAnchorHome p) => p.idInv == SelectItem.idInventory);
                if (posAnchorIndex >= 0)
                    CompanionPosAnchors.RemoveAt(posAnchorIndex);

                RemovePickHomeItem(SelectItem);
                DestroyItemGO(SelectItem);
                SelectItem = null;

                // Layer reselection needs the loaded grids, so it is skipped while loading
                // resolves misplaced items.
                if (isInitialize)
                    AutoSelectCellLayer();
            });
        }
    }

    public bool IsSelectedFurniture()
    {
        // Both checks test the item's furniture type against the inventory's list of furniture
        // types.
        FurnitureItemType[] furnitureTypes = DataManager.Instance.inventory.FurnitureTypes;
        return SelectItem != null && furnitureTypes.Contains(SelectItem.furnitureType);
    }

    public bool IsFocusFurniture()
    {
        FurnitureItemType[] furnitureTypes = DataManager.Instance.inventory.FurnitureTypes;
        return FocusItem != null && furnitureTypes.Contains(FocusItem.furnitureType);
    }

    public bool IsSelectedWorkbench()
    {
        return SelectItem && SelectItem.itemType == InventoryItemType.Workbench;
    }

    /// <summary>
    /// Closes the edit tooltip and untracks the workbench type. Each equipped part is dropped from
    /// the registry without being destroyed, because it goes together with the workbench object.
    /// </summary>
    void RemoveWorkbeckFurnitures(DB.Inventory workbench)
    {
        UnsetupWorkbenchEdit(SelectItem != null ? SelectItem : workbench.item);
        if (!companionMode)
            workbenchesPlaced.Remove(workbench.item.furnitureType);

        var parts = DataManager.Instance.db.Inventory.FillData((DB.Inventory o) =>
                    o.parent_id == workbench.id && o.equiped, null, -1, false);
        foreach (var inv in parts)
        {
            DeleteWorkbeckFurniture(inv.type, false);
        }
    }

    /// <summary>
    /// Removes the registered part of the given type and subtracts its price. Returns the anchor
    /// the part was attached to, or null when no part of that type is registered.
    /// </summary>
    public Transform DeleteWorkbeckFurniture(InventoryItemType type, bool destroyGo = true)
    {
        Transform workbench = null;

        if (WorkbenchItems != null && WorkbenchItems.ContainsKey(type))
        {
            Item workbenchItem = WorkbenchItems[type];
            if (workbenchItem != null && workbenchItem.gameObject != null)
            {
                GameObject workbenchObject = workbenchItem.gameObject;
                workbench = workbenchObject.transform.parent;

                if (destroyGo)
                    Destroy(workbenchObject);
            }

            WorkbenchItems.Remove(type);
            RemoveSetupWorthAcum(workbenchItem);
        }

        return workbench;
    }

    /// <summary>
    /// For example, rows 31 and below are the ground floor and row 32 starts the upper floor.
    /// </summary>
    public static bool IsSecondFloor(float y) { return y >= secondFloorY; }
    public bool IsSecondFloor() { return IsSecondFloor(markerY); }

    public bool IsFocusWorkbench()
    {
        return FocusItem != null && FocusItem.itemType == InventoryItemType.Workbench;
    }

    /// <summary>
    /// Returns null when no part of that type is installed.
    /// </summary>
    public Item GetCurrentWorkbenchPart(InventoryItemType type)
    {
        Item workbenchItem;
        WorkbenchItems.TryGetValue(type, out workbenchItem);
        return workbenchItem;
    }

    private bool CanChangeLayer()
    {
        return currentLayer != HouseLayer.Middle;
    }

    /// <summary>
    /// Interaction is blocked only while the focused workbench has an active edit in progress.
    /// </summary>
    public bool CanInteractFocusWorkbench()
    {
        if(FocusItem)
        {
            WorkbenchEditProgress edit = FocusItem.GetComponent<WorkbenchEditProgress>();
            if (edit)
            {
                return !edit.IsActive;
            }
        }

        return true;
    }

    public bool CanAddWorkbench()
    {
        int num_workbenches = DataManager.Instance.house.GetNumWorkbenches();
        return workbenchesPlaced.Count < num_workbenches;
    }

    /// <summary>
    /// Returns the first room area containing the cell, or room A when none does. RectInt.Contains
    /// excludes the max edges, so a cell on xMax belongs to the next area.
    /// </summary>
    public Room GetCurrentRoom(int x, int y)
    {
        foreach (RoomArea room_area in roomAreas)
        {
            RectInt room_rect = room_area.area;
            if (room_rect.Contains(new Vector2Int(x, y)))
            {
                return room_area.room;
            }
        }

        return Room.A;
    }

    /// <summary>
    /// Resolves the room from the inventory's cell and records the inventory for that room. The
    /// material for the skin variant is then applied to every wall or floor renderer of that room.
    /// </summary>
    void SetWallsOrFloor(Item furniturePref, DB.Inventory inv)
    {
        Room currentRoom = GetCurrentRoom(inv.x, inv.y);
        ChangeRoomWallorFloor(inv, furniturePref.furnitureType, currentRoom);
        Material mat = furniturePref.GetFloorWallMaterial(inv.skin_variant);

        if (roomReferences == null)
            roomReferences = FindObjectOfType<RoomReferences>();

        roomReferences.roomDefinitions.ForEach(rdef =>
        {
            if (rdef.room == currentRoom)
            {
                if (furniturePref.furnitureType == FurnitureItemType.Wall)
                    rdef.walls.ForEach(r => r.sharedMaterial = mat);
                else
                    rdef.floors.ForEach(f => f.sharedMaterial = mat);
            }
        });
    }

    void ChangeRoomWallorFloor(DB.Inventory inv, FurnitureItemType type, Room currentRoom)
    {
        RoomWallsFoor roomWallsAndFoor;
        // Each room gets its record on first use.
        if (!roomWallsFoors.TryGetValue(currentRoom, out roomWallsAndFoor))
        {
            roomWallsAndFoor = new RoomWallsFoor();
            roomWallsFoors.Add(currentRoom, roomWallsAndFoor);
        }

        if (type == FurnitureItemType.Floor)
        {
            roomWallsAndFoor.AddFloor(inv);
        }
        else
        {
            roomWallsAndFoor.AddWall(inv);
        }
    }

    void DestroyItemGO(Item item)
    {
        if (item)
        {
            Destroy(item.gameObject);
        }
    }

    /// <summary>
    /// Closes a session. A newly bought item still in hand is stored, while an existing one returns
    /// to its previous position and is put back on the grid with its carried items. Then the marker
    /// is removed, the worth sum is saved, and listeners receive the companion anchors.
    /// </summary>
    public void FinishEdit()
    {
        editorCam.gameObject.SetActive(false);

        if (SelectItem != null)
        {
            if (SelectItem.isNew)
            {
                StoreSelected();
            }
            else
            {
                SelectItem.RestorePosition();
                if (SelectItem.parentFurniture != null)
                {
                    SelectItem.ResetParentOffset();
                }

                if (selectItemChilds != null && selectItemChilds.Count > 0)
                {
                    selectItemChilds.ForEach((Item f) =>
                    {
                        f.RestorePosition();
                        f.ResetParentOffset();
                    });

                    mapTop.AddAllChilds(selectItemChilds, SelectItem.config.x, SelectItem.config.y);
                }
                currentMap.AddHouseEditFurniture(SelectItem);

                SelectItem = null;
                selectItemChilds = null;
            }
        }

        if (marker != null)
        {
            Destroy(marker.gameObject);
        }

        EndEvalSetupWorth();
        ShowLevelTriggers_keyboard(false);
        IsActive = false;

        OnEndEdition?.Invoke(CompanionPosAnchors);
    }

    /// <summary>
    /// Builds a preview part on the focused workbench with the same half-footprint offset as
    /// installed parts. It is not registered and adds nothing to the worth sum. FocusItem must be
    /// set.
    /// </summary>
    public Item InstantiatePreviewWBElem(Item wbElement)
    {
        Vector3 pos = new Vector3(wbElement.width / 8f, 0, wbElement.height / 8f);
        Item wbElem = Instantiate(wbElement, -pos, Quaternion.identity);
        wbElem.transform.SetParent(FocusItem.AnchorCosmetic, false);

        if (!companionMode && companion != null && wbElement.furnitureType == FurnitureItemType.WorkbenchBedPart
            && companion.relation_level == SocialRelationLevel.Married)
        {
            ActiveMarriedCosmetic(wbElem);
        }

        return wbElem;
    }

    /// <summary>
    /// Hides the installed part of the same type while a preview is shown. ShowWorkbenchElems
    /// reactivates every installed part.
    /// </summary>
    public bool HideWorkbenchElemSameType(Item wbElement)
    {
        Item item;
        if (WorkbenchItems.TryGetValue(wbElement.itemType, out item))
        {
            item.gameObject.SetActive(false);
            return true;
        }

        return false;
    }

    public void ShowWorkbenchElems()
    {
        foreach (var item in WorkbenchItems)
        {
            item.Value.gameObject.SetActive(true);
        }
    }

    public List<DB.Inventory> GetWorkbenchParts(DB.Inventory item)
    {
        return DataManager.Instance.db.Inventory.
            FillData((DB.Inventory o) => o.parent_id == item.id && o.equiped, null, -1, false);
    }

    /// <summary>
    /// Gives a pick-up handle only to items outside the listed item and furniture categories, and
    /// never in companion mode. The handle records the layer current at creation time.
    /// </summary>
    void CreatePickHomeItem(Item furniture)
    {
        if (!companionMode
            && furniture.itemType != InventoryItemType.Furniture
            && furniture.itemType != InventoryItemType.Decoration
            && furniture.itemType != InventoryItemType.Workbench
            && furniture.itemType != InventoryItemType.Cloth
            && furniture.itemType != InventoryItemType.Carpet
            && furniture.furnitureType != FurnitureItemType.Surfaces
            && furniture.furnitureType != FurnitureItemType.Rest
            && furniture.furnitureType != FurnitureItemType.Appliances
            && furniture.furnitureType != FurnitureItemType.Illumination
            && furniture.furnitureType != FurnitureItemType.Entertainment
            && furniture.furnitureType != FurnitureItemType.WallDeco)
        {
            PickHomeItem pick = Instantiate(pickHomeItemPref);
            pickHomeItems.Add(pick);
            pick.Setup(furniture, currentLayer, StorePickItemInBag);
        }
    }

    void UpdatePickHomeItem(Item item)
    {
        PickHomeItem temp = pickHomeItems.Find((PickHomeItem p) => p.Item == item);
        if (temp)
        {
            temp.UpdatePos(item, currentLayer);
        }
    }

    /// <summary>
    /// Called by a pick-up handle. The item is moved to the bag only if it is still on the given
    /// grid; once the inventory move succeeds, it is taken off the grid and destroyed along with
    /// its handle.
    /// </summary>
    bool StorePickItemInBag(Item item, HouseLayer layer)
    {
        HouseEditorGrid map = GetMapAtLayer(layer);
        DB.Inventory inventory = DataManager.Instance.db.Inventory.GetByID(item.idInventory);
        if (inventory != null && map != null && map.HasFurniture(item))
        {
            if (DataManager.Instance.inventory.Move(inventory, InventorySpace.Bag, false))
            {
                map.RemoveHouseEditFurniture(item);
                RemovePickHomeItem(item);
                DestroyItemGO(item);

                return true;
            }
        }
        else
        {
            Debug.LogError("Inventory cannot be found for \"" + (item?.id?.ToString() ?? "null") + "\"");
        }

        return false;
    }

    void RemovePickHomeItem(Item item)
    {
        PickHomeItem temp = pickHomeItems.Find((PickHomeItem p) => p.Item == item);
        if (temp)
        {
            pickHomeItems.Remove(temp);
            Destroy(temp.gameObject);
        }
    }

    /// <summary>
    /// Converts a world point to cells in the editor's local space. For example, local x 2.6
    /// becomes cell 10, since 2.6 / 0.25 = 10.4.
    /// </summary>
    public Vector2 GetRawGridPosition_keyboard(Vector3 worldPosition)
    {
        worldPosition = transform.InverseTransformPoint(worldPosition);
        Vector2 rawGridPosition = new Vector2(Mathf.Round(worldPosition.x / cellSize), Mathf.Round(worldPosition.z / cellSize));
        return rawGridPosition;
    }

    /// <summary>
    /// Turns the pointer cell into a footprint origin so the footprint is centred on the pointer. A
    /// held item is shifted back by half its size, rounded down, and the 2x2 marker by 1. For
    /// example, pointer cell 10 with an item 3 wide gives origin 9. Negative origins are clamped to
    /// 0.
    /// </summary>
    public Vector2Int GetGridPosition_keyboard(Vector2 rawGridPos)
    {
        if (SelectItem)
        {
            rawGridPos.x -= Mathf.FloorToInt(SelectItem.width * .5f);
            rawGridPos.y -= Mathf.FloorToInt(SelectItem.height * .5f);
        }
        else
        {
            rawGridPos -= Vector2Int.one;
        }

        if (rawGridPos.x < 0)
            rawGridPos.x = 0;
        if (rawGridPos.y < 0)
            rawGridPos.y = 0;

        //Lerp stability
        Vector2 dir = new Vector2(rawGridPos.x - markerX, rawGridPos.y - markerY);
        // A change of less than one cell on an axis keeps the current marker value on that axis.
        if (dir.x > -1 && dir.x < 1)
            rawGridPos.x = markerX;
        if (dir.y > -1 && dir.y < 1)
            rawGridPos.y = markerY;

        return new Vector2Int(Mathf.RoundToInt(rawGridPos.x), Mathf.RoundToInt(rawGridPos.y));
    }

    /// <summary>
    /// Colliders are added only for keyboard and mouse input, never for controller input or
    /// companion items.
    /// </summary>
    void AddItemCollider_keyboard(Item furniture)
    {
        if (InputManager.Instance != null && !InputManager.Instance.ControllerActive && !companionMode)
        {
            furniture.AddCollider_keyboard();
        }
    }

    /// <summary>
    /// Focuses an item the pointer hit. The grid is chosen from the item: one with a parent
    /// furniture goes to top, a carpet to bottom, a wall item to walls, and anything else to
    /// middle. The marker then snaps to the item's origin. Any held item reference is cleared.
    /// </summary>
    public void MoveMarkerToItemPosition_keyboard(Item item)
    {
        SelectItem = null;
        FocusItem = item;
        changedFocusItem?.Broadcast();

        if (FocusItem.parentFurniture)
            currentMap = mapTop;
        else if (FocusItem.furnitureType == FurnitureItemType.Carpet)
            currentMap = mapBottom;
        else if (FocusItem.isWallItem)
            currentMap = mapWalls;
        else
            currentMap = mapMiddle;

        MovesFocusItemLayer(FocusItem, currentMap);
    }

    /// <summary>
    /// Moves the marker toward a pointer position. The target is first pushed off the stairs, then
    /// moved to if it avoids out-of-house areas. Otherwise the locked-area correction is tried once
    /// and applied only if the corrected footprint is also clear. A computed cell of (0, 0) is
    /// ignored.
    /// </summary>
    public void MoveMarkerToWorldPosition_keyboard(Vector3 worldPosition)
    {
        Vector2 rawGridPos = GetRawGridPosition_keyboard(worldPosition);
        Vector2Int gridPos = GetGridPosition_keyboard(rawGridPos);

        if (gridPos != Vector2Int.zero)
        {
            if (SelectItem)
            {
                RectInt itemRect = new RectInt(gridPos.x, gridPos.y, SelectItem.width, SelectItem.height);
                itemRect = FixStairsCollision_keyboard(itemRect);

                Vector2Int gridPosRelative = new Vector2Int(itemRect.x - markerX, itemRect.y - markerY);

                if (!mapMiddle.CheckOverlapsOutHouseArea(itemRect, lockedAreas))
                {
                    MoveMarker(gridPosRelative.x, gridPosRelative.y, Time.deltaTime);
                }
                else
                {
                    var fixedMove = FixMoveOnLockedAreas(gridPosRelative.x, gridPosRelative.y, itemRect);
                    int x = fixedMove.Item1;
                    int y = fixedMove.Item2;

                    itemRect = new RectInt(markerX + x, markerY + y, SelectItem.width, SelectItem.height);
                    if (!mapMiddle.CheckOverlapsOutHouseArea(itemRect, lockedAreas))
                    {
                        MoveMarker(x, y, Time.deltaTime);
                    }
                }
            }
            else
            {
                RectInt markerRect = new RectInt(gridPos.x, gridPos.y, 2, 2);
                markerRect = FixStairsCollision_keyboard(markerRect);

                Vector2Int gridPosRelative = new Vector2Int(markerRect.x - markerX, markerRect.y - markerY);

                if (!mapMiddle.CheckOverlapsOutHouseArea(markerRect, lockedAreas))
                {
                    MoveMarkerPos(gridPosRelative.x, gridPosRelative.y);
                    AutoSelectCellLayer();
                    CheckMoveMarkerAreaEmpty(markerX, markerY);
                }
                else
                {
                    var fixedMove = FixMoveOnLockedAreas(gridPosRelative.x, gridPosRelative.y, markerRect);
                    int x = fixedMove.Item1;
                    int y = fixedMove.Item2;

                    markerRect = new RectInt(markerX + x, markerY + y, 2, 2);
                    if (!mapMiddle.CheckOverlapsOutHouseArea(markerRect, lockedAreas))
                    {
                        MoveMarkerPos(x, y);
                        AutoSelectCellLayer();
                        CheckMoveMarkerAreaEmpty(markerX, markerY);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves a footprint that overlaps the stairs. On the upper floor it is centred on the stairs,
    /// just below their lower edge. Otherwise it goes to the stairs' x minus half their width, just
    /// above their upper edge. For example, with stairs at (20, 30) sized 4 by 6 and a 2 by 2 rect,
    /// the upper floor gives (21, 28) and the lower floor gives (18, 36).
    /// </summary>
    public RectInt FixStairsCollision_keyboard(RectInt objectRect)
    {
        int stairsIndex = lockedAreas.FindIndex((LockedArea a) => a.type == LockedAreaType.Stairs);
        if (stairsIndex != -1)
        {
            LockedArea stairsArea = lockedAreas[stairsIndex];
            if (stairsArea.CheckOverlaps(objectRect))
            {
                if (IsSecondFloor())
                {
                    Vector2Int newPos = new Vector2Int(
                        stairsArea.area.x + stairsArea.area.width / 2 - objectRect.width / 2,
                        stairsArea.area.y - objectRect.height);

                    objectRect.position = newPos;
                }
                else
                {
                    Vector2Int newPos = new Vector2Int(
                        stairsArea.area.x - stairsArea.area.width / 2,
                        stairsArea.area.y + stairsArea.area.height);

                    objectRect.position = newPos;
                }
            }
        }

        return objectRect;
    }
    void LoadLevelTriggers_keyboard(HouseLevel level)
    {
        // Created once, only for keyboard and mouse input, and kept hidden until StartEdition
        // shows it.
        if (InputManager.Instance != null && !InputManager.Instance.ControllerActive && HouseLevelTriggers_keyboard == null)
        {
            this.HouseLevelTriggers_keyboard = Instantiate(HouseLevelTriggersPref_keyboard);
            this.HouseLevelTriggers_keyboard.Init(level);
            this.HouseLevelTriggers_keyboard.transform.SetParent(transform);

            ShowLevelTriggers_keyboard(false);
        }
    }

    void ShowLevelTriggers_keyboard(bool show)
    {
        if (InputManager.Instance != null && !InputManager.Instance.ControllerActive && HouseLevelTriggers_keyboard != null)
        {
            this.HouseLevelTriggers_keyboard.gameObject.SetActive(show);
        }
    }

    //DEBUG
    void PlaceDebugMark_editor(Vector2 pos, string messageMark, Color color)
    {
        PlaceDebugMark_editor(pos.x, pos.y, messageMark, color);
    }
    /// <summary>
    /// These overloads only log an error and place nothing.
    /// </summary>
    void PlaceDebugMark_editor(float x, float y, string messageMark, Color color)
    {
        Debug.LogError("YOU ARE USING HouseEditor.PlaceDebugMark() IN A BUILD, PLEASE DELETE IT");
    }
    void PlaceDebugMark_editor(Vector3 worldPos, string messageMark, Color color)
    {
        Debug.LogError("YOU ARE USING HouseEditor.PlaceDebugMark() IN A BUILD, PLEASE DELETE IT");
    }
    void CleanDebugMark_editor()
    {
        Debug.LogError("YOU ARE USING HouseEditor.CleanDebugMark() IN A BUILD, PLEASE DELETE IT");
    }
}
