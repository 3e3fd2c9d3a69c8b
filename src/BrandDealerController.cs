/*
 * Runs a pooled brand NPC from spawn until the player finishes talking to it. Initialize attaches
 * a cosmetic model, sets up the character components and warps the NPC to a walk point.
 * ApplyToWalkPoint then either anchors the NPC at that point or makes it vanish and return to the
 * pool, and the caller's callback runs during this step. On interaction enter, the NPC is released
 * from its anchor and turned toward the player. On execute, it launches its dialogue with the
 * youtuber linked to its brand. On exit, it waits for the idle game state, stops facing the player
 * and goes back to its initial walk point.
 */
using System;
using System.Collections;
using DB;
using ObjectsPools;
using UnityEngine;
using MelroTia;
using MelroTia.Dialogues;

public class BrandDealerController : PoolMember
{
    public BrandID Id { get; private set; }

    private AICharacterControl _agent;
    private ThirdPersonCharacter _thirdPerson;
    private CharacterBase _character;
    private RandomNPCDefinition _cosmetic;
    private DialogueGraph _dialogue;
    private WalkPoint _initialWalkPoint;

    /// <summary>
    /// Each handle is stopped and cleared before a new routine of its kind starts, so only one
    /// facing routine and one pending return routine run at a time.
    /// </summary>
    private Coroutine _routineLookingPlayer;
    private Coroutine _routineReactiveNPC;

    private void Awake()
    {
        _agent = GetComponent<AICharacterControl>();
        _thirdPerson = GetComponent<ThirdPersonCharacter>();
        _character = GetComponent<CharacterBase>();
    }

    /// <summary>
    /// onFinish is not called synchronously. It receives this controller from inside
    /// ApplyToWalkPoint's completion callbacks, once the NPC has anchored or has started vanishing.
    /// </summary>
    public void Initialize(BrandID id, WalkPoint wp, RandomNPCDefinition definition, DialogueGraph dialogue,
        Action<BrandDealerController> onFinish = null)
    {
        Id = id;
        AddWalkPoint(wp);
        AddCosmetic(definition);
        AddDialogue(dialogue);

        var animator = definition.GetComponent<Animator>();

        _character.Init(CharacterType.BrandDealer, definition.eSex,
            ManagerSingleton<PlayerManager>.get.GetDefaultAnimatorController(definition.eSex));
        _thirdPerson.Init();
        _agent.Init();
        // The warp to the walk point happens before ApplyToWalkPoint, so the hide and anchor steps
        // start from the walk point's transform.
        _thirdPerson.Warp(wp.transform);
        ApplyToWalkPoint(wp, () => { onFinish?.Invoke(this); });
    }

    private void AddWalkPoint(WalkPoint wp)
    {
        _initialWalkPoint = wp;
    }

    /// <summary>
    /// The definition's transform is reparented under this object with zero local offset and
    /// rotation, so the model follows the controller and is despawned with it.
    /// </summary>
    private void AddCosmetic(RandomNPCDefinition definition)
    {
        _cosmetic = definition;
        Transform t = _cosmetic.transform;
        t.parent = transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
    }

    private void AddDialogue(DialogueGraph dialogue)
    {
        _dialogue = dialogue;
    }

    /// <summary>
    /// The character is hidden first. When hiding completes, a walk point with a position anchor
    /// gets MoveToPositionAnchor, and onFinish runs after arrival. Without an anchor,
    /// VanishOrShow(true, true) is given DespawnNPC as its completion, and onFinish is invoked
    /// right away without waiting for the despawn.
    /// </summary>
    private void ApplyToWalkPoint(WalkPoint wp, Action onFinish = null)
    {
        _character.VanishOrShow(false, false, () =>
        {
            if (wp.positionAnchor != null)
            {
                _character.MoveToPositionAnchor(wp.positionAnchor, onFinish);
            }
            else
            {
                _character.VanishOrShow(true, true, DespawnNPC);
                onFinish?.Invoke();
            }
        });
    }

    private void DespawnNPC()
    {
        // The cosmetic is returned to SimplePool before the controller itself.
        SimplePool.Despawn(_cosmetic);
        SimplePool.Despawn(this);
    }

    public void OnInteractionExecute()
    {
        // The brand is looked up by Id and then the youtuber tied to that brand. When no youtuber
        // is found, YoutuberID.None is passed to the dialogue.
        var brand = ManagerSingleton<DataManager>.get.db.Brand.GetByID(Id);
        var youtuber = ManagerSingleton<DataManager>.get.db.Youtuber.GetByBrand(brand);
        GameStateDialogue.LaunchDialogue(_dialogue, youtuber?.id ?? YoutuberID.None, true, null);
    }

    public void OnInteractionEnter()
    {
        // A pending return routine from an earlier exit is cancelled so it cannot send the NPC
        // back to its walk point mid-interaction.
        if (_routineReactiveNPC != null)
        {
            StopCoroutine(_routineReactiveNPC);
            _routineReactiveNPC = null;
        }

        _character.RestoreFromPositionAnchor(() => { LookAtPlayer(true); });
    }

    public void OnInteractionExit()
    {
        if (_routineReactiveNPC != null)
        {
            StopCoroutine(_routineReactiveNPC);
            _routineReactiveNPC = null;
        }

        // StartCoroutine needs an active object, so an inactive NPC goes straight to ReactiveNPC
        // without the wait.
        if (gameObject.activeInHierarchy)
        {
            _routineReactiveNPC = StartCoroutine(WaitingForInteractionExit());
            return;
        }

        ReactiveNPC();
    }

    private void LookAtPlayer(bool lookAt, Action onFinish = null)
    {
        if (_routineLookingPlayer != null)
        {
            StopCoroutine(_routineLookingPlayer);
            _routineLookingPlayer = null;
        }

        // With lookAt false, facing is cleared, walking is re-enabled and onFinish runs
        // synchronously.
        if (lookAt)
        {
            _routineLookingPlayer = StartCoroutine(LookingAt(ManagerSingleton<PlayerManager>.get.Player.transform, onFinish));
        }
        else
        {
            _agent.SetFaceTarget(null);
            _character.EnableWalking(false, 0f, true);
            if (onFinish != null) onFinish();
        }
    }

    private IEnumerator LookingAt(Transform target, Action onFinish)
    {
        _character.EnableWalking(false, 0f, true);
        if (_agent.agent.isOnNavMesh) _agent.agent.isStopped = true;
        // The agent is stopped and a frame ends before the face target is set.
        yield return Yielder.EndOfFrame;
        _agent.SetFaceTarget(target);

        // The target rotation is computed once from the starting positions and is not refreshed
        // inside the loop.
        Vector3 difference = target.position - _agent.transform.position;
        Quaternion rotTarget = Quaternion.LookRotation(difference);

        float startTime = Time.realtimeSinceStartup;
        do
        {
            yield return Yielder.Seconds(0.1f, "BrandDealerController");
        }
        // The loop polls every 0.1 s until the NPC is within 5 degrees of the target rotation or
        // one real-time second has passed. For example, a turn that needs 3 s ends after about 1
        // s.
        while (Mathf.Abs(Quaternion.Angle(rotTarget, _agent.transform.rotation)) > 5 &&
               Time.realtimeSinceStartup - startTime < 1);
        _character.DisableWalking(true);

        _routineLookingPlayer = null;
        onFinish?.Invoke();
    }

    private void ReactiveNPC()
    {
        // After facing is cleared, the NPC is sent back to the walk point stored at Initialize,
        // with no finish callback.
        LookAtPlayer(false, () => { ApplyToWalkPoint(_initialWalkPoint); });
    }
    
    private IEnumerator WaitingForInteractionExit()
    {
        // After the initial delay, the routine checks each end of frame until the current game
        // state's name equals "GameStateIdle".
        yield return Yielder.Seconds(1, "BrandDealerController");
        while (ManagerSingleton<GameStateManager>.get.currentState.name.CompareTo("GameStateIdle") != 0)
        {
            yield return Yielder.EndOfFrame;
        }
        ReactiveNPC();
    }
}
