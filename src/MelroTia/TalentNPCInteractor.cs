/*
 * Walks the player up to an NPC and turns the two to face each other before returning control.
 * StartInteraction disables walking input and the player's interactor, then sends the player
 * toward a point _desiredDistance from the NPC. WaitingStartup waits for arrival, for the player
 * to move out of range, for the interaction to stop, or for two seconds. FinishStartup then waits
 * for both the NPC look-at and the player stop before calling GiveControlBack, which ends the
 * interaction as complete.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
namespace MelroTia
{
	public class TalentNPCInteractor : MonoBehaviour
	{
		/// <summary>
		/// Compared against the squared value from GetDistance, so it allows about 0.03 units of
		/// horizontal error.
		/// </summary>
		private const float ERROR_DISTANCE = 0.001f;
		[SerializeField]
		public float _desiredDistance = 0.5f;
		private TalentNPCController _controller;
		private System.Action _onComplete;
		private Coroutine _routine;
		private bool _isFinishing;
		public bool IsActiveStartup
		{
			get;
			private set;
		}
		public void StartInteraction(TalentNPCController controller, System.Action onCompleteStartup)
		{
			this._controller = controller;
			this._onComplete = onCompleteStartup;
			this.IsActiveStartup = true;
			this._isFinishing = false;
			InputManager.inputs.Walking.Disable();
			ManagerSingleton<PlayerManager>.get.EnableWalking();
			ManagerSingleton<PlayerManager>.get.Interactor.enabled = false;
			ManagerSingleton<PlayerManager>.get.animator.CrossFadeInFixedTime("GroundedReverse", 0.1f);
			Vector3 position = ManagerSingleton<PlayerManager>.get.Player.transform.position;
			Vector3 npcPosition = base.transform.position;
			npcPosition.y = position.y;
			// The navmesh-snapped point is used only for the arrival check; the walk target below
			// is the unsnapped point at the player's height.
			Vector3 desiredPosition = TalentNPCInteractor.GetDesiredPosition(npcPosition, position, this._desiredDistance);
			Quaternion desiredRotation = TalentNPCInteractor.GetDesiredRotation(npcPosition, position);
			Vector3 offset = (position - npcPosition).normalized * this._desiredDistance;
			Vector3 target = npcPosition + offset;
			target.y = position.y;
			ManagerSingleton<PlayerManager>.get.CustomThirdPersonUserControl.SetTarget(target, desiredRotation, null, EWalkSpeed.Walking);
			// Cancels any earlier wait so that only one coroutine drives the interaction.
			if (this._routine != null)
			{
				base.StopCoroutine(this._routine);
				this._routine = null;
			}
			this._routine = base.StartCoroutine(this.WaitingStartup(desiredPosition));
		}
		public void StopInteraction(bool complete = false)
		{
			if (this._routine != null)
			{
				base.StopCoroutine(this._routine);
				this._routine = null;
			}
			if (this.IsActiveStartup)
			{
				this.IsActiveStartup = false;
				InputManager.inputs.Walking.Enable();
				ManagerSingleton<PlayerManager>.get.EnableWalking();
				ManagerSingleton<PlayerManager>.get.Interactor.enabled = true;
			}
			if (this._isFinishing)
			{
				this._isFinishing = false;
			}
			// The callback is cleared after it runs, so it fires at most once for each
			// StartInteraction.
			if (complete)
			{
				if (this._onComplete != null)
				{
					this._onComplete();
				}
				this._onComplete = null;
			}
		}
		private static Vector3 GetDesiredPosition(Vector3 source, Vector3 target, float distance)
		{
			Vector3 offset = (target - source).normalized * distance;
			offset.y = 0f;
			Vector3 desiredPosition = source + offset;
			NavMeshHit navMeshHit;
			// Searches within a radius equal to distance; if no navmesh point is found, the
			// unsnapped point is kept.
			if (NavMesh.SamplePosition(desiredPosition, out navMeshHit, distance, -1))
			{
				desiredPosition = navMeshHit.position;
			}
			else
			{
				Debug.LogError("No found sample position to interact");
			}
			return desiredPosition;
		}
		private static Quaternion GetDesiredRotation(Vector3 source, Vector3 target)
		{
			return Quaternion.LookRotation(target - source, Vector3.up);
		}
		private static float GetDistance(Vector3 a, Vector3 b)
		{
			float dx = a.x - b.x;
			float dz = a.z - b.z;
			// Squared horizontal distance, ignoring height: a difference of x 3 and z 4 gives 25,
			// not 5.
			return dx * dx + dz * dz;
		}
		private IEnumerator WaitingStartup(Vector3 desiredPos)
		{
			Transform playerTransform = ManagerSingleton<PlayerManager>.get.Player.transform;
			this._controller.StartLookAt(playerTransform, null);
			float _time = Time.realtimeSinceStartup;
			// Real time keeps the two-second limit running even when the time scale is zero.
			while (!this.IsClose(playerTransform.position, desiredPos) && (this.IsActiveStartup && Time.realtimeSinceStartup - _time < 2f))
			{
				yield return Yielder.EndOfFrame;
			}
			if (!this._isFinishing)
			{
				this.FinishStartup();
			}
			this._routine = null;
			yield break;
		}
		private bool IsClose(Vector3 playerPos, Vector3 desiredPos)
		{
			// Also ends the wait once the player is farther than _desiredDistance from the NPC.
			// Values are squared, so with 0.5 the check is beyond 0.25.
			return TalentNPCInteractor.GetDistance(playerPos, desiredPos) <= ERROR_DISTANCE || TalentNPCInteractor.GetDistance(playerPos, base.transform.position) > this._desiredDistance * this._desiredDistance;
		}
		private void FinishStartup()
		{
			if (!this.IsActiveStartup || this._isFinishing)
			{
				return;
			}
			this._isFinishing = true;
			Transform transform = ManagerSingleton<PlayerManager>.get.Player.transform;
			Vector3 position = transform.position;
			bool lookingAtPlayer = false;
			bool stoppedPlayer = false;
			// Control returns only after both the look-at callback and the player stop have
			// happened, in either order.
			this._controller.StartLookAt(transform, delegate
			{
				lookingAtPlayer = true;
				if (lookingAtPlayer && stoppedPlayer)
				{
					this.GiveControlBack();
				}
			});
			Vector3 npcPosition = base.transform.position;
			npcPosition.y = position.y;
			Quaternion desiredRotation = TalentNPCInteractor.GetDesiredRotation(position, npcPosition);
			ManagerSingleton<PlayerManager>.get.CustomThirdPersonUserControl.SetTarget(position, desiredRotation, delegate
			{
				if (!stoppedPlayer)
				{
					stoppedPlayer = true;
					if (lookingAtPlayer && stoppedPlayer)
					{
						this.GiveControlBack();
					}
				}
			}, EWalkSpeed.Walking);
			// After half a second the player counts as stopped even if SetTarget's callback has
			// not fired.
			base.StartCoroutine(Utils.DelayedFunction(delegate
			{
				if (!stoppedPlayer)
				{
					stoppedPlayer = true;
					if (lookingAtPlayer && stoppedPlayer)
					{
						this.GiveControlBack();
					}
				}
			}, 0.5f));
		}
		private void GiveControlBack()
		{
			if (!this.IsActiveStartup)
			{
				return;
			}
			ManagerSingleton<PlayerManager>.get.CustomThirdPersonUserControl.SetControlledByPlayer();
			// StopInteraction(true) runs 0.2 s after control is handed back; it restores input and
			// fires the completion callback.
			base.StartCoroutine(Utils.DelayedFunction(delegate
			{
				this.StopInteraction(true);
			}, 0.2f));
		}
	}
}
