/*
 * Raises inspector-set UnityEvents when a collider on one of the playerLayer layers enters or
 * leaves the trigger.
 */
using UnityEngine;
using UnityEngine.Events;

public class MapPinPresenceDetector : MonoBehaviour
{
	[SerializeField]
	private UnityEvent onPlayerEnter;

	[SerializeField]
	private UnityEvent onPlayerExit;

	[SerializeField]
	private LayerMask playerLayer;

	private void OnTriggerEnter(Collider other)
	{
		// Example: layer 8 is mask bit 256, and the event fires only if that bit is set.
		if ((playerLayer.value & (1 << other.gameObject.layer)) > 0)
		{
			onPlayerEnter.Invoke();
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if ((playerLayer.value & (1 << other.gameObject.layer)) > 0)
		{
			onPlayerExit.Invoke();
		}
	}
}
