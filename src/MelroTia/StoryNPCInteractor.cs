/*
 * Moves the player to a point a set distance from this NPC before a story interaction, then hands
 * control back and reports completion. StartInteraction locks player input, picks a point on the
 * NPC-to-player line, chooses a forward or backing-away approach and starts WaitingStartup.
 * WaitingStartup waits, with lowered turn speeds, until the player arrives, leaves bounds, leaves
 * the navmesh, the interaction stops, or four seconds pass. FinishStartup stops the player and
 * waits for both the stop and the NPC's look-at before GiveControlBack calls
 * StopInteraction(true). StopInteraction restores input and turn speeds, fires the completion
 * callback, and also cancels midway.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

namespace MelroTia
{
    public class StoryNPCInteractor : MonoBehaviour, IGameEventListener
    {
        /// <summary>
        /// Horizontal distance from the NPC at which the player should end up; it is compared
        /// squared against GetDistance.
        /// </summary>
        [SerializeField]
        public float _desiredDistance = 0.5f;
        float maxDistance = 0.1f;
        const float ERROR_DISTANCE = 0.01f;
        StoryNPCController _controller;

        /// <summary>
        /// True from StartInteraction until StopInteraction. The wait loop, FinishStartup and
        /// GiveControlBack each stop doing work once it is false.
        /// </summary>
        public bool IsActiveStartup { get; private set; }
        /// <summary>
        /// Invoked only by StopInteraction(true), then cleared, so it fires at most once per start.
        /// </summary>
        Action _onComplete;
        /// <summary>
        /// At most one walk-up routine runs, because each start stops the previous one.
        /// </summary>
        Coroutine _routine;

        [SerializeField] NavmeshAgentEvent playerOutOfBoundsEvent;
        /// <summary>
        /// Cleared by OnBroadcast when the player's agent reports going out of bounds, and reset to
        /// true when each WaitingStartup begins.
        /// </summary>
        bool isplayerInBounds = true;
        public void StartInteraction(StoryNPCController controller, Action onCompleteStartup)
        {
            _controller = controller;
            _onComplete = onCompleteStartup;

            // Clearing this lets a fresh start reach FinishStartup again after an earlier run.
            IsActiveStartup = true;
			_isFinishing = false;

            // Lock player controller
            Inputs.WalkingActions walking = InputManager.inputs.Walking;
            walking.Disable();
            PlayerManager.get.DisableWalking();
            PlayerManager.get.EnableWalking();
            // With the interactor off, the player cannot begin another interaction during the
            // walk-up.
            PlayerManager.get.Interactor.enabled = false;

			// Move player towards the npc
			Vector3 playerPos = PlayerManager.get.Player.transform.position;
            Vector3 npcPos = base.transform.position;

            // The target sits _desiredDistance from the NPC toward the player, at the player's
            // height. For example, with the NPC at the origin, the player at (2,0,0) and a
            // distance of 0.5, the target is (0.5, y, 0).
            Vector3 direction = playerPos - npcPos;
            Vector3 actualTargetDiff = direction.normalized * _desiredDistance;
            Vector3 actualTarget = npcPos + actualTargetDiff;
            actualTarget.y = playerPos.y;


			NavMeshPath validNav = new NavMeshPath();
			// With no path to the point, it moves to the closest navmesh edge; if that search also
			// fails, the point is kept as it is.
			if (!NavMesh.CalculatePath(
				playerPos,
				actualTarget,
				NavMesh.AllAreas,
				validNav))
			{
                if (NavMesh.FindClosestEdge(actualTarget, out NavMeshHit closestHit, NavMesh.AllAreas))
                {
                    actualTarget = closestHit.position;
                }
			}

			Vector3 desiredToward = npcPos - playerPos;
			Vector3 desiredDiff = actualTarget - playerPos;
			Quaternion lookRotation = GetDesiredRotation(actualTarget, npcPos);

            // A dot product under 0.05 means the point is not ahead of the player, so the player
            // is already too near and must back away. With the NPC at the origin and the player at
            // (0.2,0,0), the dot is -0.2·0.3 = -0.06, giving reverse; from (2,0,0) it is 3, giving
            // forward.
            if (Vector3.Dot(desiredToward, desiredDiff) < 0.05f)
            {
                // Reverse approach: a backward-walking animation, a target snapped to the closest
                // navmesh edge whenever one is found, and a wait with goingForward false.
                PlayerManager.get.animator.CrossFadeInFixedTime("GroundedReverse", 0f);

				direction = npcPos - playerPos;
				actualTargetDiff = direction.normalized * -_desiredDistance;
				actualTarget = npcPos + actualTargetDiff;
				actualTarget.y = playerPos.y;

				lookRotation = GetDesiredRotation(actualTarget, npcPos);
                if (NavMesh.FindClosestEdge(actualTarget, out NavMeshHit closestHit, NavMesh.AllAreas))
                {
                    actualTarget = closestHit.position;
                }
				PlayerManager.get.CustomThirdPersonUserControl.SetTarget(
                  actualTarget,
                  lookRotation,
                  null,
                  EWalkSpeed.Walking);
				if (_routine != null)
				{
					StopCoroutine(_routine);
					_routine = null;
				}
				_routine = StartCoroutine(WaitingStartup(actualTarget, false));
				return;
            }

			// Forward approach: the target is recomputed, then snapped to an edge only when no
			// path reaches it.
			PlayerManager.get.animator.CrossFadeInFixedTime("GroundedNPCInteraction", 0f);

			direction = playerPos - npcPos;
			actualTargetDiff = direction.normalized * _desiredDistance;
			actualTarget = npcPos + actualTargetDiff;
			actualTarget.y = playerPos.y;
			if (!NavMesh.CalculatePath(
				playerPos,
				actualTarget,
				NavMesh.AllAreas,
				validNav))
			{
				if (NavMesh.FindClosestEdge(actualTarget, out NavMeshHit closestHit, NavMesh.AllAreas))
				{
                    actualTarget = closestHit.position;
				}
			}
            
			// The rotation looks from the final point toward the NPC, so the player ends up facing
			// it.
			lookRotation = GetDesiredRotation(actualTarget, npcPos);
			PlayerManager.get.CustomThirdPersonUserControl.SetTarget(
              actualTarget,
              lookRotation,
              null,
              EWalkSpeed.Walking);
			if (_routine != null)
			{
				StopCoroutine(_routine);
				_routine = null;
			}
			_routine = StartCoroutine(WaitingStartup(actualTarget, true));
		}

		/// <summary>
		/// Rotation that looks from source toward target, with world up as its up axis.
		/// </summary>
		public static Quaternion GetDesiredRotation(Vector3 source, Vector3 target)
			=> Quaternion.LookRotation(target - source, Vector3.up);

		/// <summary>
		/// Ends or cancels the interaction at any stage. Each restore is guarded by its own flag,
		/// so calling it again does nothing extra. With complete false, the callback stays pending.
		/// </summary>
		public void StopInteraction(bool complete = false)
        {
			if (_routine != null)
			{
				StopCoroutine(_routine);
				_routine = null;
			}

			if (IsActiveStartup)
			{
				IsActiveStartup = false;

				// Give player controls back
				InputManager.inputs.Walking.Enable();
				PlayerManager.get.EnableWalking();
				PlayerManager.get.Interactor.enabled = true;
			}
			// The turn speeds are restored here when the wait routine was stopped before it could
			// restore them itself.
			if (_turnSpeedsLowered)
			{
				_turnSpeedsLowered = false;
				PlayerManager.get.ThirdPersonCharacter.m_MovingTurnSpeed = prevMovingTurnSpeed;
				PlayerManager.get.ThirdPersonCharacter.NavMeshAgent.angularSpeed = prevAngularSpeed;
				PlayerManager.get.ThirdPersonCharacter.m_StationaryTurnSpeed = prevStationaryTurnSpeed;
			}
            if(_isFinishing) _isFinishing = false;
			if (complete)
			{
				_onComplete?.Invoke();
                _onComplete = null;
			}
		}

        /// <summary>
        /// Squared distance in the XZ plane, so height is ignored. For example, (0,0,0) and
        /// (0.3,5,0.4) give 0.09 + 0.16 = 0.25.
        /// </summary>
        private static float GetDistance(Vector3 a, Vector3 b)
        {
			float xDiff = a.x - b.x;
			float zDiff = a.z - b.z;
			return (xDiff * xDiff) + (zDiff * zDiff);
		}
		// The player's turn speeds before the walk-up lowered them, kept while lowered so that a walk-up cut short still gives them back.
		bool _turnSpeedsLowered = false;
		float prevMovingTurnSpeed, prevAngularSpeed, prevStationaryTurnSpeed;
		/// <summary>
		/// Waits for the walk-up set in StartInteraction to end, then hands off to FinishStartup.
		/// It listens for the player's out-of-bounds event, which FinishStartup removes.
		/// </summary>
		IEnumerator WaitingStartup(Vector3 desiredPos, bool goingForward)
		{
			PlayerManager.get.ThirdPersonCharacter.playerOutOfBoundsEvent.AddListener(this);
			isplayerInBounds = true;
			// The originals are captured only when not already lowered; otherwise a restarted
			// routine would save the lowered 60/20/60 values as the originals.
			if (!_turnSpeedsLowered)
			{
				prevMovingTurnSpeed = PlayerManager.get.ThirdPersonCharacter.m_MovingTurnSpeed;
				prevAngularSpeed = PlayerManager.get.ThirdPersonCharacter.NavMeshAgent.angularSpeed;
				prevStationaryTurnSpeed = PlayerManager.get.ThirdPersonCharacter.m_StationaryTurnSpeed;
				_turnSpeedsLowered = true;
			}
            PlayerManager.get.ThirdPersonCharacter.m_MovingTurnSpeed = 60f;
            PlayerManager.get.ThirdPersonCharacter.NavMeshAgent.angularSpeed = 20f;
            PlayerManager.get.ThirdPersonCharacter.m_StationaryTurnSpeed = 60f;
			Transform playerTransform = PlayerManager.get.Player.transform;
			Vector3 playerPos = playerTransform.position;
            Vector3 npcPos = base.transform.position;
            npcPos.y = playerPos.y;
            // The NPC starts turning toward the player during the walk.
            _controller.LookAtPlayer(true, null, null);
            float startTime = Time.time;
            // Each condition is checked once per frame, at the end of the frame.
            YieldInstruction waiting = new WaitForEndOfFrame();
			NavMeshPath validNav = new NavMeshPath();
			if (goingForward)
			{
				// The forward loop runs while the player is still beyond the distance from the NPC
				// and more than 0.1 from the target.
				while (IsTooFar(
					playerTransform.position, desiredPos)
                    && isplayerInBounds
                    && PlayerManager.get.ThirdPersonCharacter.NavMeshAgent.isOnNavMesh
                    && IsActiveStartup)
				{
					// Hard cap of 4 seconds, so a blocked walk still finishes.
					if (Time.time - startTime >= 4)
					{
						break;
					}

					yield return waiting;
				}
			}
			else
			{
				// The reverse loop runs while the player is still inside the distance from the
				// NPC, under the same 4-second cap.
				while (IsTooClose(
					playerTransform.position, desiredPos)
                    && isplayerInBounds
					&& PlayerManager.get.ThirdPersonCharacter.NavMeshAgent.isOnNavMesh
					&& IsActiveStartup
					&& Time.time - startTime < 4)
				{
					yield return waiting;
				}
			}

			PlayerManager.get.ThirdPersonCharacter.m_MovingTurnSpeed = prevMovingTurnSpeed;
			PlayerManager.get.ThirdPersonCharacter.NavMeshAgent.angularSpeed = prevAngularSpeed;
			PlayerManager.get.ThirdPersonCharacter.m_StationaryTurnSpeed = prevStationaryTurnSpeed;
			_turnSpeedsLowered = false;
			// Skipped when FinishStartup has already begun.
			if (!_isFinishing) FinishStartup();
            _routine = null;
            yield break;
        }

        /// <summary>
        /// True while the player is more than 0.1 from the target (0.01 squared) and nearer the NPC
        /// than _desiredDistance. With a distance of 0.5, nearer means a squared distance under
        /// 0.25.
        /// </summary>
        bool IsTooClose(Vector3 playerPos, Vector3 desiredPos)
        {
            float distance = GetDistance(playerPos, desiredPos);
            float totalDistance = GetDistance(playerPos, base.transform.position);
            return distance > ERROR_DISTANCE && totalDistance < _desiredDistance * _desiredDistance;
		}
		/// <summary>
		/// True while the player is more than 0.1 from the target and farther from the NPC than
		/// _desiredDistance.
		/// </summary>
		bool IsTooFar(Vector3 playerPos, Vector3 desiredPos)
		{
			float distance = GetDistance(playerPos, desiredPos);
			float totalDistance = GetDistance(base.transform.position, playerPos);
			return distance > ERROR_DISTANCE && totalDistance > _desiredDistance * _desiredDistance;
		}

		/// <summary>
		/// Set by FinishStartup so it runs only once per start, and cleared by StartInteraction and
		/// StopInteraction.
		/// </summary>
		bool _isFinishing = false;
		/// <summary>
		/// Stops the player and turns the NPC. Control returns only once both have finished, each
		/// reported through its own flag.
		/// </summary>
		void FinishStartup()
        {
            if (!IsActiveStartup
				|| _isFinishing)
            {
                return;
            }

            PlayerManager.get.ThirdPersonCharacter.playerOutOfBoundsEvent.RemoveListener(this);
            _isFinishing = true;

			Vector3 playerPos = PlayerManager.get.Player.transform.position;
            bool lookingAtPlayer = false;
            bool stoppedPlayer = false;

			// Look-at completion: it gives control back only if the stop has already been
			// recorded.
			_controller.LookAtPlayer(true, () =>
			{
				lookingAtPlayer = true;
				if (lookingAtPlayer && stoppedPlayer)
				{
					GiveControlBack();
				}
			});

			// Stop player movement
			Vector3 npcPos = base.transform.position;
            npcPos.y = playerPos.y;
            Quaternion lookRotation = GetDesiredRotation(playerPos, npcPos);
            // Targeting the player's own position halts movement. The callback records the stop
            // unless the timer below got there first.
            PlayerManager.get.CustomThirdPersonUserControl.SetTarget(
                playerPos,
                lookRotation,
                () =>
                {
					if (!stoppedPlayer)
					{
						stoppedPlayer = true;
						if (lookingAtPlayer && stoppedPlayer)
						{
							GiveControlBack();
						}
					}
				},
                EWalkSpeed.Walking);

			// A 0.5-second fallback records the stop if the SetTarget callback has not fired. The
			// !stoppedPlayer guard keeps the two from both calling GiveControlBack.
			StartCoroutine(Utils.DelayedFunction(() =>
			{
				if (!stoppedPlayer)
				{
					stoppedPlayer = true;
					if (lookingAtPlayer && stoppedPlayer)
					{
						GiveControlBack();
					}
				}
			},0.5f));
        }

		/// <summary>
		/// Returns control to the player's input, then completes the interaction 0.2 seconds later.
		/// It does nothing once the interaction has been stopped.
		/// </summary>
		void GiveControlBack()
		{
			if (!IsActiveStartup) return;
			PlayerManager.get.CustomThirdPersonUserControl.SetControlledByPlayer();
            
            // If there's no enough time, the player's target is reassigned and it keeps a little rotation or something
			StartCoroutine(Utils.DelayedFunction(()=> { StopInteraction(true); }, 0.2f));

		}

        /// <summary>
        /// Only a broadcast about the player's own agent counts. It ends the wait loop at its next
        /// check.
        /// </summary>
        public void OnBroadcast(GameEventData data)
        {
			NavmeshAgentData agentData = data as NavmeshAgentData;
            if (agentData != null
                && agentData.Agent != null
                && PlayerManager.get.ThirdPersonCharacter.NavMeshAgent != null
                && agentData.Agent == PlayerManager.get.ThirdPersonCharacter.NavMeshAgent)
            {
                isplayerInBounds = false;
            }
        }

        public string GetObjectName()
        {
            return name;
        }
    }
}
