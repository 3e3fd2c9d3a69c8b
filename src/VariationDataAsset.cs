/// <summary>
/// Links an inventory item type to its VariationData for SettingsManager.GetVariations.
/// </summary>
[global::System.Serializable]
public class VariationDataAsset
{
    public InventoryItemType Type;
    public VariationData Asset;
}
