/*
 * Plays voice clips picked at random from clip pools through one AudioSource at a fixed pitch.
 * ReproduceVoice draws from the general pool, while ReproduceSound maps a vowel to its own pool
 * and plays nothing for other characters or while a clip is still sounding.
 */
using UnityEngine;

public class DialogueAudio : MonoBehaviour
{
	public AudioClip[] voices;
	public AudioClip[] voicesA;
	public AudioClip[] voicesE;
	public AudioClip[] voicesI;
	public AudioClip[] voicesO;
	public AudioClip[] voicesU;
	[Space]
	public AudioSource voiceSource;
	public float pitch = 2;

	void Start ()
	{
	}
	
	public void ReproduceVoice()
	{
		this.Play(this.voices);
    }
	
	public void ReproduceSound(char c)
	{
		// Skipping while a clip plays keeps voices from cutting each other off, so characters
		// passed in that time make no sound.
		if(!voiceSource.isPlaying)
		{
			Debug.Log("PLAY " + c.ToString());
			
			if(char.ToLower(c) == 'a')
				this.Play(this.voicesA);
			else if(char.ToLower(c) == 'e')
				this.Play(this.voicesE);
			else  if(char.ToLower(c) == 'i' || char.ToLower(c) == 'y')
				this.Play(this.voicesI);
			else if(char.ToLower(c) == 'o')
				this.Play(this.voicesO);
			else if(char.ToLower(c) == 'u')
				this.Play(this.voicesU);
		}
	}
	void Play(AudioClip[] _voices)
	{
		// The integer Random.Range excludes its upper bound, so the index stays within the array,
		// which must not be empty.
		voiceSource.clip = _voices[Random.Range(0, _voices.Length)];
		voiceSource.pitch = pitch;
		voiceSource.Play();
	}
}
