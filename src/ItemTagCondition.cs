/*
 * Goes to contains when the item's filter tags text includes the chosen tag's name, and to
 * different otherwise. A null item goes to neither port.
 */
using XNode;

[CreateNodeMenu("Condition/Items/Tag Contains")]
public class ItemTagCondition : SentenceNode 
{
	public FilterTag tag;
	public ItemID item;

	public SentencePort contains;
	public SentencePort different;
	
	protected override void Execute()
	{
		ItemID itemID = GetInputValue("item", item);

		if (itemID != null) {
			DB.ItemData itemData = ManagerSingleton<DataManager>.get.db.ItemData.GetByID(itemID.ToString());

			// Empty or whitespace text on either side goes to different. The test is a plain
			// substring match, so a tag name that appears inside a longer tag also matches.
			if (!string.IsNullOrEmpty(itemData.filter_tags) && !string.IsNullOrWhiteSpace(itemData.filter_tags)
			&& !string.IsNullOrEmpty(tag.ToString()) && !string.IsNullOrWhiteSpace(tag.ToString()) 
			&& itemData.filter_tags.Contains(tag.ToString()))
			{
				ExecutePort(GetOutputPort("contains"));
			}
			else
			{
				ExecutePort(GetOutputPort("different"));
			}
		}
	}
}
