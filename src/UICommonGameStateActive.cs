/*
 * Shows or hides its GameObject by game state, hiding it in any state whose flag is set in
 * invalidGameStates. It subscribes to GameStateManager at Start, applies the current state at
 * once, and unsubscribes on destroy. OnEnable hides it again if the last state seen was invalid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UICommonGameStateActive : MonoBehaviour
{
	/// <summary>
	/// Flags combine: ChannelStream | TakePhoto, value 6, hides the object in both states.
	/// </summary>
	[Flags]
	public enum InvalidGameStates
	{
		HeartScene = 1,
		TakePhoto = 2,
		ChannelStream = 4,
		CaptureVideoPoses = 8,
		ChangeScene = 0x10
	}

	[SerializeField]
	private InvalidGameStates invalidGameStates;

	private bool isInit;

	private bool isValidState;

	private static Dictionary<string, InvalidGameStates> invalidStates = new Dictionary<string, InvalidGameStates>
	{
		{ "GameStateHeartScene", InvalidGameStates.HeartScene },
		{ "GameStateTakePhoto", InvalidGameStates.TakePhoto },
		{ "GameStateChannelStream", InvalidGameStates.ChannelStream },
		{ "GameStateCaptureVideoPoses", InvalidGameStates.CaptureVideoPoses },
		{ "GameStateChangeScene", InvalidGameStates.ChangeScene }
	};

	private void Start()
	{
		Setup();
	}

	private void OnDestroy()
	{
		Unsetup();
	}

	private void OnEnable()
	{
		CheckActiveGO();
	}

	private bool IsValid(string gameStateName)
	{
		// Names missing from the table are always valid. Example: flags 12 with
		// GameStateCaptureVideoPoses finds flag 8 set and returns false.
		if (invalidStates.TryGetValue(gameStateName, out var value) && invalidGameStates.HasFlag(value))
		{
			return false;
		}
		return true;
	}

	private void OnGameStateChange(GameStateBase gameState)
	{
		isValidState = IsValid(gameState.name);
		// Unsubscribing happens in OnDestroy rather than OnDisable, so a hidden object still hears
		// later changes and can turn itself back on.
		base.gameObject.SetActive(isValidState);
	}

	private void Setup()
	{
		if (ManagerSingleton<GameStateManager>.get != null)
		{
			isInit = true;
			ManagerSingleton<GameStateManager>.get.OnGameStateChanged += OnGameStateChange;
			OnGameStateChange(ManagerSingleton<GameStateManager>.get.currentState);
		}
		else
		{
			isInit = false;
		}
	}

	private void Unsetup()
	{
		if (isInit && ManagerSingleton<GameStateManager>.get != null)
		{
			ManagerSingleton<GameStateManager>.get.OnGameStateChanged -= OnGameStateChange;
		}
	}

	private void CheckActiveGO()
	{
		// Before Setup has run, or without a manager, isInit is false and the object is left as it
		// is.
		if (isInit && !isValidState)
		{
			base.gameObject.SetActive(value: false);
		}
	}
}
