/*
 * A trigger area that detaches the drone while the player is inside and reattaches it on exit,
 * skipped when stealth mode is unlocked and notRestrictedIfStealthMode is set. After
 * NorsatixController initialises, every game-state change re-applies the detach while the player
 * is still inside.
 */
using MelroTia;
using UnityEngine;
using Cinemachine;

public class DroneRestrictedArea : Interactive
{
	[SerializeField] private bool notRestrictedIfStealthMode = true;
	[SerializeField] private bool canRecordInTheArea;
	
	public override void Init()
	{
		if (NorsatixController.Instance.IsInitialized)
			AddCallback();
		else
			NorsatixController.Instance.OnInitialized += AddCallback;
	}
	
	private void AddCallback()
	{
		// Unsubscribed first so the game-state hook is added only once.
		NorsatixController.Instance.OnInitialized -= AddCallback;
		ManagerSingleton<GameStateManager>.get.OnGameStateChanged += CheckState;
	}
	
	private void OnDestroy()
	{
		// Both subscriptions are removed, with null checks in case the managers are gone first.
		if (NorsatixController.Instance != null)
			NorsatixController.Instance.OnInitialized -= AddCallback;

		if(ManagerSingleton<GameStateManager>.get != null)
			ManagerSingleton<GameStateManager>.get.OnGameStateChanged -= CheckState;
	}

	void CheckState(GameStateBase gameStateBase)
	{
		if (State == EState.In)
			OnEnter();
	}

	public override void OnEnter(System.Action completed = null)
	{
		if(notRestrictedIfStealthMode && ManagerSingleton<DataManager>.get.drone.IsFeatureUnlocked(DroneFeature.StealthMode))
			return;
		
		var dron = ManagerSingleton<DataManager>.get.drone.GetDrone();
		if (dron != null)
		{
			// canRecordInTheArea becomes the drone's canRecordDetached, which MoveInScreen reads
			// when placing the drone.
			dron.SetDetachedMode(true, canRecordInTheArea);
		}
	}

	public override void OnExit(System.Action completed = null)
	{
		var dron = ManagerSingleton<DataManager>.get.drone.GetDrone();
		if (dron != null)
		{
			// Reattaches on every exit, even when the stealth check skipped the detach.
			dron.SetDetachedMode(false);
		}
	}

	public override void OnExecute(System.Action completed = null)
	{
	}
}
