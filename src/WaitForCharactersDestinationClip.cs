/*
 * Timeline clip that builds a WaitForCharactersDestinationBehaviour carrying a fresh copy of each
 * destination entry, so the playing behaviour never shares entry objects with the asset.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[System.Serializable]
public class WaitForCharactersDestinationClip : PlayableAsset, ITimelineClipAsset
{
	public WaitForNPCDestinationInfo[] waitForNPCDestinations;

	/// <summary>
	/// No blending, looping or other clip capabilities are offered.
	/// </summary>
	public ClipCaps clipCaps => ClipCaps.None;

	public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
	{
		var playable = ScriptPlayable<WaitForCharactersDestinationBehaviour>.Create(graph);
		var copyComponent = playable.GetBehaviour();
		copyComponent.waitForNPCDestinations = new WaitForNPCDestinationInfo[this.waitForNPCDestinations.Length];
		for (int i = 0; i < this.waitForNPCDestinations.Length; i++)
		{
			WaitForNPCDestinationInfo waitInfo = this.waitForNPCDestinations[i];
			// Arguments follow the constructor's order, not the field order.
			copyComponent.waitForNPCDestinations[i] = new WaitForNPCDestinationInfo(waitInfo.storyNPC,waitInfo.initialWalkpoint,waitInfo.finalWalkpoint,waitInfo.continueCalendarOnArrive,waitInfo.restorePosition, waitInfo.waitDelay, waitInfo.walkSpeed);
		}
		return playable;
	}
}
