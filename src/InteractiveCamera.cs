/*
 * Swaps to a dedicated Cinemachine virtual camera while the player is inside this interactive. The
 * camera is hidden at Init, set to follow and look at the player and activated on enter, and
 * deactivated on exit.
 */
using System;
using Cinemachine;
using UnityEngine;

public class InteractiveCamera : Interactive
{
	[Space]
	[SerializeField]
	private CinemachineVirtualCamera customCamera;

	public override void Init()
	{
		customCamera.gameObject.SetActive(value: false);
	}

	public override void OnEnter(Action completed = null)
	{
		OnExecute();
	}

	public override void OnExecute(Action completed = null)
	{
		CameraManager.get.SetupCamera(customCamera, ManagerSingleton<SpawnerManager>.get.Player.transform, ManagerSingleton<SpawnerManager>.get.Player.transform);
		customCamera.gameObject.SetActive(value: true);
	}

	public override void OnExit(Action completed = null)
	{
		customCamera.gameObject.SetActive(value: false);
	}
}
