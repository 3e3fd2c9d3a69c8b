/*
 * Marks a spot where the player can start a video recording or a stream with preset trends, items
 * and an optional NPC target. RecordVOD and StartStreaming push these into the matching prepare
 * state, load the items into its selection, and only then change game state, set started and hide
 * the recording point. OnUseEnded sets ended. PlayerExit, called directly or from
 * OnGameStateChanged, destroys the pin when started, ended and destroyAfterUse all hold, and
 * otherwise resets the flags and restores the visuals. Trend tooltips are built on OnPlayerEnter
 * and removed by HideTrends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelroTia;
using MelroTia.Manager;
using MelroTia.NPCSpawn;

public class MapPin : NorsatixInitializer
{
	[SerializeField]
	private ParticleSystem pointEffect;

	[SerializeField]
	private ParticleSystem pointWavesEffect;

	[SerializeField]
	private Animator m_anim;

	[SerializeField]
	private bool destroyAfterUse;

	[SerializeField]
	private bool avoidOnboardingDestruction;

	[SerializeField]
	private GameObject recordingPointGameObject;

	[GameStateName("GameStateCapturable")]
	[SerializeField]
	private string VODRecordGameState;

	[GameStateName("GameStateStremable")]
	[SerializeField]
	private string StreamingGameState;

	[SerializeField]
	private List<ItemID> recordingItemIDs;

	[SerializeField]
	private List<TrendName> recordingTrends;

	[SerializeField]
	private bool ignoreDroneFeatures;

	[SerializeField]
	private Screenplay forceUnlockTmpVODScreenplay;

	[SerializeField]
	private Screenplay forceUnlockTmpStreamingScreenplay;

	[SerializeField]
	private NPCSpawner targetSpawner;

	/// <summary>
	/// Set only inside the completion callback of RecordVOD or StartStreaming; together with ended
	/// it decides whether PlayerExit destroys the pin.
	/// </summary>
	private bool started;

	private bool ended;

	/// <summary>
	/// Null means no tooltips are shown; OnPlayerEnter builds the list only while it is null, and
	/// HideTrends sets it back to null.
	/// </summary>
	private List<UIWorldTooltipsTrend> tooltip;

	public void PlayerEnter()
	{
		m_anim.SetTrigger("top");
		// Particle modules are struct handles, so assigning through these locals changes the live
		// systems. The multiplier is set to an absolute 1.2 and PlayerExit divides by 1.2, so it
		// goes 1.2 to 1.0.
		ParticleSystem.SizeOverLifetimeModule sizeOverLifetime = pointEffect.sizeOverLifetime;
		ParticleSystem.SizeOverLifetimeModule wavesSizeOverLifetime = pointWavesEffect.sizeOverLifetime;
		sizeOverLifetime.sizeMultiplier = 1.2f;
		wavesSizeOverLifetime.sizeMultiplier = 1.2f;
	}

	public void OnUseEnded()
	{
		ended = true;
		if (destroyAfterUse)
		{
			DeactivateInteractAfterUse();
		}
	}

	public void OnGameStateChanged()
	{
		// Reacts only after this pin started a session and the manager went to idle straight from
		// either prepare state.
		if (started && ManagerSingleton<GameStateManager>.get.IsInIdleState && (ManagerSingleton<GameStateManager>.get.previousState.name.CompareTo("GameStateCaptureVideoPrepare") == 0 || ManagerSingleton<GameStateManager>.get.previousState.name.CompareTo("GameStatePrepareStream") == 0))
		{
			PlayerExit();
		}
	}

	private void DeactivateInteractAfterUse()
	{
		Interactive interactive = GetComponentInChildren<Interactive>();
		if (interactive != null)
		{
			ManagerSingleton<PlayerManager>.get.RestoreFromPosAnchorToWalking(null, true);
			interactive.ExitAction(null);
		}
		HideTrends();
	}

	private bool CheckDestroyAfterUse()
	{
		// All three flags must hold. Otherwise both flags reset so the next use starts clean, and
		// false lets PlayerExit restore the visuals.
		if (started && ended && destroyAfterUse)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return true;
		}
		started = false;
		ended = false;
		return false;
	}

	public void PlayerExit()
	{
		if (!CheckDestroyAfterUse())
		{
			m_anim.SetTrigger("bottom");
			ParticleSystem.SizeOverLifetimeModule sizeOverLifetime = pointEffect.sizeOverLifetime;
			ParticleSystem.SizeOverLifetimeModule wavesSizeOverLifetime = pointWavesEffect.sizeOverLifetime;
			sizeOverLifetime.sizeMultiplier /= 1.2f;
			wavesSizeOverLifetime.sizeMultiplier /= 1.2f;
			if (!recordingPointGameObject.activeSelf)
			{
				ShowRecordingPoint();
			}
		}
	}

	private void LoadSelectedItems(UIInventorySelectionData selectionData, Action _onComplete)
	{
		// With no selection or no items, the callback runs at once and synchronously, and the
		// selection is left untouched.
		if (!(selectionData != null) || recordingItemIDs == null || recordingItemIDs.Count <= 0)
		{
			if (_onComplete != null)
			{
				_onComplete();
			}
			return;
		}
		// Every load callback captures this same counter. Example: three IDs start it at 3, and
		// only the third finished load brings it to 0 and invokes _onComplete.
		int itemsPending = recordingItemIDs.Count;
		selectionData.ResetSelectedAndEvents();
		foreach (ItemID recordingItemID in recordingItemIDs)
		{
			// Each listed item becomes one unit in a fresh record with id 0.
			DB.Inventory _inventaryDB = new DB.Inventory
			{
				id = 0,
				id_item = recordingItemID.ToString(),
				amount = 1
			};
			_inventaryDB.LoadItem(delegate
			{
				selectionData.AddEventItem(_inventaryDB);
				itemsPending--;
				if (itemsPending <= 0 && _onComplete != null)
				{
					_onComplete();
				}
			});
		}
	}

	public void RecordVOD()
	{
		UIInventorySelectionData selectionData = null;
		// The prepare state is configured before the switch so it sees the forced trends, drone
		// flag and screenplay.
		GameStateCaptureVideoPrepare gameState = ManagerSingleton<GameStateManager>.get.GetGameState<GameStateCaptureVideoPrepare>("GameStateCaptureVideoPrepare");
		if (gameState != null)
		{
			gameState.videoData.ForceTrends(recordingTrends);
			selectionData = gameState.selectionData;
			gameState.videoData.ignoreDroneFeatures = ignoreDroneFeatures;
			gameState.unlockTmpScreenplay = forceUnlockTmpVODScreenplay;
		}
		if (targetSpawner != null)
		{
			GameStateCaptureVideoPoses posesState = ManagerSingleton<GameStateManager>.get.GetGameState<GameStateCaptureVideoPoses>("GameStateCaptureVideoPoses");
			if (posesState != null)
			{
				// Hands the spawner's NPC to the poses state. A null character leaves
				// targetControllerOverride as it was.
				posesState.targetCharacterBase = targetSpawner.GetNPCSpawnedCharacterBase();
				if (posesState.targetCharacterBase != null)
				{
					posesState.targetControllerOverride = posesState.targetCharacterBase.animator.runtimeAnimatorController;
				}
			}
		}
		// The state change, the started flag and hiding the recording point happen only after
		// every item has loaded.
		LoadSelectedItems(selectionData, delegate
		{
			ManagerSingleton<GameStateManager>.get.ChangeGameState(VODRecordGameState);
			started = true;
			HideRecordingPoint();
		});
	}

	/// <summary>
	/// Same flow as RecordVOD, but it feeds the stream prepare and channel-stream states and uses
	/// the streaming screenplay.
	/// </summary>
	public void StartStreaming()
	{
		UIInventorySelectionData selectionData = null;
		GameStatePrepareStream gameState = ManagerSingleton<GameStateManager>.get.GetGameState<GameStatePrepareStream>("GameStatePrepareStream");
		if (gameState != null)
		{
			gameState.videoData.ForceTrends(recordingTrends);
			selectionData = gameState.selectionData;
			gameState.videoData.ignoreDroneFeatures = ignoreDroneFeatures;
			gameState.unlockTmpScreenplay = forceUnlockTmpStreamingScreenplay;
		}
		if (targetSpawner != null)
		{
			GameStateChannelStream streamState = ManagerSingleton<GameStateManager>.get.GetGameState<GameStateChannelStream>("GameStateChannelStream");
			if (streamState != null)
			{
				streamState.targetCharacterBase = targetSpawner.GetNPCSpawnedCharacterBase();
				if (streamState.targetCharacterBase != null)
				{
					streamState.targetControllerOverride = streamState.targetCharacterBase.animator.runtimeAnimatorController;
				}
			}
		}
		LoadSelectedItems(selectionData, delegate
		{
			ManagerSingleton<GameStateManager>.get.ChangeGameState(StreamingGameState);
			started = true;
			HideRecordingPoint();
		});
	}

	private void HideRecordingPoint()
	{
		recordingPointGameObject.SetActive(false);
	}

	private void ShowRecordingPoint()
	{
		recordingPointGameObject.SetActive(true);
	}

	public void AddItemId(ItemID id)
	{
		// Skips IDs already listed, so each item is loaded once.
		if (!recordingItemIDs.Exists((ItemID x) => x == id))
		{
			recordingItemIDs.Add(id);
		}
	}

	public void ChangeVOD(string newVOD)
	{
		VODRecordGameState = newVOD;
	}

	protected override void InitImpl()
	{
		// Destroy takes effect at the end of the frame, so both checks still run and each may
		// request it.
		if (!avoidOnboardingDestruction && ManagerSingleton<TimeManager>.get.Time.Value < 2f)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		if (CheckIfTrendsAlreadyUsed())
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private bool CheckIfTrendsAlreadyUsed()
	{
		// An empty list returns false, so a pin with no trends is never removed for this reason.
		// Example: trends A and B with only A used today give false.
		if (recordingTrends.Count <= 0)
		{
			return false;
		}
		int i = 0;
		while (i < recordingTrends.Count)
		{
			if (!ManagerSingleton<DataManager>.get.trends.HasTrendBeenUsedToday(recordingTrends[i]))
			{
				return false;
			}
			i++;
		}
		return true;
	}

	public void AddTrends(TrendName[] _trends)
	{
		// Creates the list if needed and skips duplicates, so adding A and B to [A] gives [A, B].
		if (recordingTrends == null)
		{
			recordingTrends = new List<TrendName>();
		}
		for (int i = 0; i < _trends.Length; i++)
		{
			if (!recordingTrends.Contains(_trends[i]))
			{
				recordingTrends.Add(_trends[i]);
			}
		}
	}

	private void HideTrends()
	{
		if (tooltip == null)
		{
			return;
		}
		foreach (UIWorldTooltipsTrend item in tooltip)
		{
			item.Hide();
		}
		// Setting the list to null lets the next OnPlayerEnter build a fresh set.
		tooltip.Clear();
		tooltip = null;
	}

	public void OnPlayerEnter()
	{
		if (tooltip == null)
		{
			// stackIndex counts only valid trends, so tooltips stack without gaps. Example: [invalid, X,
			// Y] puts X at height 0 under key instance id + 1, and Y at 0.5 under key + 2.
			int stackIndex = 0;
			tooltip = new List<UIWorldTooltipsTrend>();
			for (int i = 0; i < recordingTrends.Count; i++)
			{
				TrendName trendName = recordingTrends[i];
				if (trendName == TrendName.None)
				{
					continue;
				}
				UIWorldTooltipsTrend worldTrend = ManagerSingleton<UIManager>.get.WorldTooltips.GetWorldTrend(GetInstanceID() + i, base.transform.position);
				worldTrend.SetTooltipTrend(base.gameObject, trendName, false);
				worldTrend.SetTooltipOffset(new Vector3(0f, stackIndex * 0.5f, 0f));
				tooltip.Add(worldTrend);
				stackIndex++;
			}
		}
	}

	public void OnPlayerExit()
	{
		if (tooltip != null)
		{
			HideTrends();
		}
	}
}
