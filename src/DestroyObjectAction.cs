/*
 * Graph action that destroys, through the owning VisualLogic, either a bound GameObject or the
 * logic's own object.
 */
using XNode;

[CreateNodeMenu("Actions/Gameplay/Destroy binded object")]
public class DestroyObjectAction : ActionNode
{
	public string gameObjectBindKey;

	public override void ExecuteAction()
	{
		VisualLogic visualLogic = graph as VisualLogic;
		if (visualLogic != null)
		{
			// A null, empty or whitespace key falls through to destroying the logic's own
			// GameObject instead of a bound one.
			if (!string.IsNullOrEmpty(gameObjectBindKey) && !string.IsNullOrWhiteSpace(gameObjectBindKey))
			{
				visualLogic.DestroyBindedGameObject(gameObjectBindKey);
			}
			else
			{
				visualLogic.DestroyGameObject();
			}
		}
	}
}
