/*
 * Names the possible outcomes of a store purchase.
 */
namespace MelroTia.Store
{
    public enum EPurchaseStatus
    {
        Success,
        Not_enought_money,
        Inventory_full
    }
}
