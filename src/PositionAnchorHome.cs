/*
 * Serializable value holding an inventory id, a position anchor and a furniture type; the
 * constructor copies its three arguments unchanged.
 */
using UnityEngine;
using DB;

[System.Serializable]
public struct PositionAnchorHome
{
    public int idInv;
    public PositionAnchor posAnchor;
    public FurnitureItemType type;

    public PositionAnchorHome(int idInv, PositionAnchor posAnchor, FurnitureItemType type)
    {
        this.idInv = idInv;
        this.posAnchor = posAnchor;
        this.type = type;
    }
}
