/*
 * Central audio manager: plays one-shot sound effects on temporary objects, runs scene music on
 * two alternating AudioSources that crossfade, and plays ambience chosen by weather or scene.
 * FinishInit loads the scene's season-filtered music and ambient lists, restores saved volumes and
 * starts the first song; SetCurrentMusic then swaps channels and starts a watcher coroutine that
 * calls PlayNextSong once the current channel stops. Volume setters map 0 to 1 values onto mixer
 * parameters. Shared state is the channel index, the two coroutine handles and the static
 * currentMusic name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;
using UnityEngine;
using MelroTia;
using MelroTia.Manager;

public class SoundManager : ManagerSingleton<SoundManager>, IGameEventListener
{
	/// <summary>
	/// Exponent for the volume curve: Mathf.Pow(v, 0.2) lifts low slider values, so 0.5 maps to
	/// about 0.871 and then to roughly -10.4 dB on the -80 to 0 range.
	/// </summary>
	private const float LOG_VOLUME_ADJUST = 0.2f;

	private bool soundEnabled = true;

	private float soundVolume = 1f;

	private bool generalEnabled = true;

	private float generalVolume = 1f;

	private bool musicEnabled = true;

	private float musicVolume = 1f;

	/// <summary>
	/// Volume of the clip now used as music, taken from its NamedAudio and reapplied whenever the
	/// channel is started or MusicVolume changes.
	/// </summary>
	private float currentMusicClipVolume = 1f;

	[NonSerialized]
	public bool playingCysaniaMusic;

	public AudiosListScriptable soundEffects;

	public AudiosListScriptable defaultMusicAudios;

	public AudiosListScriptable defaultAmbientAudios;

	public AudioSource audioSource1;

	public AudioSource audioSource2;

	public AudioSource audioSourceAmbient;

	/// <summary>
	/// Index 0 or 1 of the music source treated as live; GetCurrentMusicChannel and
	/// GetNextMusicChannel read it and SetCurrentMusic flips it.
	/// </summary>
	private int currentMusicChannel;

	public AudioMixer audioMixer;

	public AudioMixerGroup guiFXMixer;

	public AudioMixerGroup mixerGroupGeneral;

	public AudioMixerGroup mixerGroupMusic;

	public AudioMixerGroup mixerGroupFX;

	[SerializeField]
	private GameEvent _eventChangeScene;

	[SerializeField]
	private CalendarEvent _eventNightArrived;

	private Coroutine nextSongCoroutine;

	private Coroutine fadeOutCoroutine;

	public DialogueAudio dialogueAudio;

	public static string currentMusic = "";

	public List<NamedAudio> musicAudios;

	public List<NamedAudio> ambientAudios;

	public AudioMixerGroup[] mixerGroups;

	protected override void InitializeImpl(Action _onFinished)
	{
		RealLifeSeasonName currentSeason = SeasonCustomizer.GetCurrentSeason();
		if (soundEffects != null)
		{
			soundEffects.Init(currentSeason);
		}
		// Calls OnEnable directly to register the scene-change and night listeners as part of
		// initialization.
		OnEnable();
		_onFinished?.Invoke();
	}

	public override void Reinit(Action _onFinished)
	{
		_onFinished?.Invoke();
	}

	public override void FinishInit(Action _onFinished)
	{
		bool startPlayWithFirstSong = false;
		bool startMusicAtRandomPoint = false;
		if (ManagerSingleton<MelroTia.Manager.SceneManager>.get != null && ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig != null)
		{
			if (ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.ambientClip != null)
			{
				ambientAudios = new List<NamedAudio> { ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.ambientClip };
			}
			if (ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.musicClips != null && ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.musicClips.Count > 0)
			{
				musicAudios = ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.musicClips;
				startMusicAtRandomPoint = ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.startAtRandomPoint;
				startPlayWithFirstSong = ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.startPlayWithFirstSong;
			}
		}
		RealLifeSeasonName currentSeason = SeasonCustomizer.GetCurrentSeason();
		// Keeps entries that are untagged or whose season flags include every bit of the current
		// season.
		musicAudios = musicAudios.FindAll((NamedAudio ma) => ma.season == RealLifeSeasonName.NONE || (ma.season & currentSeason) == currentSeason);
		ambientAudios = ambientAudios.FindAll((NamedAudio ma) => ma.season == RealLifeSeasonName.NONE || (ma.season & currentSeason) == currentSeason);
		LoadState();
		// Clearing the name first stops SetCurrentMusic from treating the new scene's first song
		// as already playing.
		currentMusic = "";
		if (!playingCysaniaMusic)
		{
			ChangeMusicScene(startMusicAtRandomPoint, startPlayWithFirstSong, forceChange: true);
		}
		playingCysaniaMusic = false;
		ChangeAmbientScene();
		_onFinished?.Invoke();
	}

	public float GeneralVolume
	{
		get
		{
			return generalVolume;
		}
		set
		{
			generalVolume = Mathf.Clamp(value, 0f, 1f);
			// Maps 0 to -80 dB and 1 to 0 dB on the mixer's MasterVol parameter through the curve
			// described at LOG_VOLUME_ADJUST.
			mixerGroupGeneral.audioMixer.SetFloat("MasterVol", Mathf.Lerp(-80f, 0f, Mathf.Pow(generalVolume, LOG_VOLUME_ADJUST)));
		}
	}

	public float MusicVolume
	{
		get
		{
			return musicVolume;
		}
		set
		{
			musicVolume = Mathf.Clamp(value, 0f, 1f);
			GetCurrentMusicChannel().volume = currentMusicClipVolume;
			// Reaching 0 pauses the current channel through MusicEnabled and any value above 0
			// calls Play on it, so the slider doubles as an on/off switch.
			if (musicVolume == 0f && musicEnabled)
			{
				MusicEnabled = false;
			}
			else if (musicVolume > 0f && !musicEnabled)
			{
				MusicEnabled = true;
			}
			mixerGroupGeneral.audioMixer.SetFloat("MusicVol", Mathf.Lerp(-80f, 0f, Mathf.Pow(musicVolume, LOG_VOLUME_ADJUST)));
		}
	}

	public float SoundVolume
	{
		get
		{
			return soundVolume;
		}
		set
		{
			soundVolume = Mathf.Clamp(value, 0f, 1f);
			mixerGroupGeneral.audioMixer.SetFloat("FXVol", Mathf.Lerp(-80f, 0f, Mathf.Pow(soundVolume, LOG_VOLUME_ADJUST)));
		}
	}

	public bool MusicEnabled
	{
		get
		{
			return musicEnabled;
		}
		set
		{
			// Plays or pauses only the current channel; the other channel, possibly mid-fade, is
			// left alone.
			AudioSource currentMusicChannel = GetCurrentMusicChannel();
			musicEnabled = value;
			if (musicEnabled)
			{
				currentMusicChannel.Play();
			}
			else
			{
				currentMusicChannel.Pause();
			}
		}
	}

	public bool SoundEnabled
	{
		get
		{
			return soundEnabled;
		}
		set
		{
			soundEnabled = value;
		}
	}

	public string GetObjectName()
	{
		return base.name;
	}

	private bool IsNight()
	{
		if (_eventNightArrived == null)
		{
			return false;
		}
		if (!(_eventNightArrived.data is CalendarEventData calendarEventData))
		{
			return false;
		}
		// Returns true only when the night event carries CalendarEventData that is not active at
		// the TimeManager's current time, the same test OnBroadcast applies before playing
		// "night".
		return !calendarEventData.IsActiveIn(ManagerSingleton<TimeManager>.get.Time);
	}

	public void OnBroadcast(GameEventData data)
	{
		try
		{
			if (data == null || data.GetEvent() == null)
			{
				return;
			}
			// A scene change cancels the end-of-song watcher so the outgoing scene's music does
			// not trigger a next-song pick.
			if (_eventChangeScene != null && data.GetEvent() == _eventChangeScene)
			{
				if (nextSongCoroutine != null)
				{
					StopCoroutine(nextSongCoroutine);
					nextSongCoroutine = null;
				}
			}
			else if (_eventNightArrived != null && data.GetEvent() == _eventNightArrived)
			{
				CalendarEventData calendarEventData = _eventNightArrived.data as CalendarEventData;
				if (calendarEventData == null || ManagerSingleton<TimeManager>.get == null || calendarEventData.IsActiveIn(ManagerSingleton<TimeManager>.get.Time))
				{
					return;
				}
				// Only music lists containing an entry named "night" switch tracks here.
				if (musicAudios.Find((NamedAudio ma) => ma.name == "night") != null)
				{
					PlayNamedSong("night");
				}
			}
		}
		catch (Exception ex)
		{
			// Exceptions from listener work are logged rather than passed back to the broadcaster.
			Debug.LogError(ex);
		}
	}

	private void OnEnable()
	{
		if (_eventChangeScene != null)
		{
			_eventChangeScene.AddListener(this);
		}
		if (_eventNightArrived != null)
		{
			_eventNightArrived.AddListener(this);
		}
	}

	private void OnDisable()
	{
		if (_eventChangeScene != null)
		{
			_eventChangeScene.RemoveListener(this);
		}
		if (_eventNightArrived != null)
		{
			_eventNightArrived.RemoveListener(this);
		}
	}

	public void ChangeMusicScene(bool startMusicAtRandomPoint = false, bool startPlayWithFirstSong = false, bool forceChange = false)
	{
		// Does nothing with an empty list. Example: for [day1, night, day2] in daytime without
		// startPlayWithFirstSong, the pick is random between day1 and day2; with
		// startPlayWithFirstSong, index 0 is used whatever that entry is.
		if (musicAudios.Count <= 0)
		{
			return;
		}
		int nightIndex = musicAudios.FindIndex((NamedAudio ma) => ma.name == "night");
		if (nightIndex >= 0)
		{
			if (IsNight())
			{
				SetCurrentMusic(musicAudios[nightIndex], startMusicAtRandomPoint, faded: true, forceChange);
			}
			else if (startPlayWithFirstSong)
			{
				SetCurrentMusic(musicAudios[0], startMusicAtRandomPoint, faded: true, forceChange);
			}
			else
			{
				List<NamedAudio> dayMusics = musicAudios.FindAll((NamedAudio ma) => ma.name != "night");
				SetCurrentMusic(dayMusics[UnityEngine.Random.Range(0, dayMusics.Count)], startMusicAtRandomPoint, faded: true, forceChange);
			}
		}
		else if (startPlayWithFirstSong)
		{
			SetCurrentMusic(musicAudios[0], startMusicAtRandomPoint, faded: true, forceChange);
		}
		else
		{
			SetCurrentMusic(musicAudios[UnityEngine.Random.Range(0, musicAudios.Count)], startMusicAtRandomPoint, faded: true, forceChange);
		}
	}

	private void ChangeAmbientScene()
	{
		if (ManagerSingleton<MelroTia.Manager.SceneManager>.get != null && ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig != null && ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.sceneStyle == SceneStyle.Outdoor)
		{
			NamedAudio namedAudio = null;
			// Only outdoor scenes look at weather; storm is checked after rain, and if the default
			// list lacks the named clip the scene ambience below is used instead.
			if (ManagerSingleton<DataManager>.get.saveGame.weather == Weather.Rain || ManagerSingleton<DataManager>.get.saveGame.weather == Weather.AcidRain)
			{
				namedAudio = defaultAmbientAudios.audios.Find((NamedAudio na) => na.name == "rain");
			}
			if (ManagerSingleton<DataManager>.get.saveGame.weather == Weather.ElectricStorm)
			{
				namedAudio = defaultAmbientAudios.audios.Find((NamedAudio na) => na.name == "storm");
			}
			if (namedAudio != null)
			{
				audioSourceAmbient.clip = namedAudio.audio;
				audioSourceAmbient.volume = namedAudio.vol;
				audioSourceAmbient.loop = namedAudio.loop;
				audioSourceAmbient.Play();
				return;
			}
		}
		if (ambientAudios.Count > 0)
		{
			NamedAudio randomAmbient = ambientAudios[UnityEngine.Random.Range(0, ambientAudios.Count)];
			audioSourceAmbient.clip = randomAmbient.audio;
			audioSourceAmbient.volume = randomAmbient.vol;
			audioSourceAmbient.loop = randomAmbient.loop;
			audioSourceAmbient.Play();
		}
	}

	private void PlayNextSong()
	{
		// Clearing currentMusic lets the same track be chosen again, which matters for single-song
		// lists.
		currentMusic = "";
		ChangeMusicScene();
	}

	public void PlayNamedAudio(NamedAudio namedAudio, bool startMusicAtRandomPoint = false, bool faded = true)
	{
		if (namedAudio != null)
		{
			SetCurrentMusic(namedAudio, startMusicAtRandomPoint, faded);
		}
	}

	public void PlayNamedSong(string songname, bool startMusicAtRandomPoint = false, bool faded = true)
	{
		NamedAudio namedAudio = musicAudios.Find((NamedAudio ma) => ma.name == songname);
		if (namedAudio != null)
		{
			SetCurrentMusic(namedAudio, startMusicAtRandomPoint, faded);
			return;
		}
		namedAudio = defaultMusicAudios.audios.Find((NamedAudio ma) => ma.name == songname);
		if (namedAudio != null)
		{
			SetCurrentMusic(namedAudio, startMusicAtRandomPoint, faded);
		}
	}

	public void SetCurrentMusic(NamedAudio audio, bool startMusicAtRandomPoint = false, bool faded = true, bool forceChange = false)
	{
		if (audio.audio == null)
		{
			return;
		}
		// Three early exits: no clip, a clip name equal to currentMusic, or the live channel
		// already playing this clip unless forceChange is set.
		if (currentMusic == audio.audio.name)
		{
			return;
		}
		AudioSource nextMusicChannel = GetNextMusicChannel();
		AudioSource currentChannel = GetCurrentMusicChannel();
		if (currentChannel.isPlaying && currentChannel.clip == audio.audio && !forceChange)
		{
			return;
		}
		if (nextMusicChannel != null)
		{
			if (nextSongCoroutine != null)
			{
				StopCoroutine(nextSongCoroutine);
				nextSongCoroutine = null;
			}
			currentMusic = audio.audio.name;
			currentMusicClipVolume = Mathf.Clamp01(audio.vol);
			nextMusicChannel.volume = Mathf.Clamp01(audio.vol);
			nextMusicChannel.clip = audio.audio;
			nextMusicChannel.loop = audio.loop;
			nextMusicChannel.pitch = 1f;
			// Flips 0 to 1 or 1 to 0, so the channel just loaded becomes current before PlayMusic
			// runs.
			currentMusicChannel = ++currentMusicChannel % 2;
			// An earlier fade may still be running on the channel just loaded; left running it
			// would lower and then stop the new song, so it is halted first.
			if (fadeOutCoroutine != null)
			{
				StopCoroutine(fadeOutCoroutine);
				fadeOutCoroutine = null;
			}
			if (currentChannel.isPlaying)
			{
				if (faded)
				{
					FadeOutMusic(currentChannel);
				}
				else
				{
					currentChannel.Stop();
				}
			}
			PlayMusic(startMusicAtRandomPoint);
			// This watcher is the only path to PlayNextSong, so tracks advance only when the
			// coroutine sees the channel stop.
			nextSongCoroutine = StartCoroutine(WaitUntilEndOfSong());
		}
		else
		{
			// With no source assigned for the next channel, the current music is stopped instead.
			StopMusic();
		}
	}

	private void FadeOutMusic(AudioSource audioSource, float fadeTime = 3f)
	{
		fadeOutCoroutine = StartCoroutine(cFadeOutMusic(audioSource, fadeTime));
	}

	private IEnumerator cFadeOutMusic(AudioSource audioSource, float fadeTime = 3f)
	{
		if (fadeTime > 0f)
		{
			float startTime = Time.realtimeSinceStartup;
			float startingVol = audioSource.volume;
			float lerpFade = 1f / fadeTime;
			while (Time.realtimeSinceStartup - startTime < fadeTime)
			{
				// Quadratic fade over real time, unaffected by time scale: at half the fade time
				// fadeLeft is 0.5 and volume is 25% of the start.
				float fadeLeft = 1f - ((Time.realtimeSinceStartup - startTime) * lerpFade);
				audioSource.volume = startingVol * fadeLeft * fadeLeft;
				yield return Yielder.EndOfFrame;
			}
		}
		// When the faded source is the current channel, as with StopMusic given a fade time, the
		// watcher is cancelled so the deliberate stop does not start the next song.
		if (nextSongCoroutine != null && audioSource == GetCurrentMusicChannel())
		{
			StopCoroutine(nextSongCoroutine);
			nextSongCoroutine = null;
		}
		audioSource.Stop();
	}

	private AudioSource GetCurrentMusicChannel()
	{
		if (currentMusicChannel != 0)
		{
			return audioSource2;
		}
		return audioSource1;
	}

	private AudioSource GetNextMusicChannel()
	{
		if (currentMusicChannel != 1)
		{
			return audioSource2;
		}
		return audioSource1;
	}

	private IEnumerator WaitUntilEndOfSong()
	{
		// Waits on Yielder.RealSeconds(3f) once and again for each poll that finds the channel
		// playing; a looping clip keeps isPlaying true, so it repeats until something else changes
		// the music. The channel is captured once, before the loop.
		yield return Yielder.RealSeconds(3f, "SoundManager");
		AudioSource currentChanel = GetCurrentMusicChannel();
		while (currentChanel.isPlaying)
		{
			yield return Yielder.RealSeconds(3f, "SoundManager");
		}
		PlayNextSong();
	}

	private void PlayMusic(bool startMusicAtRandomPoint = false)
	{
		if (musicEnabled && generalEnabled)
		{
			AudioSource currentMusicChannel = GetCurrentMusicChannel();
			// Time is set after Play; a random start lies between 0 and 0.01 s before the clip's
			// end. Nothing plays when music or general output is disabled, though the clip is
			// already assigned.
			currentMusicChannel.time = 0f;
			currentMusicChannel.volume = currentMusicClipVolume;
			currentMusicChannel.Play();
			if (startMusicAtRandomPoint)
			{
				currentMusicChannel.time = UnityEngine.Random.Range(0f, currentMusicChannel.clip.length - 0.01f);
			}
			else
			{
				currentMusicChannel.time = 0f;
			}
		}
	}

	public void StopMusic(float fadeTime = 0f)
	{
		AudioSource currentMusicChannel = GetCurrentMusicChannel();
		// A zero fade stops at once and cancels the watcher; any other value fades through
		// cFadeOutMusic, which cancels it at the end when the channel is still current.
		if (fadeTime == 0f)
		{
			if (nextSongCoroutine != null)
			{
				StopCoroutine(nextSongCoroutine);
				nextSongCoroutine = null;
			}
			currentMusicChannel.Stop();
		}
		else
		{
			FadeOutMusic(currentMusicChannel, fadeTime);
		}
	}

	public bool IsMusicPlaying()
	{
		return GetCurrentMusicChannel().isPlaying;
	}

	public void PlaySound(string name, float delay = 0f, float pitch = 1f)
	{
		// The short overload plays in 2D at the origin with spatial blend 0.
		PlaySound(name, Vector3.zero, delay, 0f, pitch);
	}

	public void PlaySound(string name, Vector3 pos, float delay, float spatial = 1f, float pitch = 1f)
	{
		// Skips silently when effects are missing or disabled, or the name is not in the
		// season-filtered pool.
		if (!(soundEffects != null) || !soundEnabled || !generalEnabled || !soundEffects.AudioExists(name))
		{
			return;
		}
		NamedAudio namedAudio = soundEffects.GetNamedAudio(name);
		AudioClip audio = namedAudio.audio;
		if (audio != null)
		{
			PlayClipAt(audio, pos, namedAudio.vol, delay, spatial, pitch);
		}
	}

	private void PlayClipAt(AudioClip clip, Vector3 pos, float vol, float delay, float spatial, float pitch)
	{
		// Each call makes its own throwaway object routed to guiFXMixer, so effects can overlap
		// freely.
		GameObject tempAudioObject = new GameObject("TempAudio");
		tempAudioObject.transform.position = pos;
		AudioSource audioSource = tempAudioObject.AddComponent<AudioSource>();
		audioSource.outputAudioMixerGroup = guiFXMixer;
		audioSource.clip = clip;
		audioSource.volume = vol;
		audioSource.spatialBlend = spatial;
		audioSource.pitch = pitch;
		if (delay == 0f)
		{
			audioSource.Play();
		}
		else
		{
			audioSource.PlayDelayed(delay);
		}
		// Lifetime covers delay, clip and a 2 s margin: a 1.5 s clip with 0.5 s delay is destroyed
		// after 4 s.
		UnityEngine.Object.Destroy(tempAudioObject, clip.length + delay + 2f);
	}

	public void SetMusicPitch(float pitch)
	{
		GetCurrentMusicChannel().pitch = pitch;
	}

	public void SaveState()
	{
		PlayerPrefsCustom.SetInt("musicEnabled-game", musicEnabled ? 1 : 0);
		PlayerPrefsCustom.SetInt("soundEnabled-game", soundEnabled ? 1 : 0);
		PlayerPrefsCustom.SetFloat("soundVolume", soundVolume);
		PlayerPrefsCustom.SetFloat("musicVolume", musicVolume);
		PlayerPrefsCustom.SetFloat("generalVolume", generalVolume);
	}

	public void LoadState()
	{
		// Stored flags use 1 for on; missing keys default to enabled at full volume.
		soundEnabled = PlayerPrefsCustom.GetInt("soundEnabled-game", 1) == 1;
		PlayerPrefsCustom.GetFloat("musicVolume", 1f);
		SoundVolume = PlayerPrefsCustom.GetFloat("soundVolume", 1f);
		MusicVolume = PlayerPrefsCustom.GetFloat("musicVolume", 1f);
		// musicEnabled is assigned directly after MusicVolume, so the saved flag replaces whatever
		// the volume setter chose without calling Play or Pause.
		musicEnabled = PlayerPrefsCustom.GetInt("musicEnabled-game", 1) == 1;
		GeneralVolume = PlayerPrefsCustom.GetFloat("generalVolume", 1f);
	}

	public AudioMixerGroup GetMixerGroupByName(string name)
	{
		// Returns the first group whose name compares equal, or null when none does.
		for (int i = 0; i < mixerGroups.Length; i++)
		{
			if (mixerGroups[i].name.CompareTo(name) == 0)
			{
				return mixerGroups[i];
			}
		}
		return null;
	}
}
