/*
 * Moves a pooled random NPC from walk point to walk point. ApplyToWalkpoint anchors the NPC at its
 * current point and starts a random stay timer, or moves it on. cMoveToNextPoint picks a
 * destination from the anchor's next points or from NPCManager's free or exit walk points.
 * MoveToDestintationWP and cNPCisMovingInside then drive the NavMeshAgent until arrival. On
 * arrival, ArrivedToWalkpoint despawns the NPC at enter/exit points, or re-anchors it and may
 * change its outfit. Each movement step returns early while _isInteracting is set, and interaction
 * waits while _isMovingToAnchor is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ObjectsPools;
using UnityEngine;
using MelroTia;
using MelroTia.Dialogues;
using MelroTia.Manager;
using Random = UnityEngine.Random;
using SceneManager = MelroTia.Manager.SceneManager;

public class RandomCharacterController : PoolMember
{
	/// <summary>
	/// When set, Debug.Log traces are written from MoveToNextPoint and RoutineLookAtPlayer.
	/// </summary>
	public bool IsActiveDebug = false;
    /// <summary>
    /// walkSpeed and runSpeed are copied to the NavMeshAgent speed in MoveToDestintationWP,
    /// according to the chosen next point's walkSpeed.
    /// </summary>
    [SerializeField]
    private float walkSpeed = 0.5f;
    [SerializeField]
    private float runSpeed = 3.5f;

    private enum NPCTooltipIcon
    {
        Meet = 0, Mission = 1, Order = 2, Dialog = 3
    }

    private System.Random random = new System.Random();
    /// <summary>
    /// initialWalkpoint is the point the NPC currently belongs to, and finalWalkpoint is its
    /// destination. On arrival, cNPCisMovingInside copies finalWalkpoint into initialWalkpoint.
    /// </summary>
    private WalkPoint initialWalkpoint;
    private WalkPoint finalWalkpoint;
    /// <summary>
    /// This is null when the destination came from NPCManager's free or exit walk points. A null
    /// value also selects walkSpeed.
    /// </summary>
    public NextWalkpoint finalNextWalkpoint;

    private PathData pathData;

    //legacy system (no scene paths)
	[HideInInspector]
	public List<WalkPoint> walkpoints;
    //new system (dynamic walkpoints search)
    private WalkPoint[] walkpointsOnTheScene;
    private List<SceneType> scenes;

    private SceneType destScene;
    
    private SceneConfig sceneConfig;
	[HideInInspector]
	public ThirdPersonCharacter thirdPerson = null;
	[HideInInspector]
	public CharacterBase charBase = null;
	[HideInInspector]
	public AICharacterControl agent = null;
	[HideInInspector]
	public RandomNPCDefinition characterCosmetic = null;
	[HideInInspector]
    private StoryNPCProximityDetector proximityDetector = null;
	[HideInInspector]
    private DialogueGraph ForcedDialogue = null;
    private InterestObject interestObject;
    [HideInInspector]
    public Action<RandomCharacterController> onReactiveWalk;

    /// <summary>
    /// This is the pending stay timer. CreateTimer cancels any existing timer first, so at most one
    /// is pending, and OnDisable cancels it.
    /// </summary>
    private TimeManager.TimerData timer;
    private Coroutine _routineReactiveWalking;
    private Coroutine _routineLookAtPlayer;
    private bool _isInteracting;
    /// <summary>
    /// This holds the world tooltip shown by ShowNPCIcons, and HideNPCIcons hides and clears it.
    /// </summary>
    private Tuple<NPCTooltipIcon, UIWorldTooltipsBase> _currentTooltip;
    private bool _isStreetRandom;
    /// <summary>
    /// This is true while charBase is moving to or leaving a position anchor. ForceLeave refuses to
    /// run and OnInteractionEnter defers during that time.
    /// </summary>
    private bool _isMovingToAnchor;
    private Coroutine waitAnchorFinishCoroutine;
    private Coroutine _routineMovingInside;

    public bool IsInteracting
    {
        get { return _isInteracting; }
    }

    public bool IsStreetRandom
    {
        get { return _isStreetRandom; }
        set { _isStreetRandom = value; }
    }

    void Awake()
	{
        agent = GetComponent<AICharacterControl>();

        sceneConfig = ManagerSingleton<SceneManager>.get.sceneConfig;

        walkpoints = new List<WalkPoint>();
        scenes = new List<SceneType>();

        thirdPerson = GetComponent<ThirdPersonCharacter>();
        charBase = GetComponent<CharacterBase>();
        proximityDetector = GetComponentInChildren<StoryNPCProximityDetector>();
        
        interestObject = GetComponent<InterestObject>();
	}

    /// <summary>
    /// Pooling disables the object, so icons, the stay timer and all coroutines are cleared here.
    /// waitAnchorFinishCoroutine is nulled because StopAllCoroutines leaves the handle set, and
    /// OnInteractionExit tests that handle.
    /// </summary>
    private void OnDisable()
    {
        HideNPCIcons();
        if (timer != null && ManagerSingleton<TimeManager>.get != null) ManagerSingleton<TimeManager>.get.CancelTimer(timer);
        timer = null;

        StopAllCoroutines();
        waitAnchorFinishCoroutine = null;
    }

    /// <summary>
    /// Places the NPC at a fixed pose with no walk point, so no walk loop starts. The interest
    /// object is cleared and disabled.
    /// </summary>
    public void Init(Vector3 pos, Quaternion rot, RandomNPCDefinition cosmeticInst)
    {
        if (interestObject != null)
        {
            interestObject.trends.Clear();
            interestObject.enabled = false;
        }

        AddCosmetic(cosmeticInst);
        SoftInit(cosmeticInst.eSex);

        thirdPerson.Warp(pos, rot);  
        InitInteractions();
    }

    /// <summary>
    /// Both Init overloads use this to initialize the character, third-person and agent components
    /// for the given sex.
    /// </summary>
    public void SoftInit(ESex eSex)
    {
        charBase.Init(CharacterType.RandomNPC, eSex, ManagerSingleton<PlayerManager>.get.GetDefaultAnimatorController(eSex));
        thirdPerson.Init();
        agent.Init();

        if (proximityDetector != null) proximityDetector.Setup();
    }

    /// <summary>
    /// Coroutines left over from a previous pooled use are stopped first. The NPC is then warped
    /// onto its start point, and ApplyToWalkpoint begins the walk loop.
    /// </summary>
    public void Init(WalkPoint initialWalkpoint, RandomNPCDefinition cosmeticInst)
    {
        StopAllCoroutines();
        if (interestObject != null)
        {
            interestObject.trends.Clear();
            interestObject.enabled = false;
        }

        this.initialWalkpoint = initialWalkpoint;
        AddCosmetic(cosmeticInst);
        SoftInit(cosmeticInst.eSex);

        // finalWalkpoint starts equal to the start point, so ReactiveWalking has a destination
        // even before the first move is chosen.
        finalWalkpoint = initialWalkpoint;

        thirdPerson.Warp(finalWalkpoint.transform);
        ApplyToWalkpoint();

        InitInteractions();      
    }

    /// <summary>
    /// Replaces the trends with the single given trend, enables the interest object and shows the
    /// trend tooltip icon keyed by this instance's id.
    /// </summary>
    public void SetTrendName(TrendName trend)
    {
        if (interestObject != null)
        {
            interestObject.trends.Clear();
            interestObject.trends.Add(trend);
            interestObject.enabled = true;
            ManagerSingleton<UIManager>.get.WorldTooltips.GetWorldIcon(GetInstanceID(), transform.position).SetTooltipIcon(gameObject, ManagerSingleton<IconsManager>.get.iconTrendTooltip, Color.white, false);
        }
    }

	/// <summary>
	/// Nothing changes when there is no interest object or trends is null. Otherwise both the
	/// trends and the screenplays are replaced with the given sequences.
	/// </summary>
	public void SetTrendNamesAndScreenplays(IEnumerable<TrendName> trends, IEnumerable<Screenplay> screenplays)
	{
		if (interestObject != null && trends != null)
		{
			interestObject.trends.Clear();
            interestObject.screenplays.Clear();
            using (var enumerator = trends.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    interestObject.trends.Add(enumerator.Current);
                }
            }
            using (var enumerator = screenplays.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    interestObject.screenplays.Add(enumerator.Current);
                }
            }
			interestObject.enabled = true;
		}
	}


	public void ForceDespawn()
	{
        HideNPCIcons();
        StopAllCoroutines();

		Despawn();
	}

	public void Despawn()
	{
        // The NPC is warped far from the play area, to (5000, 5000, -5000), before the cosmetic
        // and this controller are returned to the pool.
        thirdPerson.Warp(new Vector3(5000, 5000, -5000), Quaternion.identity);

        SimplePool.Despawn(characterCosmetic);
        SimplePool.Despawn(this);
	}

    private void AddCosmetic(RandomNPCDefinition cosmeticInst)
    {
        characterCosmetic = cosmeticInst;
        Transform t = characterCosmetic.transform;
        t.parent = transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
    }

    #region move lógic
    private void CreateTimer(Action callback)
    {
        CancelTimer();

        // The stay time is drawn from initialWalkpoint's random stay time, so the wait depends on
        // where the NPC currently is.
        float stayTime = initialWalkpoint.GetRandomStayTime();
        timer = ManagerSingleton<TimeManager>.get.CreateNewTimeAlert(stayTime, callback);
    }

    private void CancelTimer()
    {
        if (timer != null)
        {
            ManagerSingleton<TimeManager>.get.CancelTimer(timer);
            timer = null;
        }
    }

    /// <summary>
    /// This overload is the stay timer callback. During an interaction it re-arms a new stay timer
    /// instead of moving, so walking resumes after a later timeout.
    /// </summary>
    private void MoveToNextPoint()
    {
        if (_isInteracting)
        {
            CreateTimer(MoveToNextPoint);
            return;
        }

        MoveToNextPoint(false);
    }

    /// <summary>
    /// Returns true when a move or a retry was scheduled. Returns false while interacting or when
    /// the object is inactive. An NPC that is still moving retries after another stay timer.
    /// </summary>
    private bool MoveToNextPoint(bool reallyLeave)
    {
        if (_isInteracting) return false;

        CancelTimer();

        if (this != null && gameObject != null && gameObject.activeInHierarchy)
        {
            if (IsActiveDebug)
            {
                Debug.Log(name + " :: MoveToNextPoint( " + reallyLeave + " )->isMoving=" + charBase.isMoving);
            }

            if (charBase.isMoving)
            {
                CreateTimer(MoveToNextPoint);
            }
            else
            {
                StartCoroutine(cMoveToNextPoint(reallyLeave));
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Refused while interacting or while anchoring. reallyLeave = true is passed to GetNext, and
    /// when that yields nothing the NPC is sent to an exit walk point.
    /// </summary>
    public bool ForceLeave()
    {
        if (_isInteracting || _isMovingToAnchor) return false;
        if (timer != null)
        {
            ManagerSingleton<TimeManager>.get.CancelTimer(timer);
            timer = null;
        }

        return MoveToNextPoint(true);
    }

    private IEnumerator cMoveToNextPoint(bool reallyLeave = false)
    {
        // Without a current anchor, no destination is chosen and no timer is set, so the NPC stays
        // where it is until something else moves it.
        if (initialWalkpoint == null || initialWalkpoint.positionAnchor == null)
        {
            yield break;
        }

        if (initialWalkpoint.positionAnchor.nextPoints.Count == 0)
        {
            // Quickfix to prevent NPCs to leave if they are in a policeman patrol walkpoint.
            if (initialWalkpoint.positionAnchor.WalkPoint.isFreeForNPC)
            {
                finalWalkpoint = ManagerSingleton<NPCManager>.get.randomNPC.GetRandomFreeWalkPoint();
            }
            else
            {
                finalWalkpoint = ManagerSingleton<NPCManager>.get.randomNPC.GetRandomExitWalkPoint();
            }           
            finalNextWalkpoint = null;
        }
        else
        {
            // With next points, GetNext(reallyLeave) is tried first. If it returns null when not
            // leaving, the loop below retries GetNext(false) every second. For example, three null
            // results mean about three seconds of waiting before a destination is chosen.
            finalNextWalkpoint = initialWalkpoint.positionAnchor.GetNext(reallyLeave);

            if (finalNextWalkpoint == null && reallyLeave)
            {
                finalWalkpoint = ManagerSingleton<NPCManager>.get.randomNPC.GetRandomExitWalkPoint();
                finalNextWalkpoint = null;
            }
            else
            {
                while (finalNextWalkpoint == null)
                {
                    yield return Yielder.Seconds(1f, "RandomCharacterController");
                    finalNextWalkpoint = initialWalkpoint.positionAnchor.GetNext(false);
                }

                finalWalkpoint = finalNextWalkpoint.nextPoint.FindWalkPoint();
            }
        }

        // The checks after waits are repeated because an interaction may have started during the
        // yields.
        if (_isInteracting) yield break;

        // Reset navMeshAgent before moving to next point
        if (charBase.isAnchored || charBase.isMoving)
        {
            // This flag is cleared inside the unanchoring callback, right before the move begins.
            _isMovingToAnchor = true;
            charBase.RestoreFromPositionAnchor(() =>
            {
                _isMovingToAnchor = false;
                ReallyMoveToNextPoint();
            });
        }
        else
        {
            // disabling agent to prevent forced movements
            agent.agent.enabled = false;
            yield return Yielder.Seconds(0.1f, "RandomCharacterController");
            if (_isInteracting) yield break;
            
            // enabling agent to move
            agent.agent.enabled = true;
            yield return Yielder.Seconds(0.1f, "RandomCharacterController");
            if (_isInteracting) yield break;
            
            ReallyMoveToNextPoint();            
        }
    }

    private void ReallyMoveToNextPoint()
    {
        // Moving only happens once a destination has been chosen.
        if(finalWalkpoint != null) MoveToDestintationWP();
    }
    
    void ApplyToWalkpoint()
    {
        // While the player is interacting, the NPC does not anchor.
        if (_isInteracting) return;

        // If the anchor is held by another random NPC, this NPC hides and forces the anchor free,
        // then continues. If another kind of object holds it, the NPC skips this point and moves
        // on.
        if (initialWalkpoint.positionAnchor != null && initialWalkpoint.positionAnchor.IsOccupied() && !initialWalkpoint.positionAnchor.IsOccupiedBy(this.gameObject))
        {
            if (initialWalkpoint.positionAnchor.IsOccupiedByRandNPC())
            {
                charBase.VanishOrShow(false, false);
                initialWalkpoint.positionAnchor.ForceFree(ContinueApplyToWalkpoint);
            }
            else
            {
                StopAllCoroutines();
                MoveToNextPoint();
            }
            return;
        }

        charBase.VanishOrShow(false, false);
        ContinueApplyToWalkpoint();
    }

    private void ContinueApplyToWalkpoint()
    {
        // assign myself to the anchor
        // if not anchorable, just move
        if (!initialWalkpoint.isEnterExit && initialWalkpoint.positionAnchor != null && initialWalkpoint.positionAnchor.stayTime.magnitude > 0)
        {
            // When the NPC reaches the anchor, the flag is cleared and the stay timer starts, and
            // that timer later calls MoveToNextPoint.
            _isMovingToAnchor = true;
            charBase.MoveToPositionAnchor(initialWalkpoint.positionAnchor, () =>
            {
                _isMovingToAnchor = false;
                CreateTimer(MoveToNextPoint);
            });
        }
        else
        {
            MoveToNextPoint();
        }
    }

    /// <summary>
    /// At an enter/exit walk point, coroutines stop and the NPC vanishes with Despawn as its
    /// completion. Otherwise the outfit may change and the NPC re-applies to the same point.
    /// </summary>
    void ArrivedToWalkpoint()
    {
        if (_isInteracting) return;

        bool exitNPC = false;
        if (initialWalkpoint != null && initialWalkpoint.isEnterExit)
        {
            exitNPC = true;
            StopAllCoroutines();
            charBase.VanishOrShow(true, false, Despawn);
        }

        if (!exitNPC)
        {
            // The dress change completes through a callback, and ApplyToWalkpoint runs immediately
            // without waiting for it.
            if (characterCosmetic.HasToChangeDressOnWalkPoint(initialWalkpoint))
            {
                ChangeCosmeticDress();
            }
            ApplyToWalkpoint();
        }

    }

    private void ChangeCosmeticDress()
    {
        // The dress for this walk point is preloaded first. When loading completes, a valid
        // instance is requested. If it differs from the current cosmetic, the old one is
        // despawned, the new one is attached, and the character, third-person and agent components
        // are refreshed for it.
        ManagerSingleton<NPCManager>.get.randomNPC.PreLoadCosmeticDress(characterCosmetic,
                                                                        initialWalkpoint.randomNPCDressing,
                                                                        (cosmPath) =>
        {
            var instance = ManagerSingleton<NPCManager>.get.randomNPC.GetValidCosmeticDressInstance(characterCosmetic, cosmPath);

            if (instance != characterCosmetic)
            {
                // We need to change the cosmetic
                SimplePool.Despawn(characterCosmetic);
                this.AddCosmetic(instance);

                charBase.SetComponentsOnCosmeticChange();
                thirdPerson.SetComponentsOnCosmeticChange();
                agent.SetComponentsOnCosmeticChange();
            }
        });

    }

    void MoveToDestintationWP()
    {
        if (_isInteracting)
            return;

        // A null next point or Walking selects walkSpeed, and Running selects runSpeed. Any other
        // value leaves the agent speed unchanged.
        if (finalNextWalkpoint == null || finalNextWalkpoint.walkSpeed == EWalkSpeed.Walking)
        {
            agent.agent.speed = walkSpeed;
        }
        else if (finalNextWalkpoint.walkSpeed == EWalkSpeed.Running)
        {
            agent.agent.speed = runSpeed;
        }

        if (charBase != null)
            charBase.EnableWalking(false, 0f, true);

        agent.agent.isStopped = false;

        agent.SetTarget(finalWalkpoint.transform);

        // Any earlier arrival watcher is stopped, so only one routine decides arrival for the
        // current target.
        if (_routineMovingInside != null) StopCoroutine(_routineMovingInside);
        _routineMovingInside = StartCoroutine(cNPCisMovingInside());
    }

    /// <summary>
    /// Waits until the path is computed and the agent is on the NavMesh. It then checks each frame
    /// until remaining distance falls within stoppingDistance, or until the NPC is within 1 unit of
    /// a destination that is occupied.
    /// </summary>
    private IEnumerator cNPCisMovingInside()
    {
        // await for the NavMesh to start walking
        while (agent.agent.pathPending || !agent.agent.isOnNavMesh)
        {
            yield return null;
        }
        if (_isInteracting) yield break;

        bool destinationOccupied = false;

		// An agent that is stopped while still short of its target is restarted.
		if (agent.agent.remainingDistance > agent.agent.stoppingDistance && agent.agent.isStopped)
		{
			agent.agent.isStopped = false;
		}
		while (agent.agent.isOnNavMesh == false) yield return null;

        // await for the NavMesh to stop or the destination is occupied
        while (agent.agent.remainingDistance > agent.agent.stoppingDistance)
        {
            while (agent.agent.isOnNavMesh == false) yield return null;

            // Example: with remainingDistance 0.8, stoppingDistance 0.2 and the destination
            // occupied, the loop breaks early and marks the destination occupied.
            if (agent.agent.remainingDistance < 1 && finalWalkpoint.IsOccupied())
            {
                destinationOccupied = true;
                break;
            }

            yield return null;
        }
        if (_isInteracting) yield break;

        agent.agent.isStopped = true;
        if (charBase != null)
            charBase.DisableWalking(false);

        // The destination becomes the current point before the branch, so a retry via
        // MoveToNextPoint chooses from the new point's anchor.
        initialWalkpoint = finalWalkpoint;
        
        // An occupied enter/exit point still counts as arrival, so an exiting NPC despawns there
        // instead of going elsewhere.
        if (destinationOccupied && !finalWalkpoint.isEnterExit)
        {
            MoveToNextPoint();
        }
        else
        {
            ArrivedToWalkpoint();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // An anchored NPC touched by an NPC-tagged collider whose parent name starts with
        // "StoryNPC_", during the idle state, leaves its walk point through ForceLeave.
        if (other.CompareTag("NPC") && other.transform.parent != null
           && other.transform.parent.name.StartsWith("StoryNPC_")
           && ManagerSingleton<GameStateManager>.get.IsInIdleState && charBase.isAnchored)
        {
            ForceLeave();
        }
    }
    #endregion

    /// <summary>
    /// The forced dialogue takes priority in OnInteractionTalk and makes ShowNPCIcons show the Meet
    /// icon.
    /// </summary>
    public void SetForcedDialogue(DialogueGraph dialogue,
                                  bool onlyEmptyHands = true)
    {
        ForcedDialogue = dialogue;
        InitInteractions(onlyEmptyHands);
    }

    private void InitInteractions(bool onlyEmptyHands = true)
    {
        HideNPCIcons();

        var interactive = charBase.interactive;
        
        if (interactive!= null)
        {
            var sceneConfig = ManagerSingleton<SceneManager>.get.sceneConfig;
            // The interactive component is enabled only when a forced dialogue exists or the scene
            // config has a random NPC dialogue. The onlyEmptyHands value is applied to every
            // action.
            interactive.enabled = ForcedDialogue != null || 
                                  (sceneConfig != null && sceneConfig.dialogueRandomNPC != null);

            for (var action=0; action<interactive._actions.Length; ++action)
            {
                interactive._actions[action].onlyEmptyHands = onlyEmptyHands;
            }

            if (gameObject.activeInHierarchy)
            {
                ShowNPCIcons();
            }
        }
    }

    public void OnInteractionEnter()
    {
        // Repeated enter calls are ignored during an interaction. During anchoring, only one
        // WaitAnchor routine is started.
        if (_isInteracting)
        {
            return;
        }

        if (_isMovingToAnchor)
        {
            if (waitAnchorFinishCoroutine == null)
            {
                waitAnchorFinishCoroutine = StartCoroutine(WaitAnchor());
            }
        }
        else
        {
            OnReallyEnterInteraction();
        }

    }

    private IEnumerator WaitAnchor()
    {
        while (_isMovingToAnchor)
        {
            yield return null;
        }
        waitAnchorFinishCoroutine = null;
        OnReallyEnterInteraction();
    }

    /// <summary>
    /// _isInteracting is set before anything else, so every movement step already in flight returns
    /// early at its next check.
    /// </summary>
    private void OnReallyEnterInteraction()
    {
        _isInteracting = true;

        if (_routineReactiveWalking != null)
        {
            StopCoroutine(_routineReactiveWalking);
            _routineReactiveWalking = null;
        }

        LookAtPlayer(true, () =>
        {
            charBase.DisableWalking(true);
        });
    }

    public void OnInteractionExit()
    {
        // If the interaction never started because the NPC was still anchoring, the wait is
        // cancelled and walking is not resumed, since _isInteracting was never set.
        if (waitAnchorFinishCoroutine != null)
        {
            StopCoroutine(waitAnchorFinishCoroutine);
            waitAnchorFinishCoroutine = null;
            return;
        }
        if (_routineReactiveWalking != null)
        {
            StopCoroutine(_routineReactiveWalking);
            _routineReactiveWalking = null;
        }

        // StartCoroutine needs an active object, so an inactive NPC resumes walking immediately.
        if (gameObject.activeInHierarchy)
        {
            _routineReactiveWalking = StartCoroutine(RoutineReactiveWalking());
        }
        else
        {
            ReactiveWalking();
        }
    }

    public void OnInteractionTalk()
    {
        HideNPCIcons();
        
        // This local CharacterBase is fetched again here and shadows the charBase field.
        var charBase = GetComponent<CharacterBase>();

        // Forced dialogue overrides all.
        if (ForcedDialogue != null)
        {
            GameStateDialogue.LaunchDialogue(ForcedDialogue,
                                             YoutuberID.None,
                                             false,
                                             charBase);
        }
        else
        {
            var sceneConfig = ManagerSingleton<SceneManager>.get.sceneConfig;

            // If this is a used somewhere that there is no sceneConfig, fallback to the internal random NPC dialog.
            if (sceneConfig == null || sceneConfig.dialogueRandomNPC == null)
            {
                GameStateDialogue.LaunchDialogue(ManagerSingleton<NPCManager>.get.randomNPC.DefaultDialogue,
                                            YoutuberID.None,
                                            false,
                                            charBase);
            }
            else
            {
                GameStateDialogue.LaunchDialogue(sceneConfig.dialogueRandomNPC,
                                                 YoutuberID.None,
                                                 false,
                                                 charBase);
            }
        }
    }

    private void ShowNPCIcons()
    {
        // Only an NPC with a forced dialogue gets an icon. The icon is stored so HideNPCIcons can
        // remove it.
        if (ForcedDialogue)
        {
            var worldIcon = ManagerSingleton<UIManager>.get.WorldTooltips.GetWorldStoryUnknownIcon(GetInstanceID(), transform.position);
            worldIcon.SetTooltip(gameObject);

            this._currentTooltip = new Tuple<NPCTooltipIcon, UIWorldTooltipsBase>(NPCTooltipIcon.Meet, worldIcon);
        }
    }

    private void HideNPCIcons()
    {
        if (this._currentTooltip != null && this._currentTooltip.Item2 != null)
        {
            this._currentTooltip.Item2.Hide();
            this._currentTooltip = null;
        }
    }

    private void LookAtPlayer(bool lookAt, Action onComplete)
    {
        if (_routineLookAtPlayer != null)
        {
            StopCoroutine(_routineLookAtPlayer);
            _routineLookAtPlayer = null;
        }

        // Looking at the player first releases the anchor with _isMovingToAnchor set, so a new
        // interaction enter waits until the turning routine has been started.
        if (lookAt)
        {
            _isMovingToAnchor = true;
            charBase.RestoreFromPositionAnchor(() => {
                _isMovingToAnchor = false;
                _routineLookAtPlayer = StartCoroutine(RoutineLookAtPlayer(onComplete));
            });
        }
        else
        {
            agent.SetFaceTarget(null);
            charBase.EnableWalking(false, 0f, true);
            if (onComplete != null) onComplete();
        }
    }

    private IEnumerator RoutineLookAtPlayer(Action onComplete)
    {
        if (IsActiveDebug)
        {
            Debug.Log(name + " :: RoutineLookAtPlayer");
        }

        // Force to stop them walking.
        charBase.EnableWalking(false, 0f, true);
        if (agent.agent.isOnNavMesh) agent.agent.isStopped = true;
        // force to skip the corouting if he has been put into anchor
        yield return Yielder.EndOfFrame;

        var target = ManagerSingleton<PlayerManager>.get.Player.transform;
        agent.SetFaceTarget(target);

        // The target rotation is fixed from positions at the start, so the player moving during
        // the turn does not change it.
        Vector3 difference = target.position - agent.transform.position;
        Quaternion rotTarget = Quaternion.LookRotation(difference);

        float startTime = Time.realtimeSinceStartup;
        do
        {
            yield return Yielder.Seconds(0.1f, "RandomCharacterController");
        }
        // The turn check polls every 0.1 s and gives up after one real-time second even if the NPC
        // is not within 5 degrees.
        while (Mathf.Abs(Quaternion.Angle(rotTarget, agent.transform.rotation)) > 5 &&
                                            Time.realtimeSinceStartup - startTime < 1);
        charBase.DisableWalking(true);
        charBase.ResetAiCharacterControlObstacleSize();

        _routineLookAtPlayer = null;
        if (onComplete != null) onComplete();
    }

    /// <summary>
    /// Facing is cleared, _isInteracting is reset and walking resumes. If a destination is already
    /// set, the NPC goes straight there. Otherwise a new destination is chosen. onReactiveWalk is
    /// notified afterwards.
    /// </summary>
    private void ReactiveWalking()
    {   
        LookAtPlayer(false, () =>
        {
            _isInteracting = false;

            charBase.EnableWalking(false, 0f, true);
            if (finalWalkpoint != null)
            {
                ReallyMoveToNextPoint();
            }
            else
            {
                MoveToNextPoint();
            }

            if (onReactiveWalk != null)
            {
                onReactiveWalk(this);
            }
        });
    }

    private IEnumerator RoutineReactiveWalking()
    {
        // The NPC waits before resuming. If a current game state exists, the routine then checks
        // every 0.1 s until its name equals "GameStateIdle".
        yield return Yielder.Seconds(3.0f, "RandomCharacterController");

        if (ManagerSingleton<GameStateManager>.get != null &&
            ManagerSingleton<GameStateManager>.get.currentState != null)
        {
            string gsIdleName = ("GameStateIdle");
            while (ManagerSingleton<GameStateManager>.get.currentState.name.CompareTo(gsIdleName) != 0)
            {
                yield return Yielder.Seconds(0.1f, "RandomCharacterController");
            }
        }

        ReactiveWalking();
        _routineReactiveWalking = null;
    }
}
