/*
 * Graph action that plays a heart scene from a copy of the assigned graph.
 */
using UnityEngine;
using MelroTia.HeartScenes;
using XNode;

[CreateNodeMenu("Actions/Heart Scenes/Play")]
[NodeWidth(300)]
public class PlayHeartSceneAction : ActionNode
{
	public HeartSceneGraph heartScene;

	public override void ExecuteAction()
	{
		if (heartScene != null)
		{
			// The copy is what gets played. It receives the original's name so it can be
			// identified as that scene.
			HeartSceneGraph heartSceneGraph = (HeartSceneGraph)heartScene.Copy();
			heartSceneGraph.name = heartScene.name;
			heartSceneGraph.PlayScene();
		}
	}
}
