/*
 * Swaps a monitor's screen materials to shared UI content while a monitor event for its screenID
 * is active, then restores them. InitImpl caches each renderer's material and subscribes to the
 * UIManager start and end events. OnBroadcast routes each event to the start or end handler.
 * OnDestroy unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonitorScreen : NorsatixInitializer, IGameEventListener
{
	public MonitorScreenID screenID;

	public float initialFOV = 90f;

	public float finalFOV = 60f;

	public Vector3 cameraPositionOffset = Vector3.zero;

	public Vector3 cameraRotationOffset = Vector3.zero;

	public float startFOV = 70f;

	public float endFOV = 50f;

	public float returnFOV = 65f;

	public List<Renderer> screenRenderers;

	private List<Material> screenMaterial;

	private bool isListening;

	private bool isDestroyed;

	protected override void InitImpl()
	{
		if (isDestroyed)
		{
			return;
		}
		// Keeps a null entry for a missing renderer or material, so indices stay aligned with
		// screenRenderers.
		screenMaterial = new List<Material>();
		for (int i = 0; i < screenRenderers.Count; i++)
		{
			Renderer renderer = screenRenderers[i];
			if ((bool)renderer && (bool)renderer.material)
			{
				screenMaterial.Add(renderer.material);
			}
			else
			{
				screenMaterial.Add(null);
			}
		}
		if (ManagerSingleton<UIManager>.get != null)
		{
			ManagerSingleton<UIManager>.get.monitorScreens.startScreenMonitorEvent.AddListener(this);
			ManagerSingleton<UIManager>.get.monitorScreens.endScreenMonitorEvent.AddListener(this);
			isListening = true;
		}
	}

	protected override void OnDestroy()
	{
		// Set first, so an InitImpl that runs after destruction does not subscribe again.
		isDestroyed = true;
		if (ManagerSingleton<UIManager>.get != null && isListening)
		{
			isListening = false;
			ManagerSingleton<UIManager>.get.monitorScreens.startScreenMonitorEvent.RemoveListener(this);
			ManagerSingleton<UIManager>.get.monitorScreens.endScreenMonitorEvent.RemoveListener(this);
		}
	}

	private void OnStartShowScreen()
	{
		for (int i = 0; i < screenRenderers.Count; i++)
		{
			if (screenRenderers[i] != null)
			{
				screenRenderers[i].material = ManagerSingleton<UIManager>.get.monitorScreens.screenContentMaterial;
			}
		}
	}

	private void OnEndShowScreen()
	{
		for (int i = 0; i < screenRenderers.Count; i++)
		{
			if (screenRenderers[i] != null && i < screenMaterial.Count)
			{
				screenRenderers[i].material = screenMaterial[i];
			}
		}
	}

	public void OnBroadcast(GameEventData data)
	{
		// Only the start event checks screenID. Any other event restores materials on every
		// monitor, whatever its id.
		if (data.GetEvent() == ManagerSingleton<UIManager>.get.monitorScreens.startScreenMonitorEvent)
		{
			if (((MonitorScreenEventData)(object)data).screenID == screenID)
			{
				OnStartShowScreen();
			}
		}
		else
		{
			OnEndShowScreen();
		}
	}

	public string GetObjectName()
	{
		return base.name;
	}
}
