/*
 * Drives one story NPC: it places the NPC in the world, handles the player's interactions with it,
 * and chooses which world tooltip icon it shows. Awake gathers the sibling components and
 * initializes them from the NPC's DB.Youtuber record. Movement requests go to the WalkManager
 * under a controller id, so locks from several sources can coexist. When an interaction starts,
 * the NPC is locked and turned toward the player; when it ends, a delayed coroutine unlocks it and
 * returns it to its anchor or schedule. Talk, gift, delivery, memory-reset and kiss requests run
 * through the optional StoryNPCInteractor, then through an Execute method that picks a dialogue
 * and updates saved data. The tooltip handle, the forced dialogue and the two coroutine handles
 * are shared by all of these paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using DB;
using Sirenix.OdinInspector;
using UnityEngine;
using MelroTia;
using MelroTia.Dialogues;
using MelroTia.Manager;
using MelroTia.Paths;

/// <summary>
/// Implements the walk and photo interfaces, and reads CharacterBase, ThirdPersonCharacter,
/// AICharacterControl, StoryNPCGift and WalkManager from its own GameObject. StoryNPCInteractor and
/// StoryNPCHeartScenes are optional and are checked before use.
/// </summary>
public class StoryNPCController : MonoBehaviour, IStoryNPCWalkable, INPCPhoto
{
    /// <summary>
    /// Seconds that WaitingInteractionExit waits after an interaction ends before it starts
    /// checking the game state and resuming the walk.
    /// </summary>
    public static readonly float WAIT_TIME_ON_INTERACT_EXIT = 3.0f;

    /// <summary>
    /// Checked by InteractionEnter and ReallyShowNPCIcons. Set it through SetNPCInteractability so
    /// the contextual interactive component is toggled with it.
    /// </summary>
    [HideInInspector] public bool isNPCInteractable = true;

    /// <summary>
    /// Exposed through PathCalendars; this class does not read it itself.
    /// </summary>
    [SerializeField] private List<StoryNPCPathCalendar> _pathCalendars = new List<StoryNPCPathCalendar>();
    [SerializeField] private bool _isActiveDebug;
    [SerializeField] public Sprite npcIcon;

    /// <summary>
    /// Cache that the Walk property fills on first access.
    /// </summary>
    private WalkManager _privateWalkManager;

    public bool IsActiveDebug => _isActiveDebug;

    /// <summary>
    /// When true, OnInteractionEnter and OnInteractionExit call the two delegates below instead of
    /// the default handlers. They are invoked without a null check, so both must be non-null while
    /// this is set.
    /// </summary>
    private bool interactionsOverwritten;
    private Action onInteractionEnter = null;
    private Action onInteractionExit = null;

    /// <summary>
    /// Raised at the end of ReactiveWalk, only when the WalkManager reports the NPC is not already
    /// walking.
    /// </summary>
    [HideInInspector] public Action<StoryNPCController> onReactiveWalk;
    /// <summary>
    /// Computed once in OnEnterPhoto: true only when the NPC is not anchored and is either unlocked
    /// or in an interaction. It gates body turning, poses and dances during photos.
    /// </summary>
    private bool canMoveOnPhotos;
    /// <summary>
    /// Keeps WaitingInteractionExit waiting while the photo scene is active and this NPC is inside
    /// the photo.
    /// </summary>
    private bool isInsidePhoto;
    /// <summary>
    /// True between OnInteractionEnter and OnInteractionExit; the photo callbacks read it to decide
    /// whether to re-aim at the player.
    /// </summary>
    private bool isOnInteraction;
    /// <summary>
    /// Stops a second WaitingInteractionExit from doing anything while one is already waiting.
    /// Paths that restart the wait clear it first.
    /// </summary>
    private bool isWaittingReactiveWalking;
    /// <summary>
    /// While true, StopLookingAtPlayer leaves the turn coroutine running. LookingAtPlayer resets it
    /// when it finishes.
    /// </summary>
    private bool kissing;
    /// <summary>
    /// Handle of the LookingAtPlayer coroutine. It is null when no turn is running, and the
    /// coroutine clears it itself on completion.
    /// </summary>
    private Coroutine _routineLookingPlayer;


    #region Dialogues

    /// <summary>
    /// Reactions chosen by gift level in ItemGiftedAction.
    /// </summary>
    public DialogueGraph dialogueGiftAwesome;
    public DialogueGraph dialogueGiftLike;
    public DialogueGraph dialogueGiftNeutral;
    public DialogueGraph dialogueGiftDislike;
    public DialogueGraph dialogueGiftDetest;
    /// <summary>
    /// Used when the relation level is Unknown, and for the one-time first talk in
    /// ExecuteTalkAction.
    /// </summary>
    public DialogueGraph dialogueMeet;
    /// <summary>
    /// Used by GetCurrentDialogue and CommonGiftInteraction when the relation level is Hater.
    /// </summary>
    public DialogueGraph dialogueHater;
    /// <summary>
    /// Played after a delivery package is handed over.
    /// </summary>
    public DialogueGraph dialogueDelivery;

    #endregion

    /// <summary>
    /// Key for every DB lookup, mission query, notification and analytics event this class makes
    /// about the NPC.
    /// </summary>
    public YoutuberID youtuberID;
    public TrendName trend;

    public YoutuberID YoutuberId => youtuberID;
    /// <summary>
    /// Unity's overloaded bool test on UnityEngine.Object treats a destroyed component as false, so
    /// the cache is refetched in that case as well as when it is empty.
    /// </summary>
    public WalkManager Walk =>
        _privateWalkManager ? _privateWalkManager : _privateWalkManager = GetComponent<WalkManager>();
    public List<StoryNPCPathCalendar> PathCalendars => _pathCalendars;

    private CharacterBase _character;
    private ThirdPersonCharacter _thirdPerson;
    private AICharacterControl _agent;
    private StoryNPCGift _gifts;
    /// <summary>
    /// Handle of the WaitingInteractionExit coroutine, cleared by StopReactiveWalking.
    /// </summary>
    private Coroutine _routineReactiveWalking;
    /// <summary>
    /// When set, it replaces the normal talk dialogue in ExecuteTalkAction and makes the Dialog
    /// tooltip eligible. It stays set until SetForcedDialogue(null) or an unlock clears it.
    /// </summary>
    private DialogueGraph forcedDialogue = null;
    /// <summary>
    /// Optional. When it is present, the OnInteraction methods let it run first and pass the
    /// matching Execute method as its callback.
    /// </summary>
    private StoryNPCInteractor _interactor;

    public bool IsInscene(SceneType scene)
    {
        // A locked NPC may be held away from its scheduled scene, so it also counts as present
        // while it is locked and its player-visibility object is active.
        return Walk.IsInScene(scene) || (Walk.IsLocked && _character.playerVisibility.gameObject.activeSelf);
    }

    public SocialRelationLevel GetRelationLevel()
    {
        DB.Youtuber youtuber = ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(youtuberID);
        if (youtuber == null)
        {
            // With no DB record this returns the enum's default value, the member numbered 0.
            return default(SocialRelationLevel);
        }

        return youtuber.relation_level;
    }

    public bool IsLivingWithPlayer()
    {
        return ManagerSingleton<DataManager>.get.saveGame.home_companion == youtuberID;
    }

    /// <summary>
    /// Moves the NPC to a walkpoint and calls onFinished once the move completes. A null walkpoint
    /// completes at once. Virtual walkpoints that are valid for this NPC handle the move
    /// themselves. Otherwise the character walks to the walkpoint's position anchor.
    /// </summary>
    public void ApplyWalkpoint(WalkPoint wp, Action onFinished = null, bool force = false)
    {
        if (wp == null)
        {
            onFinished?.Invoke();

            return;
        }

        if (wp.IsValidVirtualWalkpoint(YoutuberId))
        {
            wp.baseVirtualWalkpoint.MoveToWalkpoint(this, false, onFinished);
        }
        else
        {
            // Unless forced, the move is skipped when the walkpoint's name matches the current
            // anchor or the anchor already being walked to. Only names are compared, so two
            // walkpoints with the same name count as the same place.
            if (!force && (wp.name == _character.currentAnchorName ||
                (_character.desiredPositionAnchor != null && wp.name == _character.desiredPositionAnchor.name)))
            {
                onFinished?.Invoke();

                return;
            }

            _character.MoveToPositionAnchor(wp.positionAnchor, onFinished, force);
        }
    }

    public void WarpToWalkpoint(WalkPoint wp, bool applyAnchorPosition, Action onFinished = null)
    {
        // Clears the agent's navigation target first, so a destination left over from before the
        // warp does not pull the NPC away afterwards.
        if (_agent != null)
        {
            _agent.ResetTarget();
        }

        if (wp == null)
        {
            onFinished?.Invoke();

            return;
        }

        if (!wp.IsValidVirtualWalkpoint(YoutuberId))
        {
            // When anchoring is wanted, the NPC is placed on the anchor's anchorPosition if it has
            // one, otherwise on the anchor's own transform. ApplyWalkpoint is then called with
            // force set, so the anchor is taken even when its name matches the current one.
            if (applyAnchorPosition && wp.positionAnchor != null)
            {
                if (wp.positionAnchor.anchorPosition != null)
                {
                    _thirdPerson.Warp(wp.positionAnchor.anchorPosition);
                }
                else
                {
                    _thirdPerson.Warp(wp.positionAnchor.transform);
                }

                ApplyWalkpoint(wp, onFinished, true);
            }
            else
            {
                // Without an anchor, the NPC first leaves its current anchor, and only after that
                // finishes is it warped onto the walkpoint transform and its animator restored.
                // Warping earlier could be undone by the anchor release.
                RestorePositionAnchor(() =>
                {
                    _thirdPerson.Warp(wp.transform);
                    _thirdPerson.RestoreAnimator();
                    onFinished?.Invoke();
                });
            }

            return;
        }

        wp.baseVirtualWalkpoint.MoveToWalkpoint(this, applyAnchorPosition, onFinished);
    }

    public void WarpToPosition(Vector3 position, Quaternion rotation, Action onFinished = null)
    {
        // The anchor is released immediately, not animated, so the warp below is not overridden.
        // The agent is then re-enabled so navigation works from the new spot.
        RestorePositionAnchorImmediate();

        _thirdPerson.Warp(position, rotation);
        _agent.enabled = true;
        onFinished?.Invoke();
    }

    public void RestorePositionAnchorImmediate()
    {
        _character.RestorePositionAnchorImmediate();
    }

    public void RestorePositionAnchor(Action onFinished = null)
    {
        _character.RestoreFromPositionAnchor(onFinished);
    }

    public bool IsLocked()
    {
        return Walk != null && Walk.IsLocked;
    }

    public bool IsLockedExcept(int controllerId)
    {
        return Walk != null && Walk.IsLockedExcept(controllerId);
    }

    /// <summary>
    /// Stops the look and reactive-walk coroutines and any running interactor before locking, so
    /// none of them moves the NPC while it is held.
    /// </summary>
    public void LockStoryNPC(int controllerId, int priority = 0)
    {
        StopInteractionCoroutines();

        Walk.LockStoryNPC(controllerId, priority);
    }

    /// <summary>
    /// With the defaults, unlocking also clears the forced dialogue, and SetForcedDialogue
    /// refreshes the icons when the NPC is active.
    /// </summary>
    public void UnlockStoryNPC(int controllerId, bool restorePosition = false, bool clearForcedDialogue = true)
    {
        StopInteractionCoroutines();

        if (clearForcedDialogue)
        {
            SetForcedDialogue(null);
        }

        Walk.UnlockStoryNPC(controllerId, restorePosition);
    }

    /// <summary>
    /// Clears the forced dialogue unconditionally before releasing every lock.
    /// </summary>
    public void UnlockAll()
    {
        SetForcedDialogue(null);

        Walk.UnlockAll();
    }

    public void MoveNPC(int controllerId, WalkPointName start, WalkPointName final, Action<YoutuberID> onFinished = null)
    {
        StopInteractionCoroutines();

        // Wraps the caller's callback so it receives this NPC's id once the walk between the two
        // walkpoints finishes.
        Walk.MoveNPC(controllerId, start, final, () => { onFinished?.Invoke(YoutuberId); });
    }

    public void ForceMoveNPC(int controllerId, Vector3 destination, Quaternion rotation, Action onComplete)
    {
        StopInteractionCoroutines();

        Walk.ForceMoveNPC(controllerId, destination, rotation, onComplete);
    }

    /// <summary>
    /// Interactability is restored before showing. Icons are chained after onFinished only for an
    /// immediate show; a gradual show does not schedule them here.
    /// </summary>
    public void ShowNPC(bool immediately = false, Action onFinished = null)
    {
        SetNPCInteractability(true);

        if (immediately)
        {
            if (onFinished != null)
            {
                // Combines the delegates, so the caller's callback runs first and ShowNPCIcons
                // runs after it.
                onFinished += ShowNPCIcons;
            }
            else
            {
                onFinished = ShowNPCIcons;
            }
        }

        if (_character != null)
        {
            _character.VanishOrShow(false, immediately, onFinished);
        }
        else
        {
            // Without a CharacterBase nothing can be shown, but the callback still runs so callers
            // are not left waiting.
            onFinished?.Invoke();
        }
    }

    public void HideNPC(bool immediately, Action onFinished = null)
    {
        // Icons and hooked props are removed before the vanish starts, so they do not stay
        // floating where the NPC was.
        HideNPCIcons();

        if (_character != null)
        {
            _character.hooksManager.DespawnHooks();

            _character.VanishOrShow(true, immediately, onFinished);
        }
        else
        {
            onFinished?.Invoke();
        }
    }

    public CharacterBase CharBase => _character;

    void Awake()
    {
        // The component references must be filled before InitializeNPC reads them.
        _character = GetComponent<CharacterBase>();
        _thirdPerson = GetComponent<ThirdPersonCharacter>();
        _agent = GetComponent<AICharacterControl>();
        _gifts = GetComponent<StoryNPCGift>();

        _interactor = GetComponent<StoryNPCInteractor>();

        // The NPC survives scene loads, so whether it is present in a scene comes from the
        // WalkManager, not from the loaded scene.
        DontDestroyOnLoad(gameObject);

        InitializeNPC();
    }

    private void InitializeNPC()
    {
        DB.Youtuber youtuber = ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(youtuberID);
        if (youtuber == null)
        {
            // With no DB record the NPC is logged and destroyed, and none of the components below
            // is initialized.
            Debug.LogError("No found " + youtuberID);
            Destroy(gameObject);
            return;
        }

        // Initialization order: the character gets its type and sex first, then movement,
        // navigation and gifts. The WalkManager comes last because it is handed this controller.
        _character.Init(CharacterType.StoryNPC, youtuber.sex);
        _thirdPerson.Init();

        _agent.Init();

        _gifts.Init();

        Walk.Initialize(this);
    }

    /// <summary>
    /// Non-null while an icon refresh is pending. ShowNPCIcons returns early while it is set, so a
    /// burst of calls collapses into one refresh.
    /// </summary>
    Coroutine iconsCoroutine = null;

    /// <summary>
    /// Refreshes in two delayed stages: Utils.DelayedFunction first, then a coroutine that waits
    /// for the idle state and calls ReallyShowNPCIcons.
    /// </summary>
    public void ShowNPCIcons()
    {
        if (iconsCoroutine != null)
        {
            return;
        }

        iconsCoroutine = StartCoroutine(Utils.DelayedFunction(() => {
            Coroutine wait = StartCoroutine(Utils.DelayedFunctionWaitForIdle(ReallyShowNPCIcons));
            iconsCoroutine = iconsCoroutine != null ? wait : null; // shown at once when idle, whose hide cleared the handle: it stays clear
        }));
    }

    /// <summary>
    /// Shows at most one world tooltip. Candidates are tried in StoryTooltipIcon declaration order,
    /// and the first one whose condition holds is stored in currentTooltip before returning.
    /// </summary>
    private void ReallyShowNPCIcons()
    {
        // A non-interactable NPC only has its tooltip cleared.
        if (!isNPCInteractable)
        {
            this.HideNPCIcons();
            return;
        }

        // Clears the previous tooltip and the pending-refresh handle before choosing a new one, so
        // two tooltips never stack.
        HideNPCIcons();
        if (gameObject == null || Walk == null || ManagerSingleton<SceneManager>.get == null)
        {
            return;
        }

        // An unlocked NPC whose walk scene is not the current scene gets no icon. Locked NPCs skip
        // this check because they may be held outside their schedule.
        if (!IsLocked() && Walk.GetScene() != ManagerSingleton<SceneManager>.get.currentScene)
        {
            return;
        }

        // Walking the enum names gives declaration order, which sets the priority. For example, an
        // NPC with a pending relation-change notification and a forced dialogue shows the heart,
        // not the dialogue icon.
        string[] enumNameList = Enum.GetNames(typeof(StoryTooltipIcon));
        for (int i = 0; i < enumNameList.Length; i++)
        {
            if (Enum.TryParse(enumNameList[i], out StoryTooltipIcon icon))
            {
                switch (icon)
                {
                    case StoryTooltipIcon.Relation:

                        // Copies the notifications first, so the loop is unaffected if
                        // RemoveNotification changes the manager's collection.
                        List<DB.Notification> notifications = new List<DB.Notification>(ManagerSingleton<NotificationManager>.get.GetNotifications(NotificationQueueType.FriendRelationLevelChanged));
                        foreach (DB.Notification notification in notifications)
                        {
                            if (notification.owner == youtuberID)
                            {
                                // The notification is consumed as soon as it is found, before the
                                // relation check below decides whether a heart is shown.
                                ManagerSingleton<NotificationManager>.get.RemoveNotification(notification, true);

                                DB.Youtuber youtuber = ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(youtuberID);
                                if (youtuber != null && youtuber.relation_level >= SocialRelationLevel.Unknown)
                                {
                                    UIWorldTooltipsHeart heartIcon = ManagerSingleton<UIManager>.get.WorldTooltips.GetWorldHeart(GetInstanceID(), transform.position);
                                    // The notification must carry integer values in param1 and
                                    // param2 and a SocialRelationLevel member name in extra_data.
                                    // int.Parse and Enum.Parse throw otherwise.
                                    heartIcon.SetTooltipIcon(gameObject, int.Parse(notification.param1), int.Parse(notification.param2),
                                        (SocialRelationLevel)Enum.Parse(typeof(SocialRelationLevel), notification.extra_data),
                                        youtuber.relation_level);
                                    currentTooltip = new Tuple<StoryTooltipIcon, UIWorldTooltipsBase>(StoryTooltipIcon.Relation, heartIcon);
                                    return;
                                }
                            }
                        }
                        break;
                    case StoryTooltipIcon.Meet:
                        {
                            DB.Youtuber youtuber = ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(youtuberID);
                            // Meet icon: the player has not met the NPC yet, but the record's
                            // max_relationship shows a relation is possible.
                            if (youtuber != null && youtuber.relation_level == SocialRelationLevel.Unknown && youtuber.max_relationship != SocialRelationLevel.Unknown)
                            {
                                UIWorldTooltipsStoryUnknown tooltipMeet = ManagerSingleton<UIManager>.get.WorldTooltips.GetWorldStoryUnknownIcon(GetInstanceID(), transform.position);
                                tooltipMeet.SetTooltip(this.gameObject);
                                currentTooltip = new Tuple<StoryTooltipIcon, UIWorldTooltipsBase>(StoryTooltipIcon.Meet, tooltipMeet);
                                return;
                            }
                        }
                        break;
                    case StoryTooltipIcon.Mission:
                        // Mission icon: an unviewed heart scene whose next step, according to the
                        // StoryNPCHeartScenes component, is a talk friendship quest.
                        YoutuberHeartScene yth = ManagerSingleton<DataManager>.get.db.YoutuberHeartScene.GetByYoutuber(youtuberID);
                        StoryNPCHeartScenes hs;
                        if (yth != null && yth.viewed == false)
                        {
                            if (TryGetComponent(out hs))
                            {
                                if (hs.IsNextTalkFriendshipQuest(youtuberID, yth.current_scene))
                                {
                                    UIWorldTooltipsQuest tooltipQuest = ManagerSingleton<UIManager>.get.WorldTooltips.GetWorldQuestIcon(GetInstanceID(), transform.position);
                                    tooltipQuest.SetTooltip(this.gameObject);
                                    currentTooltip = new Tuple<StoryTooltipIcon, UIWorldTooltipsBase>(StoryTooltipIcon.Mission, tooltipQuest);
                                    return;
                                }
                            }
                        }
                        break;
                    // Order icon: any open, uncompleted delivery order whose applicant is this
                    // NPC.
                    case StoryTooltipIcon.Order:
                        if (ManagerSingleton<MissionManager>.get != null)
                        {
                            List<MissionLogic> orders = ManagerSingleton<MissionManager>.get.GetOpenedMissions(MissionType.Order);
                            for (int i2 = 0; i2 < orders.Count; i2++)
                            {
                                if (orders[i2] is OrderLogic order &&
                                    !order.completed &&
                                    order.Applicant == youtuberID &&
                                    order.orderType == OrderType.Delivery
                                )
                                {
                                    UIWorldTooltipsStoryOrder tooltipOrder = ManagerSingleton<UIManager>.get.WorldTooltips.GetWorldStoryOrderIcon(GetInstanceID(), transform.position);
                                    tooltipOrder.SetTooltip(this.gameObject);
                                    currentTooltip = new Tuple<StoryTooltipIcon, UIWorldTooltipsBase>(StoryTooltipIcon.Order, tooltipOrder);
                                    return;
                                }
                            }
                        }
                        break;

                    case StoryTooltipIcon.Dialog:
                        // The forced-dialogue icon reuses the unknown-icon tooltip and is stored
                        // under the Meet kind. That is why ExecuteTalkAction's Meet/TalkToday
                        // check also refreshes it after a talk.
                        if (forcedDialogue)
                        {
                            UIWorldTooltipsStoryUnknown tooltipMeet = ManagerSingleton<UIManager>.get.WorldTooltips.GetWorldStoryUnknownIcon(GetInstanceID(), transform.position);
                            tooltipMeet.SetTooltip(this.gameObject);
                            currentTooltip = new Tuple<StoryTooltipIcon, UIWorldTooltipsBase>(StoryTooltipIcon.Meet, tooltipMeet);
                            return;
                        }
                        break;

                    case StoryTooltipIcon.TalkToday:
                        {
                            DB.Youtuber youtuber = ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(youtuberID);
                            // TalkToday icon: the NPC is already known and the Talk interaction is
                            // still Available.
                            if (youtuber != null && youtuber.relation_level != SocialRelationLevel.Unknown && youtuber.CanInteract(SocialInteraction.Talk) == DB.Youtuber.InteractionAvailability.Available)
                            {
                                UIWorldTooltipsStoryUnknown tooltipMeet = ManagerSingleton<UIManager>.get.WorldTooltips.GetWorldStoryUnknownIcon(GetInstanceID(), transform.position);
                                tooltipMeet.SetTooltip(this.gameObject);
                                currentTooltip = new Tuple<StoryTooltipIcon, UIWorldTooltipsBase>(StoryTooltipIcon.TalkToday, tooltipMeet);
                                return;
                            }
                        }
                        break;
                    default:
                        Debug.LogError(new NotImplementedException("StoryTooltipIcon = " + (StoryTooltipIcon)i));
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Kind and instance of the tooltip now shown, or null if there is none. ExecuteTalkAction and
    /// DeliveryMissionGivePackageInteraction read the kind to decide whether to refresh.
    /// </summary>
    private Tuple<StoryTooltipIcon, UIWorldTooltipsBase> currentTooltip = null;

    /// <summary>
    /// Hides the tooltip only if its object is active, but always drops the reference. It also
    /// cancels any pending refresh, so a scheduled ShowNPCIcons will not bring the icon back.
    /// </summary>
    public void HideNPCIcons()
    {
        if (currentTooltip != null && currentTooltip.Item2 != null)
        {
            if (currentTooltip.Item2.gameObject.activeSelf)
            {
                currentTooltip.Item2.Hide();
            }
            currentTooltip = null;
        }

        if (iconsCoroutine != null)
        {
            StopCoroutine(iconsCoroutine);
            iconsCoroutine = null;
        }
    }

    /// <summary>
    /// Declaration order is the display priority used by ReallyShowNPCIcons; reordering these
    /// changes which icon wins.
    /// </summary>
    enum StoryTooltipIcon
    {
        Relation,
        Meet,
        Mission,
        Order,
        Dialog,
        TalkToday
    }

    /// <summary>
    /// While set, the default enter and exit behaviour (locking, turning, reactive walking) is
    /// replaced by these callbacks. The isOnInteraction flag is still maintained.
    /// </summary>
    public void SetInteractionsOverwritter(Action onInteractionEnter, Action onInteractionExit)
    {
        this.onInteractionEnter = onInteractionEnter;
        this.onInteractionExit = onInteractionExit;

        this.interactionsOverwritten = true;
    }

    public void RemoveInteractionsOverwritter()
    {
        this.interactionsOverwritten = false;
        this.onInteractionEnter = null;
        this.onInteractionExit = null;
    }

    public void OnInteractionEnter()
    {
        // Set before dispatch, so a photo started during the interaction sees it in OnEnterPhoto.
        isOnInteraction = true;

        if (!interactionsOverwritten)
        {
            InteractionEnter();
        }
        else
        {
            onInteractionEnter();
        }
    }

    /// <summary>
    /// Default enter handling: ignored when the NPC is not interactable. Otherwise it cancels any
    /// pending return to the schedule, locks the NPC and turns it toward the player.
    /// </summary>
    public void InteractionEnter()
    {
        if (!isNPCInteractable)
        {
            return;
        }

        if (CharBase.interactive != null)
        {
            if (InputManager.inputs.Walking.enabled)
            {
                bool ps4ExtraButton = InputManager.inputs.Walking.InteractionNorth != null;
            }
        }

        // Clears the waiting flag and kills the exit coroutine, so an earlier exit does not resume
        // walking in the middle of this conversation.
        isWaittingReactiveWalking = false;

        StopReactiveWalking();

        // Locks with the GameObject's instance id; ReactiveWalk unlocks with the same id.
        Walk.LockStoryNPC(gameObject.GetInstanceID(), 0);

        LookOnInteractionEnter(() => {
            // Walking is frozen and obstacle mode turned on only if the NPC is still locked when
            // the turn ends, because another controller may have released it meanwhile.
            if (Walk.IsLocked)
            {
                _character.DisableWalking(true);
                _agent.SetActiveObstacleAI(true);
            }
        });
    }

    /// <summary>
    /// The body turns toward the player's character and the head IK aims at the parent of the
    /// player's head hook. In the photo scene the body may turn only if canMoveOnPhotos and the
    /// photo state allow it. Unless forcePlayer is set, an NPC at Unknown level or above looks at
    /// the main camera when the photo state asks for it. The cast assumes the current state is
    /// GameStateTakePhoto whenever IsInphotoScene is true.
    /// </summary>
    private void LookOnInteractionEnter(Action onComplete = null, bool forcePlayer = false)
    {
        SocialRelationLevel relationLevel = GetRelationLevel();
        Transform targetTransform = ManagerSingleton<PlayerManager>.get.CharacterBase.transform;
        Transform headTransform = ManagerSingleton<PlayerManager>.get.CharacterBase.hooksManager.head.parent;

        bool enableMovement = true;
        if (ManagerSingleton<GameStateManager>.get.IsInphotoScene)
        {
            GameStateTakePhoto takePhotoState = (GameStateTakePhoto)ManagerSingleton<GameStateManager>.get.currentState;
            enableMovement = canMoveOnPhotos;
            if (enableMovement)
            {
                enableMovement = takePhotoState.CanMoveNpcBody();
            }

            if (!forcePlayer)
            {
                if (relationLevel >= SocialRelationLevel.Unknown)
                {
                    if (takePhotoState.IsLookingAtCamera)
                    {
                        targetTransform = CameraManager.get.GetMainCamera().transform;
                        headTransform = targetTransform;
                    }
                }
            }
        }

        // When the body may not turn, onComplete runs at once; the head target below is still
        // applied.
        if (enableMovement)
        {
            LookAtPlayer(true, onComplete, targetTransform);
        }
        else
        {
            onComplete?.Invoke();
        }

        _character.ikControl.SetTargetLookAt(headTransform);
    }

    public void OnInteractionExit()
    {
        isOnInteraction = false;

        // Passing false keeps the interactor running while the look and reactive-walk coroutines
        // are stopped.
        StopInteractionCoroutines(false);

        if (!interactionsOverwritten)
        {
            InteractionExit();
        }
        else
        {
            onInteractionExit();
        }
    }

    /// <summary>
    /// Default exit handling: restarts the delayed return to the schedule. Unity cannot start a
    /// coroutine on an inactive GameObject, so an inactive NPC resumes walking at once.
    /// </summary>
    public void InteractionExit()
    {
        StopInteractionCoroutines(false);

        if (gameObject.activeInHierarchy)
        {
            _routineReactiveWalking = StartCoroutine(WaitingInteractionExit());
        }
        else
        {
            if (gameObject != null)
            {
                ReactiveWalk();
            }
        }
    }

    /// <summary>
    /// The look coroutine is stopped unless a photo scene is active or the current state is
    /// GameStateKiss; with no current state, only the photo check applies. Reactive walking is
    /// always stopped, and the interactor is stopped unless killInteractor is false.
    /// </summary>
    private void StopInteractionCoroutines(bool killInteractor = true)
    {
        if (ManagerSingleton<GameStateManager>.get != null)
        {
            if (ManagerSingleton<GameStateManager>.get.currentState == null)
            {
                if (!ManagerSingleton<GameStateManager>.get.IsInphotoScene)
                {
                    StopLookingAtPlayer();
                }
            }
            else
            {
                if (!ManagerSingleton<GameStateManager>.get.IsInphotoScene && ManagerSingleton<GameStateManager>.get.currentState.name != "GameStateKiss")
                {
                    StopLookingAtPlayer();
                }
            }
        }

        StopReactiveWalking();

        if (killInteractor && _interactor != null)
        {
            _interactor.StopInteraction(false);
        }
    }

    /// <summary>
    /// Does nothing while a kiss turn is running, so the kiss animation keeps its facing.
    /// </summary>
    private void StopLookingAtPlayer()
    {
        if (_routineLookingPlayer != null && !kissing)
        {
            StopCoroutine(_routineLookingPlayer);
            _routineLookingPlayer = null;
        }
    }

    private void StopReactiveWalking()
    {
        if (_routineReactiveWalking != null)
        {
            StopCoroutine(_routineReactiveWalking);
            _routineReactiveWalking = null;
        }
    }


    public void OnFollowExecute()
    {
        StopInteractionCoroutines();

        ExecuteFollowAction();
    }

    /// <summary>
    /// Toggles the player's follow of this NPC: an existing following record is deleted, otherwise
    /// a new one is saved with the current game time. The USocial UI state then opens either way.
    /// </summary>
    private void ExecuteFollowAction()
    {
        List<USocialFollower> followers = USocialFollowerDAO.GetPlayerFollowings();
        if (followers.Exists(x => x.following == YoutuberId))
        {
            USocialFollower follower = followers.Find(x => x.following == YoutuberId);
            ManagerSingleton<DataManager>.get.db.USocialFollower.Delete(follower);
        }
        else
        {
            ManagerSingleton<DataManager>.get.db.USocialFollower.Save(new USocialFollower
            {
                follower = YoutuberID.you,
                following = YoutuberId,
                start_date = ManagerSingleton<TimeManager>.get.Time.Value
            }, true);
        }
        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIUSocial");
    }

    /// <summary>
    /// If the interactor exists, it runs first and calls ExecuteTalkAction when done; otherwise the
    /// talk runs at once. The deliver, gift, reset-memory and kiss entry points follow the same
    /// pattern.
    /// </summary>
    public void OnInteractionTalk()
    {
        StopInteractionCoroutines();
        if (_interactor != null)
        {
            _interactor.StartInteraction(this, ExecuteTalkAction);
        }
        else
        {
            ExecuteTalkAction();
        }
    }

    /// <summary>
    /// Dialogue priority: the one-time first talk, then an unviewed heart-scene mission, the forced
    /// dialogue, a mission dialogue from MissionManager, the main-mission dialogue, and finally
    /// GetCurrentDialogue.
    /// </summary>
    private void ExecuteTalkAction()
    {
        AnalyticsTracker.TrackEvent(AnalyticsCategoty.NPC, "Talk", youtuberID.ToString(), 1);
        // A Meet or TalkToday tooltip may no longer apply once the player has talked, so a refresh
        // is scheduled.
        if (currentTooltip != null && (currentTooltip.Item1 == StoryTooltipIcon.Meet || currentTooltip.Item1 == StoryTooltipIcon.TalkToday))
        {
            ShowNPCIcons();
        }

        // The flag is set to 1 before the dialogue launches, so this branch runs only on the first
        // talk with this NPC.
        if (youtuberID == YoutuberID.Kathia && ManagerSingleton<DataManager>.get.db.Variable.GetVariable("first_talk_to_katzia") == 0)
        {
            ManagerSingleton<DataManager>.get.db.Variable.SetVariable("first_talk_to_katzia", 1);
            GameStateDialogue.LaunchDialogue(dialogueMeet, youtuberID, true, null, true);
            return;
        }

        // Heart Scene Mission
        YoutuberHeartScene heartScene = ManagerSingleton<DataManager>.get.db.YoutuberHeartScene.GetByYoutuber(youtuberID);
        if (heartScene != null && heartScene.viewed == false)
        {
            StoryNPCHeartScenes heartSceneManager = GetComponent<StoryNPCHeartScenes>();
            if (heartSceneManager != null)
            {
                // A launched heart-scene mission replaces the dialogue entirely; only the icons
                // are refreshed.
                if (heartSceneManager.LaunchMission(youtuberID, heartScene.current_scene))
                {
                    ShowNPCIcons();
                    return;
                }
            }
        }

        DialogueGraph dialogue;

        if (forcedDialogue != null)
        {
            dialogue = forcedDialogue;
            // The forced dialogue is not cleared here, so it plays on every talk until it is
            // unset.
            ShowNPCIcons();
        }
        else
        {
            dialogue = ManagerSingleton<MissionManager>.get.IsThereADialogueForMe(youtuberID);
            if (dialogue == null)
            {
                StoryNPCMainMission mainMission = GetComponent<StoryNPCMainMission>();
                if (mainMission != null)
                {
                    DB.Youtuber youtuber = ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(youtuberID);
                    dialogue = mainMission.GetDialogueGraph(youtuber);
                }

                if (dialogue == null)
                {
                    dialogue = GetCurrentDialogue();
                }
            }
        }

        GameStateDialogue.LaunchDialogue(dialogue, youtuberID, true, null, true);
    }

    public void OnInteractionDeliverPackage()
    {
        StopInteractionCoroutines();
        if (_interactor != null)
        {
            _interactor.StartInteraction(this, ExecuteDeliverPackageAction);
        }
        else
        {
            ExecuteDeliverPackageAction();
        }
    }

    /// <summary>
    /// Acts only when the equipped item is the delivery-mission key item. If the package is not for
    /// this NPC, or removing it fails, the not-for-me dialogue plays and the item stays.
    /// </summary>
    private void ExecuteDeliverPackageAction()
    {
        var item = ManagerSingleton<PlayerManager>.get.EquippedItem;
        if (item != null && item.id == ManagerSingleton<DataManager>.get.relations.key_item_delivery_mission)
        {
            if (!DeliveryMissionGivePackageInteraction(item, youtuberID))
            {
                GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueMissionGiftNotForMe, youtuberID, true, null, true);
            }
        }
    }

    public void OnInteractionGift()
    {
        StopInteractionCoroutines();
        if (_interactor != null)
        {
            _interactor.StartInteraction(this, ExecuteGiftAction);
        }
        else
        {
            ExecuteGiftAction();
        }
    }

    /// <summary>
    /// Does nothing without an equipped item. A mission dialogue tied to this item takes
    /// precedence. Otherwise the gift is allowed only if the item's receiver accepts this NPC and
    /// no other NPC requires the item for a mission. If so, a confirmation dialogue asks first;
    /// cancelling returns to idle without giving anything.
    /// </summary>
    private void ExecuteGiftAction()
    {
        Item item = ManagerSingleton<PlayerManager>.get.EquippedItem;
        if (item != null)
        {
            DialogueGraph missionDialogue = ManagerSingleton<MissionManager>.get.IsThereADialogueForMe(youtuberID, item.id);
            if (missionDialogue != null)
            {
                MissionGiftInteraction(item, missionDialogue);
            }
            else
            {
                bool canGiftIt = item.itemReceiver.CanGiveIt(YoutuberId);
                YoutuberID requiredBy = ManagerSingleton<MissionManager>.get.ItemRequiredByNPC(item.id);

                if (canGiftIt && (requiredBy == YoutuberID.None || requiredBy == youtuberID))
                {
                    DB.Youtuber youtuber = ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(youtuberID);
                    GameStateDialogue.LaunchConfimationDialogue("_common_dialogue_gift_confirmation", youtuberID, () => {
                        // The idle state is told to ignore the next interactive before switching
                        // to it, so the gift flow does not immediately re-trigger an interaction.
                        ManagerSingleton<GameStateManager>.get.GetGameState<GameStateIdle>("GameStateIdle").SetIgnoreNextTimeInteractives(true);
                        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");

                        // Special key items are checked in this order. Invite and marriage need
                        // can_live_with_player, and kick-out needs this NPC to be the current home
                        // companion. Any other item, including a key item whose condition fails,
                        // is treated as an ordinary gift.
                        if (item.id == ManagerSingleton<DataManager>.get.relations.key_item_collaborator)
                        {
                            BadgeGiftInteraction(item, youtuber);
                        }
                        else if (item.id == ManagerSingleton<DataManager>.get.relations.key_item_invite_home && youtuber.can_live_with_player)
                        {
                            InviteHomeGiftInteraction(item);
                        }
                        else if (item.id == ManagerSingleton<DataManager>.get.relations.key_item_marriage && youtuber.can_live_with_player)
                        {
                            MarriageGiftInteraction(item);
                        }
                        else if (item.id == ManagerSingleton<DataManager>.get.relations.key_item_kickout_home && youtuberID == ManagerSingleton<DataManager>.get.saveGame.home_companion)
                        {
                            KickOutFromHome(item);
                        }
                        else
                        {
                            CommonGiftInteraction(item, youtuberID);
                        }
                    }, () => {
                        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
                    });
                }
                else
                {
                    GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueMissionGiftNotForMe, youtuberID, true, null, true);
                }
            }
        }
    }

    public void OnInteractionResetMemory()
    {
        StopInteractionCoroutines();
        if (_interactor != null)
        {
            _interactor.StartInteraction(this, ExecuteResetMemoryAction);
        }
        else
        {
            ExecuteResetMemoryAction();
        }
    }

    /// <summary>
    /// Erases the NPC's memory, unequips one of the equipped item and removes it from the bag,
    /// resets the quest variables of every friendship-quest heart scene, then plays the animation.
    /// </summary>
    private void ExecuteResetMemoryAction()
    {
        Item item = ManagerSingleton<PlayerManager>.get.EquippedItem;
        if (item != null)
        {
            YoutuberDAO youtuberDB = ManagerSingleton<DataManager>.get.db.Youtuber;
            DB.Youtuber youtuber = youtuberDB.GetByID(youtuberID);
            youtuber.EraseMemory();

            ManagerSingleton<PlayerManager>.get.UnEquipItem();
            ManagerSingleton<DataManager>.get.inventory.RemoveItem(item, InventorySpace.Bag, 1);

            //Reset TFQ mission variables at quest mission objects
            StoryNPCHeartScenes storyScenes;
            if (TryGetComponent(out storyScenes))
            {
                foreach (StoryNPCHeartScenes.StoryNPCHeartSceneData heartScene in storyScenes.heartScenes)
                {
                    if (heartScene.sceneType == HeartSceneType.FriendshipQuest)
                    {
                        if (heartScene.quest != null)
                        {
                            // Each quest's pick-item variable is named from the quest name, an
                            // underscore and PickItem.MISSION_PICK_ITEM_ID, and is set back to 0.
                            ManagerSingleton<DataManager>.get.db.Variable.SetVariable(heartScene.quest.name + "_" + PickItem.MISSION_PICK_ITEM_ID, 0);
                        }
                    }
                }
            }

            StartCoroutine(PlayEraseMemory());
        }
    }

    /// <summary>
    /// Freezes the player and pauses input while the two characters play the paired animation; the
    /// NPC cross-fades into its pose over 1 second. Player hooks are removed after 5 seconds, and
    /// control returns after 3 more, 8 seconds in total.
    /// </summary>
    IEnumerator PlayEraseMemory()
    {
        ManagerSingleton<PlayerManager>.get.DisableWalking();
        ManagerSingleton<InputManager>.get.PauseInputs();
        CharBase.animator.CrossFadeInFixedTime("Street_Neuralyzer_pasive", 1.0f);
        ManagerSingleton<PlayerManager>.get.animator.Play("Street_Neuralyzer_active", 0);

        yield return Yielder.Seconds(5.0f);

        ManagerSingleton<PlayerManager>.get.HooksManager.DespawnHooks();

        yield return Yielder.Seconds(3.0f);

        ManagerSingleton<InputManager>.get.RestoreInputs();
        ManagerSingleton<PlayerManager>.get.EnableWalking();
    }

    public void OnInteractionKiss()
    {
        StopInteractionCoroutines();
        if (_interactor != null)
        {
            _interactor.StartInteraction(this, ExecuteKissAction);
        }
        else
        {
            ExecuteKissAction();
        }
    }

    /// <summary>
    /// The kiss state is told the target NPC before the state change so it can read it on entry.
    /// Without a kiss state the game simply returns to idle.
    /// </summary>
    private void ExecuteKissAction()
    {
        GameStateKiss kissState = ManagerSingleton<GameStateManager>.get.GetGameState<GameStateKiss>("GameStateKiss");
        if (kissState != null)
        {
            kissState.YoutuberId = YoutuberId;
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateKiss");
        }
        else
        {
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
        }
    }

    void KickOutFromHome(Item item)
    {
        // Acts only if one item is actually removed from the bag. The gift animation is given the
        // Item on the player's spawned hook instance, which is null when nothing is spawned.
        if (ManagerSingleton<DataManager>.get.inventory.RemoveItem(item, InventorySpace.Bag, 1))
        {
            PlayerManager playerMgr = PlayerManager.get;
            Item hookItem = null;
            if (playerMgr.HooksManager.EquippedItemInstance != null)
            {
                hookItem = playerMgr.HooksManager.EquippedItemInstance.GetComponent<Item>();
            }

            playerMgr.CharacterBase.GiftItem(hookItem, YoutuberId, () =>
            {
                GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueKickOutHome, youtuberID, true, null, true);
            });
        }
    }

    /// <summary>
    /// Removes one of the item from the bag, plays the gift animation and then the mission's
    /// dialogue; the result of the removal is not checked.
    /// </summary>
    void MissionGiftInteraction(Item item, DialogueGraph _dialogue)
    {
        PlayerManager playerMgr = PlayerManager.get;
        Item hookItem = null;
        if (playerMgr.HooksManager.EquippedItemInstance != null)
        {
            hookItem = playerMgr.HooksManager.EquippedItemInstance.GetComponent<Item>();
        }

        ManagerSingleton<DataManager>.get.inventory.RemoveItem(item, InventorySpace.Bag, 1);

        playerMgr.CharacterBase.GiftItem(item, YoutuberId, () => {
            GameStateDialogue.LaunchDialogue(_dialogue, youtuberID, true, null, true);
        });
    }

    /// <summary>
    /// A Hater refuses the gift and the item is kept. Otherwise the item is taken by
    /// RemoveItemByGifting, and only then is it checked whether the NPC can receive a gift now. If
    /// not, the item is added back and re-equipped, and a day- or week-limit error may be shown. If
    /// it can, the gift animation plays and ItemGiftedAction applies its effects.
    /// </summary>
    void CommonGiftInteraction(Item item, YoutuberID requester)
    {
        if (GetRelationLevel() == SocialRelationLevel.Hater)
        {
            GameStateDialogue.LaunchDialogue(dialogueHater, youtuberID, true, null, true);
        }
        else
        {
            if (ManagerSingleton<DataManager>.get.inventory.RemoveItemByGifting(item, InventorySpace.Bag, requester))
            {
                PlayerManager playerMgr = PlayerManager.get;
                Item hookItem = null;
                if (playerMgr.HooksManager.EquippedItemInstance != null)
                {
                    hookItem = playerMgr.HooksManager.EquippedItemInstance.GetComponent<Item>();
                }
                DB.Youtuber youtuberGift = ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(youtuberID);

                DB.Youtuber.InteractionAvailability youtuberStatus = ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(youtuberID)
                    .CanInteract(SocialInteraction.GiftAction);

                if (youtuberStatus != DB.Youtuber.InteractionAvailability.Available)
                {
                    // The item is re-equipped only if adding it back to the bag succeeded.
                    if (ManagerSingleton<DataManager>.get.db.Inventory.AddItem(item.id, 1, InventorySpace.Bag))
                    {
                        ManagerSingleton<PlayerManager>.get.EquipItem(item);
                    }

                    // Only the day and week limits produce an error notification; any other
                    // unavailable status refunds the item silently.
                    if (youtuberStatus == DB.Youtuber.InteractionAvailability.DayComplete)
                    {
                        // 0.2f because is calculating the time of hit the save was delayed
                        ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
                        {
                            expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 0.2f,
                            extra_data = string.Empty,
                            notification_queue = NotificationQueueType.GameError,
                            text = LocaleManager.getLiteral("_error_gift_day_complete",
                                LocaleManager.getLiteral(youtuberGift.name))
                        }, true);
                    }
                    else if (youtuberStatus == DB.Youtuber.InteractionAvailability.WeekComplete)
                    {
                        // 0.2f because is calculating the time of hit the save was delayed
                        ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
                        {
                            expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 0.2f,
                            extra_data = string.Empty,
                            notification_queue = NotificationQueueType.GameError,
                            text = LocaleManager.getLiteral("_error_gift_week_complete",
                                LocaleManager.getLiteral(youtuberGift.name))
                        }, true);
                    }
                }
                else
                {
                    playerMgr.CharacterBase.GiftItem(item, YoutuberId, () => ItemGiftedAction(item, youtuberGift));
                }
            }
        }
    }

    /// <summary>
    /// The gift is always recorded in the inventory. Social effects and the reaction dialogue apply
    /// only if the game is still idle when the animation finishes. Every gift first applies
    /// GiftAction, then an effect for its level. Event gifts count as Awesome but use the shared
    /// event dialogue, and any other level counts as indifferent. The analytics value is the
    /// integer value of the gift level.
    /// </summary>
    private void ItemGiftedAction(Item item, DB.Youtuber youtuberGift)
    {
        ManagerSingleton<DataManager>.get.inventory.ItemGifted(youtuberID, item);

        if (ManagerSingleton<GameStateManager>.get.currentState.name == "GameStateIdle")
        {
            youtuberGift.ApplySocialInteraction(SocialInteraction.GiftAction);
            GiftLevel giftLevel = _gifts.GetGiftLevel(youtuberID, item.id);
            AnalyticsTracker.TrackEvent(AnalyticsCategoty.NPC, "Gift", youtuberID.ToString(), (int)giftLevel);
            if (giftLevel == GiftLevel.Awesome)
            {
                youtuberGift.ApplySocialInteraction(SocialInteraction.GiftAwesome);
                GameStateDialogue.LaunchDialogueState(dialogueGiftAwesome, youtuberID, true, null);
            }
            else if (giftLevel == GiftLevel.Like)
            {
                youtuberGift.ApplySocialInteraction(SocialInteraction.GiftLike);
                GameStateDialogue.LaunchDialogueState(dialogueGiftLike, youtuberID, true, null);
            }
            else if (giftLevel == GiftLevel.Dislike)
            {
                youtuberGift.ApplySocialInteraction(SocialInteraction.GiftDislike);
                GameStateDialogue.LaunchDialogueState(dialogueGiftDislike, youtuberID, true, null);
            }
            else if (giftLevel == GiftLevel.Detest)
            {
                youtuberGift.ApplySocialInteraction(SocialInteraction.GiftDetest);
                GameStateDialogue.LaunchDialogueState(dialogueGiftDetest, youtuberID, true, null);
            }
            else if (giftLevel == GiftLevel.Event)
            {
                youtuberGift.ApplySocialInteraction(SocialInteraction.GiftAwesome);
                GameStateDialogue.LaunchDialogueState(ManagerSingleton<DataManager>.get.relations.dialogueEventGift, youtuberID, true, null);
            }
            else
            {
                youtuberGift.ApplySocialInteraction(SocialInteraction.GifIndiferent);
                GameStateDialogue.LaunchDialogueState(dialogueGiftNeutral, youtuberID, true, null);
            }
        }
    }

    /// <summary>
    /// The parameter has the same name as the field, and ExecuteDeliverPackageAction passes the
    /// field's value. Returns true once the package has left the inventory; the delivery itself is
    /// recorded in the animation callback.
    /// </summary>
    bool DeliveryMissionGivePackageInteraction(Item item, YoutuberID youtuberID)
    {
        bool forMe = ManagerSingleton<MissionManager>.get.IsThisDeliveryForMe(youtuberID);
        if (forMe)
        {
            if (ManagerSingleton<DataManager>.get.inventory.RemoveItemByGifting(item, InventorySpace.Bag, youtuberID))
            {
                PlayerManager playerMgr = PlayerManager.get;
                Item hookItem = null;
                if (playerMgr.HooksManager.EquippedItemInstance != null)
                {
                    hookItem = playerMgr.HooksManager.EquippedItemInstance.GetComponent<Item>();
                }
                playerMgr.CharacterBase.GiftItem(item, YoutuberId, () => {
                    ManagerSingleton<DataManager>.get.inventory.ItemDelivered(youtuberID, item);
                    GameStateDialogue.LaunchDialogue(dialogueDelivery, youtuberID, true, null, true);
                });

                //Refresh Icons
                if (currentTooltip != null && currentTooltip.Item1 == StoryTooltipIcon.Order)
                {
                    ShowNPCIcons();
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// An NPC who can never be a collaborator answers with a dialogue and the badge is kept.
    /// Otherwise the badge is consumed only when AddCollaborator succeeds; a rejection leaves it in
    /// the bag.
    /// </summary>
    void BadgeGiftInteraction(Item item, DB.Youtuber youtuber)
    {
        if (!youtuber.can_be_collaborator)
        {
            GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.network.DialogueNeverBeCollaborator, youtuberID, true, null, true);
        }

        else
        {
            bool won = ManagerSingleton<DataManager>.get.network.AddCollaborator(YoutuberId);
            if (won)
            {
                PlayerManager playerMgr = PlayerManager.get;
                Item hookItem = null;
                if (playerMgr.HooksManager.EquippedItemInstance != null)
                {
                    hookItem = playerMgr.HooksManager.EquippedItemInstance.GetComponent<Item>();
                }
                ManagerSingleton<DataManager>.get.inventory.RemoveItem(item, InventorySpace.Bag, 1);
                playerMgr.CharacterBase.GiftItem(item, YoutuberId, () =>
                {
                    GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.network.DialogueAddCollaborator, youtuberID, true, null, true);
                });
            }
            else
            {
                GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.network.DialogueRejectCollaborator, youtuberID, true, null, true);
            }
        }
    }

    /// <summary>
    /// The item is consumed only when the invitation is accepted. Each refusal plays its own
    /// dialogue, and a response not listed here does nothing.
    /// </summary>
    void InviteHomeGiftInteraction(Item item)
    {
        YoutuberDAO.InviteHomeResponse response = ManagerSingleton<DataManager>.get.db.Youtuber.InviteHome(youtuberID);
        if (response == YoutuberDAO.InviteHomeResponse.OrderAccepted)
        {
            PlayerManager playerMgr = PlayerManager.get;
            Item hookItem = null;
            if (playerMgr.HooksManager.EquippedItemInstance != null)
            {
                hookItem = playerMgr.HooksManager.EquippedItemInstance.GetComponent<Item>();
            }

            ManagerSingleton<DataManager>.get.inventory.RemoveItem(item, InventorySpace.Bag, 1);
            playerMgr.CharacterBase.GiftItem(item, YoutuberId, () => {
                GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueInviteHomeAccept, youtuberID, true, null, true);
            });
        }
        else if (response == YoutuberDAO.InviteHomeResponse.AlreadyLivingWithSomeone)
        {
            GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueInviteHomeAlreadyLiving, youtuberID, true, null, true);
        }
        else if (response == YoutuberDAO.InviteHomeResponse.AldreadyLivingWithMe)
        {
            GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueInviteHomeAlreadyLivingWithMe, youtuberID, true, null, true);
        }
        else if (response == YoutuberDAO.InviteHomeResponse.NotEnoughRelation)
        {
            GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueInviteHomeNotEnoughRelation, youtuberID, true, null, true);
        }
        else if (response == YoutuberDAO.InviteHomeResponse.NotMe)
        {
            GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueInviteHomeNotMe, youtuberID, true, null, true);
        }
    }

    /// <summary>
    /// Same flow as InviteHomeGiftInteraction but through MarryYoutuber, with separate dialogues
    /// for acceptance, for an already-living partner, and for NotMarry.
    /// </summary>
    void MarriageGiftInteraction(Item item)
    {
        YoutuberDAO.InviteHomeResponse response = ManagerSingleton<DataManager>.get.db.Youtuber.MarryYoutuber(youtuberID);
        if (response == YoutuberDAO.InviteHomeResponse.OrderAccepted)
        {
            PlayerManager playerMgr = PlayerManager.get;
            Item hookItem = null;
            if (playerMgr.HooksManager.EquippedItemInstance != null)
            {
                hookItem = playerMgr.HooksManager.EquippedItemInstance.GetComponent<Item>();
            }

            ManagerSingleton<DataManager>.get.inventory.RemoveItem(item, InventorySpace.Bag, 1);
            playerMgr.CharacterBase.GiftItem(item, YoutuberId, () => {
                GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueInviteHomeAcceptMarriage, youtuberID, true, null, true);
            });
        }
        else if (response == YoutuberDAO.InviteHomeResponse.AlreadyLivingWithSomeone)
        {
            GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueInviteHomeAlreadyLiving, youtuberID, true, null, true);
        }
        else if (response == YoutuberDAO.InviteHomeResponse.AldreadyLivingWithMe)
        {
            GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueInviteHomeAlreadyLivingWithMeMarried, youtuberID, true, null, true);
        }
        else if (response == YoutuberDAO.InviteHomeResponse.NotMe)
        {
            GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueInviteHomeNotMe, youtuberID, true, null, true);
        }
        else if (response == YoutuberDAO.InviteHomeResponse.NotEnoughRelation)
        {
            GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueInviteHomeNotEnoughRelation, youtuberID, true, null, true);
        }
        else if (response == YoutuberDAO.InviteHomeResponse.NotMarry)
        {
            GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueInviteHomeNotMarry, youtuberID, true, null, true);
        }
    }

    /// <summary>
    /// Launches a dialogue given by the caller without going through the interactor, and passes
    /// false where every other launch in this class passes true.
    /// </summary>
    public void OnInteractionTalk(DialogueGraph customDialogue)
    {
        StopInteractionCoroutines();
        GameStateDialogue.LaunchDialogue(customDialogue, youtuberID, false, null, true);
    }

    public void SetForcedDialogue(DialogueGraph _dialogue)
    {
        // When the NPC is active, the icons are refreshed so the forced-dialogue tooltip appears
        // or disappears; an inactive object cannot start the refresh coroutine.
        forcedDialogue = _dialogue;
        if (gameObject.activeInHierarchy)
        {
            ShowNPCIcons();
        }
    }

    /// <summary>
    /// Priority: an Unknown relation always gets the meet dialogue, even over a forced dialogue.
    /// Then come the forced dialogue, the hater dialogue, an open NPC mission's pending dialogue,
    /// and finally the calendar's dialogue.
    /// </summary>
    public DialogueGraph GetCurrentDialogue()
    {
        if (GetRelationLevel() == SocialRelationLevel.Unknown)
        {
            return dialogueMeet;
        }
        else if (forcedDialogue != null)
        {
            return forcedDialogue;
        }

        if (GetRelationLevel() == SocialRelationLevel.Hater)
        {
            return dialogueHater;
        }

        NPCMissionLogic npcMission = ManagerSingleton<MissionManager>.get.GetOpenMissionFromNPC(youtuberID);
        if (npcMission != null)
        {
            // A mission with a drone clue queues a check that runs later through
            // DelayedFunctionWaitForIdle. If the mission is still open and has unviewed
            // requirements, or no requirements at all, a DroneTalk notification with the clue's
            // text is posted with expiry_date -1.
            if (!string.IsNullOrEmpty(npcMission.droneClue.key))
            {
                StartCoroutine(Utils.DelayedFunctionWaitForIdle(
                        () => {
                            if (!npcMission.completed)
                            {
                                if (npcMission.HasRequiredsNotViewed() || !npcMission.HasRequireds())
                                {
                                    ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
                                    {
                                        expiry_date = -1,
                                        extra_data = "",
                                        param1 = "",
                                        param2 = "",
                                        notification_queue = NotificationQueueType.DroneTalk,
                                        text = npcMission.droneClue.locale
                                    }, true);
                                }
                            }
                        }, 1f
                    ));
            }

            if (npcMission.pendingDialogue != null)
            {
                return npcMission.pendingDialogue;
            }
        }

        bool isCollaborator = ManagerSingleton<DataManager>.get.db.Youtuber.IsCollaborator(YoutuberId);

        PathCalendar calendar;
        if (Walk.IsBusy())
        {
			// If npc is locking, just let it finish what is doing
            calendar = Walk.GetDefaultCalendar(isCollaborator);
        }
        else
        {
			// If npc is not busy, try get calendar considering schedule
			// if nothing is found just use a default calendar
            calendar = Walk.GetActiveCalendar(isCollaborator, false);
            // Also falls back when the active calendar exists but has no dialogue, so a scheduled
            // entry without one does not silence the NPC.
            if (calendar == null || (calendar != null && calendar.Dialogue == null))
            {
                calendar = Walk.GetDefaultCalendar(isCollaborator);
            }
        }

        if (calendar != null)
        {
            return calendar.Dialogue;
        }

        // If no calendar is found this returns null, and ExecuteTalkAction passes that on to the
        // dialogue launch.
        Debug.LogWarning("No PathCalendar can be found for " + gameObject.name);
        return null;
    }

    /// <summary>
    /// Waits WAIT_TIME_ON_INTERACT_EXIT seconds, then one frame at a time until the game is idle,
    /// or the photo scene is active while this NPC is outside the photo, or the GameStateManager is
    /// gone. Only then does it resume walking.
    /// </summary>
    private IEnumerator WaitingInteractionExit()
    {
        if (!isWaittingReactiveWalking)
        {
            isWaittingReactiveWalking = true;

            yield return Yielder.Seconds(WAIT_TIME_ON_INTERACT_EXIT);

            while (ManagerSingleton<GameStateManager>.get != null && (!ManagerSingleton<GameStateManager>.get.IsInIdleState &&
                (!ManagerSingleton<GameStateManager>.get.IsInphotoScene || (ManagerSingleton<GameStateManager>.get.IsInphotoScene && isInsidePhoto == true))))
            {
                yield return Yielder.EndOfFrame;
            }

            ReactiveWalk();
        }
    }

    /// <summary>
    /// Clears the waiting flag and ends the look. It then releases this controller's own lock. If
    /// the NPC is not walking and nobody else holds a lock, it goes back to its current anchor's
    /// walkpoint. Without an anchor, it goes to the active calendar's walkpoint, but only when that
    /// walkpoint is in the current scene. If another lock remains, it just restores its position
    /// anchor.
    /// </summary>
    private void ReactiveWalk()
    {
        isWaittingReactiveWalking = false;

        // With lookAt false, LookAtPlayer clears the targets, re-enables walking and runs this
        // callback synchronously.
        LookAtPlayer(false, () => {
            Walk.UnlockStoryNPC(gameObject.GetInstanceID(), false);
            if (!Walk.IsWalking())
            {
                if (!Walk.IsLocked)
                {
                    WalkPoint wp = null;

                    if (_character.currentPositionAnchor == null)
                    {
                        bool isCollaborator = ManagerSingleton<DataManager>.get != null && ManagerSingleton<DataManager>.get.db.Youtuber.IsCollaborator(YoutuberId);
                        PathCalendar cal = Walk.GetActiveCalendar(isCollaborator, false);
                        if (cal != null)
                        {
                            if (cal.WalkPoint != null)
                            {
                                if (ManagerSingleton<SceneManager>.get != null && cal.WalkPoint.WalkPointScene == ManagerSingleton<SceneManager>.get.currentScene)
                                {
                                    wp = Walk.GetWalkpoint(cal.WalkPoint);
                                }
                            }
                        }
                    }
                    else
                    {
                        wp = _character.currentPositionAnchor.WalkPoint;
                    }

                    if (wp != null)
                    {
                        ApplyWalkpoint(wp, null, true);
                    }
                }
                else
                {
                    RestorePositionAnchor();
                }

                onReactiveWalk?.Invoke(this);
            }
        });
    }

    /// <summary>
    /// Always cancels a running turn first, unless a kiss turn is in progress. With lookAt, it
    /// turns toward the target (the player by default) through a coroutine, or just sets the facing
    /// target if the object is inactive. Without it, it clears the body and head targets,
    /// re-enables walking and completes at once.
    /// </summary>
    public void LookAtPlayer(bool lookAt, Action onFinished = null, Transform target = null, bool isKiss = false)
    {
        StopLookingAtPlayer();

        kissing = isKiss;

        if (lookAt)
        {
            if (target == null)
            {
                target = ManagerSingleton<PlayerManager>.get.Player.transform;
            }
            if (gameObject.activeInHierarchy)
            {
                if (_character.hooksManager != null)
                {
                    _character.hooksManager.ignoreAnimationHookEvent = false;
                }
                _routineLookingPlayer = StartCoroutine(LookingAtPlayer(target, onFinished));
            }
            else
            {
                SetLookAt(target);
                onFinished?.Invoke();
            }
        }
        else
        {
            _agent.SetFaceTarget(null);
            _character.ikControl.SetTargetLookAt(null);

            _character.EnableWalking(false, 0.0f, true);

            onFinished?.Invoke();
        }
    }

    public void SetLookAt(Transform target)
    {
        _agent.SetFaceTarget(target);
    }

    public void SetFaceLookAt(Transform target)
    {
        _character.ikControl.SetTargetLookAt(target);
    }

    /// <summary>
    /// Stops walking and the nav agent, and waits for the end of the frame before setting the
    /// facing target. The wanted rotation is taken from the target's position at that moment, so a
    /// moving target is not followed.
    /// </summary>
    private IEnumerator LookingAtPlayer(Transform target, Action onFinished)
    {
        _character.EnableWalking(false, 0.0f, true);
        if (_agent.agent.isOnNavMesh)
        {
            _agent.agent.isStopped = true;
        }

        yield return Yielder.EndOfFrame;

        SetLookAt(target);

        var targetDir = target.position - _agent.transform.position;
        Quaternion rotTarget = Quaternion.LookRotation(targetDir);

        if (!_agent.agent.enabled)
        {
            _agent.agent.enabled = true;
        }

        if (!_agent.enabled)
        {
            _agent.enabled = true;
        }

        // The check runs every 0.1 s until the NPC faces within 5 degrees of the wanted rotation,
        // or 1 second of real time has passed. Real time is unaffected by Time.timeScale, so the
        // 1-second cap holds even when game time is paused. Because it is a do-while, there is
        // always at least one 0.1 s wait.
        float startTime = Time.realtimeSinceStartup;
        do
        {
            yield return Yielder.Seconds(0.1f);
        }
        while (Mathf.Abs(Quaternion.Angle(rotTarget, _agent.transform.rotation)) > 5.0f && (Time.realtimeSinceStartup - startTime) < 1.0f);

        // Once facing, the NPC is frozen and becomes a navigation obstacle; the handle is cleared
        // before the callback, so the callback may start a new turn.
        _character.DisableWalking(true);
        _agent.SetActiveObstacleAI(true);

        _routineLookingPlayer = null;

        onFinished?.Invoke();

        kissing = false;
    }

    #region IPhoto Methods
    /// <summary>
    /// Decides canMoveOnPhotos once for the whole photo session. It then locks the NPC with the
    /// photo state's hash code as controller id, and OnExitPhoto unlocks with the same id.
    /// </summary>
    public void OnEnterPhoto()
    {
        canMoveOnPhotos = !_character.isAnchored && (!Walk.IsLocked || isOnInteraction);

        isInsidePhoto = true;

        GameStateTakePhoto takePhotoState = ManagerSingleton<GameStateManager>.get.GetGameState<GameStateTakePhoto>("GameStateTakePhoto");
        if (takePhotoState != null)
        {
            Walk.LockStoryNPC(takePhotoState.GetHashCode());
        }
    }
    /// <summary>
    /// Releases the photo lock first. An NPC still in an interaction re-aims at the player, with
    /// forcePlayer set so the camera is ignored. An NPC that could move and is not interacting
    /// clears its waiting flag, so WaitingInteractionExit is not skipped, and restarts its return
    /// to the schedule. Any dance or emotion started for the photo ends.
    /// </summary>
    public void OnExitPhoto()
    {
        GameStateTakePhoto takePhotoState = ManagerSingleton<GameStateManager>.get.GetGameState<GameStateTakePhoto>("GameStateTakePhoto");
        if (takePhotoState != null)
        {
            Walk.UnlockStoryNPC(takePhotoState.GetHashCode());
        }

        isInsidePhoto = false;

        if (isOnInteraction)
        {
            LookOnInteractionEnter(null, true);
        }
        else
        {
            if (!canMoveOnPhotos)
            {
                _character.ikControl.SetTargetLookAt(null);
            }
        }

        if (canMoveOnPhotos)
        {
            if (!isOnInteraction)
            {
                isWaittingReactiveWalking = false;
                InteractionExit();
                _character.ikControl.SetTargetLookAt(null);
            }
            _character.StopDance();
            _character.CancelEmotion(true);
        }
    }

    /// <summary>
    /// Poses need canMoveOnPhotos and Friend level or above. Random.Range with integers excludes
    /// the upper bound, so the index is 0 to Length-1. A null or empty array cancels the current
    /// emotion.
    /// </summary>
    public void PhotoPose(DialogueEmotion[] poses)
    {
        if (canMoveOnPhotos && GetRelationLevel() >= SocialRelationLevel.Friend)
        {
            DialogueEmotion emotion = null;
            if (poses != null && poses.Length > 0)
            {
                emotion = poses[UnityEngine.Random.Range(0, poses.Length)];
            }

            if (emotion != null)
            {
                _character.PlayEmotion(emotion);
            }
            else
            {
                _character.CancelEmotion(true);
            }
        }
    }

    public void PhotoDance(DB.Dances dance)
    {
        // Dances need canMoveOnPhotos and Acquaintance level or above; a null dance stops the
        // current one.
        if (canMoveOnPhotos && GetRelationLevel() >= SocialRelationLevel.Acquaintance)
        {
            if (dance != null)
            {
                _character.PlayDance(dance);
            }
            else
            {
                _character.StopDance();
            }
        }
    }

    /// <summary>
    /// The look argument is not read; the camera-or-player choice comes from the photo state's
    /// IsLookingAtCamera inside LookOnInteractionEnter.
    /// </summary>
    public void PhotoLookCamera(bool look)
    {
        LookOnInteractionEnter(null, false);
    }
    #endregion


    public string GetObjectName()
    {
        return this.name;
    }

    /// <summary>
    /// Disabling hides the icons at once, but enabling does not show them; ShowNPC does that. The
    /// optional contextual interactive component is switched to match, so the player's prompts
    /// follow this flag.
    /// </summary>
    public void SetNPCInteractability(bool interactable)
    {
        isNPCInteractable = interactable;
        if (!isNPCInteractable)
        {
            this.HideNPCIcons();
        }
        InteractiveMultipleContextualCustom custom = this.GetComponent<InteractiveMultipleContextualCustom>();
        if (custom != null)
        {
            custom.enabled = interactable;
        }
    }
}
