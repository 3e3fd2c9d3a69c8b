/*
 * Compares two brand IDs and goes to the same port when they match and the different port
 * otherwise. Each ID comes from its connected input port, or from the field when the port is not
 * connected.
 */
using XNode;

[CreateNodeMenu("Condition/Brands/Brand")]
public class BrandCondition : SentenceNode 
{
    public BrandID brandA;
	public BrandID brandB;

	public SentencePort same;
    public SentencePort different;
	
	protected override void Execute()
	{
        var aBrandID = GetInputValue("brandA", brandA);
		var bBrandID = GetInputValue("brandB", brandB);

        if (aBrandID == bBrandID) ExecutePort(GetOutputPort("same"));
		else ExecutePort(GetOutputPort("different"));
	}
}
