/*
 * Wraps a PlayableDirector so that cutscene clips can pause and resume its timeline and the caller
 * is told when it stops. Play first re-stores each control-track clip's exposed reference value.
 * It then plays the director and subscribes a one-shot stopped callback. Pause requests are
 * counted, so the timeline resumes only after every requester has called back or ResumeTimeline is
 * called directly.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using MelroTia.Dialogues;

public class PlayableDirectorController : MonoBehaviour
{
	public PlayableDirector playableDirector;
	/// <summary>
	/// Outstanding pause requests; ResumeTimeline resets this to 0 whatever its value.
	/// </summary>
	private int numPauseRequestsActive = 0;
	private bool isPause = false;
	private Action onDirectorEnds;
	[SerializeField]
	public bool canSkip = false;

	public void Play(Action onDirectorEnds)
	{
		this.CloneReferences(this.playableDirector);
		playableDirector.Play();
		this.onDirectorEnds = onDirectorEnds;
		playableDirector.stopped += this.OnPlayableDirectorEnds;
	}

	public void Stop()
    {
		playableDirector.Stop();
		SignalReceiverChangeScene signalReceiverChangeScene = GetComponent<SignalReceiverChangeScene>();
		if (signalReceiverChangeScene)
			signalReceiverChangeScene.ChangeScene();
	}

	private void OnPlayableDirectorEnds(PlayableDirector playableDirector)
	{
		playableDirector.stopped -= this.OnPlayableDirectorEnds;
		this.onDirectorEnds.Invoke();
	}

	public void PauseTimeline()
	{
		// Only the root playable is paused, so the director itself is not stopped.
		playableDirector.playableGraph.GetRootPlayable(0).Pause();
		this.isPause = true;
	}

	public void ResumeTimeline()
	{
		playableDirector.playableGraph.GetRootPlayable(0).Play();
		this.numPauseRequestsActive = 0;
		this.isPause = false;
	}

	public void RequestPauseTimeline(int numRequests)
    {
		// Example: two requests arrive while the timeline runs, so the count becomes 2 and the
		// timeline pauses; two RequestResumeTimeline calls bring the count to 0 and resume it.
		this.numPauseRequestsActive += numRequests;
		if(!this.isPause)
			this.PauseTimeline();
	}

	public void RequestResumeTimeline()
	{
		// Resume requests that arrive while the timeline is running are ignored and leave the
		// count unchanged.
		if (this.isPause)
		{
			this.numPauseRequestsActive--;
			if (this.numPauseRequestsActive < 1)
				this.ResumeTimeline();
		}
	}

	private void CloneReferences(PlayableDirector director)
	{
		foreach (ControlTrack controlTrack in ((director.playableAsset as TimelineAsset).GetOutputTracks().OfType<ControlTrack>()))
		{
			foreach (TimelineClip clip in (controlTrack.GetClips()))
			{
				ControlPlayableAsset controlPlayableAsset = (clip.asset as ControlPlayableAsset);
				if (controlPlayableAsset != null)
				{
					bool isReference;
					UnityEngine.Object clonedObject = director.GetReferenceValue(controlPlayableAsset.sourceGameObject.exposedName, out isReference);
					if (isReference)
					{
						// The resolved object is stored under the clip's existing name, so the
						// shared asset keeps the name other directors resolve.
						PropertyName exposedName = controlPlayableAsset.sourceGameObject.exposedName;
						director.SetReferenceValue(exposedName, clonedObject);
					}
				}
			}
		}
	}
}
