/*
 * Compares two social relation levels and goes to equal when they match and different otherwise.
 * Each level comes from its connected input, or from the field when the input is not connected.
 */
using XNode;

[CreateNodeMenu("Condition/NPC/Check two Social Relations")]
public class EqualSocialRelationCondition : SentenceNode 
{
    public SocialRelationLevel socialA, socialB;
    public SentencePort equal;
    public SentencePort different;
	
	protected override void Execute()
	{
        SocialRelationLevel socialRelationLevelA = GetInputValue("socialA", socialA);
		SocialRelationLevel socialRelationLevelB = GetInputValue("socialB", socialB);

        if (socialRelationLevelA == socialRelationLevelB) ExecutePort(GetOutputPort("equal"));
		else ExecutePort(GetOutputPort("different"));
    }
}
