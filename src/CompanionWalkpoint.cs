/*
 * Keeps an NPC who lives with the player at home and moves it between furniture anchors.
 * MoveToWalkpoint adopts the NPC and locks it under this component's hash code. The eventHour
 * broadcast may then send it to a random free anchor, send it to the bed during sleep time, or
 * release it once its active calendar changes. House editing stops and hides the companion; when
 * editing ends, the component takes the new anchor list and teleports or resumes it. The flags
 * isMoving, isUnlocking, isInteracting and isWaittingAnchor decide which of these steps may run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelroTia;
using MelroTia.Paths;
using DB;

public class CompanionWalkpoint : BaseVirtualWalkpoint, IGameEventListener
{
	[SerializeField]
	TimeEvent eventHour;
	[SerializeField]
	StoryNPCController companion;
	[SerializeField]
	PathCalendar homeCalendar;
	/// <summary>
	/// Lock key for the NPC and for its forced moves, taken from GetHashCode in OnEnable.
	/// </summary>
	int hashCode;
	[SerializeField]
	float baseChancesChangePos;
	[SerializeField]
	float extraChancesChangePos;
	/// <summary>
	/// Probability, compared with a uniform 0..1 roll, that an hourly event moves the companion. It
	/// resets to baseChancesChangePos on arrival and grows by extraChancesChangePos after each
	/// roll; with base 0.2 and extra 0.1, successive rolls use 0.2, 0.3, 0.4.
	/// </summary>
	[SerializeField]
	float chancesChangePos;
	[SerializeField]
	PositionAnchor targetPos;
	[SerializeField]
	List<PositionAnchorHome> posAnchorsHome;
	[SerializeField]
	bool isActive;
	/// <summary>
	/// Set once the NPC is locked and its interactions are redirected here; cleared by
	/// UnlockCompanion.
	/// </summary>
	[SerializeField]
	bool isInit;
	[SerializeField]
	bool isMoving;
	[SerializeField]
	bool isUnlocking;
	[SerializeField]
	bool isInteracting;
	[SerializeField]
	bool isWaittingAnchor;
	[SerializeField]
	TimeFrame sleepTime;
	[SerializeField]
	PositionAnchor bedPos;


	/// <summary>
	/// Handles kept so StopCoroutines can cancel pending waits before a new move starts.
	/// </summary>
	IEnumerator waitAnchor;
	IEnumerator waitMove;
	IkControl companionIK;
	float waitMoveTime;
	/// <summary>
	/// Unity calls Start only once, so from the second enable on OnEnable calls it again to restore
	/// the game-state subscription that OnDisable removes.
	/// </summary>
	bool hasStarted;

	private void OnEnable()
	{
		if (hasStarted)
			Start();
		hashCode = GetHashCode();
		this.chancesChangePos = this.baseChancesChangePos;
		if (this.eventHour != null)
			this.eventHour.AddListener(this);

		HouseEditor.onStartEdition += OnStartEdition;
		HouseEditor.OnEndEdition += OnEndEdition;
	}

	private void Start()
	{
		hasStarted = true;
		if (NorsatixController.Instance.IsInitialized)
			SubscribeStateManagerChange();
		else
			NorsatixController.Instance.OnInitialized += SubscribeStateManagerChange;
	}

	private void OnDisable()
	{
		if (this.eventHour != null)
			this.eventHour.RemoveListener(this);
		HouseEditor.onStartEdition -= OnStartEdition;
		HouseEditor.OnEndEdition -= OnEndEdition;
		if (ManagerSingleton<GameStateManager>.Get != null)
		{
			ManagerSingleton<GameStateManager>.Get.GameStateChangedEvent.RemoveListener(this);
		}
		NorsatixController.Instance.OnInitialized -= SubscribeStateManagerChange;
		// Disabling releases the NPC so it is not left locked under this key.
		if (companion)
			UnlockCompanion();
	}

	void OnEndEdition(List<PositionAnchorHome> positionAnchors)
	{
		posAnchorsHome = positionAnchors;
		// The bed anchor comes from the workbench-bed entry of the new layout.
		bedPos = posAnchorsHome.Find(p => p.type == FurnitureItemType.WorkbenchBed).posAnchor;
		isActive = true;
		if (companion)
		{
			// Not yet initialised: start with a teleport. Unlocking or calendar changed: release
			// the NPC. Target kept in the new layout: teleport unless the NPC already occupies it.
			// Otherwise pick a new target and teleport.
			if (!isInit) InitCompanion(true);
			else if (isUnlocking || HasToUnlock()) UnlockCompanion();
			else
			{
				if (posAnchorsHome.FindIndex(p => p.posAnchor == targetPos) != -1)
				{
					if (!IsInTarget()) Teleport();
					else ResumeAnchor();
				}
				else
				{
					UpdateTarget();
					Teleport();
				}
			}
		}
	}

	/// <summary>
	/// Shows the character again after ForceStopCompanion hid its animator, then snaps it to the
	/// anchor pose and plays the anchor's animation.
	/// </summary>
	void ResumeAnchor()
	{
		companion.CharBase.animator.gameObject.SetActive(true);
		companion.CharBase.VanishOrShow(false, true, null);
		companion.CharBase.transform.position = targetPos.GetPosition();
		companion.CharBase.transform.rotation = targetPos.GetRotation();
		companion.CharBase.animator.transform.localPosition = Vector3.zero;
		companion.CharBase.animator.transform.localRotation = Quaternion.identity;
		companion.CharBase.animator.Play(targetPos.animation.animation);
	}

	void OnStartEdition()
	{
		isActive = false;
		if (companion)
		{
			ForceStopCompanion();
		}
	}

	/// <summary>
	/// Hides the animator object; ResumeAnchor or Teleport brings the companion back after editing.
	/// </summary>
	void ForceStopCompanion()
	{
		StopCoroutines();
		companion.StopAllCoroutines();
		companion.SetLookAt(null);
		SetCompanionLookAtToNull();
		isInteracting = false;
		isMoving = false;
		if (targetPos)
			targetPos.StopAllCoroutines();
		companion.CharBase.animator.gameObject.SetActive(false);
	}

	void SubscribeStateManagerChange()
	{
		if (ManagerSingleton<GameStateManager>.Get != null)
		{
			ManagerSingleton<GameStateManager>.Get.GameStateChangedEvent.AddListener(this);
		}
		// Removes itself so it runs only once, whether it was called directly or through the
		// event.
		NorsatixController.Instance.OnInitialized -= SubscribeStateManagerChange;
	}

	/// <summary>
	/// Entering photo mode is handled as the start of an interaction, and leaving it as the end.
	/// </summary>
	void CheckIfEnteredPhotoMode()
	{
		if (companion != null)
		{
			if (ManagerSingleton<GameStateManager>.Get.currentState is GameStateTakePhoto)
			{
				InteractCompanionEnter();
			}
			else if (ManagerSingleton<GameStateManager>.Get.previousState is GameStateTakePhoto)
			{
				InteractCompanionExit();
			}
		}
	}


	public override void MoveToWalkpoint(StoryNPCController npc, bool applyAnchorPosition, Action onFinish)
	{
		OnCompanionArrivesHome(npc);
	}

	/// <summary>
	/// Accepts the NPC only when no companion is held and it lives with the player. The calendar
	/// active now is stored so HasToUnlock can detect a change. Setup waits for OnEndEdition while
	/// isActive is false.
	/// </summary>
	void OnCompanionArrivesHome(StoryNPCController npc)
	{
		if (companion == null && IsValidWalkPoint(npc.youtuberID))
		{
			companion = npc;
			companion.CharBase.ForceStopDistance(.4f);
			companionIK = companion.CharBase.animator.GetComponent<IkControl>();
			homeCalendar = companion.Walk.GetActiveCalendar();
			if (isActive)
				InitCompanion(false);
		}
	}

	/// <summary>
	/// When already initialised, this only checks for unlocking. Otherwise it locks the NPC, routes
	/// its interactions here and picks a target. The teleport path is used after editing; otherwise
	/// the NPC warps to the source walk point and then walks.
	/// </summary>
	void InitCompanion(bool teleport)
	{
		if (isInit && CheckUnlockCompanion()) return;

		if (companion && !isInit)
		{
			isInit = true;
			waitMoveTime = StoryNPCController.WAIT_TIME_ON_INTERACT_EXIT;
			companion.LockStoryNPC(hashCode);
			companion.SetInteractionsOverwritter(InteractCompanionEnter, InteractCompanionExit);
			UpdateTarget();
			if (targetPos)
			{
				if (teleport)
				{
					ForceStopCompanion();
					Teleport();
				}
				else
				{
					if (!isMoving && !isUnlocking)
						companion.WarpToPosition(_walkpointSource.transform.position,
						_walkpointSource.transform.rotation,
						() => Move());
				}
			}
		}
	}

	void InteractCompanionEnter()
	{
		StopCoroutines();
		if (!isUnlocking)
		{
			isInteracting = true;
			if (companion)
			{
				if (IsInTarget())
				{
					EnableInteractions(false);
					StartWaitMove();
				}
				// Evaluated again rather than as an else, so it sees any target change that
				// StartWaitMove made.
				if (!IsInTarget())
				{
					EnableInteractions(true);
					companion.InteractionEnter();
				}
			}
		}
	}

	void InteractCompanionExit()
	{
		StopCoroutines();
		if (companion && !isUnlocking && !IsInTarget())
		{
			EnableInteractions(true);
			companion.InteractionExit();
			StartWaitMove();
		}
		isInteracting = false;
	}

	/// <summary>
	/// Scans from a random start and wraps with modulo; with 4 anchors and start 2 it checks 2, 3,
	/// 0, 1. It returns the first free anchor that is neither the bed nor the current target.
	/// During sleep time, or when none is found, it falls back to the bed if that is free, and
	/// otherwise returns null.
	/// </summary>
	PositionAnchor GetRandTarget()
	{
		if (!HasToSleep() && posAnchorsHome != null)
		{
			int itemsCount = posAnchorsHome.Count;
			if (itemsCount > 0)
			{
				int randIndex = UnityEngine.Random.Range(0, itemsCount);
				for (int i = 0; i < itemsCount; i++)
				{
					int indexShift = (randIndex + i) % itemsCount;
					PositionAnchorHome itemHome = posAnchorsHome[indexShift];
					if (itemHome.type != FurnitureItemType.WorkbenchBed)
					{
						if (itemHome.posAnchor != targetPos)
						{
							if (!itemHome.posAnchor.IsOccupied())
								return itemHome.posAnchor;
						}
					}
				}
			}
		}
		if (bedPos && !bedPos.IsOccupied()) return bedPos;

		return null;
	}

	void Move()
	{
		// isMoving stops a second move from starting while one is running.
		if (targetPos && companion && !isMoving && !isUnlocking)
		{
			isMoving = true;
			CheckEnableInteractions(false);
			companion.Walk.ForceMoveNPC(hashCode, targetPos.transform.position, targetPos.transform.rotation, () =>
			{
				if (!isInteracting)
				{
					// The NPC steps into the anchor only if it is not interacting, stopped within
					// 1.5 units, and the anchor is free; any other outcome retries after a wait.
					if (Vector3.Distance(targetPos.transform.position, companion.transform.position) < 1.5f)
					{
						if (!IsTargetOccupied())
						{
							// Started before the anchor step, so WaitAnchor picks a new target if
							// OnArrivePos has not run by the time the wait ends.
							StartWaitAnchor();

							companion.CharBase.MoveToPositionAnchor(targetPos, () => 
							{ 
								CheckEnableInteractions(true);
								OnArrivePos();
							});
						}
						else StartWaitMove();
					}
					else StartWaitMove();
				}
				else StartWaitMove();
			});
		}
	}

	private void Teleport()
	{
		if (targetPos && companion)
		{
			StopCoroutines();
			isMoving = true;
			CheckEnableInteractions(false);
			// The warp is deferred through Utils.DelayedFunction; on arrival the anchor is
			// recorded as the character's current one.
			StartCoroutine(Utils.DelayedFunction(() =>
			{
				companion.WarpToWalkpoint(targetPos.WalkPoint, true,
					() => 
					{
						CheckEnableInteractions(true);
						OnArrivePos(ResumeAnchor);
						companion.CharBase.currentPositionAnchor = targetPos;
					});
			}));
		}
	}

	private void OnArrivePos(Action onArrive = null)
	{
		isWaittingAnchor = false;
		isMoving = false;
		chancesChangePos = baseChancesChangePos;
		onArrive?.Invoke();
	}

	private void StartWaitAnchor()
	{
		isWaittingAnchor = true;
		if (waitAnchor != null) StopCoroutine(waitAnchor);
		waitAnchor = WaitAnchor();
		StartCoroutine(waitAnchor);
	}

	IEnumerator WaitAnchor()
	{
		// The wait repeats while another key holds the NPC lock.
		do
		{
			yield return Yielder.Seconds(waitMoveTime, "CompanionWalkpoint");
		} while (companion != null && companion.IsLockedExcept(hashCode));
		if (isMoving && isWaittingAnchor && !isUnlocking && companion)
		{
			waitMove = null;
			isMoving = false;
			isWaittingAnchor = false;
			UpdateTarget();
			Move();
		}
	}

	void StartWaitMove()
	{
		StopCoroutines();
		waitMove = WaitMove();
		// A taken or missing target is replaced before waiting.
		if (IsTargetOccupied()) UpdateTarget();
		StartCoroutine(waitMove);
	}

	IEnumerator WaitMove()
	{
		do
		{
			yield return Yielder.Seconds(waitMoveTime, "CompanionWalkpoint");
		}
		while (companion != null && companion.IsLockedExcept(hashCode));
		if (!isUnlocking && companion)
		{
			waitMove = null;
			isMoving = false;
			isWaittingAnchor = false;
			if (IsTargetOccupied())
				UpdateTarget();
			Move();
		}
	}

	void CheckEnableInteractions(bool includeBedChecking)
	{
		// With false, interactions are always enabled. With true, they are disabled only while the
		// companion lies in the bed.
		bool enable = !includeBedChecking || !(targetPos == bedPos && IsInTarget());
		EnableInteractions(enable);
	}

	void EnableInteractions(bool enable)
	{
		companionIK.enabled = enable;
		companion.CharBase.interactive.enabled = enable;
	}

	void CheckChangeRandPos()
	{
		if (companion && !isMoving && !isUnlocking)
		{
			bool change = chancesChangePos > UnityEngine.Random.Range(0.0f, 1.0f);
			// The chance grows after every roll, whether or not the companion moves.
			chancesChangePos += extraChancesChangePos;
			if (change)
			{
				ChangeRandPos();

			}
		}
	}

	void UpdateTarget()
	{
		if (targetPos != null)
		{
			// Releases the old anchor before choosing, so the result may be null when nothing is
			// free.
			targetPos.RemoveOccupant();
		}
		targetPos = GetRandTarget();
	}

	bool ChangeRandPos()
	{
		UpdateTarget();
		if (targetPos)
		{
			Move();
			return true;
		}
		return false;
	}

	/// <summary>
	/// During sleep time, redirects an idle companion to a free bed. It returns true when the
	/// target is the bed, which makes OnBroadcast skip the random move.
	/// </summary>
	bool CheckBedTime()
	{
		if (HasToSleep())
		{
			if (targetPos != bedPos && companion && !isMoving && bedPos && !bedPos.IsOccupied())
			{
				targetPos = bedPos;
				Move();
			}

			SetCompanionLookAtToNull();

			return targetPos == bedPos;
		}
		return false;
	}

	void SetCompanionLookAtToNull()
	{
		companion.SetFaceLookAt(null);
	}

	bool HasToSleep()
	{
		return companion && !isUnlocking && bedPos && sleepTime.IsActiveIn(ManagerSingleton<TimeManager>.Get.Time);
	}

	bool IsInTarget()
	{
		return companion != null && targetPos != null && targetPos.IsOccupiedBy(companion.gameObject);
	}

	bool IsPlayerInTarget()
	{
		return targetPos != null && targetPos.IsOccupiedBy(ManagerSingleton<PlayerManager>.Get.Player);
	}

	bool IsTargetOccupied()
	{
		// A null target counts as occupied, so callers choose a new one.
		return targetPos == null || targetPos.IsOccupied();
	}


	/// <summary>
	/// Walks the NPC back to the source point facing 180° yaw and releases it there. It returns
	/// true while unlocking so callers skip their other work.
	/// </summary>
	bool CheckUnlockCompanion()
	{
		if (isUnlocking) return true;
		if (HasToUnlock())
		{
			isUnlocking = true;
			isMoving = true;
			EnableInteractions(false);
			StopCoroutines();
			companion.Walk.ForceMoveNPC(hashCode, _walkpointSource.transform.position, Quaternion.Euler(0, 180, 0), () =>
			{
				UnlockCompanion();
			});
			return true;
		}
		return false;
	}

	/// <summary>
	/// Clears all state even with no companion, so the component can adopt another NPC.
	/// </summary>
	void UnlockCompanion()
	{
		if (companion)
		{
			companion.CharBase.RestoreStopDistance();
			companion.RemoveInteractionsOverwritter();
			companion.UnlockStoryNPC(hashCode, false, true);
			EnableInteractions(true);
			if (ManagerSingleton<PlayerManager>.Get != null && ManagerSingleton<PlayerManager>.Get.IK != null)
			{
				ManagerSingleton<PlayerManager>.Get.IK.SetTargetLookAt(null);
			}
		}

		StopCoroutines();
		targetPos = null;
		isInteracting = false;
		isMoving = false;
		isUnlocking = false;
		isInit = false;
		isWaittingAnchor = false;

		companion = null;
		homeCalendar = null;
		bedPos = null;
	}

	bool HasToUnlock()
	{
		// True once the NPC's active calendar differs from the one stored on adoption.
		return companion && homeCalendar != companion.Walk.GetActiveCalendar();
	}


	void StopCoroutines()
	{
		if (waitMove != null) StopCoroutine(waitMove);
		if (waitAnchor != null) StopCoroutine(waitAnchor);
	}

	#region Gamestate event callback
	public void OnBroadcast(GameEventData eventData)
	{
		//Event hour
		if (isActive && !isUnlocking && !isInteracting && companion
			&& eventHour == eventData.GetEvent() && !CheckUnlockCompanion() && !CheckBedTime())
		{
			CheckChangeRandPos();
		}

		if (ManagerSingleton<GameStateManager>.Get != null &&
			eventData.GetEvent() == ManagerSingleton<GameStateManager>.Get.GameStateChangedEvent)
		{
			CheckIfEnteredPhotoMode();
		}
	}

	public string GetObjectName()
	{
		return name;
	}
	#endregion

	public override bool IsValidWalkPoint(YoutuberID id)
	{
		DB.Youtuber youtuber = ManagerSingleton<DataManager>.Get.db.Youtuber.GetByID(id);

		if (youtuber == null) return false;
		return youtuber.living_with_player;
	}

	/// <summary>
	/// Every ID gets the same source walk point.
	/// </summary>
	public override WalkPoint GetWalkPoint(YoutuberID id)
	{
		return _walkpointSource;
	}
}
