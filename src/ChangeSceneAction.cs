/*
 * Graph action that queues a scene change and then switches to the GameStateChangeScene state,
 * which performs the change.
 */
using XNode;

[CreateNodeMenu("Actions/Gameplay/Change scene")]
[NodeWidth(300)]
public class ChangeSceneAction : ActionNode
{
	public SceneType scene;

	public WalkPointName preferredWalkpoint;

	public string forceHappenName;

	public override void ExecuteAction()
	{
		// The walk point is used as the spawn anchor only when it belongs to the target scene.
		// Otherwise the anchor is cleared so no anchor from an earlier change is left behind.
		if (preferredWalkpoint.WalkPointScene == scene)
		{
			ManagerSingleton<SpawnerManager>.get.PreferredAnchor = preferredWalkpoint.ToString();
		}
		else
		{
			ManagerSingleton<SpawnerManager>.get.PreferredAnchor = "";
		}
		ManagerSingleton<CysaniaManager>.get.nextForcedCysania = forceHappenName;
		// Set before the state change so the static target is already in place when
		// GameStateChangeScene takes over.
		GameStateChangeScene.nextScene = scene;
		ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateChangeScene");
	}
}
