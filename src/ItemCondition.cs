using XNode;

[CreateNodeMenu("Condition/Items/Item compare")]
public class ItemCondition : SentenceNode 
{
	public ItemID itemA, itemB;

	public SentencePort same;
    public SentencePort different;
	
	protected override void Execute()
	{
		var itemA = GetInputValue("itemA", this.itemA);
		var itemB = GetInputValue("itemB", this.itemB);

		if (itemA != null && itemA.LocaleKey == "_") itemA = null;
		if (itemB != null && itemB.LocaleKey == "_") itemB = null;

		// Check if itemA is null and itemB is null, consider them as the same otherwise it fails
		if (itemA != null && itemB != null) {
			if (itemA.ToString() == itemB.ToString()) ExecutePort(GetOutputPort("same"));
			else ExecutePort(GetOutputPort("different"));
		} else if(itemA == null && itemB == null) {
			ExecutePort(GetOutputPort("same"));
		} else {
			ExecutePort(GetOutputPort("different"));
		}
		
	}
}
