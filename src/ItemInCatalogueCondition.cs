/*
 * Finds the live instance of the chosen store catalogue and checks whether the item is in it for
 * the youtuber's sex. The item can come from its input, but the catalogue always comes from the
 * field.
 */
using XNode;

[CreateNodeMenu("Condition/Items/Item in catalogue")]
public class ItemInCatalogueCondition : SentenceNode 
{
	public ItemID itemA;
	public StoreCatalogue catalogue;

	public SentencePort found;
    public SentencePort notfound;
	
	protected override void Execute()
	{
		var itemA = GetInputValue("itemA", this.itemA);

		StoreCatalogue storeCatalogue = ManagerSingleton<DataManager>.get.storeCatalogues.GetInstance(catalogue);
		// A null item, or a catalogue that has no instance, goes to notfound without asking the
		// catalogue.
		if(itemA == null || storeCatalogue == null)
        {
            ExecutePort(GetOutputPort("notfound"));
		}
        else
        {
			if(storeCatalogue.IsItemInCatalogue(itemA, ManagerSingleton<DataManager>.get.youtuber.sex))
            {
                ExecutePort(GetOutputPort("found"));
            } else
            {
                ExecutePort(GetOutputPort("notfound"));
            }
        }
		
		
	}
}
