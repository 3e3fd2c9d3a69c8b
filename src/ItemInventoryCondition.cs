/*
 * Goes to hasItem when the inventory amount of the item is above zero, and to notHadItem
 * otherwise. A null item goes to neither port.
 */
using XNode;

[CreateNodeMenu("Condition/Items/Item in inventory")]
public class ItemInventoryCondition : SentenceNode 
{
	public ItemID item;

	public SentencePort hasItem;
	public SentencePort notHadItem;
	
	protected override void Execute()
	{
		ItemID getItem = GetInputValue("item", this.item);

		if(getItem != null) {
			if(ManagerSingleton<DataManager>.get.db.Inventory.GetAmount(getItem) > 0)
			{
				ExecutePort(GetOutputPort("hasItem"));
			}
			else
			{
				ExecutePort(GetOutputPort("notHadItem"));
			}
		}
	}
}
