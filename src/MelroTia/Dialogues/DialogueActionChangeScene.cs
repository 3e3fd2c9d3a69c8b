/*
 * Dialogue node that queues a scene change with an optional spawn anchor and forced event name,
 * then switches to the scene-change game state.
 */
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Actions/Game/Change scene")]
	public class DialogueActionChangeScene : DialogueAction
	{
		public SceneType scene;

		public WalkPointName preferredWalkpoint;

		public string forceHappenName;

		public override void Execute()
		{
			// The walk point is used only if it lies in the target scene; otherwise the anchor is
			// cleared.
			if (preferredWalkpoint.WalkPointScene == scene)
			{
				SpawnerManager.get.PreferredAnchor = preferredWalkpoint.ToString();
			}
			else
			{
				SpawnerManager.get.PreferredAnchor = "";
			}
			CysaniaManager.get.nextForcedCysania = forceHappenName;
			GameStateChangeScene.nextScene = scene;
			GameStateManager.get.ChangeGameState("GameStateChangeScene");
		}

		public override bool IsAvailable()
		{
			return true;
		}
	}
}
