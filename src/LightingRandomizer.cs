/*
 * Repeatedly waits a random interval, then shows the lighting object at a random point on the
 * ground plane for duration seconds, playing soundName if it is set, and hides it again. The loop
 * runs for the whole lifetime of the component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelroTia;

public class LightingRandomizer : MonoBehaviour 
{
	[SerializeField] float minInterval;
	[SerializeField] float maxInterval;
	[SerializeField] float duration;
	[SerializeField] GameObject lighting;
	[SerializeField] PlayerSoundManager playerSoundManager;
	[SerializeField] string soundName;
	[SerializeField] float minPosX;
	[SerializeField] float maxPosX;
	[SerializeField] float minPosZ;
	[SerializeField] float maxPosZ;

	// Use this for initialization
	void Start () 
	{
		StartCoroutine(cInfiniteLoop());
	}
	
	IEnumerator cInfiniteLoop()
	{
		while (true)
		{
			// A new wait between minInterval and maxInterval is drawn every cycle.
			float interval = Random.Range(minInterval, maxInterval);
			yield return Yielder.Seconds(interval, "LightingRandomizer");

			if (lighting != null)
			{
				float randPosX = Random.Range(minPosX, maxPosX);
				float randPosZ = Random.Range(minPosZ, maxPosZ);

				Vector3 pos = lighting.transform.position;
				pos.x = randPosX;
				pos.z = randPosZ;
				// Height is always forced to 0; only X and Z are randomised within their ranges.
				pos.y = 0;
				lighting.transform.position = pos;

				lighting.SetActive(true);
				if(playerSoundManager != null && !string.IsNullOrEmpty(soundName))
				{
					playerSoundManager.playSound(soundName);
				}
			}

			yield return Yielder.Seconds(duration, "LightingRandomizer");

			if (lighting != null)
			{
				lighting.SetActive(false);
			}
		}
	}
}
