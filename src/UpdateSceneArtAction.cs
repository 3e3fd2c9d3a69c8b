/*
 * Gets the object bound under the key from the owning VisualLogic graph and tells its
 * SceneArtConfig to apply scene art. It does nothing when the graph is not a VisualLogic, the
 * object is missing or the component is missing.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Gameplay/Update Scene Art")]
public class UpdateSceneArtAction : ActionNode
{
	public string gameObjectBindKey;

	public override void ExecuteAction() {
		var visualLogic = graph as VisualLogic;
		if(visualLogic != null) {
			GameObject getGameobj = visualLogic.GetBindedGameobject(gameObjectBindKey);
			if(getGameobj != null) {
				SceneArtConfig sceneCfg = getGameobj.GetComponent<SceneArtConfig>();
				if(sceneCfg != null) {
					sceneCfg.SetSceneArtData();
				}
			}
		}
	}
}
