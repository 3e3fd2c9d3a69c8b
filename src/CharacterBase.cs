/*
 * Drives a character's modes: free walking through third-person and navmesh AI controllers, being
 * pinned to position anchors, playing emotions, dances and item pickups, and fading in or out.
 * Init caches the controller components, then SetComponentsOnCosmeticChange finds the body-side
 * components (animator, visibility, hooks, item picker); that second step must be rerun whenever
 * the body object changes. DisableWalking and EnableWalking are the shared switch for the timed
 * actions: an action turns walking off, and its completion turns walking back on, which also
 * cancels any emotion and leaves any anchor. Anchor moves are serialized through isMoving and a
 * first-in-first-out queue. Asynchronous fades and anchor departures are stamped with a time
 * token, so only the latest request's callback acts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;
using MelroTia;
using MelroTia.Dialogues;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class CharacterBase : MonoBehaviour
{
	[HideInInspector]
	public InteractiveMultipleContextualCustom interactive;

	[HideInInspector]
	public PlayerVisibility playerVisibility;

	[HideInInspector]
	public Animator animator;

	[HideInInspector]
	public HooksManager hooksManager;

	[HideInInspector]
	public PlayerSoundManager soundManager;

	[HideInInspector]
	public string currentAnchorName;

	[HideInInspector]
	public bool isAnchored;

	[HideInInspector]
	public GameObject forceLookObj;

	[HideInInspector]
	public PositionAnchor currentPositionAnchor;

	[HideInInspector]
	public IkControl ikControl;

	public RuntimeAnimatorController thirdPersonControllerAnimator;

	public bool isPickingAnItem { get; private set; }

	public bool isMoving;

	public PositionAnchor desiredPositionAnchor;

	public CharacterItemsPicker itemsPicker { get; private set; }

	/// <summary>
	/// Compares by object name, so a different anchor object with the same name also matches.
	/// </summary>
	public bool IsOnAnchor(string nameAnchor)
	{
		return currentPositionAnchor != null && currentPositionAnchor.name == nameAnchor;
	}

	public ESex characterSex { get; private set; }

	public bool Initialized { get; private set; }

	[HideInInspector]
	public Action onEmotionCanceled;

	private CapsuleCollider capCollider;

	private CustomThirdPersonUserControl customThirdPersonUserControl;

	private ThirdPersonCharacter thirdPersonCharacter;

	private AICharacterControl aiCharacter;

	/// <summary>
	/// RestoreStopDistance writes back the value captured by the most recent ForceStopDistance
	/// call.
	/// </summary>
	private float stoppingDistance;

	private CharacterType characterType;

	public static string animGrounded = "Grounded";

	public static string animTired = "Tired";

	public AnimationDefinition AnimPickItemFromFloor;

	public AnimationDefinition AnimPickItemFromTable;

	public AnimationDefinition AnimDropItemToFloor;

	public AnimationDefinition AnimDropItemToTable;

	public AnimationDefinition AnimGiftItem;

	public AnimationDefinition AnimReceiveItem;

	public Action onInitialized;

	/// <summary>
	/// Must run before anything that uses the cached controllers, since ForceIAPos,
	/// ForceStopDistance and the vehicle methods dereference them without null checks. Components
	/// are cached before SetComponentsOnCosmeticChange, so Initialized and onInitialized are only
	/// set and fired once every lookup is done.
	/// </summary>
	public void Init(CharacterType charType, ESex charSex, RuntimeAnimatorController defaultAnimator = null)
	{
		characterSex = charSex;
		characterType = charType;
		capCollider = GetComponent<CapsuleCollider>();
		customThirdPersonUserControl = GetComponent<CustomThirdPersonUserControl>();
		thirdPersonCharacter = GetComponent<ThirdPersonCharacter>();
		aiCharacter = GetComponent<AICharacterControl>();
		interactive = GetComponent<InteractiveMultipleContextualCustom>();
		if (defaultAnimator != null)
		{
			thirdPersonControllerAnimator = defaultAnimator;
		}
		SetComponentsOnCosmeticChange();
		Initialized = true;
		onInitialized?.Invoke();
	}

	/// <summary>
	/// The controller and agent are switched off while the transform moves, so the agent does not
	/// hold the character at its old spot. Re-enabling them lets the agent attach at the new
	/// position.
	/// </summary>
	public void ForceIAPos(Vector3 pos)
	{
		aiCharacter.enabled = false;
		aiCharacter.agent.enabled = false;
		aiCharacter.transform.position = pos;
		aiCharacter.enabled = true;
		aiCharacter.agent.enabled = true;
	}

	public void ForceStopDistance(float distance)
	{
		stoppingDistance = aiCharacter.agent.stoppingDistance;
		aiCharacter.agent.stoppingDistance = distance;
	}

	public void RestoreStopDistance()
	{
		aiCharacter.agent.stoppingDistance = stoppingDistance;
	}

	/// <summary>
	/// Timer of the running dance, kept so a new dance or StopDance can stop it before its callback
	/// fires.
	/// </summary>
	private Coroutine _routineDance;

	/// <summary>
	/// Re-scans the body-side components after the body object is swapped and reapplies the
	/// locomotion controller to the new animator; an optional controller replaces the stored one
	/// first. The item picker and bone hooks are initialized here so they are ready before use.
	/// </summary>
	public void SetComponentsOnCosmeticChange(RuntimeAnimatorController defaultAnimatorController = null)
	{
		if (defaultAnimatorController != null)
		{
			thirdPersonControllerAnimator = defaultAnimatorController;
		}
		playerVisibility = GetComponentInChildren<PlayerVisibility>();
		animator = GetComponentInChildren<Animator>();
		hooksManager = GetComponentInChildren<HooksManager>();
		soundManager = GetComponentInChildren<PlayerSoundManager>();
		if (animator != null)
		{
			animator.runtimeAnimatorController = thirdPersonControllerAnimator;
		}
		ikControl = GetComponentInChildren<IkControl>();
		itemsPicker = GetComponentInChildren<CharacterItemsPicker>();
		if (itemsPicker != null)
		{
			itemsPicker.Initialize();
		}
		if (hooksManager != null)
		{
			hooksManager.LoadBonesHooks();
		}
	}

	/// <summary>
	/// Adds a VisibiltyRendererEnabler only to child renderers that lack one, so repeated calls add
	/// no duplicates.
	/// </summary>
	private void VisibilityCheck()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			VisibiltyRendererEnabler visibiltyRendererEnabler;
			if (!renderers[i].TryGetComponent<VisibiltyRendererEnabler>(out visibiltyRendererEnabler))
			{
				renderers[i].gameObject.AddComponent<VisibiltyRendererEnabler>();
			}
		}
	}

	/// <summary>
	/// Time stamp of the latest VanishOrShow call. Deferred callbacks compare it with their own
	/// stamp and skip their work if a newer call has started.
	/// </summary>
	private float _updatingVanishOrShow;

	/// <summary>
	/// True only when the fade value is exactly 1, not while the body is partly faded.
	/// </summary>
	public bool IsVanished()
	{
		return playerVisibility != null && playerVisibility.vanish == 1f;
	}

	/// <summary>
	/// Example: VanishOrShow(true) followed by VanishOrShow(false) before the fade ends. The hide
	/// callback then sees a newer stamp, so it neither deactivates the body nor calls its
	/// onFinished.
	/// </summary>
	public void VanishOrShow(bool isHide, bool immediately = false, Action onFinished = null)
	{
		float currentVanishOrShow = Time.realtimeSinceStartup;
		_updatingVanishOrShow = currentVanishOrShow;
		if (playerVisibility != null)
		{
			if (!isHide)
			{
				// The object must be active before a show fade can run on it.
				playerVisibility.gameObject.SetActive(true);
			}
			if (immediately)
			{
				// Stops any running fade so it cannot overwrite the snapped value.
				playerVisibility.StopAllCoroutines();
				playerVisibility.vanish = (isHide ? 1f : 0f);
				if (isHide)
				{
					playerVisibility.gameObject.SetActive(false);
				}
				onFinished?.Invoke();
			}
			else if ((playerVisibility.vanish < 1f & isHide) || (playerVisibility.vanish > 0f && !isHide))
			{
				playerVisibility.Vanish(isHide, delegate
				{
					if (_updatingVanishOrShow == currentVanishOrShow)
					{
						if (isHide)
						{
							playerVisibility.gameObject.SetActive(false);
						}
						onFinished?.Invoke();
					}
				});
			}
			else
			{
				onFinished?.Invoke();
			}
		}
		else
		{
			onFinished?.Invoke();
		}
		if (aiCharacter != null)
		{
			if (!isHide)
			{
				if (!isAnchored)
				{
					// A coroutine cannot be started on an inactive object, so in that case the
					// controller is enabled directly. Otherwise enabling waits until the agent is
					// on the NavMesh.
					if (aiCharacter.agent.isOnNavMesh || !gameObject.activeInHierarchy)
					{
						aiCharacter.enabled = !isHide;
					}
					else
					{
						StartCoroutine(WaitingNavmesh(aiCharacter.agent, delegate
						{
							if (_updatingVanishOrShow == currentVanishOrShow)
							{
								aiCharacter.enabled = true;
							}
						}));
					}
				}
			}
			else
			{
				aiCharacter.enabled = false;
			}
		}
		InteractiveMultipleContextualCustom interactiveContextual;
		if (TryGetComponent<InteractiveMultipleContextualCustom>(out interactiveContextual))
		{
			interactiveContextual.enabled = !isHide;
		}
	}

	/// <summary>
	/// Polls at each frame end and runs onAction once the agent reports being on the NavMesh; it
	/// always waits at least one frame, even if the agent is already on it.
	/// </summary>
	private IEnumerator WaitingNavmesh(NavMeshAgent agent, Action onAction)
	{
		do
		{
			yield return Yielder.EndOfFrame;
		}
		while (!agent.isOnNavMesh);
		onAction?.Invoke();
		yield break;
	}

	/// <summary>
	/// Stops player input, third-person movement and the AI controller. With disableNavMesh the
	/// agent also stops driving position and rotation, so the transform can be placed without the
	/// agent pulling it back. PickItem passes false to keep agent syncing.
	/// </summary>
	public void DisableWalking(bool disableNavMesh = true)
	{
		RandomCharacterController randomCharacterController;
		if (TryGetComponent<RandomCharacterController>(out randomCharacterController) && randomCharacterController.IsActiveDebug)
		{
			Debug.Log(name + " :: DisableWalking( disableNavMesh:" + disableNavMesh.ToString() + " )");
		}
		if (customThirdPersonUserControl != null)
		{
			customThirdPersonUserControl.enabled = false;
		}
		if (thirdPersonCharacter != null)
		{
			thirdPersonCharacter.StopMovement();
			thirdPersonCharacter.enabled = false;
		}
		if (aiCharacter != null)
		{
			aiCharacter.enabled = false;
		}
		if (disableNavMesh && aiCharacter != null)
		{
			aiCharacter.agent.updatePosition = false;
			aiCharacter.agent.updateRotation = false;
			// isStopped may only be set on an agent placed on a NavMesh, hence the check here and
			// in EnableWalking.
			if (aiCharacter.agent.isOnNavMesh)
			{
				aiCharacter.agent.isStopped = true;
			}
		}
	}

	public void ResetAiCharacterControlObstacleSize()
	{
		aiCharacter.RestoreObstacleAI();
	}

	public void PlayGrounded()
	{
		animator.CrossFadeInFixedTime(animGrounded, 0.2f);
	}

	/// <summary>
	/// Undoes DisableWalking and also ends any emotion, despawns hooks and leaves the current
	/// anchor. A lerpTime of 0 jumps straight to Grounded (or Tired); a positive value cross-fades
	/// over that many seconds.
	/// </summary>
	public void EnableWalking(bool tired = false, float lerpTime = 0f, bool resumeMovement = true)
	{
		RandomCharacterController randomCharacterController;
		if (TryGetComponent<RandomCharacterController>(out randomCharacterController) && randomCharacterController.IsActiveDebug)
		{
			Debug.Log(name + " :: EnableWalking( tired:" + tired.ToString() + ", lerpTime:" + lerpTime.ToString() + " )");
		}
		if (animator == null)
		{
			animator = GetComponentInChildren<Animator>();
		}
		if (customThirdPersonUserControl != null)
		{
			customThirdPersonUserControl.enabled = true;
		}
		if (thirdPersonCharacter != null)
		{
			if (resumeMovement)
			{
				thirdPersonCharacter.ResumeMovement();
			}
			thirdPersonCharacter.enabled = true;
		}
		if (hooksManager != null)
		{
			hooksManager.DespawnHooks();
		}
		// CancelEmotion calls back into EnableWalking only while an emotion is set, and it clears
		// that emotion first, so the nested call stops there.
		CancelEmotion();
		if (aiCharacter != null)
		{
			aiCharacter.enabled = true;
		}
		if (thirdPersonControllerAnimator != null && thirdPersonCharacter != null)
		{
			thirdPersonCharacter.RestoreAnimator();
		}
		if (isAnchored)
		{
			// Cleared before the exit event fires, so the event runs once per anchoring.
			isAnchored = false;
			if (currentPositionAnchor != null && currentPositionAnchor.OnExitEvent != null)
			{
				currentPositionAnchor.OnExitEvent.Invoke();
			}
		}
		if (animator != null)
		{
			string stateName = tired ? animTired : animGrounded;
			if (lerpTime == 0f)
			{
				animator.Play(stateName);
			}
			else
			{
				animator.CrossFadeInFixedTime(stateName, lerpTime);
			}
		}
		if (aiCharacter != null)
		{
			aiCharacter.agent.updatePosition = true;
			aiCharacter.agent.updateRotation = true;
			if (aiCharacter.agent.isOnNavMesh)
			{
				aiCharacter.agent.isStopped = false;
			}
		}
		isPickingAnItem = false;
	}

	/// <summary>
	/// Plays the given vehicle state and scales move speed; ResetVehicle returns to Grounded and
	/// the original speed.
	/// </summary>
	public void SetVehicle(float newSpeed, string vehicleAnimation)
	{
		if (animator != null)
		{
			animator.Play(vehicleAnimation);
		}
		thirdPersonCharacter.SetNewMoveSpeedMultiplier(newSpeed);
	}

	public void ResetVehicle()
	{
		if (animator != null)
		{
			animator.Play(animGrounded);
		}
		ResetVehicleSpeed();
	}

	public void ResetVehicleSpeed()
	{
		thirdPersonCharacter.RestoreOriginalMoveSpeedMultiplier();
	}

	/// <summary>
	/// Anchor requests made while a move is running, replayed in arrival order as each move
	/// completes.
	/// </summary>
	private readonly List<CharacterBase.PositionAnchorQueue> positionQueue = new List<CharacterBase.PositionAnchorQueue>();

	/// <summary>
	/// Because &amp;&amp; binds tighter than ||, force proceeds even for a null or already-current
	/// anchor. Without force, such a request only calls _onComplete. A forced null anchor just
	/// leaves the current anchor and then completes.
	/// </summary>
	public void MoveToPositionAnchor(PositionAnchor positionAnchor, Action _onComplete = null, bool force = false)
	{
		if (positionAnchor != null && positionAnchor != currentPositionAnchor || force)
		{
			// Queued entries are later replayed without force, so a queued anchor equal to the one
			// just reached only has its callback invoked.
			if (isMoving)
			{
				positionQueue.Add(new CharacterBase.PositionAnchorQueue
				{
					positionAnchor = positionAnchor,
					_onComplete = _onComplete
				});
				return;
			}
			isMoving = true;
			if (animator != null)
			{
				// Resets the model's local offset under the root so it sits exactly on the
				// character before, during and after the anchor move.
				animator.transform.localPosition = Vector3.zero;
				animator.transform.localRotation = Quaternion.identity;
			}
			RestoreFromPositionAnchor(delegate
			{
				desiredPositionAnchor = positionAnchor;
				if (animator != null)
				{
					animator.transform.localPosition = Vector3.zero;
					animator.transform.localRotation = Quaternion.identity;
				}
				if (positionAnchor != null)
				{
					// Agent position syncing is turned off only when the anchor supplies a
					// position, and the AI obstacle stays active only when it does not.
					DisableWalking(positionAnchor.anchorPosition != null);
					if (aiCharacter != null)
					{
						aiCharacter.SetActiveObstacleAI(positionAnchor.anchorPosition == null);
					}
					positionAnchor.ApplyToGameObject(gameObject, delegate
					{
						if (positionAnchor.lookObject != null)
						{
							forceLookObj = positionAnchor.lookObject;
						}
						currentPositionAnchor = positionAnchor;
						desiredPositionAnchor = null;
						currentAnchorName = positionAnchor.name;
						isMoving = false;
						isAnchored = true;
						if (animator != null)
						{
							animator.transform.localPosition = Vector3.zero;
							animator.transform.localRotation = Quaternion.identity;
						}
						_onComplete?.Invoke();
						// Takes the oldest pending request off the queue and starts it now that
						// this move is done.
						if (positionQueue.Count > 0)
						{
							CharacterBase.PositionAnchorQueue positionAnchorQueue = positionQueue[0];
							positionQueue.RemoveAt(0);
							MoveToPositionAnchor(positionAnchorQueue.positionAnchor, positionAnchorQueue._onComplete, false);
						}
					});
				}
				else
				{
					_onComplete?.Invoke();
				}
			});
			return;
		}
		_onComplete?.Invoke();
	}

	/// <summary>
	/// Leaves the anchor at once via GoAwayQuickly instead of waiting for GoAway; does nothing when
	/// not anchored.
	/// </summary>
	public void RestorePositionAnchorImmediate()
	{
		if (isAnchored)
		{
			forceLookObj = null;
			if (currentPositionAnchor != null)
			{
				currentPositionAnchor.GoAwayQuickly();
			}
			currentPositionAnchor = null;
			currentAnchorName = null;
			isAnchored = false;
			isMoving = false;
			EnableWalking();
			if (aiCharacter != null)
			{
				aiCharacter.SetActiveObstacleAI(true);
			}
		}
	}

	/// <summary>
	/// Time stamp of the latest RestoreFromPositionAnchor call, compared by the GoAway callbacks
	/// just as _updatingVanishOrShow is.
	/// </summary>
	private float _updatingRestoreFromPositionAnchor;

	/// <summary>
	/// Leaves the current anchor, or the one being moved toward, and calls _onComplete when done.
	/// Only the GoAway paths wait and re-enable walking; the other paths clear the anchor state at
	/// once. If a newer call stamps the field meanwhile, a GoAway callback does nothing and its
	/// _onComplete is never called.
	/// </summary>
	public void RestoreFromPositionAnchor(Action _onComplete = null)
	{
		float currentRestore = Time.realtimeSinceStartup;
		_updatingRestoreFromPositionAnchor = currentRestore;
		if (isAnchored)
		{
			forceLookObj = null;
			if (currentPositionAnchor != null)
			{
				currentPositionAnchor.GoAway(delegate
				{
					if (Mathf.Abs(_updatingRestoreFromPositionAnchor - currentRestore) <= Mathf.Epsilon)
					{
						EnableWalking();
						if (aiCharacter != null)
						{
							aiCharacter.SetActiveObstacleAI(true);
						}
						currentPositionAnchor = null;
						currentAnchorName = null;
						isAnchored = false;
						isMoving = false;
						_onComplete?.Invoke();
					}
				});
				return;
			}
			currentPositionAnchor = null;
			currentAnchorName = null;
			isAnchored = false;
			isMoving = false;
			_onComplete?.Invoke();
			return;
		}
		else
		{
			// Not anchored and not moving: only the anchor fields and the obstacle are reset.
			if (!isMoving)
			{
				if (aiCharacter != null)
				{
					aiCharacter.SetActiveObstacleAI(true);
				}
				currentPositionAnchor = null;
				currentAnchorName = null;
				isMoving = false;
				_onComplete?.Invoke();
				return;
			}
			forceLookObj = null;
			// Moving but not yet anchored: the anchor being approached is sent away instead.
			if (desiredPositionAnchor != null)
			{
				desiredPositionAnchor.GoAway(delegate
				{
					if (Mathf.Abs(_updatingRestoreFromPositionAnchor - currentRestore) <= Mathf.Epsilon)
					{
						EnableWalking();
						if (aiCharacter != null)
						{
							aiCharacter.SetActiveObstacleAI(true);
						}
						currentPositionAnchor = null;
						currentAnchorName = null;
						desiredPositionAnchor = null;
						isMoving = false;
						isMoving = false;
						_onComplete?.Invoke();
					}
				});
				return;
			}
			if (aiCharacter != null)
			{
				aiCharacter.SetActiveObstacleAI(true);
			}
			currentPositionAnchor = null;
			currentAnchorName = null;
			isMoving = false;
			_onComplete?.Invoke();
			return;
		}
	}

	public void CancelMove()
	{
	}

	/// <summary>
	/// Replaces this character's body with a clone of the story NPC's animated body, placed as
	/// first child, and records the NPC's controller as the one restored after emotions. Nothing
	/// happens if the NPC is not found. Component references still point at the destroyed body
	/// until cSetupNPCBody runs a frame later.
	/// </summary>
	public void SetNPCBody(YoutuberID npc)
	{
		StoryNPCController storyNPC = ManagerSingleton<NPCManager>.get.GetStoryNPCByID(npc);
		if (storyNPC != null)
		{
			Object.DestroyImmediate(animator.gameObject);
			GameObject npcBody = Object.Instantiate<GameObject>(storyNPC.CharBase.animator.gameObject, base.transform);
			npcBody.SetActive(true);
			npcBody.transform.SetSiblingIndex(0);
			npcBody.AddComponent<ActionCameraTarget>();
			originalAnimatorController = storyNPC.CharBase.animator.runtimeAnimatorController;
			StartCoroutine(cSetupNPCBody(npcBody));
		}
	}

	/// <summary>
	/// One frame later, re-scans the new body's components, shows it fully, refreshes the
	/// third-person controller and resets the spawned player.
	/// </summary>
	private IEnumerator cSetupNPCBody(GameObject newBody)
	{
		yield return null;
		SetComponentsOnCosmeticChange();
		playerVisibility.vanish = 0f;
		thirdPersonCharacter.SetComponentsOnCosmeticChange();
		ManagerSingleton<PlayerManager>.get.ResetSpawnedPlayer();
		yield break;
	}

	/// <summary>
	/// Emotion now playing, or null; used to detect repeats and to know when the animator must be
	/// restored.
	/// </summary>
	private DialogueEmotion currentEmotion;

	/// <summary>
	/// Controller restored when an emotion is cancelled; captured on the first emotion or set by
	/// SetNPCBody.
	/// </summary>
	private RuntimeAnimatorController originalAnimatorController;

	/// <summary>
	/// With emotionDuration above 0 the emotion is cancelled after that many seconds and then
	/// callback runs; for example, PlayEmotion(e, 2f) cancels at 2 s. With 0 the callback runs at
	/// once and the emotion stays until CancelEmotion. An inactive object skips straight to the
	/// callback.
	/// </summary>
	public void PlayEmotion(DialogueEmotion emotion, float emotionDuration = 0f, float delayEmotion = 0f, Action callback = null)
	{
		if (!gameObject.activeInHierarchy)
		{
			callback?.Invoke();
			return;
		}
		// The same emotion is already playing, so it is not restarted; only a timed cancel is
		// scheduled.
		if (currentEmotion == emotion)
		{
			if (emotionDuration > 0f)
			{
				StartCoroutine(Utils.DelayedFunction(delegate
				{
					CancelEmotion(true);
					callback?.Invoke();
				}, emotionDuration));
			}
			else
			{
				callback?.Invoke();
			}
			return;
		}
		if (animator == null)
		{
			SetComponentsOnCosmeticChange();
			if (animator == null)
			{
				callback?.Invoke();
				return;
			}
		}
		if (currentEmotion == null && originalAnimatorController == null)
		{
			originalAnimatorController = animator.runtimeAnimatorController;
		}
		// Hooks are cleared when one emotion replaces another, or for the player-controlled
		// character once a vehicle has been used.
		if (hooksManager != null && (currentEmotion != null || (customThirdPersonUserControl != null && GameStateVehicleBase.lastVehicle != null)))
		{
			hooksManager.DespawnHooks();
		}
		currentEmotion = emotion;
		if (currentEmotion != null)
		{
			DisableWalking();
			currentEmotion.PlayEmotion(this, delayEmotion);
		}
		if (emotionDuration > 0f)
		{
			StartCoroutine(Utils.DelayedFunction(delegate
			{
				CancelEmotion(true);
				callback?.Invoke();
			}, emotionDuration));
			return;
		}
		callback?.Invoke();
	}

	/// <summary>
	/// Does nothing without an emotion. Otherwise it restores the animator controller, despawns
	/// hooks, re-enables walking and fires onEmotionCanceled, in that order.
	/// </summary>
	public void CancelEmotion(bool resumeMovement = true)
	{
		if (currentEmotion != null)
		{
			currentEmotion.CancelEmotion(this);
			currentEmotion = null;
			if (animator != null && animator.gameObject != null)
			{
				animator.runtimeAnimatorController = originalAnimatorController;
			}
			if (hooksManager != null)
			{
				hooksManager.DespawnHooks();
			}
			EnableWalking(false, 0f, resumeMovement);
			onEmotionCanceled?.Invoke();
		}
	}

	/// <summary>
	/// The default duration of float.MaxValue keeps the dance going until StopDance or another
	/// PlayDance. Both stop the timer, so the replaced dance's callback never runs.
	/// </summary>
	public void PlayDance(DB.Dances dance, float duration = float.MaxValue, Action _callback = null)
	{
		if (_routineDance != null)
		{
			StopCoroutine(_routineDance);
		}
		DisableWalking(true);
		animator.CrossFadeInFixedTime(dance.animationName, 0.1f, -1, 0f);
		_routineDance = StartCoroutine(Utils.DelayedFunction(delegate
		{
			_routineDance = null;
			EnableWalking(false, 0f, true);
			if (_callback != null)
			{
				_callback();
			}
		}, duration));
	}

	/// <summary>
	/// Ends the dance without invoking its callback.
	/// </summary>
	public void StopDance()
	{
		if (_routineDance != null)
		{
			StopCoroutine(_routineDance);
			_routineDance = null;
		}
		EnableWalking(false, 0f, true);
	}

	/// <summary>
	/// Gives the picker a copy of the item and plays the floor or table pick; for any other place,
	/// no animation plays and the wait is 0. Walking stops but the agent keeps syncing position.
	/// After the animation's duration, walking resumes and callback runs.
	/// </summary>
	public void PickItem(Item item, EItemPlace fromPlace, Action callback = null)
	{
		itemsPicker.Item = item;
		isPickingAnItem = true;
		float pickDuration = 0f;
		if (fromPlace == EItemPlace.Floor)
		{
			pickDuration = AnimPickItemFromFloor.Duration;
			animator.CrossFadeInFixedTime(AnimPickItemFromFloor.animation, 0.1f);
		}
		else if (fromPlace == EItemPlace.Table)
		{
			pickDuration = AnimPickItemFromTable.Duration;
			animator.CrossFadeInFixedTime(AnimPickItemFromTable.animation, 0.1f);
		}
		DisableWalking(false);
		StartCoroutine(Utils.DelayedFunction(delegate
		{
			isPickingAnItem = false;
			EnableWalking(false, 0f, true);
			if (callback != null)
			{
				callback();
			}
		}, pickDuration));
	}

	public void DropItem(Item item, EItemPlace toPlace, Action callback = null)
	{
		Debug.LogError(new NotImplementedException("DropItem"));
	}

	/// <summary>
	/// Starts the gift state only from the idle state, passing it the recipient and callback;
	/// otherwise it logs an error and calls callback at once.
	/// </summary>
	public void GiftItem(Item item, YoutuberID youtuber, Action callback = null)
	{
		if (ManagerSingleton<GameStateManager>.get.IsInIdleState)
		{
			GameStateGift gameState = ManagerSingleton<GameStateManager>.get.GetGameState<GameStateGift>("GameStateGift");
			gameState.YoutuberId = youtuber;
			gameState.OnComplete = callback;
			ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateGift");
			return;
		}
		Debug.LogError("No is in idle state");
		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// A pending anchor move paired with its completion callback.
	/// </summary>
	public class PositionAnchorQueue
	{
		public PositionAnchor positionAnchor;

		public Action _onComplete;
	}
}
