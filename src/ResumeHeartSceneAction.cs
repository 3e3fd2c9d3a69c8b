/*
 * Graph action that resumes the current heart scene. It does nothing when the current game state
 * is not GameStateHeartScene.
 */
using MelroTia.HeartScenes;
using XNode;

[CreateNodeMenu("Actions/Heart Scenes/Resume")]
[NodeWidth(300)]
public class ResumeHeartSceneAction : ActionNode
{
	public override void ExecuteAction()
	{
		if (ManagerSingleton<GameStateManager>.get.currentState is GameStateHeartScene gameStateHeartScene)
		{
			gameStateHeartScene.ResumeHeartScene();
		}
	}
}
