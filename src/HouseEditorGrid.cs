/*
 * Keeps an occupancy grid for one house layer, where every cell holds the Item covering it or
 * null, and answers placement questions for the house editor. Adding or removing furniture stamps
 * or clears the item's width-by-height footprint from its config x,y, updates the furniture list
 * and raises the static placed or removed event. IsValidPosition combines grid bounds, locked
 * areas, overlap with other items and the wall-facing rule. The parent-child helpers lift children
 * off the grid and restamp them at offsets from a new parent position. RoomWallsFoor separately
 * holds one wall and one floor inventory entry, taking one unit of the old entry out of the
 * player's inventory when it is replaced.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DB;

internal class RoomWallsFoor
{
    DB.Inventory walls;
    DB.Inventory floor;

    public void AddWall(DB.Inventory newWalls)
    {
        // Removal only happens when an entry was stored before, so the first call on a fresh
        // instance just stores the new one.
        if (walls != null) ManagerSingleton<DataManager>.get.inventory.RemoveItem(walls, 1);
        walls = newWalls;
    }

    public void AddFloor(DB.Inventory newFloor)
    {
        if (floor != null) ManagerSingleton<DataManager>.get.inventory.RemoveItem(floor, 1);
        floor = newFloor;
    }
}

public class HouseEditorGrid
{
    public HouseLayer Layer { get; private set; }
    public string Value { get; private set; }

    /// <summary>
    /// These events are static, so a subscriber hears placements and removals from every grid
    /// instance, not just one layer.
    /// </summary>
    public static event Action<Item> OnItemPlaced;
    public static event Action<Item> OnItemRemoved;

    /// <summary>
    /// Indexed [x, y]; an item covering several cells is referenced from each of them.
    /// </summary>
    Item[,] houseMap;
    public int width;
    public int height;
    List<Item> furnitures;

    public HouseEditorGrid(HouseLayer houseLayer, int _width, int _height, string value)
    {
        Layer = houseLayer;
        Value = value;
        width = _width;
        height = _height;
        furnitures = new List<Item>();
        houseMap = new Item[width, height];

        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                houseMap[x, y] = null;
            }
        }
    }

    /// <summary>
    /// SetMapCell drops cells outside the grid, so a partly out-of-range item is stored only in its
    /// in-range cells but is still listed. Example: a 2x3 item at (4,1) fills x 4..5 and y 1..3.
    /// The list is not checked for duplicates.
    /// </summary>
    public void AddHouseEditFurniture(Item furniture)
    {
        for (int i = 0; i < furniture.width; i++)
        {
            for (int j = 0; j < furniture.height; j++)
            {
                SetMapCell(i + furniture.config.x, j + furniture.config.y, furniture);
            }
        }
        furnitures.Add(furniture);
        OnItemPlaced?.Invoke(furniture);
    }

    /// <summary>
    /// Clears the footprint at the item's current config position whatever those cells hold, so it
    /// must run before config x,y change or it clears the wrong cells.
    /// </summary>
    public void RemoveHouseEditFurniture(Item furniture)
    {
        for (int i = 0; i < furniture.width; i++)
        {
            for (int j = 0; j < furniture.height; j++)
            {
                SetMapCell(i + furniture.config.x, j + furniture.config.y, null);
            }
        }
        furnitures.Remove(furniture);
        OnItemRemoved?.Invoke(furniture);
    }

    public Item GetFurnitureAtPosition(int markerX, int markerY)
    {
        return GetMapCell(markerX, markerY);
    }

    /// <summary>
    /// Return true if there is not an item in houseMap
    /// </summary>
    /// <param name="markerX"></param>
    /// <param name="markerY"></param>
    /// <returns></returns>
    public bool IsemptyPosition(int markerX, int markerY)
    {
        return GetMapCell(markerX, markerY) == null;
    }

    public bool IsTable(int markerX, int markerY)
    {
        Item newItem = GetMapCell(markerX, markerY);
        return newItem != null && newItem.isTable;
    }

    /// <summary>
    /// Bounds: a null item only fails for negative coordinates and then passes. Example with grid
    /// width 10: an item of width 3 at x 8 gives 11 &gt; 10 and fails; at x 7 it gives 10 and
    /// passes.
    /// </summary>
    public bool IsValidPosition(Item item, int markerX, int markerY, List<LockedArea> lockedAreas, bool companionMode, bool isInitialize)
    {
        //Is out of the map limits
        if (markerX < 0 || markerY < 0 || (item != null && (markerX + item.width > width || markerY + item.height > height)))
            return false;

        if (item != null)
        {
            RectInt currentRect = new RectInt(markerX, markerY, item.width, item.height);

            foreach (LockedArea la in lockedAreas)
            {
                // Carpets ignore Carpet locked areas; every other item is tested against all
                // locked area types.
                if (item.itemType != InventoryItemType.Carpet || (item.itemType == InventoryItemType.Carpet && la.type != LockedAreaType.Carpet))
                {
                    // In companion mode CompanionRoom areas are skipped, so furniture may be
                    // placed inside them.
                    if (!companionMode || companionMode && la.type != LockedAreaType.CompanionRoom)
                    {
                        if (la.CheckOverlaps(currentRect))
                        {
                            return false;
                        }
                    }
                }
            }

            //Do overlap other item
            if (CheckOverlapsOtherItem(item, markerX, markerY)) return false;

            // Reached only after every other test has passed; its result becomes the final answer.
            if (item.NeedsToFaceWall())
            {
                return CheckFurnitureFaceWall(currentRect, item.config.rotation, lockedAreas);
            }
        }

        return true;
    }

    /// <summary>
    /// Only CompanionRoom, OutHouse and Stairs areas count here; other locked area types never make
    /// this true.
    /// </summary>
    public bool CheckOverlapsOutHouseArea(RectInt objectRect, List<LockedArea> lockedAreas)
    {
        foreach (LockedArea la in lockedAreas)
        {
            if (la.type == LockedAreaType.CompanionRoom || la.type == LockedAreaType.OutHouse || la.type == LockedAreaType.Stairs)
            {
                if (la.CheckOverlaps(objectRect))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool CheckOverlapsOtherItem(Item item, int markerX, int markerY)
    {
        for (int x = 0; x < item.width; x++)
        {
            for (int y = 0; y < item.height; y++)
            {
                Item gridItem = GetMapCell(x + markerX, y + markerY);
                if (gridItem != null && gridItem != item)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Each other item is added once, in the order its first cell is met while scanning column by
    /// column.
    /// </summary>
    public List<Item> GetItemsOverlapOtherItem(Item item, int markerX, int markerY)
    {
        var itemsOverlap = new List<Item>();
        for (int x = 0; x < item.width; x++)
        {
            for (int y = 0; y < item.height; y++)
            {
                Item gridItem = GetMapCell(x + markerX, y + markerY);
                if (gridItem != null && gridItem != item && !itemsOverlap.Contains(gridItem))
                    itemsOverlap.Add(gridItem);
            }
        }

        return itemsOverlap;
    }

    /// <summary>
    /// These width and height parameters hide the grid fields. Returns the first table met scanning
    /// column by column, skipping the item passed in; returns null when none is found.
    /// </summary>
    public Item CheckOverlapsTable(int markerX, int markerY, int width, int height, Item item = null)
    {
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                Item gridItem = GetMapCell(x + markerX, y + markerY);
                if (gridItem != null && gridItem.isTable)
                {
                    if (item == null || (item != null && item != gridItem))
                        return gridItem;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Unlike CheckOverlapsOtherItem this does not skip the item itself, so it is true when the
    /// item's own cells hold an item with overlapWallItems.
    /// </summary>
    public bool HasOverlapWallsItems(Item item, int markerX, int markerY)
    {
        for (int x = 0; x < item.width; x++)
        {
            for (int y = 0; y < item.height; y++)
            {
                Item gridItem = GetMapCell(x + markerX, y + markerY);
                if (gridItem != null && gridItem.overlapWallItems)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Scans the area item's footprint at its config position and returns the first occupant found,
    /// which can be the area item itself when it is on the grid; returns null when every cell is
    /// empty.
    /// </summary>
    public Item GetItemInArea(Item areaItem)
    {
        int markerX = areaItem.config.x;
        int markerY = areaItem.config.y;

        Item item = null;

        for (int x = 0; x < areaItem.width; x++)
        {
            for (int y = 0; y < areaItem.height; y++)
            {
                if ((x + markerX >= 0 && x + markerX < width) &&
                    (y + markerY >= 0 && y + markerY < height))
                {
                    item = GetMapCell(x + markerX, y + markerY);

                    if (item != null)
                        return item;
                }
            }
        }
        return item;
    }

    /// <summary>
    /// Coordinates off the grid read as empty, which is why IsemptyPosition reports true outside
    /// the map.
    /// </summary>
    private Item GetMapCell(int x, int y)
    {
        if ((x <= -1 || x >= width) || (y <= -1 || y >= height))
            return null;

        return houseMap[x, y];
    }

    /// <summary>
    /// Writes outside the grid are dropped without any error.
    /// </summary>
    private void SetMapCell(int x, int y, Item item)
    {
        if ((x > -1 && x < width) && (y > -1 && y < height))
            houseMap[x, y] = item;
    }

    public List<Item> RemoveAllChilds(Item current)
    {

        // FindAll returns a new list, so removing each child from furnitures inside ForEach does
        // not disturb this iteration. The returned list lets AddAllChilds restore the children
        // once the parent has moved.
        List<Item> childs = furnitures.FindAll((f) => f.parentFurniture == current);
        childs.ForEach(f =>
        {
            RemoveHouseEditFurniture(f);
        });

        return childs;
    }

    public bool HasChilds(Item current, Item excludeChild)
    {
        return furnitures.Find((f) => f != excludeChild && f.parentFurniture == current) != null;
    }

    public void AddAllChilds(List<Item> childs, int parentPosX, int parentPosY)
    {
        childs.ForEach(f =>
        {
            // Each child is placed at the parent position plus its stored offset. Example: parent
            // at (5,2) with offset (1,0) puts the child at (6,2) before it is stamped and
            // announced.
            f.config.x = parentPosX + f.parentOffsetX;
            f.config.y = parentPosY + f.parentOffsetY;
            AddHouseEditFurniture(f);
        });
    }

    private bool CheckFurnitureFaceWall(RectInt obj, int rot, List<LockedArea> lockedAreas)
    {
        // Rotation 0 needs row 0, 1 needs column 0, 2 needs the rect to end on the last row and 3
        // needs it to end on the last column.
        bool isInWall = (rot == 0 && obj.y == 0) || (rot == 1 && obj.x == 0) || (rot == 2 && obj.y + obj.height == height) ||
        (rot == 3 && obj.x + obj.width == width);
        // Locked areas are only consulted when the rect is not on a grid edge. Any non-carpet area
        // can supply a wall, but a carpet area that overlaps returns false at once, even when an
        // earlier area already set isInWall.
        if (!isInWall)
        {
            foreach (LockedArea la in lockedAreas)
            {
                if (la.type != LockedAreaType.Carpet)
                {
                    if (la.CheckFurnitureFaceWall(obj, rot))
                    {
                        isInWall = true;
                    }
                }
                else
                {
                    if (la.CheckOverlaps(obj))
                    {
                        return false;
                    }
                }
            }
        }
        return isInWall;
    }

    public void MoveFurnitureToWall(Item item, int dir)
    {
        int posX = item.config.x;
        int posY = item.config.y;
        // dir uses the same 0 to 3 numbering as rotation, and the other coordinate is kept.
        // Example: grid height 12 and item height 2 with dir 2 gives posY 10. Other values leave
        // the position unchanged. The grid cells are not updated here.
        switch (dir)
        {
            case 0:
                posY = 0;
                break;
            case 1:
                posX = 0;
                break;
            case 2:
                posY = height - item.height;
                break;
            case 3:
                posX = width - item.width;
                break;
        }
        item.SetPosition(posX, posY, null);
    }

    public bool HasFurniture(Item furniture) { return furnitures.Contains(furniture); }
}
