/*
 * Moves a NavMeshAgent character using the animator's root motion. Move turns a direction into
 * turn and forward amounts and applies extra yaw. It feeds the Animator parameters only while the
 * animator runs the default controller. The move callback registered in
 * SetComponentsOnCosmeticChange applies root motion to the transform, syncs the agent and snaps
 * height to the NavMesh. StopMovement and ResumeMovement toggle that motion and the agent, and
 * Warp teleports with the agent disabled. Init must run before Move or RotateTo, because it finds
 * the animator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof (NavMeshAgent))]
public class ThirdPersonCharacter : MonoBehaviour
{
    
    [HideInInspector]
    public HooksManager hooksManager;
    private NavMeshAgent m_navMeshAgent;
    
    /// <summary>
    /// Blended with m_StationaryTurnSpeed by forward amount in ApplyExtraTurnRotation.
    /// </summary>
    [SerializeField] 
    public float m_MovingTurnSpeed = 360;
    
    [SerializeField] 
    public float m_StationaryTurnSpeed = 180;
    
    [SerializeField] 
    private float m_RunCycleLegOffset = 0.2f; //specific to the character in sample assets, will need to be modified to work with others
    
    [SerializeField] 
    private float m_MoveSpeedMultiplier = 1f;
    
    [SerializeField] 
    private float m_AnimSpeedMultiplier = 1f;
    
    public  NavMeshAgent NavMeshAgent {
        get {
            return m_navMeshAgent;
        }
    }
    
    private Animator   m_Animator;
    private float      m_TurnAmount;
    private float      m_ForwardAmount;
    /// <summary>
    /// Captures the inspector value in Awake so RestoreOriginalMoveSpeedMultiplier can undo
    /// SetNewMoveSpeedMultiplier.
    /// </summary>
    private float      m_originalMoveSpeedMultiplier;
    private Vector3    m_GroundNormal;
    
    /// <summary>
    /// Move and StopMovement compare the running controller's name with defaultAnimatorName. They
    /// change the Animator's parameters and speed only when the names match, so a different
    /// controller keeps its own values.
    /// </summary>
    private RuntimeAnimatorController defaultAnimatorController;
    private string defaultAnimatorName;

    /// <summary>
    /// Gates whether OnAnimatorMove_Callback moves the character by root motion; toggled by
    /// StopMovement and ResumeMovement.
    /// </summary>
    private bool movementEnable;

    /// <summary>
    /// Root-motion displacement of the last animator frame times the speed multiplier: a distance
    /// per frame, not per second.
    /// </summary>
    public float currentSpeed;  
    
    public NavmeshAgentEvent playerOutOfBoundsEvent;
    public bool debug;
    
    
    void Awake()
    {
        m_originalMoveSpeedMultiplier = m_MoveSpeedMultiplier;
        m_navMeshAgent = GetComponent<NavMeshAgent>();
        movementEnable = true;
    }

    public void SetNewMoveSpeedMultiplier(float speed)
    {
        m_MoveSpeedMultiplier = speed;
    }

    public float GetForwardAmount()
    {
        return m_ForwardAmount;
    }
    
    public void RestoreOriginalMoveSpeedMultiplier()
    {
        m_MoveSpeedMultiplier = m_originalMoveSpeedMultiplier;
    }
    
    public void Init()
    {
        SetComponentsOnCosmeticChange();
    }

    /// <summary>
    /// Must be rerun after a cosmetic swap, because the animator lives on the HooksManager child;
    /// it requires a HooksManager below this object.
    /// </summary>
    public void SetComponentsOnCosmeticChange()
    {
        hooksManager = GetComponentInChildren<HooksManager>();
        
        m_Animator = hooksManager.GetComponent<Animator>();

        CharacterBase characterBase = GetComponent<CharacterBase>();

        // Characters with a RandomCharacterController keep the animator's current controller as
        // the default; others use the third-person controller from CharacterBase.
        if (TryGetComponent(out RandomCharacterController _))
        {
            SetDefaultAnimatorController(m_Animator.runtimeAnimatorController);
        }
        else
        {
            SetDefaultAnimatorController(characterBase.thirdPersonControllerAnimator);    
        }
        
        AnimatorCallbackHandler b = m_Animator.GetComponent<AnimatorCallbackHandler>();

        if (b != null) {
            // Hooks root-motion handling into the animator so OnAnimatorMove_Callback runs on the
            // animator's move events.
            b.SetAnimationCallback(OnAnimatorMove_Callback);
        }
    }

    void SetDefaultAnimatorController(RuntimeAnimatorController rac)
    {
        defaultAnimatorController = rac;
        defaultAnimatorName = defaultAnimatorController.name;
    }
    
    /// <summary>
    /// Does nothing without a HooksManager; fetches the animator again if the cached one is gone.
    /// </summary>
    public void RestoreAnimator()
    {
        if(hooksManager != null && hooksManager.gameObject != null)
        {
            if(m_Animator == null)
            {
                m_Animator = hooksManager.GetComponent<Animator>();
            }

            if(m_Animator != null)
            {
                m_Animator.runtimeAnimatorController = defaultAnimatorController; 
            }
        }
    }
    
    
    public  void Warp(Transform t)
    {
        Warp(t.position, t.rotation);
    }
    
    public void Warp(Vector3 pos, Quaternion rotation)
    {
        // Search radius is twice the agent radius, so an agent radius of 0.5 gives 1; it is 2 when
        // there is no agent.
        float radius =  m_navMeshAgent != null ? (m_navMeshAgent.radius * 2f) : 2f;

        // A disabled agent skips NavMesh snapping and the target position is used as given.
        if (m_navMeshAgent == null || m_navMeshAgent.enabled)
        {
            if(NavMesh.SamplePosition(pos, out NavMeshHit h, radius, NavMesh.AllAreas))
            {
                pos = h.position;
            }
            
        }
            
        if (m_navMeshAgent != null)
        {
            bool enabled = m_navMeshAgent.enabled;
            // The agent is turned off while the transform is set and then returned to its previous
            // enabled state, so it re-attaches at the new position.
            m_navMeshAgent.enabled = false;
            transform.position = pos;
            transform.rotation = rotation;
            m_navMeshAgent.enabled = enabled;
        }
        else if (this != null)
        {
            transform.position = pos;
            transform.rotation = rotation;
        }
    }
    
    /// <summary>
    /// Performs one turn step per call through Move with onlyturn, so it is meant to be called each
    /// frame until it returns true within 5 degrees. The angle uses the full 3D offset, so a height
    /// difference adds to it.
    /// </summary>
    public bool TurnComplete(Vector3 targetLookAt)
    {
        Vector3 dif = targetLookAt - transform.position;
       
        Move(dif, true);
        if (Mathf.Abs(Vector3.Angle(dif, transform.forward)) < 5)
        {
            return true;
        }

        return false;
    }

    public void Stop()
    {
        m_TurnAmount = 0;
        m_ForwardAmount = 0;
        StopMovement();
    }

    public void Move(Vector3 move, bool onlyturn = false)
    {
        // Only inputs longer than 1 are shortened, so smaller analog inputs keep their scale.
        if (move.magnitude > 1f) move.Normalize();
        
        move = transform.InverseTransformDirection(move);
        move = Vector3.ProjectOnPlane(move, m_GroundNormal);
        // In local space z is forward and x is right, so Atan2 gives signed yaw in radians: a move
        // straight right gives about 1.57, and straight behind gives about 3.14.
        m_TurnAmount = Mathf.Atan2(move.x, move.z);
        
        if (onlyturn) m_ForwardAmount = 0;
        else m_ForwardAmount = move.z;
        
        ApplyExtraTurnRotation();
        
        //If is the same one, animate normally, if is not the same likely is an cutscene animation and we must not change it.
        if (m_Animator.runtimeAnimatorController != null && defaultAnimatorController != null &&
            string.CompareOrdinal(m_Animator.runtimeAnimatorController.name, defaultAnimatorName) == 0)
        {
        
            // Zero input plays the animator at normal speed so idle isn't scaled by
            // m_AnimSpeedMultiplier.
            if(move.magnitude > 0)
            {
                UpdateAnimator(m_AnimSpeedMultiplier);
            }
            else
            {
                UpdateAnimator(1f);
            }

        }
    }

    /// <summary>
    /// Turns off root-motion movement and stops the agent. It also resets the animator child's
    /// local pose so any offset it built up is cleared.
    /// </summary>
    public void StopMovement()
    {
        if (debug) Debug.LogError(name + " StopMovement");
        
        movementEnable = false;

        if (m_Animator == null)
        {
            return;
        }

        if(m_Animator.transform != null)
        {
            m_Animator.transform.localPosition = Vector3.zero;
            m_Animator.transform.localRotation = Quaternion.identity;
        }
        
        if (m_Animator.runtimeAnimatorController != null && defaultAnimatorController != null &&
            string.CompareOrdinal(m_Animator.runtimeAnimatorController.name, defaultAnimatorName) == 0)
        {
            m_Animator.SetFloat("Forward", 0);
            m_Animator.SetFloat("Turn", 0);

            m_Animator.speed = 1f;
        }
        
        
        // Unity only allows isStopped on an agent placed on a NavMesh, so off-mesh agents are left
        // alone.
        if (m_navMeshAgent != null && m_navMeshAgent.isOnNavMesh)
        {
            m_navMeshAgent.isStopped = true;
        }
    }

    public void ResumeMovement()
    {
        // Unity's overloaded equality reports a destroyed object as null, so calls after
        // destruction return here.
        if (gameObject == null) return;
        
        if (debug && gameObject != null) Debug.LogError(name + " ResumeMovement");

        movementEnable = true;

        if (m_Animator != null && m_Animator.transform != null)
        {
            m_Animator.transform.localPosition = Vector3.zero;
            m_Animator.transform.localRotation = Quaternion.identity;
        }
        
        if (m_navMeshAgent != null && m_navMeshAgent.isOnNavMesh)
        {
            m_navMeshAgent.isStopped = false;
        }
        
    }
    
    void UpdateAnimator(float animSpeed)
    {
        if (m_Animator == null)
        {
            return;
        }

        // update the animator parameters
        m_Animator.SetFloat("Forward", m_ForwardAmount, 0.1f, Time.deltaTime);
        // The 0.1 damping time smooths the parameters toward their targets instead of jumping to
        // them.
        m_Animator.SetFloat("Turn", m_TurnAmount, 0.1f, Time.deltaTime);
        m_Animator.SetBool("Crouch", false);
        m_Animator.SetBool("OnGround", true);
    
        m_Animator.speed = animSpeed;
        
    }
    
    void ApplyExtraTurnRotation()
    {
        // help the character turn faster (this is in addition to root rotation in the animation)
        float turnSpeed = Mathf.Lerp(m_StationaryTurnSpeed, m_MovingTurnSpeed, m_ForwardAmount);
        transform.Rotate(0, m_TurnAmount*turnSpeed*Time.deltaTime, 0);
    }
    
    /// <summary>
    /// Turns at 180 degrees per second, so a 90 degree turn takes 0.5 s and a zero angle skips the
    /// loop. The last step can pass 1, which Slerp clamps. It needs m_Animator, so Init must have
    /// run.
    /// </summary>
    public IEnumerator  RotateTo(Quaternion endRotation)
    {
        Quaternion startRotation = transform.rotation;

        float rotationTime = Quaternion.Angle(startRotation, endRotation);

        float duration = rotationTime / 180f;

        float elapsedTime = 0.0f;
        float elapsedPercentage = 0f;

        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            
            elapsedPercentage = elapsedTime / duration;

            m_Animator.SetFloat("Turn", 1, 0.1f, Time.deltaTime);
            transform.rotation = Quaternion.Slerp(startRotation, endRotation, elapsedPercentage);

            yield return null;
        }
        
        m_Animator.SetFloat("Turn", 0);
        m_Animator.SetFloat("Forward", 0);
    }

    public void OnAnimatorMove_Callback()
    {
        // Skips frames while the component is disabled and paused frames where deltaTime is 0.
        if (enabled == true && Time.deltaTime > 0)
        {
            if (m_navMeshAgent != null && m_navMeshAgent.enabled && movementEnable)
            {
                if(m_navMeshAgent.isActiveAndEnabled && m_navMeshAgent.isOnNavMesh) 
                {
                    //we use root motion
                    transform.position += m_Animator.deltaPosition * m_MoveSpeedMultiplier;
                    // The agent confines the position it stores to the NavMesh.
                    m_navMeshAgent.nextPosition = transform.position;

                    if (playerOutOfBoundsEvent != null)
                    { 
                        // A gap between the stored agent position and the transform means the step
                        // left the NavMesh, so the out-of-bounds event is broadcast with the
                        // agent.
                        if ((m_navMeshAgent.nextPosition - transform.position).sqrMagnitude > Mathf.Epsilon)
                        {
                            NavmeshAgentData data = new NavmeshAgentData()
                            {
                                Agent = m_navMeshAgent
                            };
                                    
                            playerOutOfBoundsEvent.Broadcast(data);
                        }
                    }
                    
                    // Keeps the character on the mesh surface vertically even when root motion has
                    // drifted in height.
                    FixNavMeshHeight();
                    
                    currentSpeed = m_Animator.deltaPosition.magnitude * m_MoveSpeedMultiplier;

                }

            }
            else
            {
                //still use the root motion evn though we dont want to move this character
                //we do this because cutscene animation restores the local position of the render gameObject
                if (m_Animator != null)
                {
                    // The animator child follows the animation's root while the character root's
                    // position is left alone, and the root takes the animation's rotation.
                    m_Animator.transform.position = m_Animator.rootPosition;
                    transform.rotation = m_Animator.rootRotation;
                    currentSpeed = 0;
                }
            }
           
        }
    }

    void FixNavMeshHeight()
    {
        float height = transform.position.y;

        // When no NavMesh point lies within 2 units, the current height is kept.
        if (NavMesh.SamplePosition(transform.position, out NavMeshHit h, 2f, NavMesh.AllAreas))
        {
            height = h.position.y;
        }

        transform.position = new Vector3(transform.position.x, height, transform.position.z);
    }
    
}
