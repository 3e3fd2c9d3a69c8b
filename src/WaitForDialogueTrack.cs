/*
 * Timeline track that holds dialogue wait clips and is bound to a PlayableDirectorController.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[TrackColor(0.855f, 0.8623f, 0.87f)]
[TrackClipType(typeof(WaitForDialogueClip))]
[TrackBindingType(typeof(PlayableDirectorController))]
public class WaitForDialogueTrack : TrackAsset
{
}
