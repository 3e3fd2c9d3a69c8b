/*
 * Declares Start and Update callbacks whose bodies take no action.
 */
using UnityEngine;

public class TrainWelcomeSkip : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
