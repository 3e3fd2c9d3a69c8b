/*
 * Keeps a sound-emitting object tracking the player along selected axes within fixed bounds, and
 * pauses its AudioSource when the loading screen appears. InitImpl caches components, subscribes
 * to the loading event and sets ready, which gates both Update and the pause handler; OnDestroy
 * removes the subscription.
 */
using UnityEngine;
using MelroTia.UI;

public class AudioSourcePlayerFollower : NorsatixInitializer
{
	[SerializeField]
	private bool axisX = false;

	[SerializeField]
	private float minX;

	[SerializeField]
	private float maxX;

	[SerializeField]
	private bool axisY = false;

	[SerializeField]
	private float minY;

	[SerializeField]
	private float maxY;

	[SerializeField]
	private bool axisZ = false;

	[SerializeField]
	private float minZ;

	[SerializeField]
	private float maxZ;

	private bool ready = false;

	private AudioSource audioSource;

	private Transform _transform;

	/// <summary>
	/// Subscribed to the loading screen's show event; does nothing before initialization or when
	/// the object has no AudioSource.
	/// </summary>
	public void OnSceneChange()
	{
		if (ready && audioSource != null)
		{
			audioSource.Pause();
		}
	}

	protected override void InitImpl()
	{
		audioSource = GetComponent<AudioSource>();
		_transform = transform;
		ready = true;
		if (UILoading.Get != null)
		{
			UILoading.Get.OnLoadingShow += OnSceneChange;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (UILoading.Get != null)
		{
			UILoading.Get.OnLoadingShow -= OnSceneChange;
		}
	}

	private void Update()
	{
		if (ready && ManagerSingleton<PlayerManager>.get != null && ManagerSingleton<PlayerManager>.get.Player != null)
		{
			// Axes left disabled keep the object's own coordinate; for example with axisX on, minX
			// -5, maxX 5 and the player at x 8, only x changes and becomes 5.
			Vector3 position = base.transform.position;
			if (axisX)
			{
				position.x = Mathf.Clamp(ManagerSingleton<PlayerManager>.get.Player.transform.position.x, minX, maxX);
			}
			if (axisY)
			{
				position.y = Mathf.Clamp(ManagerSingleton<PlayerManager>.get.Player.transform.position.y, minY, maxY);
			}
			if (axisZ)
			{
				position.z = Mathf.Clamp(ManagerSingleton<PlayerManager>.get.Player.transform.position.z, minZ, maxZ);
			}
			base.transform.position = position;
		}
	}
}
