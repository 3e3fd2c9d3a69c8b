/*
 * Compares two inventory item types, each taken from its input or field. Goes to same when they
 * are equal and different otherwise.
 */
using XNode;

[CreateNodeMenu("Condition/Items/Type compare")]
public class ItemTypeCondition : SentenceNode 
{
	public InventoryItemType typeA, typeB;

	public SentencePort same;
    public SentencePort different;
	
	protected override void Execute()
	{
		var aType = GetInputValue("typeA", typeA);
		var bType = GetInputValue("typeB", typeB);

        if (aType == bType) ExecutePort(GetOutputPort("same"));
		else ExecutePort(GetOutputPort("different"));
	}
}
