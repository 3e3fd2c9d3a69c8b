/*
 * Prepares a video and starts a PlayableDirector timeline when the video is ready, reports an
 * error, or two seconds pass, whichever comes first. timelineStarted lets PlayTimeline act only
 * once, so a single stopped handler is attached. When the director stops, the listed objects are
 * deactivated and onComplete is broadcast. PlayEndVideo and StopTimeline toggle the audio source
 * and drive the video and director directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Video;

public class PlayTimelineOnComplete : NorsatixInitializer
{
	public PlayableDirector playable;

	public GameEvent onComplete;

	public List<GameObject> disableOnComplete;

	public VideoPlayer videoPlayer;

	public AudioSource audioSource;

	private float timer;

	private bool timelineStarted;

	protected override void InitImpl()
	{
		Debug.Log("videopreparing");
		if (Shader.Find("Hidden/VideoDecode") != null)
		{
			Debug.Log("VIDEO DECODE FOUND");
		}
		else
		{
			Debug.Log("SHADER ERROR VIDEODECODE");
		}
		videoPlayer.enabled = true;
		videoPlayer.errorReceived -= videoError;
		videoPlayer.errorReceived += videoError;
		videoPlayer.prepareCompleted += StartTimeline;
		videoPlayer.Prepare();
	}

	private void videoError(VideoPlayer source, string message)
	{
		Debug.LogError("Video Error = " + message);
		PlayTimeline();
	}

	private void StartTimeline(VideoPlayer source)
	{
		videoPlayer = source;
		PlayTimeline();
	}

	private void OnDisable()
	{
		if (videoPlayer != null)
		{
			videoPlayer.Stop();
			videoPlayer.prepareCompleted -= StartTimeline;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (videoPlayer != null)
		{
			videoPlayer.errorReceived -= videoError;
		}
	}

	public void StopTimeline()
	{
		audioSource.enabled = false;
		playable.Stop();
	}

	private void Update()
	{
		// The timer keeps running after the start, and later PlayTimeline calls do nothing because
		// of timelineStarted.
		timer += Time.deltaTime;
		if (timer >= 2f)
		{
			PlayTimeline();
		}
	}

	private void PlayTimeline()
	{
		if (!timelineStarted)
		{
			playable.Play();
			// The stopped handler is attached after Play, so it fires on the next stop, including
			// one caused by StopTimeline.
			playable.stopped += OnCompleteAction;
			timelineStarted = true;
		}
	}

	private void OnCompleteAction(PlayableDirector playableDirector)
	{
		if (!(playableDirector == null))
		{
			if (disableOnComplete != null)
			{
				// Null entries are skipped, so destroyed objects in the list do no harm.
				disableOnComplete.ForEach(delegate(GameObject go)
				{
					if (go != null)
					{
						go.SetActive(false);
					}
				});
			}
			if (onComplete != null)
			{
				onComplete.Broadcast();
			}
		}
	}

	public void PlayEndVideo()
	{
		audioSource.enabled = true;
		videoPlayer.Play();
	}
}
