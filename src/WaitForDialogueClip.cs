/*
 * Timeline clip that resolves its exposed dialogue graph through the playing graph's resolver and
 * hands it to a new WaitForDialogueBehaviour.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using MelroTia.Dialogues;

public class WaitForDialogueClip : PlayableAsset, ITimelineClipAsset
{
	public ExposedReference<DialogueGraph> dialogueGraph;
	public ClipCaps clipCaps => ClipCaps.None;

	public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
	{
		var playable = ScriptPlayable<WaitForDialogueBehaviour>.Create(graph);
		var copyComponent = playable.GetBehaviour();
		copyComponent.dialogueGraph = dialogueGraph.Resolve(graph.GetResolver());
		return playable;
	}
}
