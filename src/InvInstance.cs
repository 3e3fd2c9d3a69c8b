/*
 * Pairs a placed Item with its DB.Inventory record so both can travel together.
 */
using UnityEngine;

public struct InvInstance
{
    public Item instance;
    public DB.Inventory inv;

    public InvInstance(Item instance, DB.Inventory inv)
    {
        this.instance = instance;
        this.inv = inv;
    }
}
