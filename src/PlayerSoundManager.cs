/*
 * Plays the player's sound effects on pooled AudioSources, one lazily created child source per
 * sound name, and picks footstep sounds from the navigation-mesh area under the player. Awake
 * prepares the season-filtered audio list and the area bitmasks; Step and the random helpers build
 * a numbered name and hand it to playSoundDelay, which does all lookup, pooling and volume work.
 * Volume and stop calls reach only sources created by an earlier play, and OnDestroy destroys the
 * pooled objects.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine.AI;
using UnityEngine;

public class PlayerSoundManager : MonoBehaviour
{
	private const string KEY_STEP = "step";

	private const string STEP_WOOD = "step_wood";

	private const string STEP_SAND = "step_sand";

	private const string STEP_MARMOL = "step_marmol";

	private const string STEP_TIERRA = "step_tierra";

	private const string AUDIO_NAME = "AudioSource_";

	public AudiosListScriptable audiosList;

	public GameObject audioSourcePrefab;

	private Dictionary<string, AudioSource> audioSourcePool;

	private float effectsVolumen = 1f;

	private const float effectsVolumeMult3D = 1f;

	private const float effectsVolumeMult2D = 1f;

	private int navmesh_area_wood;

	private int navmesh_area_sand;

	private int navmesh_area_marmol;

	private int navmesh_area_tierra;

	private readonly StringBuilder _sb = new StringBuilder();

	private Transform _transform;

	private void Awake()
	{
		_transform = base.transform;
		if (audioSourcePrefab != null)
		{
			if (audioSourcePrefab.GetComponent<AudioSource>().spatialBlend > 0.5f)
			{
				effectsVolumen = 1f;
			}
			else
			{
				effectsVolumen = 1f;
			}
		}
		audioSourcePool = new Dictionary<string, AudioSource>();
		if (audiosList != null)
		{
			RealLifeSeasonName currentSeason = SeasonCustomizer.GetCurrentSeason();
			audiosList.Init(currentSeason);
		}
		else
		{
			Debug.LogError("Missing AUDIO LIST " + base.name, base.gameObject);
		}
		// Each area index becomes a single-bit mask so it can be compared with NavMeshHit.mask in
		// Step.
		navmesh_area_wood = 1 << NavMesh.GetAreaFromName("Wood");
		navmesh_area_sand = 1 << NavMesh.GetAreaFromName("Sand");
		navmesh_area_marmol = 1 << NavMesh.GetAreaFromName("Marmol");
		navmesh_area_tierra = 1 << NavMesh.GetAreaFromName("Tierra");
	}

	private void OnDestroy()
	{
		ClearAudioPool();
	}

	private void ClearAudioPool()
	{
		if (audioSourcePool != null)
		{
			foreach (KeyValuePair<string, AudioSource> item in audioSourcePool)
			{
				if (item.Value != null && item.Value.gameObject != null)
				{
					Object.Destroy(item.Value.gameObject);
				}
			}
			audioSourcePool.Clear();
		}
	}

	/// <summary>
	/// Appends a number from 1 to 3, since the integer Random.Range excludes its upper bound, so
	/// "hit" becomes "hit1" to "hit3"; the shared builder is cleared first because it is reused.
	/// </summary>
	public void playSoundRandom3(string soundname)
	{
		_sb.Clear();
		_sb.Append(soundname);
		_sb.Append(Random.Range(1, 4));
		playSoundDelay(_sb.ToString(), 0f);
	}

	/// <summary>
	/// Same as playSoundRandom3 but with numbers 1 to 6, the range the footstep names are built
	/// with.
	/// </summary>
	public void playSoundRandom6(string soundname)
	{
		_sb.Clear();
		_sb.Append(soundname);
		_sb.Append(Random.Range(1, 7));
		playSoundDelay(_sb.ToString(), 0f);
	}

	public void Step()
	{
		if (_transform == null)
		{
			_transform = base.transform;
		}
		// Samples the nearest mesh point within 1 unit over all areas; the mask must equal one
		// area's bit exactly, and an unmatched area or no hit falls back to the generic step set.
		if (NavMesh.SamplePosition(_transform.position, out var hit, 1f, -1))
		{
			if (hit.mask == navmesh_area_wood)
			{
				playSoundRandom6("step_wood");
			}
			else if (hit.mask == navmesh_area_sand)
			{
				playSoundRandom6("step_sand");
			}
			else if (hit.mask == navmesh_area_marmol)
			{
				playSoundRandom6("step_marmol");
			}
			else if (hit.mask == navmesh_area_tierra)
			{
				playSoundRandom6("step_tierra");
			}
			else
			{
				playSoundRandom6("step");
			}
		}
		else
		{
			playSoundRandom6("step");
		}
	}

	public void LaunchEvent(Object gameEvent)
	{
		if (gameEvent is GameEvent gameEvent2)
		{
			gameEvent2.Broadcast();
		}
	}

	public void playSound(string soundName)
	{
		playSoundDelay(soundName, 0f);
	}

	/// <summary>
	/// Returns silently when the list, the manager or sound output is unavailable, or the name is
	/// absent from the season-filtered pool.
	/// </summary>
	public void playSoundDelay(string soundName, float delay, bool force2d = false)
	{
		if (!(audiosList != null) || !(ManagerSingleton<SoundManager>.get != null) || !ManagerSingleton<SoundManager>.get.SoundEnabled || !audiosList.AudioExists(soundName))
		{
			return;
		}
		if (_transform == null)
		{
			_transform = base.transform;
		}
		AudioSource value;
		// One source per name means replaying a name restarts that source and cuts off its
		// previous playback, while different names can overlap.
		if (!audioSourcePool.ContainsKey(soundName))
		{
			GameObject obj = Object.Instantiate(audioSourcePrefab, _transform.position, Quaternion.identity, _transform);
			_sb.Clear();
			_sb.Append("AudioSource_");
			_sb.Append(soundName);
			obj.name = _sb.ToString();
			value = obj.GetComponent<AudioSource>();
			audioSourcePool.Add(soundName, value);
		}
		else
		{
			value = audioSourcePool[soundName];
		}
		// Spatial blend is reset from the prefab on every non-forced play so an earlier force2d
		// call does not stick.
		if (force2d)
		{
			value.spatialBlend = 0f;
		}
		else
		{
			value.spatialBlend = audioSourcePrefab.GetComponent<AudioSource>().spatialBlend;
		}
		NamedAudio namedAudio = audiosList.GetNamedAudio(soundName);
		value.clip = namedAudio.audio;
		value.loop = namedAudio.loop;
		// Example: sound 0.8, general 0.5 and clip volume 0.6 give min(0.8, 0.5) * 0.6 * 1 = 0.3;
		// pitch is not reset here, so a value from setSoundVolumeAndPitch persists.
		value.volume = Mathf.Min(ManagerSingleton<SoundManager>.get.SoundVolume, ManagerSingleton<SoundManager>.get.GeneralVolume) * namedAudio.vol * effectsVolumen;
		value.PlayDelayed(delay);
	}

	/// <summary>
	/// Changes only a source that an earlier play created; the next playSoundDelay for that name
	/// overwrites the volume.
	/// </summary>
	public void setSoundVolumeAndPitch(string soundName, float volume, float pitch)
	{
		if (audiosList != null && audiosList.AudioExists(soundName) && audioSourcePool.ContainsKey(soundName))
		{
			AudioSource audioSource = audioSourcePool[soundName];
			audioSource.pitch = pitch;
			audioSource.volume = volume;
		}
	}

	public void stopSound(string soundName)
	{
		if (audiosList != null && audiosList.AudioExists(soundName) && audioSourcePool.ContainsKey(soundName))
		{
			audioSourcePool[soundName].Stop();
		}
	}

	public void StopAllSounds()
	{
		foreach (string key in audioSourcePool.Keys)
		{
			if (audioSourcePool[key].isPlaying)
			{
				audioSourcePool[key].Stop();
			}
		}
	}
}
