/*
 * Controls one talent NPC character. On Awake it collects its sibling components (CharacterBase,
 * ThirdPersonCharacter, AICharacterControl and an optional TalentNPCInteractor) and initializes
 * them from the database record for Id, destroying the object if that record is missing. Callers
 * place the NPC by warping or NavMesh pathing, show or hide it together with its world tooltip
 * icons, and trigger talk or gift interactions; these go through the interactor when present and
 * end in launching dialogues. Gift handling compares the equipped item with key items from the
 * relations data to choose a branch. The look-at turn is a coroutine tracked in _routineLookAt,
 * and icons are tracked in _routineIcons and _currentTooltip; each starter stops the previous one
 * first, so at most one of each runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.AI;
using MelroTia;
using MelroTia.Dialogues;

public class TalentNPCController : MonoBehaviour, INPCPhoto
{
    public Sprite npcIcon;
    public DialogueGraph DialogueGiftNeutral;
    public DialogueGraph DialogueHater;

    /// <summary>
    /// Chosen in the inspector and not shown during play; Id reads it for every database lookup in
    /// this class.
    /// </summary>
    [SerializeField][EnumToggleButtons][HideInPlayMode]
    private YoutuberID _talentId;

    public YoutuberID Id => _talentId;

    public TrendName trend;

    private CharacterBase _charBase;
    private ThirdPersonCharacter _tp;
    private AICharacterControl _ai;
    private TalentNPCInteractor _interactor;

    /// <summary>
    /// Holds the running LookingAt coroutine; it is cleared whenever that coroutine is stopped or
    /// finishes, so a non-null value means a turn is in progress.
    /// </summary>
    private Coroutine _routineLookAt = null;
    /// <summary>
    /// Holds the delayed quest-icon coroutine started by ShowNPCIcons; HideNPCIcons stops it before
    /// it can show anything.
    /// </summary>
    private Coroutine _routineIcons = null;

    public CharacterBase CharBase => _charBase;

    private DialogueGraph _forcedDialogue = null;
    /// <summary>
    /// The tooltip currently on screen for this NPC, paired with the icon kind it was recorded
    /// under; HideNPCIcons hides and clears it.
    /// </summary>
    Tuple<NPCTooltipIcon, UIWorldTooltipsBase> _currentTooltip = null;
    #region UNITY CALLS
    /// <summary>
    /// The components are fetched before InitializeNPC, which needs the three character components;
    /// TalentNPCInteractor may be absent and is null-checked where it is used.
    /// </summary>
    void Awake()
    {
        _charBase = GetComponent<CharacterBase>();
        _tp = GetComponent<ThirdPersonCharacter>();
        _ai = GetComponent<AICharacterControl>();
        _interactor = GetComponent<TalentNPCInteractor>();

        InitializeNPC();
    }
    /// <summary>
    /// Hiding icons here keeps a world tooltip from staying up while the NPC is inactive.
    /// </summary>
    void OnDisable()
    {
        HideNPCIcons();
    }
    #endregion
    #region PRIVATES
    /// <summary>
    /// On a missing record it logs the error and destroys the whole GameObject, returning before
    /// any character component is initialized.
    /// </summary>
    private void InitializeNPC()
    {
        var youtuber = ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(Id);

        if (youtuber == null)
        {
            Debug.LogError("No found " + Id);
            GameObject.Destroy(this.gameObject);
            return;
        }

        _charBase.Init(CharacterType.TalentNPC, youtuber.sex);
        _tp.Init();
        _ai.Init();
    }
    /// <summary>
    /// Stops only the look-at coroutine; face targets, IK targets and icon coroutines are left as
    /// they are.
    /// </summary>
    private void StopInteractionRoutines()
    {
        if (_routineLookAt != null)
        {
            StopCoroutine(_routineLookAt);
            _routineLookAt = null;
        }
    }
    /// <summary>
    /// A null walk point only completes. Unless force is set, it also completes at once when the
    /// point's name matches the anchor the character is at or heading to, so repeated calls do not
    /// restart the move; force skips that check and is passed on to the move.
    /// </summary>
    private void ApplyWalkPoint(WalkPoint wp, Action onComplete = null, bool force = false)
    {
        if (wp == null)
        {
            onComplete?.Invoke();
        }
        else
        {
            if (force == false)
            {
                if (wp.name == _charBase.currentAnchorName ||
                (_charBase.desiredPositionAnchor != null && wp.name == _charBase.desiredPositionAnchor.name))
                {
                    onComplete?.Invoke();
                    return;
                }
            }
            _charBase.MoveToPositionAnchor(wp.positionAnchor, onComplete, force);
        }
    }

    /// <summary>
    /// Read fresh from the database on each access; gives Unknown when the DataManager singleton or
    /// the record is missing.
    /// </summary>
    private SocialRelationLevel RelationLevel
    {
        get
        {
            SocialRelationLevel result = SocialRelationLevel.Unknown;
            if (ManagerSingleton<DataManager>.get != null)
            {
                var youtuber = ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(Id);
                if (youtuber != null)
                {
                    return youtuber.relation_level;
                }
            }

            return result;
        }
    }

    #endregion

    #region PUBLICS

    public void RestorePositionAnchor(Action onComplete = null)
    {
        _charBase.RestoreFromPositionAnchor(onComplete);
    }
    public void RestorePositionAnchorImmediate()
    {
        _charBase.RestorePositionAnchorImmediate();
    }
    /// <summary>
    /// Releases any anchor immediately, teleports, and re-enables the AI controller; onComplete
    /// runs synchronously.
    /// </summary>
    public void WarpTo(Vector3 position, Quaternion rotation, Action onComplete = null)
    {
        RestorePositionAnchorImmediate();
                
        _tp.Warp(position, rotation);
        _ai.enabled = true;
        onComplete?.Invoke();
    }
    /// <summary>
    /// With applyAnchorPosition and an anchor, it warps to the anchor's explicit position if one is
    /// set, else to the anchor's transform, then ApplyWalkPoint attaches it without force.
    /// Otherwise it first leaves the current anchor, and only in that callback warps to the walk
    /// point's own transform and restores the animator. A null walk point only completes.
    /// </summary>
    public void WarpTo(WalkPoint wp, bool applyAnchorPosition, Action onComplete = null)
    {
        if (wp == null)
        {
            onComplete?.Invoke();
            return;
        }
        if (applyAnchorPosition && wp.positionAnchor != null)
        {
            if (wp.positionAnchor.anchorPosition != null)
                _tp.Warp(wp.positionAnchor.anchorPosition);
            else
                _tp.Warp(wp.positionAnchor.transform);

            ApplyWalkPoint(wp, onComplete);
        }
        else
        {
            RestorePositionAnchor(() => {
                _tp.Warp(wp.transform);
                _tp.RestoreAnimator();
                onComplete?.Invoke();
            });
        }
    }

    /// <summary>
    /// ShowNPCIcons is appended to the callback, so icons appear only after the show finishes and
    /// after any caller callback; with no CharacterBase the chain runs at once.
    /// </summary>
    public void ShowNPC(bool immediately, Action onComplete = null)
    {
        if (onComplete != null)
            onComplete += ShowNPCIcons;
        else
            onComplete = ShowNPCIcons;

        if (_charBase != null)
            _charBase.VanishOrShow(false, immediately, onComplete);
        else
            onComplete?.Invoke();        
    }

    /// <summary>
    /// Icons are removed first, then hooks are despawned before the vanish starts; with no
    /// CharacterBase only the callback runs.
    /// </summary>
    public void HideNPC(bool immediately, Action onComplete = null)
    {
        HideNPCIcons();

        if (_charBase != null)
        {
            _charBase.hooksManager.DespawnHooks();
            _charBase.VanishOrShow(true, immediately, onComplete);
        }
        else
        {
            onComplete?.Invoke();
        }
    }

    /// <summary>
    /// Enables the AI controller, its NavMeshAgent and the third-person character, leaves any
    /// anchor, and only then sets the navigation target. If the agent is not yet on a NavMesh,
    /// SetTarget is deferred until WaitingMesh sees it there.
    /// </summary>
    public void MoveTo(Vector3 position, Quaternion rotation, Action onComplete = null)
    {
        _ai.enabled = true;
        if (!_ai.agent.enabled)
        {
            _ai.agent.enabled = true;
        }
        _tp.enabled = true;

        _charBase.RestoreFromPositionAnchor(() => {
            if (_ai.agent.isOnNavMesh)
            {
                _ai.SetTarget(position, rotation, onComplete);
            }
            else
            {
                StartCoroutine(WaitingMesh(_ai.agent, () =>
                {
                    _ai.SetTarget(position, rotation, onComplete);
                }));
            }
        });
    }

    /// <summary>
    /// Waits for at least one end of frame before the first check, then polls every frame; it has
    /// no time limit and ends only when the agent is on a mesh or the coroutine stops with this
    /// component.
    /// </summary>
    IEnumerator WaitingMesh(NavMeshAgent agent, System.Action onComplete)
    {
        do
        {
            yield return Yielder.EndOfFrame;
        }
        while (!agent.isOnNavMesh);
        onComplete?.Invoke();
    }

    /// <summary>
    /// Stores the dialogue used for talk and refreshes the icons right away when active; null
    /// clears it. While inactive, icons update the next time ShowNPC or ShowNPCIcons runs.
    /// </summary>
    public void SetForcedDialogue(DialogueGraph dialogue)
    {
        _forcedDialogue = dialogue;
        if (gameObject.activeInHierarchy)
        {
            ShowNPCIcons();
        }
    }
    /// <summary>
    /// Only a forced dialogue is ever returned; with none set the result is null, and
    /// ExecuteTalkAction then logs an error instead of launching.
    /// </summary>
    public DialogueGraph GetCurrentDialogue()
    {
        if (_forcedDialogue != null)
            return _forcedDialogue;
        return null;
    }
    private void ExecuteTalkAction()
    {
        HideNPCIcons();
        var d = GetCurrentDialogue();
        if (d != null)
        {
            GameStateDialogue.LaunchDialogue(d, Id);
        }
        else
        {
            Debug.LogError("No found dialogue for " + Id);
        }
    }

    /// <summary>
    /// Branch order for the equipped item: a mission dialogue for this NPC and item wins;
    /// otherwise, if the item's receiver refuses this NPC, a not-for-me dialogue plays; otherwise
    /// the item ID is compared with the collaborator, invite-home, marriage and kick-out key items
    /// in that order, and anything else is a common gift. For example, the marriage item given to a
    /// youtuber whose can_live_with_player is false falls through to CommonGiftAction. With nothing
    /// equipped nothing happens.
    /// </summary>
    private void ExecuteGiftAction()
    {
        var playerItem = ManagerSingleton<PlayerManager>.get.EquippedItem;

        if (playerItem != null)
        {
            var missionDialogue = ManagerSingleton<MissionManager>.get.IsThereADialogueForMe(Id, playerItem.id);

            if (missionDialogue != null)
            {
                MissionGiftAction(playerItem, missionDialogue);
            }
            else
            {
                if (playerItem.itemReceiver.CanGiveIt(Id))
                {
                    var youtuber = ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(Id);

                    if (playerItem.id == ManagerSingleton<DataManager>.get.relations.key_item_collaborator)
                    {
                        BadgeGiftAction(playerItem, youtuber);
                    }
                    else
                    if (playerItem.id == ManagerSingleton<DataManager>.get.relations.key_item_invite_home &&
                        youtuber.can_live_with_player == true)
                    {
                        InviteHomeGiftAction(playerItem);
                    }
                    else
                    if (playerItem.id == ManagerSingleton<DataManager>.get.relations.key_item_marriage &&
                        youtuber.can_live_with_player == true)
                    {
                        MarriageGiftAction(playerItem);
                    }
                    else
                    if (playerItem.id == ManagerSingleton<DataManager>.get.relations.key_item_kickout_home &&
                        Id == ManagerSingleton<DataManager>.get.saveGame.home_companion)
                    {
                        KickOutFromHomeAction(playerItem);
                    }
                    else
                    {
                        CommonGiftAction(playerItem, youtuber);
                    }

                }
                else
                {
                    GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueMissionGiftNotForMe, Id);
                }
            }
        }
    }

    /// <summary>
    /// Removes the item from the bag with a count of 1, plays the give animation, and launches the
    /// mission dialogue in its completion callback.
    /// </summary>
    private void MissionGiftAction(Item item, DialogueGraph dialogue)
    {
        if (ManagerSingleton<PlayerManager>.get.HooksManager.EquippedItemInstance != null)
        {
            ManagerSingleton<PlayerManager>.get.HooksManager.EquippedItemInstance.GetComponent<Item>();
        }

        ManagerSingleton<DataManager>.get.inventory.RemoveItem(item, InventorySpace.Bag, 1, true);

        ManagerSingleton<PlayerManager>.get.CharacterBase.GiftItem(item, Id, delegate
        {
            GameStateDialogue.LaunchDialogue(dialogue, Id);
        });
    }

    /// <summary>
    /// An NPC that can never be a collaborator gets its refusal dialogue and the item stays in the
    /// bag. Otherwise AddCollaborator decides: on success the item is removed and handed over with
    /// the acceptance dialogue after the animation; on failure a rejection dialogue plays and the
    /// item is kept.
    /// </summary>
    private void BadgeGiftAction(Item item, DB.Youtuber youtuber)
    {
        if (youtuber.can_be_collaborator == false)
        {
            GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.network.DialogueNeverBeCollaborator, Id);
            return;
        }

        bool giftOk = ManagerSingleton<DataManager>.get.network.AddCollaborator(Id);

        if (giftOk)
        {
            if (ManagerSingleton<PlayerManager>.get.HooksManager.EquippedItemInstance != null)
            {
                ManagerSingleton<PlayerManager>.get.HooksManager.EquippedItemInstance.GetComponent<Item>();
            }

            ManagerSingleton<DataManager>.get.inventory.RemoveItem(item, InventorySpace.Bag, 1, true);

            ManagerSingleton<PlayerManager>.get.CharacterBase.GiftItem(item, Id, delegate
            {												
				GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.network.DialogueAddCollaborator, Id);
			});

		}
		else
		{            
            GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.network.DialogueRejectCollaborator, Id);
        }
    }

    /// <summary>
    /// The InviteHome response selects the dialogue; only Ok removes the item and plays the give
    /// animation. A response not tested here launches nothing.
    /// </summary>
    private void InviteHomeGiftAction(Item item)
    {
        var response = ManagerSingleton<DataManager>.get.db.Youtuber.InviteHome(Id);

        if (response == DB.YoutuberDAO.InviteHomeResponse.Ok)
        {
            if (ManagerSingleton<PlayerManager>.get.HooksManager.EquippedItemInstance != null)
            {
                ManagerSingleton<PlayerManager>.get.HooksManager.EquippedItemInstance.GetComponent<Item>();
            }

            ManagerSingleton<DataManager>.get.inventory.RemoveItem(item, InventorySpace.Bag, 1, true);

            ManagerSingleton<PlayerManager>.get.CharacterBase.GiftItem(item, Id, delegate
            {

                GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueInviteHomeAccept, Id);
            });
        }
        else
        if(response == DB.YoutuberDAO.InviteHomeResponse.AlreadyLivingWithSomeone)
        {
            GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueInviteHomeAlreadyLiving, Id);
        }
		else
		if (response == DB.YoutuberDAO.InviteHomeResponse.NotEnoughRelation)
		{
			GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueInviteHomeNotEnoughRelation, Id);
		}
		else
        if (response == DB.YoutuberDAO.InviteHomeResponse.NotMe)
        {
            GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueInviteHomeNotMe, Id);
        }
    }

    /// <summary>
    /// Follows InviteHomeGiftAction, using the InviteHomeResponse returned by MarryYoutuber, with
    /// NotMarry as one more refusal case.
    /// </summary>
    private void MarriageGiftAction(Item item)
    {
        var response = ManagerSingleton<DataManager>.get.db.Youtuber.MarryYoutuber(Id);

        if (response == DB.YoutuberDAO.InviteHomeResponse.Ok)
        {
            if (ManagerSingleton<PlayerManager>.get.HooksManager.EquippedItemInstance != null)
            {
                ManagerSingleton<PlayerManager>.get.HooksManager.EquippedItemInstance.GetComponent<Item>();
            }

            ManagerSingleton<DataManager>.get.inventory.RemoveItem(item, InventorySpace.Bag, 1, true);

            ManagerSingleton<PlayerManager>.get.CharacterBase.GiftItem(item, Id, delegate
            {
                GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueInviteHomeAcceptMarriage, Id);
            });
        }
        else
        if (response == DB.YoutuberDAO.InviteHomeResponse.AlreadyLivingWithSomeone)
        {
            GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueInviteHomeAlreadyLiving, Id);
        }
        else
        if (response == DB.YoutuberDAO.InviteHomeResponse.NotMe)
        {
            GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueInviteHomeNotMe, Id);
        }
        else
        if (response == DB.YoutuberDAO.InviteHomeResponse.NotEnoughRelation)
        {
            GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueInviteHomeNotEnoughRelation, Id);
        }
        else
        if (response == DB.YoutuberDAO.InviteHomeResponse.NotMarry)
        {
            GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueInviteHomeNotMarry, Id);
        }
    }

    /// <summary>
    /// The removal result gates everything: if it fails nothing is shown. GiftItem receives the
    /// Item component of the equipped item instance, or null when none is equipped.
    /// </summary>
    private void KickOutFromHomeAction(Item item)
    {
        bool giftOk = ManagerSingleton<DataManager>.get.inventory.RemoveItem(item, InventorySpace.Bag, 1, true);

        if (giftOk)
        {
            Item unequippedItem = null;
            if (ManagerSingleton<PlayerManager>.get.HooksManager.EquippedItemInstance != null)
            {
                unequippedItem = ManagerSingleton<PlayerManager>.get.HooksManager.EquippedItemInstance.GetComponent<Item>();
            }

            ManagerSingleton<PlayerManager>.get.CharacterBase.GiftItem(unequippedItem, Id, delegate
            {
                GameStateDialogue.LaunchDialogue(ManagerSingleton<DataManager>.get.relations.dialogueKickOutHome, Id);
            });
        }
    }

    /// <summary>
    /// A hater gets its dialogue and keeps the item. Otherwise the item is removed by gifting
    /// before availability is checked; if the NPC cannot take a gift now, the item is added back
    /// and re-equipped, so the net result is no gift.
    /// </summary>
    private void CommonGiftAction(Item item, DB.Youtuber youtuber)
    {
        if (RelationLevel == SocialRelationLevel.Hater)
        {
            GameStateDialogue.LaunchDialogue(DialogueHater, Id);
            return;
        }

        bool giftOk = ManagerSingleton<DataManager>.get.inventory.RemoveItemByGifting(item, InventorySpace.Bag, Id, 1);

        if (giftOk)
        {

            if (ManagerSingleton<PlayerManager>.get.HooksManager.EquippedItemInstance != null)
            {
                ManagerSingleton<PlayerManager>.get.HooksManager.EquippedItemInstance.GetComponent<Item>();
            }

            var status = youtuber.CanInteract(SocialInteraction.GiftAction);
            if (status != DB.Youtuber.InteractionAvailability.Available)
            {
                if (ManagerSingleton<DataManager>.get.db.Inventory.AddItem(item.id, 1, InventorySpace.Bag))
                {
                    ManagerSingleton<PlayerManager>.get.EquipItem(item);
                }

                if (status == DB.Youtuber.InteractionAvailability.DayComplete)
                {
                    var name = LocaleManager.getLiteral(youtuber.name);
                    // The notice expires 0.2 after the current in-game time, in TimeManager's
                    // units; for example, at time 3.5 it expires at 3.7.
                    ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification { expiry_date = (ManagerSingleton<TimeManager>.get.Time.Value + 0.2f), extra_data = string.Empty, notification_queue = NotificationQueueType.GameError, text = LocaleManager.getLiteral("_error_gift_day_complete", name) }, true);
                }
                else
                {
                    // Any other unavailable status restores the item without a notification.
                    if (status == DB.Youtuber.InteractionAvailability.WeekComplete)
                    {
                        var name = LocaleManager.getLiteral(youtuber.name);
                        ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification { expiry_date = (ManagerSingleton<TimeManager>.get.Time.Value + 0.2f), extra_data = string.Empty, notification_queue = NotificationQueueType.GameError, text = LocaleManager.getLiteral("_error_gift_week_complete", name) }, true);
                    }
                }
            }
            else
            {
                // Only when gifting is available does the give animation play; the reaction is
                // applied in its callback.
                ManagerSingleton<PlayerManager>.get.CharacterBase.GiftItem(item, Id, () => {
                    ItemGiftedAction(item, youtuber);
                });
            }
        }
    }

    /// <summary>
    /// Always records the gift in the inventory; both the gift and indifferent interactions and the
    /// neutral dialogue state apply only while the current game state is named GameStateIdle.
    /// </summary>
    private void ItemGiftedAction(Item item, DB.Youtuber youtuber)
    {
        ManagerSingleton<DataManager>.get.inventory.ItemGifted(Id, item);

        if (ManagerSingleton<GameStateManager>.get.currentState.name == "GameStateIdle")
        {
            youtuber.ApplySocialInteraction(SocialInteraction.GiftAction);
            youtuber.ApplySocialInteraction(SocialInteraction.GifIndiferent);

            GameStateDialogue.LaunchDialogueState(DialogueGiftNeutral, Id);
        }
    }

    public void StartLookAtPlayer()
    {
        StartLookAt();
    }

    public void StopLookAtPlayer()
    {
        StopLookAt();
    }

    /// <summary>
    /// Any running turn is stopped first, and a null target defaults to the player. On an active
    /// object the turn runs as a coroutine and onComplete waits for it; on an inactive one only the
    /// face target is set and onComplete runs at once, as coroutines cannot start on inactive
    /// objects.
    /// </summary>
    public void StartLookAt(Transform target = null, Action onComplete = null)
    {
        if (_routineLookAt != null)
        {
            StopCoroutine(_routineLookAt);
            _routineLookAt = null;
        }

        if (target == null && ManagerSingleton<PlayerManager>.get != null && ManagerSingleton<PlayerManager>.get.Player != null)
            target = ManagerSingleton<PlayerManager>.get.Player.transform;

        if (target != null)
        {
            if (gameObject.activeInHierarchy)
            {   
                _routineLookAt = StartCoroutine(LookingAt(target, onComplete));
            }
            else
            {
                SetLookAt(target);
                onComplete?.Invoke();
            }
        }
        else
        {
            Debug.LogError("No selected target so no started StartLookAt method");
            onComplete?.Invoke();
        }
    }

    /// <summary>
    /// Clears both the AI face target and the IK look target, then calls EnableWalking(false);
    /// onComplete runs synchronously.
    /// </summary>
    void StopLookAt(Action onComplete = null)
    {
        if (_routineLookAt != null)
        {
            StopCoroutine(_routineLookAt);
            _routineLookAt = null;
        }

        _ai.SetFaceTarget(null);
        _charBase.ikControl.SetTargetLookAt(null);
        _charBase.EnableWalking(false);
        onComplete?.Invoke();        
    }

    void SetLookAt(Transform target)
    {
        _ai.SetFaceTarget(target);
    }

    /// <summary>
    /// Halts the agent if it is on a NavMesh, waits one end of frame, sets the face target, and
    /// takes the rotation towards the target's position at that moment; later target movement is
    /// not re-measured. The AI components are enabled so they can perform the turn. It then polls
    /// every 0.1 s until within 5 degrees or 1 s has passed; a turn stuck at 20 degrees off still
    /// ends after about 1 s. The handle is cleared before onComplete runs.
    /// </summary>
    IEnumerator LookingAt(Transform target, Action onComplete)
    {
        _charBase.EnableWalking(false);
        if (_ai.agent.isOnNavMesh)
        {
            _ai.agent.isStopped = true;
        }
        yield return Yielder.EndOfFrame;
        SetLookAt(target);

        Vector3 targetDir = target.position - _ai.transform.position;
        Quaternion rotTarget = Quaternion.LookRotation(targetDir);

        if (!_ai.agent.enabled)
        {
            _ai.agent.enabled = true;
        }
        if (!_ai.enabled)
        {
            _ai.enabled = true;
        }

        // The one-second cap uses real time, which Time.timeScale does not affect.
        float startTime = Time.realtimeSinceStartup;
        do
        {
            yield return Yielder.Seconds(0.1f, "TalentNPCController");
        }
        while (Mathf.Abs(Quaternion.Angle(rotTarget, _ai.transform.rotation)) > 5.0f && 
               (Time.realtimeSinceStartup-startTime)<1.0f);

        _charBase.DisableWalking(true);
        _ai.SetActiveObstacleAI(true);

        _routineLookAt = null;

        if (onComplete != null)
            onComplete();
    }

    /// <summary>
    /// Turns towards the player when an interaction begins; OnInteractionExit ends it with
    /// StopLookAt.
    /// </summary>
    public void OnInteractionEnter()
    {
        StartLookAt(ManagerSingleton<PlayerManager>.get.Player.transform);
    }

    public void OnInteractionExit()
    {
        StopLookAt();
    }

    /// <summary>
    /// The look-at turn is stopped first; with an interactor, the talk action runs as its callback,
    /// otherwise directly.
    /// </summary>
    public void OnInteractionTalk()
    {
        StopInteractionRoutines();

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
    /// Same routing as OnInteractionTalk, ending in ExecuteGiftAction.
    /// </summary>
    public void OnInteractionGift()
    {
        StopInteractionRoutines();

        if (_interactor != null)
        {
            _interactor.StartInteraction(this, ExecuteGiftAction);
        }
        else
        {
            ExecuteGiftAction();
        }
    }

    public void OnEnterPhoto()
    {
        
    }
    /// <summary>
    /// Undoes what photo mode can start: the look-at, any dance and any emotion.
    /// </summary>
    public void OnExitPhoto()
    {
        StopLookAtPlayer();
        _charBase.StopDance();
        _charBase.CancelEmotion();
    }
    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so for 3 poses the index is 0, 1
    /// or 2. A null or empty array, or a null entry, cancels the current emotion.
    /// </summary>
    public void PhotoPose(DialogueEmotion[] poses)
    {
        DialogueEmotion pose = null;
        if (poses != null && poses.Length > 0)
        {
            pose = poses[UnityEngine.Random.Range(0, poses.Length)];
        }

        if (pose != null)
        {
            _charBase.PlayEmotion(pose);
        }
        else
        {
            _charBase.CancelEmotion();
        }
    }
    /// <summary>
    /// A null dance stops the current one instead of playing.
    /// </summary>
    public void PhotoDance(DB.Dances dance)
    {
        if (dance == null)
        {
            _charBase.StopDance();
            return;
        }

        _charBase.PlayDance(dance);
    }
    /// <summary>
    /// Looking at the camera reuses the same turn coroutine as looking at the player, so it
    /// replaces any turn in progress.
    /// </summary>
    public void PhotoLookCamera(bool look)
    {
        if (look)
        {
            StartLookAt(CameraManager.get.GetMainCamera().transform);
        }
        else
        {
            // stop looking only: the NPC stays put for the photo (walking resumes as it leaves the photo)
            if (_routineLookAt != null)
            {
                StopCoroutine(_routineLookAt);
                _routineLookAt = null;
            }
            _ai.SetFaceTarget(null);
            _charBase.ikControl.SetTargetLookAt(null);
        }
    }
    #endregion

    /// <summary>
    /// Cancels a pending delayed quest icon before it can appear, then hides and clears the shown
    /// tooltip; with nothing shown it does nothing.
    /// </summary>
    void HideNPCIcons()
    {
        if (_routineIcons != null)
        {
            StopCoroutine(_routineIcons);
            _routineIcons = null;
        }
        if (_currentTooltip != null && _currentTooltip.Item2 != null)
        {
            _currentTooltip.Item2.Hide();
            _currentTooltip = null;
        }
    }
    /// <summary>
    /// Declaration order is priority order: ShowNPCIcons tests them in this order and shows only
    /// the first that applies.
    /// </summary>
    private enum NPCTooltipIcon { Meet, Mission, Order, Dialog };
    /// <summary>
    /// Clears the current icon, then walks the enum names in order, parsing each back to a value;
    /// the first case that applies shows its tooltip and returns. For example, an NPC not yet met
    /// whose max_relationship is known gets the Meet icon even if it also has an open delivery
    /// order.
    /// </summary>
    public void ShowNPCIcons()
    {
        HideNPCIcons();

        NPCTooltipIcon icon;
        var iconNames = Enum.GetNames(typeof(NPCTooltipIcon));
        for (int k = 0; k < iconNames.Length; k++)
        {
            if (Enum.TryParse(iconNames[k], out icon))
            {
                switch (icon)
                {
                    case NPCTooltipIcon.Meet:
                        {
                            // Meet applies while the relation is still Unknown but
                            // max_relationship is not.
                            var yt = ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(Id);
                            if (yt != null && 
                                yt.relation_level == SocialRelationLevel.Unknown && 
                                yt.max_relationship != SocialRelationLevel.Unknown)
                            {
                                var tooltip = ManagerSingleton<UIManager>.get.WorldTooltips.GetWorldStoryUnknownIcon(this.GetInstanceID(), this.transform.position);
                                tooltip.SetTooltip(this.gameObject);
                                _currentTooltip = new Tuple<NPCTooltipIcon, UIWorldTooltipsBase>(icon, tooltip);
                                return;
                            }
                        }
                        break;
                    case NPCTooltipIcon.Mission:
                        {
                            var hs = ManagerSingleton<DataManager>.get.db.YoutuberHeartScene.GetByYoutuber(Id);
                            // For an unviewed heart scene whose next talk is a friendship quest,
                            // the icon is delayed 2 seconds and the condition checked again then.
                            // The method returns at once, so lower-priority icons stay hidden
                            // during the wait.
                            if (hs != null && hs.viewed == false)
                            {
                                if (TryGetComponent(out StoryNPCHeartScenes storyNPCHS))
                                {
                                    if (storyNPCHS.IsNextTalkFriendshipQuest(Id, hs.current_scene) == true)
                                    {
                                        _routineIcons = StartCoroutine(Utils.DelayedFunction(() =>
                                        {
                                            _routineIcons = null;
                                            if (storyNPCHS.IsNextTalkFriendshipQuest(Id, hs.current_scene) == true)
                                            {
                                                var tooltip = ManagerSingleton<UIManager>.get.WorldTooltips.GetWorldQuestIcon(this.GetInstanceID(), this.transform.position);
                                                tooltip.SetTooltip(this.gameObject);
                                                _currentTooltip = new Tuple<NPCTooltipIcon, UIWorldTooltipsBase>(NPCTooltipIcon.Mission, tooltip);
                                            }
                                        }, 2.0f));
                                        return;
                                    }
                                }
                            }
                        }
                        break;
                    case NPCTooltipIcon.Order:
                        {
                            // Shows the order icon for the first opened order mission that names
                            // this NPC as applicant and is a delivery.
                            var missions = ManagerSingleton<MissionManager>.get.GetOpenedMissions(MissionType.Order);

                            for (int k2 = 0; k2 < missions.Count; k2++)
                            {
                                var order = missions[k2] as OrderLogic;
                                if (order.Applicant == Id && order.orderType == OrderType.Delivery)
                                {
                                    var tooltip = ManagerSingleton<UIManager>.get.WorldTooltips.GetWorldStoryOrderIcon(this.GetInstanceID(), this.transform.position);
                                    tooltip.SetTooltip(this.gameObject);
                                    _currentTooltip = new Tuple<NPCTooltipIcon, UIWorldTooltipsBase>(icon, tooltip);
                                    return;
                                }
                            }
                        }
                        break;
                    case NPCTooltipIcon.Dialog:
                        {
                            // A forced dialogue shows the same unknown-story icon as Meet and is
                            // recorded under Meet.
                            if (_forcedDialogue)
                            {
                                var tooltip = ManagerSingleton<UIManager>.get.WorldTooltips.GetWorldStoryUnknownIcon(this.GetInstanceID(), this.transform.position);
                                tooltip.SetTooltip(this.gameObject);
                                _currentTooltip = new Tuple<NPCTooltipIcon, UIWorldTooltipsBase>(NPCTooltipIcon.Meet, tooltip);
                                return;
                            }
                        }
                        break;
                    // Reached only by an enum member that has no case above.
                    default:
                        Debug.LogError(new NotImplementedException("NPCTooltipIcon = " + (NPCTooltipIcon)k));
                        break;
                }
            } 
        }
    }
}
