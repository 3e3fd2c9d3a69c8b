/*
 * Holds an edited list of named clips and builds a name lookup from it, keeping one entry per name
 * for the current real-life season. Init must run before AudioExists or GetNamedAudio, since both
 * read only the lookup it fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NamedAudio
{
	public string name;

	public AudioClip audio;

	public bool loop;

	[Range(0f, 1f)]
	public float vol;

	public RealLifeSeasonName season;

	public TrendName trend;

	private void PlaySFX(AudioClip audioClip)
	{
		AudioSource.PlayClipAtPoint(audioClip, Vector3.zero);
	}

	private void PlaySM(AudioClip audioClip)
	{
		ManagerSingleton<SoundManager>.get.PlaySound(name);
	}
}
[CreateAssetMenu(menuName = "Audio/New Audio List")]
public class AudiosListScriptable : ScriptableObject
{
	private readonly Dictionary<string, NamedAudio> soundPool = new Dictionary<string, NamedAudio>(10);

	public List<NamedAudio> audios;

	public void Init(RealLifeSeasonName season)
	{
		soundPool.Clear();
		for (int i = 0; i < audios.Count; i++)
		{
			// For a repeated name the stored entry is replaced only when it is untagged and the
			// new one covers the season, or it is tagged for other seasons and the new one covers
			// the season or is untagged; otherwise the earlier entry stays.
			if (soundPool.ContainsKey(audios[i].name))
			{
				NamedAudio current = soundPool[audios[i].name];
				bool newMatches = (audios[i].season & season) == season;
				bool currentOther = current.season != RealLifeSeasonName.NONE && (current.season & season) != season;
				if ((current.season == RealLifeSeasonName.NONE && newMatches) || (currentOther && (newMatches || audios[i].season == RealLifeSeasonName.NONE)))
				{
					soundPool[audios[i].name] = audios[i];
				}
			}
			else
			{
				soundPool.Add(audios[i].name, audios[i]);
			}
		}
	}

	public bool AudioExists(string name)
	{
		if (soundPool.ContainsKey(name))
		{
			return true;
		}
		return false;
	}

	public NamedAudio GetNamedAudio(string name)
	{
		if (soundPool.ContainsKey(name))
		{
			return soundPool[name];
		}
		// A missing name yields an empty entry with no clip and zero volume rather than null.
		return new NamedAudio();
	}
}
