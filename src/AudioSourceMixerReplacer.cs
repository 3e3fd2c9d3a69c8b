/*
 * On start, swaps the sibling AudioSource's mixer group for the SoundManager group of the same
 * name. The original is kept when the source has no group or no match is found.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioSourceMixerReplacer : MonoBehaviour
{
    private AudioSource _source;

    private void Awake ()
    {
        _source = GetComponent<AudioSource>();
    }

    private void Start ()
    {
        if (this && _source && ManagerSingleton<SoundManager>.I)
        {
            AudioMixerGroup mix = _source.outputAudioMixerGroup;
            if (mix)
            {
                AudioMixerGroup mixCollection = ManagerSingleton<SoundManager>.I.GetMixerGroupByName(mix.name);
                if (mixCollection)
                {
                    _source.outputAudioMixerGroup = mixCollection;
                }
            }
        }
    }
}
