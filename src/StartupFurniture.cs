/*
 * Inspector data describing furniture to create at startup, turned into new DB.Inventory records.
 * StartupFurniture copies its position, rotation and variant into a record marked as not bought.
 * CompanionFurnitures builds a companion's list from either the married set or the mate set,
 * chosen by relation level, followed by the shared set.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StartupFurniture
{
    public int x;
    public int y;
    public int rotation;
    public int variant;
    public ItemID item;

    public DB.Inventory CreateInventory()
    {
        return InitInventory(item);
    }

    protected DB.Inventory InitInventory(ItemID item)
    {
        return new DB.Inventory
        {
            id_item = item.ToString(),
            x = x,
            y = y,
            rotation = rotation,
            skin_variant = variant,
            is_item_bought = false
        };
    }
}

[System.Serializable]
public class CompanionFurnitures
{
    public YoutuberID companion;
    public StartupFurniture[] furnituresMate;
    public StartupFurniture[] furnituresMarried;
    public StartupFurniture[] furnitures;

    public List<DB.Inventory> CreateInventories(SocialRelationLevel relationLevel)
    {
        List<DB.Inventory> l = new List<DB.Inventory>();
        // Any level other than Married uses furnituresMate. Example: Married yields the married
        // entries, then the shared furnitures entries.
        if(relationLevel==SocialRelationLevel.Married)
        {
            foreach (StartupFurniture f in furnituresMarried)
            {
                l.Add(f.CreateInventory());
            }
        }
        else
        {
            foreach (StartupFurniture f in furnituresMate)
            {
                l.Add(f.CreateInventory());
            }
        }
        foreach (StartupFurniture f in furnitures)
        {
            l.Add(f.CreateInventory());
        }
        return l;
    }

}
