/*
 * Timeline track that holds destination clips and is bound to a PlayableDirectorController.
 */
using UnityEngine.Timeline;

[TrackColor(0.855f, 0.8623f, 0.87f)]
[TrackClipType(typeof(WaitForCharactersDestinationClip))]
[TrackBindingType(typeof(PlayableDirectorController))]
public class WaitForCharactersDestinationTrack : TrackAsset
{
}
