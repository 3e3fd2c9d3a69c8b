/*
 * Capture entry point that loads its setup into the shared videoData of the
 * GameStateCaptureVideoPrepare state and then picks where to go. On entry it applies the player
 * animation override, moves anchored VOD cameras, sends the drone off screen and plays the passive
 * poses. It resets videoData, fills it with this asset's screenplays and poses, applies forced
 * trends, and adds trends from items equipped in the configured inventory space. It then routes
 * control: to GameStateIdle if the drone cannot record (unless a one-shot bypass was set), to the
 * storage state if the drone has free memory and a storage state is named, otherwise to the
 * prepare state after one second. When the drone memory is full it goes to GameStateIdle and
 * queues an error notification.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Game States/Capturable")]
public class GameStateCapturable : GameStateBase
{
	[SerializeField]
	private List<Screenplay> screenplays;

	[GameStateName("GameStateUIInventory")]
	[SerializeField]
	private string gameStateStorage;

	[SerializeField]
	private AnimationDefinition pPosePlaying;

	[SerializeField]
	private AnimationDefinition pPoseGreatScore;

	[SerializeField]
	private AnimationDefinition pPoseGoodScore;

	[SerializeField]
	private AnimationDefinition pPoseBadScore;

	[SerializeField]
	private AnimationDefinition pPosePasive;

	[SerializeField]
	private AnimationDefinition pPostPlayerStartTarget;

	[SerializeField]
	private InventorySpace EquipmentInventorySpace;

	[SerializeField]
	private InventoryItemType EquipmentInventoryItemType;

	[SerializeField]
	private bool ignoreScreenplayRequeriments;

	[SerializeField]
	private AnimationDefinition pPoseTargetIdle;

	[SerializeField]
	private AnimationDefinition pPoseTargetThink;

	[SerializeField]
	private AnimationDefinition pPoseTargetBye;

	[SerializeField]
	private PlayerAnimOverrider playerAnimOverrider;

	/// <summary>
	/// Returns every configured screenplay, with no filtering.
	/// </summary>
	public List<Screenplay> GetActiveScreenplays()
	{
		return GetScreenplays();
	}

	/// <summary>
	/// Builds a new list on each call, so callers can change the result without touching the
	/// serialized list.
	/// </summary>
	public List<Screenplay> GetScreenplays()
	{
		List<Screenplay> screenplayList = new List<Screenplay>();
		foreach (Screenplay screenplay in screenplays)
		{
			screenplayList.Add(screenplay);
		}
		return screenplayList;
	}

	public override void OnEnterImpl()
	{
		playerAnimOverrider.Override();
		if (ManagerSingleton<PlayerManager>.instance.CharacterBase.isAnchored && ManagerSingleton<PlayerManager>.instance.CharacterBase.currentPositionAnchor != null)
		{
			ManagerSingleton<PlayerManager>.instance.CharacterBase.currentPositionAnchor.ApplyVODCameras();
		}
		Dron dron = DataManager.instance.drone.GetDrone();
		if ((bool)dron)
		{
			dron.MoveOutScreen();
		}
		GameStateCaptureVideoPrepare gameState = ManagerSingleton<GameStateManager>.instance.GetGameState<GameStateCaptureVideoPrepare>("GameStateCaptureVideoPrepare");
		PlayPasivePose();
		// videoData is cleared before anything is written, so values from an earlier capture do
		// not carry over into this one.
		gameState.videoData.Reset();
		gameState.videoData.entryGameState = this;
		gameState.videoData.screenplays = GetActiveScreenplays();
		gameState.videoData.ignoreScreenplayRequeriments = ignoreScreenplayRequeriments;
		gameState.videoData.pPosePlaying = pPosePlaying;
		gameState.videoData.pPoseGreatScore = pPoseGreatScore;
		gameState.videoData.pPoseGoodScore = pPoseGoodScore;
		gameState.videoData.pPoseBadScore = pPoseBadScore;
		gameState.videoData.pPostPlayerStartTarget = pPostPlayerStartTarget;
		gameState.videoData.pPoseTargetIdle = pPoseTargetIdle;
		gameState.videoData.pPoseTargetThink = pPoseTargetThink;
		gameState.videoData.pPoseTargetBye = pPoseTargetBye;
		// Forced trends are applied before the equipment trends below are added.
		gameState.videoData.ApplyForcedTrends();
		// With type None, equipment adds no trends. Each equipped item found in the item table
		// adds up to three trends; an item with trend_0 A, trend_1 None and trend_2 B adds A and
		// B.
		if (EquipmentInventoryItemType != InventoryItemType.None)
		{
			DataManager.instance.inventory.GetInventoryByType(EquipmentInventorySpace, EquipmentInventoryItemType).ForEach(delegate(DB.Inventory st)
			{
				DB.ItemData equippedItem = DataManager.instance.db.ItemData.GetByID(st.id_item);
				if (equippedItem != null)
				{
					if (equippedItem.trend_0 != TrendName.None)
					{
						gameState.videoData.AddTrend(equippedItem.trend_0);
					}
					if (equippedItem.trend_1 != TrendName.None)
					{
						gameState.videoData.AddTrend(equippedItem.trend_1);
					}
					if (equippedItem.trend_2 != TrendName.None)
					{
						gameState.videoData.AddTrend(equippedItem.trend_2);
					}
				}
			});
		}
		// The bypass flag is read and then cleared at once, so it applies to this entry only and
		// must be set again before the next one.
		bool ignoreDroneFeatures = gameState.videoData.ignoreDroneFeatures;
		gameState.videoData.ignoreDroneFeatures = false;
		if (!ignoreDroneFeatures && !DataManager.instance.drone.CanRecord())
		{
			ManagerSingleton<GameStateManager>.instance.ChangeGameState("GameStateIdle");
		}
		else if (DataManager.instance.drone.DroneFreeMemory > 0)
		{
			// The literal "None" counts as no storage state, the same as an empty name.
			if (!string.IsNullOrEmpty(gameStateStorage) && gameStateStorage != "None")
			{
				GameStateUIStorage storageState = ManagerSingleton<GameStateManager>.instance.GetGameState<GameStateUIStorage>(gameStateStorage);
				if (storageState != null)
				{
					// The channel is set on the storage state before the switch, so it is already
					// in place when that state is entered.
					storageState.channelType = ChannelType.utube;
				}
				ManagerSingleton<GameStateManager>.instance.ChangeGameState(gameStateStorage);
			}
			else
			{
				// The switch to the prepare state runs one second later, as a coroutine on the
				// shared controller.
				NorsatixController.Instance.StartCoroutine(Utils.DelayedFunction(delegate
				{
					ManagerSingleton<GameStateManager>.instance.ChangeGameState("GameStateCaptureVideoPrepare");
				}, 1f));
			}
		}
		else
		{
			ManagerSingleton<GameStateManager>.instance.ChangeGameState("GameStateIdle");
			// The error notification expires one unit after the current TimeManager time.
			ManagerSingleton<NotificationManager>.instance.AddNotification(new DB.Notification
			{
				expiry_date = ManagerSingleton<TimeManager>.instance.Time.Value + 1f,
				extra_data = "",
				notification_queue = NotificationQueueType.GameError,
				text = "_error_message_drone_full"
			});
		}
	}

	/// <summary>
	/// Cross-fades the player into the passive pose over 0.5 s at the pose's start time. It also
	/// plays the target idle pose on the target character held by the poses state, if that state
	/// has one.
	/// </summary>
	private void PlayPasivePose()
	{
		if (pPosePasive != null && pPosePasive.animation != null && pPosePasive.animation != "")
		{
			ManagerSingleton<PlayerManager>.instance.CharacterBase.animator.CrossFadeInFixedTime(pPosePasive.animation, 0.5f, -1, pPosePasive.startTime);
		}
		if (pPoseTargetIdle != null && pPoseTargetIdle.animation != null && pPoseTargetIdle.animation != "")
		{
			GameStateCaptureVideoPoses gameState = ManagerSingleton<GameStateManager>.instance.GetGameState<GameStateCaptureVideoPoses>("GameStateCaptureVideoPoses");
			if (gameState != null && gameState.targetCharacterBase != null)
			{
				pPoseTargetIdle.ReplaceAnimatorAndPlay(gameState.targetCharacterBase.animator, gameState.targetCharacterBase.characterSex);
			}
		}
	}

	public override void OnUpdateImpl()
	{
	}

	public override void OnExitImpl()
	{
	}
}
