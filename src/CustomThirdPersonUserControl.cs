/*
 * Drives the player character each LateUpdate, either from input or toward a navmesh destination.
 * In player mode, Walking input (or UI input while the photo state is active) is smoothed when no
 * controller is active, turned into a ground-plane direction relative to the camera, scaled, and
 * passed to ThirdPersonCharacter.Move. SetTarget switches to agent mode. The NavMeshAgent only
 * plans the path and supplies desiredVelocity, while the character walks itself, turns toward a
 * look-at point and then fires a one-shot callback. SetControlledByPlayer returns control to
 * input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelroTia.UI;

[RequireComponent(typeof(ThirdPersonCharacter))]
public class CustomThirdPersonUserControl : MonoBehaviour
{
    private UnityEngine.AI.NavMeshAgent agent;
    private ThirdPersonCharacter m_Character;
    private CharacterBase m_CharacterBase;
    private Transform m_Cam;
    private Vector3 m_CamForward;
    private Vector3 m_Move;
    /// <summary>
    /// Smoothed input carried across frames; it moves toward wantedMovement, which holds this
    /// frame's raw axes.
    /// </summary>
    private Vector2 lastMovement = Vector2.zero;
    private Vector2 wantedMovement = Vector2.zero;
    private bool AI_Controlled_arrived = false;
    private Vector3 targetPos;
    private Vector3 targetLookAt;
    private bool AI_Controlled;
    private EWalkSpeed walkSpeedTarget;
    /// <summary>
    /// Invoked at most once per SetTarget; it is cleared as soon as it fires.
    /// </summary>
    private System.Action onCompleteMove;
    private float lerpMoveSpeed = 10f;
    /// <summary>
    /// Shared by all instances. It starts at zero, so unshifted input gives no movement until
    /// ChangeSceneSpeed sets it.
    /// </summary>
    private static float SpeedOnScene;
    private bool canMove, beginDrag;
    public static void ChangeSceneSpeed(float speed)
    {
        SpeedOnScene = speed;
    }
    private void Start()
    {
        // get the transform of the main camera
        if (Camera.main != null)
        {
            m_Cam = Camera.main.transform;
        }
        else
        {
            Debug.LogWarning(
                "Warning: no main camera found. Third person character needs a Camera tagged \"MainCamera\", for camera-relative controls.",
                gameObject);
        }
        m_Character = GetComponent<ThirdPersonCharacter>();
        m_CharacterBase = GetComponent<CharacterBase>();
        m_Character.Init();
        // Must run after m_Character.Init; the character is set up as the player using the sex
        // from DataManager's youtuber data.
        m_CharacterBase.Init(CharacterType.Player, ManagerSingleton<DataManager>.get.youtuber.sex, null);
    }

    private void WalkUpdate(float x, float y)
    {


        if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
        {
            wantedMovement.x = x;
            wantedMovement.y = y;
            // The blend factor is deltaTime * 10. At 60 fps that is about 0.167, so each frame
            // closes about a sixth of the gap to the raw input.
            lastMovement = Vector2.Lerp(lastMovement, wantedMovement, Time.deltaTime * lerpMoveSpeed);
            // When the stick or keys are released, the decaying smoothed value keeps the character
            // gliding until each axis drops to 0.001 or below.
            if (x == 0f && y == 0f)
            {
                x = Mathf.Abs(lastMovement.x) > 0.001f ? lastMovement.x : 0f;
                y = Mathf.Abs(lastMovement.y) > 0.001f ? lastMovement.y : 0f;
                if(x == 0 && y == 0)
                {
                    x = y = 0f;
                }
            }
            else
            {
                x = lastMovement.x;
                y = lastMovement.y;
            }
        }

        // read inputs
        float h = x;
        float v = y;

        // calculate move direction to pass to character
        if (m_Cam != null && ManagerSingleton<GameStateManager>.get != null && (!(ManagerSingleton<GameStateManager>.get.currentState is GameStateTakePhoto) || Mathf.Abs(x) > 0.01f || Mathf.Abs(y) > 0.01f))
        {
            // calculate camera relative direction to move:
            m_CamForward = Vector3.Scale(m_Cam.forward, new Vector3(1, 0, 1)).normalized;
            // Forward is flattened onto XZ and normalized, so camera pitch does not slow forward
            // movement. In the photo state, near-zero input falls to world axes instead.
            m_Move = v * m_CamForward + h * m_Cam.right;
        }
        else
        {
            // we use world-relative directions in the case of no main camera
            m_Move = v * Vector3.forward + h * Vector3.right;
        }     

        // Holding LeftShift forces quarter speed and ignores SpeedOnScene.
        if (Input.GetKey(KeyCode.LeftShift))
        {
            m_Move *= 0.25f;
        }
        else
        {
            m_Move *= SpeedOnScene;

        }
        // pass all parameters to the character control script


        if (m_Character != null)
        {
            m_Character.Move(m_Move, false);
        }
    }
    private void LateUpdate()
    {
        // All movement, agent-driven or manual, pauses while NorsatixController.Instance or
        // UILoading.Get is missing, NorsatixController.IsLoading is set, or the loading UI is
        // active.
        if (NorsatixController.Instance == null || NorsatixController.IsLoading || UILoading.Get == null || UILoading.Get.IsActive)
        {
            return;
        }
        if (AI_Controlled)
        {
            if (!agent.isOnNavMesh)
            {
                return;
            }
            // pathPending is checked so remainingDistance is not read before a path exists.
            if (!AI_Controlled_arrived && agent.isActiveAndEnabled && agent.isOnNavMesh && !agent.pathPending)
            {
                if (agent.remainingDistance > agent.stoppingDistance && !agent.isStopped)
                {
                    float walkSpeed = 0.8f;
                    if(walkSpeedTarget == EWalkSpeed.SlowWalking)
                    {
                        walkSpeed = 0.5f;
                    }                    
                    // desiredVelocity is normalized, so the agent's own speed is ignored and only
                    // 0.8 or 0.5 reaches the character.
                    m_Character.Move(agent.desiredVelocity.normalized * walkSpeed, false);
                }
                else
                {
                    agent.isStopped = true;
                    // The agent is stopped, but the callback waits until the character has turned
                    // toward targetLookAt, which may take several frames.
                    if (m_Character.TurnComplete(targetLookAt))
                    {
                        onCompleteMove?.Invoke();
                        onCompleteMove = null;
                        AI_Controlled_arrived = true;
                    }
                }
            }
            else if (AI_Controlled_arrived)
            {
                // Zero movement is fed every frame after arrival so the character stays idle
                // instead of keeping its last velocity.
                m_Character.Move(Vector3.zero, false);
            }
        }
        else if (InputManager.inputs.Walking.enabled == true)
        {
            var move = InputManager.inputs.Walking.Move.ReadValue<Vector2>();
            WalkUpdate(move.x, move.y);
        }
        else if (InputManager.inputs.UI.enabled == true && ManagerSingleton<GameStateManager>.get.currentState != null && ManagerSingleton<GameStateManager>.get.currentState.name == "GameStateTakePhoto")
        {
            // The photo state is matched by its name string, so UI navigation input can still walk
            // the character while taking photos.
            var move = InputManager.inputs.UI.Move.ReadValue<Vector2>();
            WalkUpdate(move.x, move.y);
        }
    }

    public void SetControlledByPlayer()
    {
        AI_Controlled = false;
        // Marked as arrived so a later switch back to agent mode needs SetTarget to reset it.
        AI_Controlled_arrived = true;
        if (agent == null)
        {
            agent = GetComponentInChildren<UnityEngine.AI.NavMeshAgent>();
        }
        // The agent follows the transform again rather than being driven separately.
        agent.updatePosition = true;
    }

    public void SetTarget(Transform target, System.Action onComplete = null, EWalkSpeed walkSpeed = EWalkSpeed.Walking)
    {
        SetTarget(target.position, target.rotation, onComplete, walkSpeed);
    }

    public void SetTarget(Vector3 position, Quaternion rotation, System.Action onComplete = null, EWalkSpeed walkSpeed = EWalkSpeed.Walking)
    {
        AI_Controlled = true;
        walkSpeedTarget = walkSpeed;
        if (agent == null)
        {
            agent = GetComponentInChildren<UnityEngine.AI.NavMeshAgent>();
        }
        // The agent no longer moves the transform; the character moves it through Move, and the
        // agent only supplies steering.
        agent.updatePosition = false;
        targetPos = position;
        // The destination is set only once the agent is on a navmesh. The lambda reads the
        // targetPos field when it runs, so a newer SetTarget call made first wins.
        StartCoroutine(WaitingForNavmesh(()=> 
        {
            agent.ResetPath();
            agent.isStopped = false;
            agent.SetDestination(targetPos);
        }));
        targetPos = position;
        // Points two units ahead along the target rotation. For example, position (1,0,1) with
        // identity rotation gives (1,0,3).
        targetLookAt = targetPos + rotation * Vector3.forward * 2f;
        onCompleteMove = onComplete;
        AI_Controlled_arrived = false;
    }

    IEnumerator WaitingForNavmesh(System.Action onFinish)
    {
        while(agent == null || !agent.isOnNavMesh)
        {
            // Polled once per frame at end of frame, with no timeout.
            yield return MelroTia.Yielder.EndOfFrame;
        }
        onFinish?.Invoke();
    }

}
