/*
 * Typed event asset that carries a purchased furniture item and an inventory. Its data setter
 * accepts only payloads of the matching data type.
 */
using UnityEngine;

public class FurniturePurchasedEventData : GameEventData
{
    public Item furniture;
    public DB.Inventory inventory;
}

[CreateAssetMenu(menuName = "Game Events/Furniture Purchased")]
public class FurniturePurchasedEvent : GameEvent
{
    private FurniturePurchasedEventData _furnituredata;

    public override GameEventData data
    {
        get => _furnituredata;

        set
        {
            // Values of any other type are dropped silently, and the previous payload stays in
            // place.
            if (value is FurniturePurchasedEventData realType)
            {
                _furnituredata = realType;
            }
        }
    }

    public override System.Type GetDataType()
    {
        return typeof(FurniturePurchasedEventData);
    }
}
