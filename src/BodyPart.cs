/*
 * Describes body parts for character customization. BodyPartToLoad is a small value record of an
 * item ID with a fixed or random variant. BodyPart holds a loaded part's game object, renderer and
 * variant. Two static arrays list which inventory item types count as parts on a full character
 * and on a mannequin, and IsBodyPart checks a type against the character list.
 */
using System;
using UnityEngine;
using System.Linq;


public struct BodyPartToLoad
{
    public ItemID ID;
    public int Variant;
    public bool RandVariant;

    public BodyPartToLoad(ItemID iD, int variant, bool randVariant)
    {
        this.ID = iD;
        this.Variant = variant;
        this.RandVariant = randVariant;
    }
}

public class BodyPart
{
    public GameObject GameObj { get; private set; }
    public ItemID ID { get; private set; }
    /// <summary>
    /// Variant is the only property that can be reassigned after construction; the others are fixed
    /// by the constructor.
    /// </summary>
    public int Variant { get; set; }
    public Renderer Rend { get; private set; }
    public bool SpecialCase { get; private set; }

    public BodyPart(GameObject go, ItemID id, int variant, Renderer rend, bool specialCase)
    {
        this.GameObj = go;
        this.ID = id;
        this.Variant = variant;
        this.Rend = rend;
        this.SpecialCase = specialCase;
    }

    /// <summary>
    /// Uses CharacterParts only, so types such as Skin or Eyes count here even though a mannequin
    /// never takes them; Contains is a linear scan over the array.
    /// </summary>
    public static bool IsBodyPart(InventoryItemType type)
    {
        return BodyPart.CharacterParts.Contains(type);
    }

    /// <summary>
    /// Nine types, all also present in CharacterParts: only worn items, with none of the skin,
    /// hair, face or tattoo types. The field is readonly but the array contents are not, so writing
    /// an element changes it for every caller.
    /// </summary>
    public static readonly InventoryItemType[] MannequinParts = new InventoryItemType[]
    {
        InventoryItemType.Mask,
        InventoryItemType.Hat,
        InventoryItemType.Piercing,
        InventoryItemType.Glasses,
        InventoryItemType.Dress,
        InventoryItemType.Torso,
        InventoryItemType.Legs,
        InventoryItemType.Shoes,
        InventoryItemType.Headphones
    };

    /// <summary>
    /// Eighteen types covering skin, face features, tattoos and clothing, in the same relative
    /// order as MannequinParts for the types they share.
    /// </summary>
    public static readonly InventoryItemType[] CharacterParts = new InventoryItemType[]
    {
        InventoryItemType.Skin,
        InventoryItemType.Mask,
        InventoryItemType.Hat,
        InventoryItemType.Hair,
        InventoryItemType.Piercing,
        InventoryItemType.FacialFeature,
        InventoryItemType.Beard,
        InventoryItemType.Glasses,
        InventoryItemType.Eyes,
        InventoryItemType.Mouth,
        InventoryItemType.TattooHead,
        InventoryItemType.TattooTorso,
        InventoryItemType.TattooLegs,
        InventoryItemType.Dress,
        InventoryItemType.Torso,
        InventoryItemType.Legs,
        InventoryItemType.Shoes,
        InventoryItemType.Headphones
    };
}
