/*
 * Drives a character along NavMesh paths while keeping the agent from moving the transform itself.
 * SetTarget records a destination and a look-at point, and LateUpdate feeds the agent's desired
 * velocity into the character each frame. Once the character arrives, LateUpdate turns it toward
 * the look-at point or a face target and fires the completion callback. The agent's height and
 * radius captured in Awake are restored when this component is enabled and shrunk when it is
 * disabled. Init must run before LateUpdate, since only SetComponentsOnCosmeticChange assigns
 * character.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using MelroTia;
using Random = UnityEngine.Random;

[RequireComponent(typeof(UnityEngine.AI.NavMeshAgent))]
[RequireComponent(typeof(ThirdPersonCharacter))]
public class AICharacterControl : MonoBehaviour
{
    public UnityEngine.AI.NavMeshAgent agent { get; private set; } // the navmesh agent required for the path finding
    public ThirdPersonCharacter character { get; private set; } // the character we are controlling

    /// <summary>
    /// hasTarget is true while a move or its final turn is in progress; hasArrived splits that into
    /// the walking phase (false) and the turning phase (true).
    /// </summary>
    private bool hasTarget;
    private bool hasArrived;
    private Vector3 targetPos;
    private Vector3 targetLookAt;
    private Transform faceTarget;
    /// <summary>
    /// Sizes captured from the agent in Awake; a value of zero means none was captured, and
    /// restoring then leaves the agent's current size.
    /// </summary>
    private float _prevRadius;
    private float _prevHeight;
    private Action onCompleteMove;
    private bool _agentIsOnNavMesh;

    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        if (agent != null)
        {
            // Captured once, before any shrinking, so these are the agent's authored sizes.
            _prevHeight = agent.height;
            _prevRadius = agent.radius;
        }
    }

    public void Init()
    {
        hasTarget = false;
        SetComponentsOnCosmeticChange();
    }

    public void SetComponentsOnCosmeticChange()
    {
        // Looks the agent and character up again, since a cosmetic change may replace them;
        // updatePosition false leaves moving the transform to the character.
        agent = GetComponentInChildren<NavMeshAgent>();
        character = GetComponent<ThirdPersonCharacter>();
        agent.updatePosition = false;

        SetActiveObstacleAI(true);
    }

    private void OnEnable()
    {
        SetActiveObstacleAI(true);
    }

    private void OnDisable()
    {
        SetActiveObstacleAI(false);

    }

    private void LateUpdate()
    {
        // Off the NavMesh, or while a path is still being computed, the frame is skipped entirely,
        // so the character is neither moved nor stopped.
        _agentIsOnNavMesh = agent.isOnNavMesh;
        if (!_agentIsOnNavMesh)
        {
            return;
        }

        if (agent.pathPending)
        {
            return;
        }

        if (hasTarget)
        {
            agent.updatePosition = false;
            if (agent.isActiveAndEnabled && _agentIsOnNavMesh)
            {
                if (!hasArrived)
                {
                    // A stopped agent that still has distance left, for example after a new
                    // destination, is restarted before moving.
                    if (agent.remainingDistance > agent.stoppingDistance && agent.isStopped)
                    {
                        agent.isStopped = false;
                        character.ResumeMovement();
                    }

                    if (agent.remainingDistance > agent.stoppingDistance && !agent.isStopped)
                    {
                        // The desired direction is normalized and halved, so the input length is
                        // always 0.5 regardless of agent speed.
                        character.Move(agent.desiredVelocity.normalized * 0.5f, false);
                        if (faceTarget != null)
                        {
                            faceTarget = null;
                        }
                    }
                    else
                    {
                        character.Move(Vector3.zero, false);
                        // Reaching the stopping distance switches to the turning phase from the
                        // next frame.
                        hasArrived = true;
                    }
                }
                else
                {
                    // With a face target, the move ends once the character has turned toward it,
                    // but this component stays enabled. Turning toward targetLookAt instead also
                    // disables the component, which shrinks the agent through OnDisable.
                    agent.isStopped = true;
                    if (faceTarget != null)
                    {
                        if (character.TurnComplete(faceTarget.position))
                        {
                            CompleteSetTarget(onCompleteMove);
                            onCompleteMove = null;
                            hasTarget = false;
                            character.Stop();
                        }
                    }
                    else
                    {
                        if (character.TurnComplete(targetLookAt))
                        {
                            CompleteSetTarget(onCompleteMove);
                            onCompleteMove = null;
                            character.Stop();
                            hasTarget = false;
                            enabled = false;
                        }
                    }
                }
            }
        }
        else
        {
            // Idle: keeps steering toward a face target every frame, otherwise stops the
            // character.
            if (faceTarget != null)
            {
                character.Move(faceTarget.position - transform.position, true);
            }
            else
            {
                character.Stop();
            }
        }
    }

    public void SetTarget(Transform target)
    {
        if (target != null)
        {
            SetTarget(target.position, target.rotation);
        }
    }
    
    public void SetTarget(Transform target, Action onComplete)
    {
        if (target != null)
        {
            SetTarget(target.position, target.rotation, onComplete);
        }
    }

    public  void SetTarget(Vector3 target, Quaternion rotation, Action onComplete = null)
    {
        if (agent == null)
        {
            agent = GetComponentInChildren<NavMeshAgent>();
            agent.updatePosition = false;
        }
        targetPos = target;
        // The look-at point lies 2 units ahead along the target rotation; with identity rotation
        // and target (1,0,1) it is (1,0,3).
        targetLookAt = targetPos + (rotation * Vector3.forward * 2);
        faceTarget = null;
        onCompleteMove = onComplete;

        // Within 0.2 units no path is requested. If the character's facing is more than 5 degrees
        // off the look-at point, LateUpdate only turns it; otherwise the callback fires at once.
        if ((target - transform.position).magnitude <= 0.2f)
        {
            agent.isStopped = true;
            if (Vector3.Angle(transform.forward, targetLookAt - transform.position) > 5)
            {
                hasTarget = true;
                hasArrived = true;
            }
            else
            {
                hasTarget = false;
                CompleteSetTarget(onCompleteMove);
                onCompleteMove = null;
            }

            return;
        }

        // The move state is set only once the agent is on the NavMesh; until then hasTarget keeps
        // its previous value.
        StartCoroutine(WaitingForNavmesh(() =>
        {
            character.ResumeMovement();
            hasTarget = true;
            hasArrived = false;
            agent.ResetPath();
           agent.SetDestination(targetPos);
        }));
    }

    /// <summary>
    /// Leaves the path and callback in place; LateUpdate then takes the idle branch.
    /// </summary>
    public void ResetTarget()
    {
        hasTarget = false;
    }
    
    private void CompleteSetTarget(Action onComplete)
    {
        // Hands position control back to the agent before the callback runs.
        agent.updatePosition = true;
        onCompleteMove?.Invoke();
    }

    public void SetFaceTarget(Transform ftarget)
    {
        faceTarget = ftarget;
    }
    
    /// <summary>
    /// Passing true restores the captured sizes where they are nonzero. Passing false shrinks
    /// height and radius to Mathf.Epsilon, so the agent takes up almost no space while this control
    /// is off. The agent is disabled around the change and always re-enabled.
    /// </summary>
    public void SetActiveObstacleAI(bool active)
    {
        if (agent == null)
        {
            agent = GetComponentInChildren<NavMeshAgent>();
            if (agent == null)
            {
                return;
            }
        }

        agent.enabled = false;
        if (active)
        {
            if (Mathf.Abs(_prevHeight) > Mathf.Epsilon)
            {
                agent.height = _prevHeight;
            }

            if (Mathf.Abs(_prevRadius) > Mathf.Epsilon)
            {
                agent.radius = _prevRadius;
            }
        }
        else
        {
            if (Mathf.Abs(agent.height) > Mathf.Epsilon)
            {
                agent.height = Mathf.Epsilon;
            }
            if (Mathf.Abs(agent.radius) > Mathf.Epsilon)
            {
                agent.radius = Mathf.Epsilon;
            }
        }

        agent.enabled = true;
    }

    /// <summary>
    /// Same restore as SetActiveObstacleAI(true), without the shrink branch.
    /// </summary>
    public void RestoreObstacleAI()
    {
        if (agent == null)
        {
            agent = GetComponentInChildren<NavMeshAgent>();
            if (agent == null)
            {
                return;
            }
        }

        agent.enabled = false;
        if (Mathf.Abs(_prevHeight) > Mathf.Epsilon)
        {
            agent.height = _prevHeight;
        }

        if (Mathf.Abs(_prevRadius) > Mathf.Epsilon)
        {
            agent.radius = _prevRadius;
        }

        agent.enabled = true;
    }
    
    private System.Collections.IEnumerator WaitingForNavmesh(Action onFinish)
    {
        // Polls until an agent exists and stands on the NavMesh, with no time limit.
        while (agent == null || !agent.isOnNavMesh)
        {
            yield return Yielder.EndOfFrame;
        }
       
        onFinish?.Invoke();
    }
}
