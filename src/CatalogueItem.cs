/*
 * Holds one catalogue entry: the item IDs sold together, their stock, price and discount, where
 * any discount above zero counts as active.
 */
using System.Collections.Generic;

public class CatalogueItem
{
    public int Stock;
    public float Price;
    public float Discount;
    public List<ItemID> Items = new List<ItemID>();

    public bool HasDiscount => Discount > 0f;

    public CatalogueItem(List<ItemID> items, int stock, float price, float discount)
    {
        // A null list is replaced with an empty one, so Items is not null after construction.
        Items = items ?? new List<ItemID>();
        Stock = stock;
        Price = price;
        Discount = discount;
    }
}
