/*
 * A NavMesh-driven drone model that follows the player or parks at a nest anchor, loads its look
 * from an inventory item, and breaks down when bad weather outlasts its resistance time. Init or
 * InitCustom must run first: they cache the agent, set feature flags and call RefreshCosmetic.
 * RefreshCosmetic can destroy the whole GameObject; otherwise SetCosmetic's async prefab load sets
 * Animator, nest, player transform and helix objects. Update either steers to a target set by
 * SetTarget or runs Movement and ApplyEffects. MoveOutScreen and MoveInScreen run the exit and
 * entry animations in coroutines that share waitCoroutine and stopUpdate.
 */
using UnityEngine;
using UnityEngine.AI;
using System;
using System.Collections;
using DB;
using MelroTia;
using System.Collections.Generic;
using MelroTia.Manager;
using Cinemachine;
using MelroTia.UI;

public class Dron : MonoBehaviour
{
	/// <summary>
	/// Phases of the screen exit and entry cycle driven by MoveOutScreen, MoveInScreen and their
	/// coroutines.
	/// </summary>
	public enum DronState
	{
		Active,
		GoingOut,
		GoingIn,
		OutScreen
	}

	/// <summary>
	/// Null from the moment an old model is removed until the async load of the new one finishes;
	/// the animation methods below use it without a null check.
	/// </summary>
	public Animator Animator { get; private set; }

	/// <summary>
	/// Offset added to the player position when TeleportToPlayer looks for a NavMesh edge to land
	/// on.
	/// </summary>
	public Vector3 endStreamingPos;
	public float rotationSpeed = 2f;
	public float lookHeight = 1f;

	/// <summary>
	/// Seconds waited by WaitEnable and WaitDisable; MoveInScreen returns goDownDuration so callers
	/// can wait for the landing.
	/// </summary>
	public static float goDownDuration = 2.5f;
	public static float goUpDuration = 2.167f;

	private NavMeshAgent agent;
	private Transform nest;
	private GameObject helixOn;
	private GameObject helixOff;
	/// <summary>
	/// The instantiated cosmetic Item; found among the children when null, and reparented under the
	/// nest once the drone has docked.
	/// </summary>
	private Item droneInstance;
	/// <summary>
	/// Seconds of unprotected bad weather left; AffectHealth subtracts each frame's delta time and
	/// never refills it.
	/// </summary>
	private float timeResistBadWeatherLeft;
	private DroneFeature featuresFlags;

	private bool _IsDetached;
	public bool IsDetached
	{
		get { return _IsDetached; }
		private set { _IsDetached = value; }
	}


	private bool _canRecordDetached;
	public bool canRecordDetached
	{
		get { return _canRecordDetached; }
		private set { _canRecordDetached = value; }
	}
	[SerializeField] private Transform cosmetic;
	[SerializeField] private GameObject explosion;

	/// <summary>
	/// Captured from the loaded model and restored before the breaking, goUp, goDownBack and happy
	/// animations.
	/// </summary>
	private RuntimeAnimatorController defaultAnimatorController;
	/// <summary>
	/// Compared with prevDestReached in AnimMovement so crossfades fire only on the frame arrival
	/// changes.
	/// </summary>
	private bool destReached = false;
	private bool prevDestReached = false;
	/// <summary>
	/// When true, Update skips Movement and ApplyEffects; set during the exit and entry coroutines
	/// and by EnableMovement.
	/// </summary>
	private bool stopUpdate = false;
	private Transform playerTr;
	private DronState state = DronState.Active;
	/// <summary>
	/// Holds the running exit or entry coroutine so the other transition can stop it first.
	/// </summary>
	private IEnumerator waitCoroutine;
	private CharacterBase charBase;
	/// <summary>
	/// Scripted-target fields set by SetTarget and consumed by Update while IsAIControlled is true.
	/// </summary>
	private Action onAITargetComplete = null;
	private bool hasTarget = false;
	private bool hasArrived = false;
	private Vector3 targetPos;
	private Vector3 targetLookAt;

	public CharacterBase CharacterBase
	{
		get
		{
			return charBase;
		}
	}

	public NavMeshAgent Agent
	{
		get
		{
			return agent;
		}
	}

	public bool IsAIControlled { get; set; }

	/// <summary>
	/// One-shot flag read and reset by the next Init.
	/// </summary>
	public static bool initDetached = false;

	private void Awake()
	{
		// charBase is cached here because both Init variants call charBase.Init before anything
		// else.
		explosion.SetActive(false);
		charBase = GetComponent<CharacterBase>();
	}

	public void InitCustom(ItemID customDron)
	{
		agent = GetComponent<NavMeshAgent>();
		charBase.Init(CharacterType.Drone, ESex.Male, null);
		RefreshCosmetic(customDron);

		// for minigames, feature is not locked and it comes with detach and stealth mode already
		featuresFlags = DroneFeature.Waterproof | DroneFeature.AntiFreeze | DroneFeature.StealthMode;
		state = DronState.Active;

		// for minigames custom dron only works n detach 
		IsDetached = true;
	}

	public void Init(bool forceCosmeticOnDrone = false)
	{
		agent = GetComponent<NavMeshAgent>();
		charBase.Init(CharacterType.Drone, ESex.Male, null);
		RefreshCosmetic(null, null, forceCosmeticOnDrone);

		timeResistBadWeatherLeft = ManagerSingleton<DataManager>.get.drone.TimeResistBadWeatherSeconds;
		// Unlocked features are OR-ed into one bit set; null entries are skipped, and Waterproof
		// plus StealthMode entries yield both bits.
		var DroneFeatures = ManagerSingleton<DataManager>.get.db.DroneFeatureUnlocked.Fill();
		featuresFlags = DroneFeature.None;
		for (int i = 0; i < DroneFeatures.Count; i++)
		{
			if (DroneFeatures[i] != null)
			{
				featuresFlags |= DroneFeatures[i].value;
			}
		}
		state = DronState.Active;


		// the activation of this enum will be in dron restricted area so they will be consistent -- each other
		IsDetached = initDetached;
		initDetached = false; // reset the static variable to false
	}

	public void SetDetachedMode(bool detached, bool canRecordAnyway = false)
	{
		IsDetached = detached;
		canRecordDetached = canRecordAnyway;

		if (detached)
		{
			ManagerSingleton<DataManager>.get.drone.LaunchDetachedEvent();
		}
		else
		{
			ManagerSingleton<DataManager>.get.drone.LaunchAttachedEvent();
		}
	}

	/// <summary>
	/// The current model is removed at once, then the prefab loads asynchronously. onComplete gets
	/// false for a null id, a missing prefab or a missing cosmetic parent, and true only after
	/// model, animator and helix are set up.
	/// </summary>
	public void SetCosmetic(ItemID id, Action<bool> onComplete = null)
	{
		// Delete current droneInstance
		if (droneInstance == null)
		{
			droneInstance = GetComponentInChildren<Item>(true);
		}
		if (droneInstance != null)
		{
			if (droneInstance.gameObject != null)
			{
				// Only objects living in a scene are destroyed; the reference is cleared in every
				// case.
				if (droneInstance.gameObject.scene.IsValid())
				{
					DestroyImmediate(droneInstance.gameObject);
				}
			}
			droneInstance = null;
		}
		Animator = null;

		// No id. Close
		if (id == null)
		{
			if (null != onComplete)
			{
				onComplete(false);
			}
			return;
		}

		// Load new cosmetic
		DB.Inventory.LoadItemPrefab(id, (Item loadedItem) =>
		{
			// No item found. Close
			if (loadedItem == null)
			{
				if (null != onComplete)
				{
					onComplete(false);
				}
				return;
			}

			// No cosmetic to hold the instantiated item. Close
			if (cosmetic == null)
			{
				if (null != onComplete)
				{
					onComplete(false);
				}
				return;
			}

			// Search for the drone nest
			if (nest == null)
			{
				// Looked up by name once; in scenes without the anchor nest stays null and
				// Movement follows the player instead.
				var GO = GameObject.Find("DronNestAnchor");
				if (GO)
				{
					nest = GO.transform;
				}
			}

			// Search for the player
			if (playerTr == null)
			{
				playerTr = ManagerSingleton<PlayerManager>.get.PlayerGO.transform;
			}

			// Calculate drone pivot
			Vector3 pivot = loadedItem.GetCenterOffset();

			// Delete current Drone instance
			if (droneInstance != null)
			{
				if (droneInstance.gameObject != null)
				{
					if (droneInstance.gameObject.scene.IsValid())
					{
						DestroyImmediate(droneInstance.gameObject);
					}
				}
				droneInstance = null;
			}

			// Create new item
			droneInstance = Instantiate(loadedItem, cosmetic);
			droneInstance.gameObject.ChangeLayerRecursive(cosmetic.gameObject.layer);

			// Set pivot correctly
			var droneInstanceTransform = droneInstance.transform;
			droneInstanceTransform.localPosition = -pivot;
			droneInstanceTransform.localRotation = Quaternion.identity;
			droneInstanceTransform.localScale = Vector3.one;

			// Get the animator
			Animator = droneInstance.GetComponentInChildren<Animator>(true);
			if (Animator != null)
			{
				Animator.enabled = true;
				if (Animator.runtimeAnimatorController != null)
				{
					defaultAnimatorController = Animator.runtimeAnimatorController;
				}
			}

			//Activar el helix
			SetupHelix();
			ChangeHelix(true);

			// Coroutines can only start on an active object; cUpdateCosmetic waits one frame
			// before updating the character components.
			if (gameObject != null && gameObject.activeSelf)
				StartCoroutine(cUpdateCosmetic());

			// The drone is ready to fly
			if (null != onComplete)
			{
				onComplete(true);
			}
		});
	}
	private IEnumerator cUpdateCosmetic()
	{
		yield return null;
		charBase.SetComponentsOnCosmeticChange(defaultAnimatorController);
	}
	/// <summary>
	/// Destroys the whole drone when the saved drone state is not Fine (unless forced), when the
	/// Drones slot is empty, or when SetCosmetic reports failure; onComplete runs on every path.
	/// </summary>
	public void RefreshCosmetic(ItemID dronItemID = null, Action onComplete = null, bool forceCosmeticOnDrone = false)
	{
		// Delete current droneInstance
		if (droneInstance == null)
		{
			droneInstance = GetComponentInChildren<Item>(true);
		}
		if (droneInstance != null)
		{
			if (droneInstance.gameObject != null)
			{
				if (droneInstance.gameObject.scene.IsValid())
				{
					DestroyImmediate(droneInstance.gameObject);
				}
			}
			droneInstance = null;
		}
		Animator = null;

		// Hide cosmetic because it only works when the drone is inside the nest
		if (!forceCosmeticOnDrone && (ManagerSingleton<DataManager>.get.saveGame.drone_state != ItemState.Fine))
		{
			GameObject.Destroy(gameObject);
			onComplete?.Invoke();
			return;
		}

		if (dronItemID == null)
		{
			var drone = ManagerSingleton<DataManager>.get.inventory.GetInventorySlotEquiped(InventorySpace.Drones);
			if (drone == null)
			{
				GameObject.Destroy(gameObject); // destroy drone because you have not drone item equipped
				onComplete?.Invoke();
				return;
			}
			dronItemID = new ItemID(drone.id_item);
		}

		SetCosmetic(dronItemID, (result) =>
		{
			if (!result)
			{
				// Unity's overloaded null check, because the drone may have been destroyed before
				// the async callback arrives.
				if (this != null && this.gameObject != null)
				{
					GameObject.Destroy(this.gameObject);
				}
			}
			onComplete?.Invoke();
		});
	}

	private void Update()
	{
		if (IsAIControlled)
		{
			if (hasTarget)
			{
				cosmetic.localRotation = Quaternion.identity;
				if (agent.isActiveAndEnabled && agent.isOnNavMesh)
				{
					if (!hasArrived)
					{
						// Arrival is latched, so the agent is not sent back to the target once it
						// stops.
						destReached = ReachDestination();
						if (destReached)
						{
							hasArrived = true;
						}
						else
						{
							agent.SetDestination(targetPos);
							agent.isStopped = false;
						}
					}
					else
					{
						agent.isStopped = true;
						// The target counts as done once facing within 5 degrees of targetLookAt;
						// the callback runs before hasTarget clears, ending AI steering.
						if (Mathf.Abs(Vector3.SignedAngle(targetLookAt - transform.position, transform.forward, transform.up)) < 5f)
						{
							if (onAITargetComplete != null)
							{
								onAITargetComplete();
							}
							onAITargetComplete = null;
							hasTarget = false;
						}
						else
						{
							var rotation = Quaternion.LookRotation(targetLookAt - transform.position);
							// Slerp factor 10 times rotationSpeed times delta time: with the
							// default 2 at 60 fps, about a third of the remaining turn per frame.
							transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 10f * rotationSpeed * Time.deltaTime);
						}
					}
				}
			}
		} // IsAIControlled
		else if (!stopUpdate && (NorsatixController.Instance != null && NorsatixController.Instance.IsInitialized) && (agent != null && agent.isOnNavMesh) && (playerTr != null) &&
		           ManagerSingleton<GameStateManager>.get.IsInIdleState)
		{
			Movement();
			ApplyEffects();
		} // !IsAIControlled
	}

	/// <summary>
	/// Without a nest the drone paths to the player unless detached. With a nest it first eases its
	/// model to nest height, then paths there, turns toward the player and docks.
	/// </summary>
	private void Movement()
	{
		if (nest == null)
		{
			cosmetic.localRotation = Quaternion.identity;
			cosmetic.localPosition = Vector3.zero;
			if (!IsDetached)
			{
				agent.SetDestination(playerTr.position);
				destReached = ReachDestination();
				// Stopping distance is 1.5 when following the player and 0.1 at the nest;
				// ReachDestination above reads whatever value the agent already had.
				agent.stoppingDistance = 1.5f;
				AnimMovement(true);
			}
		}
		else
		{
			// Target height for the model is the nest's world y minus the agent's base offset,
			// compared against the model's local y.
			float newHeight = nest.transform.position.y - agent.baseOffset;

			if (Mathf.Abs(cosmetic.transform.localPosition.y - newHeight) > 0.01f)
			{
				// Move to height
				newHeight = Mathf.Lerp(cosmetic.transform.localPosition.y, newHeight, Time.deltaTime * 2f);
				Vector3 newPos = cosmetic.transform.localPosition;
				newPos.y = newHeight;
				cosmetic.transform.localPosition = newPos;
			}
			else
			{
				agent.SetDestination(nest.position);
				destReached = ReachDestination();
				agent.stoppingDistance = 0.1f;
				AnimMovement(false);

				if (destReached)
				{
					if (RotateTowards(playerTr))
					{
						// Move to drone socket
						if (droneInstance != null && droneInstance.transform.parent != nest)
						{
							ManagerSingleton<DataManager>.get.drone.LaunchNestedEvent();
							droneInstance.transform.SetParent(nest, true);
						}
					}
				}
				else
				{
					// A null target keeps the current rotation, so this call changes nothing while
					// travelling.
					RotateTowards(null);
				}
			}
		}

		// Stored so next frame's AnimMovement can detect a change in arrival.
		prevDestReached = destReached;
	}

	/// <summary>
	/// The helix keeps spinning when idle beside the player (forceActiveHelix true) and stops when
	/// idle at the nest.
	/// </summary>
	private void AnimMovement(bool forceActiveHelix)
	{
		// Activar walking
		if (!destReached && prevDestReached)
		{
			Animator.CrossFadeInFixedTime("Drone_base_walk_idle", 0.5f);
			ChangeHelix(true);
		}
		// Activar idle
		else if (destReached && !prevDestReached)
		{
			Animator.CrossFadeInFixedTime("Drone_base_stay_idle", 0.5f);
			ChangeHelix(forceActiveHelix);
		}
	}
	/// <summary>
	/// Only outdoor scenes drain the timer: rain, acid rain and electric storms need Waterproof,
	/// snow needs AntiFreeze, and other weather drains nothing.
	/// </summary>
	private void ApplyEffects()
	{
		if (ManagerSingleton<SceneManager>.get.sceneConfig.sceneStyle == SceneStyle.Outdoor)
		{
			var eWeather = ManagerSingleton<DataManager>.get.saveGame.weather;

			if (eWeather == Weather.Rain || eWeather == Weather.AcidRain || eWeather == Weather.ElectricStorm)
			{
				if (!featuresFlags.HasFlag(DroneFeature.Waterproof))
					AffectHealth(DroneFeature.Waterproof);
			}
			else if (eWeather == Weather.Snow)
			{
				if (!featuresFlags.HasFlag(DroneFeature.AntiFreeze))
					AffectHealth(DroneFeature.AntiFreeze);
			}
		}
	}

	private bool ReachDestination()
	{
		// pathPending is checked first so remainingDistance is not read before a path exists.
		return (!agent.pathPending
			&& agent.remainingDistance <= agent.stoppingDistance);
	}

	/// <summary>
	/// Guards BreakDrone and the breaking coroutine so they run once however long the weather
	/// continues.
	/// </summary>
	private bool itsBreaking = false;
	private void AffectHealth(DroneFeature feature)
	{
		timeResistBadWeatherLeft -= Time.deltaTime;
		if (!itsBreaking && timeResistBadWeatherLeft <= 0)
		{
			itsBreaking = true;
			ManagerSingleton<DataManager>.get.drone.BreakDrone();
			StartCoroutine(BrokeAnimationCo());
		}
	}

	/// <summary>
	/// Break and disappear
	/// </summary>
	private IEnumerator BrokeAnimationCo()
	{
		// Timeline: breaking animation, 3.75 s, explosion, 0.1 s, model hidden, 2 s, object
		// destroyed, about 5.85 s in total.
		if (charBase != null && charBase.soundManager != null)
		{
			charBase.soundManager.playSoundDelay("broken", 1.0f);
		}
		Animator.runtimeAnimatorController = defaultAnimatorController;
		Animator.Play("Drone_base_breaking");
		yield return Yielder.Seconds(3.75f, "Dron");

		explosion.SetActive(true);
		yield return Yielder.Seconds(0.1f, "Dron");

		// disable cosmetic
		cosmetic.gameObject.SetActive(false);

		yield return Yielder.Seconds(2f, "Dron");
		Destroy(gameObject);
	}
	/// <summary>
	/// Aims lookHeight above the target's position and snaps to it once within 10 degrees after the
	/// slerp. With a null target the goal is the current rotation, so the angle is 0 and it returns
	/// true at once.
	/// </summary>
	private bool RotateTowards(Transform target)
	{
		Quaternion targetRotation;
		if (target)
		{
			targetRotation = Quaternion.LookRotation((new Vector3(target.position.x, target.position.y + lookHeight, target.position.z) - transform.position).normalized);
		}
		else
		{
			targetRotation = transform.rotation * Quaternion.identity;
		}
		transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * rotationSpeed);

		float angle = Mathf.Abs(Quaternion.Angle(transform.rotation, targetRotation));
		if (angle < 10)
		{
			transform.rotation = targetRotation;
		}
		return angle < 10;
	}

	/// <summary>
	/// Also shows the model when the player or nest is missing; only the placement is skipped then.
	/// </summary>
	public void TeleportToNest()
	{
		if (playerTr && nest)
		{
			agent.enabled = false;
			transform.position = nest.position;
			Vector3 direction = (new Vector3(playerTr.position.x, playerTr.position.y + lookHeight, playerTr.position.z) - transform.position).normalized;
			transform.rotation = Quaternion.LookRotation(direction);
			agent.enabled = true;
		}
		ShowCosmetic(true);
	}
	/// <summary>
	/// Show or hide drone
	/// </summary>
	public void ShowCosmetic(bool show)
	{
		cosmetic.gameObject.SetActive(show);
	}
	public void EnableMovement(bool active)
	{
		stopUpdate = !active;
	}
	/// <summary>
	/// Only acts from Active or GoingIn; an entry in progress is stopped and replaced by the exit.
	/// </summary>
	public void MoveOutScreen()
	{
		if (state == DronState.Active || state == DronState.GoingIn)
		{
			if (waitCoroutine != null)
				StopCoroutine(waitCoroutine);

			state = DronState.GoingOut;
			waitCoroutine = WaitDisable();
			StartCoroutine(waitCoroutine);
		}
	}
	/// <summary>
	/// Deactivates the whole object after the goUp animation, leaving the drone in OutScreen until
	/// MoveInScreen.
	/// </summary>
	private IEnumerator WaitDisable()
	{
		stopUpdate = true;
		Animator.runtimeAnimatorController = defaultAnimatorController;
		Animator.CrossFadeInFixedTime("Drone_base_goUp", 1f);
		yield return Yielder.Seconds(goUpDuration, "Dron");
		gameObject.SetActive(false);
		state = DronState.OutScreen;
		waitCoroutine = null;
	}

	/// <summary>
	/// Return the animation duration
	/// </summary>
	public float MoveInScreen()
	{
		// Returns goDownDuration when an entry starts and 0 when the drone is already Active or
		// GoingIn.
		if (state == DronState.OutScreen || state == DronState.GoingOut)
		{
			if (waitCoroutine != null)
				StopCoroutine(waitCoroutine);

			DronState previousState = state;

			state = DronState.GoingIn;
			// Reactivated before any coroutine starts, since an inactive object cannot run one.
			gameObject.SetActive(true);

			if (previousState == DronState.OutScreen)
			{
				// Placement on re-entry: at the nest if one exists; left where it was when
				// detached with recording allowed; otherwise beside the player.
				if (nest == null)
				{
					// If detached and can record detached, just activate the navmesh to store the last position before streaming out.
					if (IsDetached && canRecordDetached)
					{
						agent.enabled = true;
					}
					else
					{
						TeleportToPlayer();
					}
				}
				else
				{
					TeleportToNest();
				}

				waitCoroutine = WaitEnable();
				StartCoroutine(waitCoroutine);
				return goDownDuration;
			}
			else
			{
				// Nothing have to be done
				state = DronState.Active;
				Animator.Play("Drone_base_goDownBack");
				destReached = true;
				prevDestReached = false;
				stopUpdate = false;
				return goDownDuration;
			}

		}
		return 0f;
	}
	/// <summary>
	/// Sets goUp at normalized time 2.4, then one frame later crossfades to goDownBack and
	/// re-enables movement after goDownDuration.
	/// </summary>
	private IEnumerator WaitEnable()
	{
		stopUpdate = true;
		Animator.runtimeAnimatorController = defaultAnimatorController;
		Animator.Play("Drone_base_goUp", -1, 2.400f);

		yield return null;
		Animator.CrossFadeInFixedTime("Drone_base_goDownBack", 1f);
		yield return Yielder.Seconds(goDownDuration, "Dron");
		destReached = true;
		prevDestReached = false;
		stopUpdate = false;
		state = DronState.Active;
		waitCoroutine = null;
	}

	/// <summary>
	/// Tries the NavMesh edge nearest the offset point, then the edge nearest the player, then the
	/// raw offset point; the drone always ends at world yaw 180.
	/// </summary>
	private void TeleportToPlayer()
	{
		if (playerTr != null)
		{
			agent.enabled = false;


			NavMeshHit hit;
			// the raycast will fire first in this position because this is a position away from the player -- the drone will be placed in the 
			// edge of the navmesh and facing outside
			if (NavMesh.FindClosestEdge(endStreamingPos + playerTr.position, out hit, NavMesh.AllAreas))
			{
				transform.position = hit.position;
			}
			else
			{
				// fallback -- as idea we should always hit in the first raycast
				NavMeshHit hit2;
				if (NavMesh.FindClosestEdge(playerTr.position, out hit2, NavMesh.AllAreas))
				{
					transform.position = hit2.position;
				}
				else
				{
					transform.position = endStreamingPos + playerTr.position;
				}
			}

			transform.rotation = Quaternion.Euler(0f, 180f, 0f);

			agent.enabled = true;
		}
	}

	private void SetupHelix()
	{
		if (droneInstance)
		{
			// Searched by name on the whole drone hierarchy; names not found stay null and
			// ChangeHelix skips them.
			helixOn = gameObject.FindChildRecursive("droneBase_helix_on");
			helixOff = gameObject.FindChildRecursive("droneBase_helix_off");
		}
	}
	private void ChangeHelix(bool active)
	{
		if (helixOn != null)
		{
			helixOn.SetActive(active);
		}
		if (helixOff != null)
		{
			helixOff.SetActive(!active);
		}
	}

	public void OnAnimationEvent(GameEventData data)
	{
		AnimationEventData e = data as AnimationEventData;
		if (e != null)
		{
			Debug.LogError(e.animation.animation);
		}
	}
	/// <summary>
	/// cHappyAnim waits until the async load has assigned Animator, plus one more frame, before
	/// playing.
	/// </summary>
	public void RecentlyInstalled()
	{
		if (gameObject != null && gameObject.activeSelf)
			StartCoroutine(cHappyAnim());
	}

	public Item GetDroneItem()
	{
		if (droneInstance == null)
		{
			droneInstance = GetComponentInChildren<Item>(true);
		}

		return droneInstance;
	}

	private IEnumerator cHappyAnim()
	{
		yield return null;
		while (Animator == null)
		{
			yield return null;
		}
		yield return null;
		if (Animator != null && Animator.gameObject != null)
		{
			Animator.runtimeAnimatorController = defaultAnimatorController;
			Animator.Play("Drone_base_superhappy_idle");
		}
	}

	/// <summary>
	/// The target keeps the drone's current height and the look point lies 2 units ahead along
	/// rotation: target (5, 0, 5) with the drone at y 1 and identity rotation gives (5, 1, 5) and
	/// look point (5, 1, 7).
	/// </summary>
	public void SetTarget(Vector3 target, Quaternion rotation, Action onComplete)
	{
		agent.updatePosition = false;
		targetPos = target;
		targetPos.y = transform.position.y;
		targetLookAt = targetPos + rotation * Vector3.forward * 2f;
		onAITargetComplete = onComplete;
		// Within 0.2 of the raw target the drone only turns, or completes at once if already
		// within 5 degrees; farther away AI steering starts once the agent is on the NavMesh.
		if ((target - transform.position).magnitude <= 0.2f)
		{
			// The dron is in position but to check the rotation
			agent.isStopped = true;
			if (Vector3.Angle(transform.forward, targetLookAt - transform.position) > 5f)
			{
				IsAIControlled = true;
				hasTarget = true;
				hasArrived = true;
			}
			else if (onAITargetComplete != null)
			{
				onAITargetComplete();
			}
		}
		else
		{
			StartCoroutine(WaitingForNavmesh(() =>
			{
				IsAIControlled = true;
				hasTarget = true;
				hasArrived = false;
				agent.updatePosition = true;
				agent.ResetPath();
				agent.SetDestination(targetPos);
			}));
		}
	}

	public GameObject GetCosmetic()
	{
		return cosmetic.gameObject;
	}


	/// <summary>
	/// Polls at each end of frame until an agent exists and sits on the NavMesh.
	/// </summary>
	private IEnumerator WaitingForNavmesh(Action onFinish)
	{
		while (agent == null || !agent.isOnNavMesh)
		{
			yield return Yielder.EndOfFrame;
		}
		onFinish?.Invoke();
	}

	public void Warp(Vector3 pos, Quaternion rot)
	{
		// Fetched here so Warp works even before Init has cached the agent.
		if (agent == null)
		{
			agent = GetComponent<NavMeshAgent>();
		}
		cosmetic.localRotation = Quaternion.identity;
		agent.Warp(pos);
		transform.SetPositionAndRotation(pos, rot);
	}
}
