/*
 * Lets inspector events play sound-effect names through the SoundManager, doing nothing when no
 * manager exists.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
	public void PlayUISound(string soundName)
	{
		PlayUISound(soundName, 0f);
	}

	public void PlayUISound(string soundName, float delay)
	{
		if (ManagerSingleton<SoundManager>.get != null)
		{
			ManagerSingleton<SoundManager>.get.PlaySound(soundName, delay);
		}
	}
}
