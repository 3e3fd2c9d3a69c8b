/*
 * Holds references to the components of the object registered as "player" and drives that
 * character: animator controller choice by sex and overrides, walking on and off, warps to walk
 * points and position anchors, look-at-camera IK, and item equipping. ResetSpawnedPlayer, called
 * from FinishInit, fills the cached component references, and most other methods use them without
 * checks, so it has to run after the player is spawned and registered. Warps first return the
 * character to walking through RestoreFromPosAnchorToWalking, then disable walking before moving
 * it. Unequipping schedules a deferred trigger check whose coroutine handle is cancelled on
 * restart or in EndManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DB;
using MelroTia;
using static DB.PlayerCustomization;
using static UnityEngine.UI.Image;
using Sirenix.Utilities;

public class PlayerManager : ManagerSingleton<PlayerManager>
{
    #region Members and accessors

    [Header("Animators")]
    [SerializeField] RuntimeAnimatorController animatorControllerMale;
    [SerializeField] RuntimeAnimatorController animatorControllerFemale;
    /// <summary>
    /// Each entry links a female controller to a male override; AnonimizeAnimator matches entries
    /// by controller name.
    /// </summary>
    [SerializeField] List<AnimationControllerAnonimizer> animationControllerAnonimizers = null;
    [SerializeField] private GameEvent eventEnableWalking;

    [HideInInspector]
    public GameObject forceLookObj;

    public GameObject Player { get; private set; }
    /// <summary>
    /// Looks the player up again while the cached one is null, which under Unity's null comparison
    /// includes a destroyed object.
    /// </summary>
    public GameObject PlayerGO {
        get {
            if (Player == null)
            {
                Player = ReferencesManager.GetObject("player");
            }
            return Player;
        }
    }
    [HideInInspector]
    public PlayerVisibility playerVisibility;
    [HideInInspector]
    public Animator animator;
    /// <summary>
    /// Remembers the override set through SetOverrideAnimator so RestoreAnimator knows whether to
    /// switch back to the default controller.
    /// </summary>
    AnimatorOverrideController animatorOverride;
    [HideInInspector]
    public ActionCameraTarget actionCameraTarget;


    //----------------
    [HideInInspector]
    public Item EquippedItem;
    public CharacterBase CharacterBase { get; private set; }
    public ThirdPersonCharacter ThirdPersonCharacter { get; private set; }
    public CustomThirdPersonUserControl CustomThirdPersonUserControl { get; private set; }
    public HooksManager HooksManager { get; private set; }
    public PlayerCustomizer PlayerCustomizer { get; private set; }
    public IkControl IK { get;private set; }
    public Interactor Interactor { get; private set; }

    /// <summary>
    /// Handle of the pending deferred trigger check, kept so it can be stopped before another
    /// starts or in EndManager.
    /// </summary>
    private Coroutine updateTriggerCoroutine;

    #endregion

    #region IManager

    /// <summary>
    /// Nothing to set up here; the player references are gathered in FinishInit.
    /// </summary>
    protected override void InitializeImpl(Action _onFinished) {
        _onFinished?.Invoke();
    }

    public override void Reinit(Action _onFinished)
    {
        _onFinished?.Invoke();
    }

    #endregion

    //--------------------

    #region External calls

    public void SetOverrideAnimator(AnimatorOverrideController animatorOverride)
    {
        // Unity's bool conversion skips null or destroyed controllers, leaving both the current
        // controller and the remembered override unchanged.
        if (animatorOverride)
        {
            animator.runtimeAnimatorController = animatorOverride;

            this.animatorOverride = animatorOverride;
        }
    }

    public void RestoreAnimator()
    {
        // Hooks are despawned even when no override is active.
        HooksManager.DespawnHooks();

        if (animatorOverride)
        {
            SetDefaultAnimatorController();
        }

        animatorOverride = null;
    }

    public void DespawnVehicle()
    {
        // Acts only while the current game state is a vehicle state and the hook and character
        // components are cached.
        if (ManagerSingleton<GameStateManager>.get != null && ManagerSingleton<GameStateManager>.get.currentState is GameStateVehicleBase && HooksManager != null && CharacterBase != null)
        {

            HooksManager.DespawnHooks();
            CharacterBase.ResetVehicle();
        }
    }

    public void ResetSpawnedPlayer()
    {
        Player = ReferencesManager.GetObject("player");
        if (Player != null)
        {
            actionCameraTarget = Player.GetComponentInChildren<ActionCameraTarget>();
            // The animator is taken from the player's first child, and the IK component from that
            // same object.
            animator = Player.transform.GetChild(0).GetComponent<Animator>();
            playerVisibility = Player.GetComponentInChildren<PlayerVisibility>();
            PlayerCustomizer = Player.GetComponentInChildren<PlayerCustomizer>();

            CharacterBase = Player.GetComponent<CharacterBase>();
            ThirdPersonCharacter = Player.GetComponent<ThirdPersonCharacter>();
            HooksManager = Player.GetComponentInChildren<HooksManager>();
            IK = animator.GetComponent<IkControl>();
            Interactor = Player.GetComponentInChildren<Interactor>();
            CustomThirdPersonUserControl = Player.GetComponent<CustomThirdPersonUserControl>();

            // Applies the default controller for the stored sex once the animator is known.
            SetDefaultAnimatorController();
        }
    }

    public override void FinishInit(Action _onFinished)
    {
        ResetSpawnedPlayer();

        // Customization loads with the finish callback; without a customizer, init finishes at
        // once.
        if (PlayerCustomizer != null)
        {
            PlayerCustomizer.LoadDBCustomization(_onFinished);
        }
        else
        {
            _onFinished?.Invoke();
        }
    }

    public override void EndManager()
    {
        // Stops a pending trigger check so it cannot run after the manager ends.
        if (updateTriggerCoroutine != null)
        {
            StopCoroutine(updateTriggerCoroutine);
            updateTriggerCoroutine = null;
        }
        base.EndManager();
    }

    public RuntimeAnimatorController AnonimizeAnimator(RuntimeAnimatorController femaleAnimator, ESex sex)
    {
        // Female keeps the given controller. For any other sex, the pairing list is searched by
        // name, falling back to the given controller when no entry matches; e.g. male with an
        // unpaired controller gets it back unchanged.
        if(sex == ESex.Female)
        {
            return femaleAnimator;
        }

        AnimationControllerAnonimizer animCont = animationControllerAnonimizers.Find(an => an.animatorControllerFemale.name == femaleAnimator.name);
        if(animCont == null)
        {
            return femaleAnimator;
        }

        return animCont.animatorControllerOverrideMale;
    }

    public void SetDefaultAnimatorController()
    {
        if(animator != null)
        {
            // The sex comes from the stored youtuber data in DataManager.
            animator.runtimeAnimatorController = GetDefaultAnimatorController(ManagerSingleton<DataManager>.get.youtuber.sex);
        }
    }

    public RuntimeAnimatorController GetDefaultAnimatorController(ESex sex)
    {
        if (sex == ESex.Female)
        {
            return animatorControllerFemale;
        }
        return animatorControllerMale;
    }

    public void DisableWalking()
    {
        Debug.Log("DisableWalking");
        // Reads the user control from Player directly, so Player must be set, and the NavMeshAgent
        // below is assumed present.
        CustomThirdPersonUserControl customThirdPersonUserControl = Player.GetComponent<CustomThirdPersonUserControl>();
        if (customThirdPersonUserControl != null)
        {
            customThirdPersonUserControl.enabled = false;
        }

        if (ThirdPersonCharacter != null)
        {
            ThirdPersonCharacter.enabled = false;
        }
        // Zeroes the movement parameters so the animator does not keep the last walk or turn
        // values.
        CharacterBase.animator.SetFloat("Forward", 0);
        CharacterBase.animator.SetFloat("Turn", 0);
        Player.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
    }

    public void EnableWalking()
    {
        Debug.Log("EnableWalking");

        if (Player != null)
        {
            if(CustomThirdPersonUserControl != null)
                CustomThirdPersonUserControl.enabled = true;

            if (ThirdPersonCharacter != null)
            {
                // Movement is resumed before the component is enabled.
                ThirdPersonCharacter.ResumeMovement();
                ThirdPersonCharacter.enabled = true;
                // The agent is switched on, off and on again, ending enabled.
                ThirdPersonCharacter.NavMeshAgent.enabled = true;
                ThirdPersonCharacter.NavMeshAgent.enabled = false;
                ThirdPersonCharacter.NavMeshAgent.enabled = true;


            }

            // Skipped only when the current state is photo mode and the previous one was a vehicle
            // state; any other pair plays the grounded or tired animation.
            if (!(ManagerSingleton<GameStateManager>.get.currentState is GameStateTakePhoto) || !(ManagerSingleton<GameStateManager>.get.previousState is GameStateVehicleBase)) // esto lo he anadido pork iban fatal en el photo mode
            {
                bool shouldBeTired = false;
                float transitionTime = 0.1f;

                // Exhaustion picks the tired animation with a 0.5 s crossfade instead of the
                // grounded one with 0.1 s.
                if (ManagerSingleton<DataManager>.get.energy.IsExhaust())
                {
                    shouldBeTired = true;
                    transitionTime = 0.5f;
                }

                string animationName = shouldBeTired ? CharacterBase.animTired : CharacterBase.animGrounded;

                if (transitionTime == 0)
                    animator.Play(animationName);
                else
                    animator.CrossFadeInFixedTime(animationName, transitionTime);

                // Past the exhaust hour, a sleep tooltip icon is attached to the player.
                if (ManagerSingleton<TimeManager>.get.IsMoreThanExhaustHour())
                {
                    ManagerSingleton<UIManager>.get.WorldTooltips.GetWorldIcon(Player.GetInstanceID(), Player.transform.position).SetTooltipIcon(Player.gameObject, ManagerSingleton<IconsManager>.get.iconSleepTooltip, Color.white);
                }
            }
        }

        // Broadcast even when Player is null.
        if (eventEnableWalking != null)
            eventEnableWalking.Broadcast();
    }

    public void WarpToWalkpoint(WalkPoint wp, bool applyAnchorPosition, System.Action onFinish = null, bool tpToAnchor = true)
    {
        // A null walk point completes at once without touching the player.
        if (wp == null)
        {
            onFinish?.Invoke();
            return;
        }

        // Not immediate: the rest runs after any anchor release finishes, and walking, just
        // re-enabled there, is disabled again before the move.
        RestoreFromPosAnchorToWalking(() =>
        {
            DisableWalking();
            // Without an anchor on the walk point, applyAnchorPosition is ignored and the player
            // is warped to the walk point's transform.
            if (applyAnchorPosition && wp.positionAnchor != null)
            {
                // The interactor stays off until RestoreFromPosAnchorToWalking turns it back on.
                Interactor.enabled = false;
                CharacterBase.MoveToPositionAnchor(wp.positionAnchor, () => {
                    onFinish?.Invoke();
                },false);
            }
          
            else
            {
                ThirdPersonCharacter.Warp(wp.transform);
                onFinish?.Invoke();
            }
        }, false);
    }

    public void WarpToPositionAnchor(PositionAnchor positionAnchor, bool applyAnchorPosition, System.Action onFinish = null)
    {
        if (positionAnchor == null)
        {
            onFinish?.Invoke();
            return;
        }

        // Same flow as WarpToWalkpoint, with the anchor given directly.
        RestoreFromPosAnchorToWalking(() =>
        {
            DisableWalking();
            if (applyAnchorPosition)
            {
                Interactor.enabled = false;
                CharacterBase.MoveToPositionAnchor(positionAnchor, () => {
                    onFinish?.Invoke();
                },false);
            }
            else
            {
                ThirdPersonCharacter.Warp(positionAnchor.transform);
                onFinish?.Invoke();
            }
        }, false);
    }

    public void RestoreFromPosAnchorToWalking(System.Action onComplete = null, bool inmediate = false)
    {
        if (CharacterBase != null)
        {
            // Only an anchored or moving character needs releasing; the idle state's
            // justExitedAnchor flag is then set before returning, in the deferred case before the
            // release ends. Otherwise the default controller, walking and interactor are restored
            // synchronously below.
            if (CharacterBase.isAnchored ||CharacterBase.isMoving)
            {
                if (inmediate)
                {
                    CharacterBase.RestorePositionAnchorImmediate();
                    SetDefaultAnimatorController();
                    EnableWalking();
                    Interactor.enabled = true;
                    onComplete?.Invoke();
                }
                else
                {
                    // The restore steps run in the release callback, so onComplete waits until the
                    // release ends.
                    CharacterBase.RestoreFromPositionAnchor(() =>
                    {
                        SetDefaultAnimatorController();
                        EnableWalking();
                        Interactor.enabled = true;
                        onComplete?.Invoke();
                    });
                }

                ((GameStateIdle)ManagerSingleton<GameStateManager>.get.GetGameState("GameStateIdle")).justExitedAnchor = true;

                return;
            }
           
        }

        SetDefaultAnimatorController();
        EnableWalking();
        // Requires Interactor to be cached, as ResetSpawnedPlayer does.
        Interactor.enabled = true;
        onComplete?.Invoke();
    }

    public void SetAnimatorController(RuntimeAnimatorController controller)
    {
        animator.runtimeAnimatorController = controller;
    }

    public void SetAnimTrigger(string trigger)
    {
        animator.SetTrigger(trigger);
    }


    public event Action<bool> OnLookingAtCamera;
    /// <summary>
    /// Listeners receive the resulting flag, which is false whenever IK is missing.
    /// </summary>
    public void ToggleLookAtCam()
    {
        if (IK != null)
        {
            IK.lookAtCam = !IK.lookAtCam;
        }

        OnLookingAtCamera?.Invoke(IK != null && IK.lookAtCam);
    }
    public void SetLookAtCam(bool lookAt)
    {
        if (IK != null)
        {
            IK.lookAtCam = lookAt;
        }

        OnLookingAtCamera?.Invoke(IK != null && IK.lookAtCam);
    }

    public void EquipItem(MelroTia.UI.UIInventoryItem tempItem)
    {
        EquipItem(tempItem.Item);
    }

    public void EquipItem(Item item)
    {
        // Clears the previous item first, so at most one item is equipped.
        UnEquipItem();
        EquippedItem = item;
        HooksManager.EquipItem(EquippedItem);
        ManagerSingleton<DataManager>.get.inventory.SwithEquip(EquippedItem);
    }

    public void UnEquipItem()
    {
        // When nothing is equipped, nothing happens, including no trigger check.
        if (EquippedItem != null)
        {
            ManagerSingleton<DataManager>.get.inventory.unEquip(EquippedItem);
            EquippedItem = null;
            HooksManager.UnequipItem();

            PrepareCheckTriggersCoroutine();
        }
    }

    void PrepareCheckTriggersCoroutine()
    {
        // Cancels any pending check so only one is queued.
        if (updateTriggerCoroutine != null)
        {
            StopCoroutine(updateTriggerCoroutine);
            updateTriggerCoroutine = null;
        }
        // The check is only scheduled in the idle state, and the state is tested again when the
        // delayed function runs, since it may have changed by then.
        if (ManagerSingleton<GameStateManager>.get != null && ManagerSingleton<GameStateManager>.get.currentState != null && ManagerSingleton<GameStateManager>.get.currentState is GameStateIdle)
        {
            updateTriggerCoroutine = StartCoroutine(Utils.DelayedFunction(() =>
            {
                if (ManagerSingleton<GameStateManager>.get != null
                && ManagerSingleton<GameStateManager>.get.currentState != null
                && ManagerSingleton<GameStateManager>.get.currentState is GameStateIdle
                && Interactor != null)
                {
                    Interactor.CheckTrigger(true);
                }
                // Clears the handle once run so EndManager and later calls see nothing pending.
                updateTriggerCoroutine = null;
            }, 0));
        }
    }
    #endregion
}
