/*
 * Graph action that creates a discount on one item in the database's ItemDiscounts table.
 */
using XNode;

[CreateNodeMenu("Actions/Items/Apply Discount")]
public class DiscountItemNode : ActionNode
{
	public ItemID itemId;

	public float discount;

	public int expireDate;

	public override void ExecuteAction()
	{
		ItemID inputItemId = GetInputValue("itemId", itemId);
		// The expiry passed is one less than the field. For example, expireDate 5 is passed as 4.
		ManagerSingleton<DataManager>.get.db.ItemDiscounts.CreateSpecificItemDiscount(inputItemId, discount, expireDate - 1);
	}
}
