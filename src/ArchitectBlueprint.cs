/*
 * Serializable pairing of a blueprint item with a house level and its sprite.
 */
using UnityEngine;
using DB;

[System.Serializable]
public class ArchitectBlueprint 
{
    public ItemID blueprints;
    public HouseLevel houseLevel;
    public Sprite blueprintSprite;
}
