/*
 * Goes to isDress when BodyPart.IsBodyPart accepts the item type and to notDress otherwise. The
 * type comes from its input or field.
 */
using XNode;

[CreateNodeMenu("Condition/Items/Type is dressing")]
public class ItemTypeDressingCondition : SentenceNode 
{
    public InventoryItemType type;

    public SentencePort isDress;
    public SentencePort notDress;
	
	protected override void Execute()
	{
        InventoryItemType itemType = GetInputValue("type", type);

        if (BodyPart.IsBodyPart(itemType) == true) ExecutePort(GetOutputPort("isDress"));
        else ExecutePort(GetOutputPort("notDress"));
    }
	
}
