/*
 * Runs a streaming minigame as a game state asset. On entry it checks that the drone can record,
 * freezes time, switches to capture cameras and the streaming HUD, and seeds the viewer count from
 * channel followers and trend popularity. Each frame, OnUpdateImpl runs a countdown, then advances
 * the viewer and comment timers, drains energy, and ends the stream when energy runs short. The
 * HUD calls back into CorrectAnswer, WrongAnswer and CommmentNotAnswered, which move the combo
 * buffer and the viewer count, and it asks this state for chat logs, donation amounts and input
 * patterns. EndStreaming, or a day-end broadcast, writes the results into the shared streaming
 * info and goes through OnExit to the result screen state.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using MelroTia.UI;

/// <summary>
/// CreateAssetMenu means this state is a ScriptableObject asset, so its fields keep their values
/// from one run of the state to the next; that is why ResetVariables and InitializeVariables run on
/// every entry.
/// </summary>
[CreateAssetMenu(menuName = "Game States/Channel Stream")]
public class GameStateChannelStream : GameStateBase, IGameEventListener
{
    /// <summary>
    /// Holds the selected items, screenplay, trends and pose animations; OnEnterImpl writes the
    /// trends, screenplay, level and discovery value into it.
    /// </summary>
    [SerializeField]
    private VideoCreationData videoData;

    [SerializeField]
    private float musicBitrate = 0.5f;

    /// <summary>
    /// OnEnterImpl assigns it the same list object as videoData.trends; GetTrendsTier and SaveStats
    /// read it.
    /// </summary>
    [HideInInspector]
    public List<TrendName> streamTrends;
    /// <summary>
    /// After ShowScreen, currentScreen is cast to UIStreaming, so this prefab must produce a
    /// UIStreaming or uiStreaming stays null.
    /// </summary>
    public UIScreen streamingHUDPrefab;

    /// <summary>
    /// Optional second character; the paired target animations run only when this is set and
    /// videoData has a target idle animator.
    /// </summary>
    [HideInInspector]
    public CharacterBase targetCharacterBase;

    /// <summary>
    /// Controller that OnExitImpl puts back on the target's animator before clearing both
    /// references.
    /// </summary>
    [HideInInspector]
    public RuntimeAnimatorController targetControllerOverride;

    // STREAMING STATUS
    private int comboStreak;
    private Dron dron;
    /// <summary>
    /// Set once by UpdateEnergy when the energy manager reports exhaustion; after that, non-forced
    /// SetAnimation calls and the camera switching in UpdateComments are skipped.
    /// </summary>
    private bool isExhausted;
    /// <summary>
    /// Game time at which the countdown finished; GetStreamTimeLeft measures elapsed time from
    /// here.
    /// </summary>
    private float startTime;
    /// <summary>
    /// GetDonationAmount splits this at 33.3 and 66.6 into low, mid and high donation bands;
    /// ResetVariables zeroes it on entry.
    /// </summary>
    private float streamingPercent;
    /// <summary>
    /// Seconds accumulated since the last viewer update; OnUpdateImpl compares it with
    /// timeToUpdateViewers.
    /// </summary>
    private float lastViewerUpdate;
    /// <summary>
    /// Seconds since the last comment was shown; UpdateComments resets it to 0.
    /// </summary>
    private float lastCommentTime;
    /// <summary>
    /// Set to 4 by StartCountdown; GetCoundownPhrase compares the remaining count with half of it.
    /// </summary>
    private int countdownStart;
    /// <summary>
    /// Frame time accumulated within the current countdown second.
    /// </summary>
    private float countDownSec;
    private float lastTrendSentTime;
    private float lastEnergyUpdate;
    /// <summary>
    /// Random wait from 0 to 2 seconds, drawn again on every UpdateViewers call.
    /// </summary>
    private float timeToUpdateViewers;

    // VIWERS
    private int totalViewers;
    /// <summary>
    /// Computed once in OnEnterImpl and used as the starting value for currentViewers.
    /// </summary>
    private int initialViewers;
    /// <summary>
    /// Rises on correct answers and moves by a percentage on failures; only IncreaseViewers caps it
    /// at MaxViewers.
    /// </summary>
    private int currentViewers;
    /// <summary>
    /// Highest currentViewers reached, tracked in IncreaseViewers and reported in the streaming
    /// info at the end.
    /// </summary>
    private int maxViewers;

    // STREAMING TIMING
    private float totalTimeStreaming;
    /// <summary>
    /// Most recent clip alert; OnExit cancels it so no clip is captured after the stream closes.
    /// </summary>
    private TimeManager.TimerData timer;

    // COMMENTS LOGS
    private int TotalComments;
    /// <summary>
    /// Numerator of the final score ratio; only CorrectAnswer increments it.
    /// </summary>
    private int wellRespondedComments;
    /// <summary>
    /// Comment interval that grows or shrinks by CommentTimeMultiply each time a comment is shown;
    /// it reaches commentDuration only through GetCommentDuration.
    /// </summary>
    private float currentCommentTime;
    private List<DB.StreamingChatLog> commentList;

    // DONATIONS
    private int totalMoneyRecievedByDonations;
    /// <summary>
    /// Counts checked against MaxMidDonations and MaxHighDonations, so each larger tier can be paid
    /// only a limited number of times per stream.
    /// </summary>
    private int midDonationsMade;
    private int HighDonationsMade;

    // COULDOWN
    public bool CountdownActive { get; private set;}
    /// <summary>
    /// Counts down once per second from countdownStart; the countdown stays active until it drops
    /// below 0, so a start value of 4 takes about five seconds.
    /// </summary>
    public int CountdownRemain { get; private set; }

    // CHAT
    private float commentDuration;
    /// <summary>
    /// Comments since the last Good one; reaching noDonationThreshold forces a Good comment.
    /// </summary>
    private int noDonations;
    private int noDonationThreshold;
    private int noBadCommentTreshold;
    /// <summary>
    /// Comments since the last Bad one; reaching noBadCommentTreshold forces a Bad comment.
    /// </summary>
    private int noBadComments;
    /// <summary>
    /// Passed to the FameStreaming lookup when the stream ends.
    /// </summary>
    private int streamingScore;
    private int CommentBonusScore;
    /// <summary>
    /// Clips taken so far; SetClipsAlarm schedules another alert only while this is below 6.
    /// </summary>
    private int capturedClips;

    /// <summary>
    /// True when a target character with a target idle animator takes part; many animation paths
    /// branch on it.
    /// </summary>
    private bool hasTarget;

    // BUFFER
    public ETimeScale _timeScale = ETimeScale.X1;
    /// <summary>
    /// Ranges from 1 to 10: each correct answer adds 1 and any unforgiven failure resets it to 1.
    /// Divided by 3, it gives the donation tier and the HUD progress value.
    /// </summary>
    private int comboBuffer = 1;
    /// <summary>
    /// The ratio 2^(1/12); the beep pitch is this raised to comboStreak, so a streak of 12 doubles
    /// the pitch.
    /// </summary>
    private float scale = Mathf.Pow(2, 1f / 12);

    // STREAMING BALANCE
    private StreamingManager streamingBalance;

    // ANIMATION
    private int previousCullingMask;
    private Animator playerAnim;
    private UIStreaming uiStreaming;
    /// <summary>
    /// After entry, time stays frozen at X0 until the first answer; while this is false and no
    /// countdown runs, the viewer and comment timers still advance.
    /// </summary>
    private bool firstInputDone;

    // ENERGY
    private float screenPlayEnergyCost;

    /// <summary>
    /// Crossfades the base layer over 0.25 seconds, starting at anim.startTime. It skips the call
    /// when that state is already playing, so repeated calls don't restart the clip. Once the
    /// player is exhausted, only forced calls get through.
    /// </summary>
    private void SetAnimation(AnimationDefinition anim, bool force = false) 
    {
        if (playerAnim != null && anim != null && (!isExhausted || force))
        {
            if (!playerAnim.GetCurrentAnimatorStateInfo(0).IsName(anim.animation))
                playerAnim.CrossFadeInFixedTime(anim.animation, 0.25f, -1, anim.startTime);
        }
    }

    /// <summary>
    /// Same crossfade for the target character, without the exhaustion gate; it does nothing when
    /// no target is set.
    /// </summary>
    private void SetTargetAniation(AnimationDefinition anim) 
    {
        if (targetCharacterBase == null) return;
        if (!targetCharacterBase.animator.GetCurrentAnimatorStateInfo(0).IsName(anim.animation))
            targetCharacterBase.animator.CrossFadeInFixedTime(anim.animation, 0.25f, -1, anim.startTime);
    }

    // STATE METHODS
    public override void OnEnterImpl() 
    {
        // force video item HUD
        bool previousValue = videoData.ignoreDroneFeatures;
        // Clearing the flag makes the drone features and HUD apply. The recording check below runs
        // only if the flag was already false.
        videoData.ignoreDroneFeatures = false;
        // Bails out to the idle state before anything else is changed, so there is nothing to
        // undo.
        if (!previousValue && !ManagerSingleton<DataManager>.Get.drone.CanRecord(true))
        {
            // return to idle state
            ManagerSingleton<GameStateManager>.Get.ChangeGameState("GameStateIdle");
            return;
        }

        // store camera culling mask
        var cam = CameraManager.Get.GetMainCamera();
        if (cam != null)
        {
            // Saved so that OnExitImpl can put the mask back after the capture cameras have been
            // used.
            previousCullingMask = cam.cullingMask;
        }

        // The UI action map carries the Cancel and D-pad actions that the HUD and AddCancelInput
        // rely on.
        ManagerSingleton<InputManager>.Get.EnableActionMap(InputManager.inputs.UI);

        // initialize variables
        ResetVariables();
        // InitializeVariables reads streamingBalance, which ResetVariables has just assigned, so
        // this order must stay.
        InitializeVariables();

        // move out drone as player should be wearing headset already
        dron = ManagerSingleton<DataManager>.Get.drone.GetDrone();
        if (dron)
            dron.MoveOutScreen();

        // inform we are starting streaming
        ManagerSingleton<DataManager>.Get.streaming.OnStartStreamingEvent?.Broadcast();

        // start streaming state ?
        ManagerSingleton<UIManager>.Get.HideHUD();
        // The screen must be shown before currentScreen is read on the next step.
        ManagerSingleton<UIManager>.Get.ShowScreen(streamingHUDPrefab);

        // get Ui streaming reference
        uiStreaming = ManagerSingleton<UIManager>.Get.currentScreen as UIStreaming;

        // Start Animations
        playerAnim = ManagerSingleton<PlayerManager>.Get.CharacterBase.animator;
        // Both a target character and a target idle animator are needed, because every hasTarget
        // branch drives the target's animator.
        hasTarget = targetCharacterBase != null && videoData.pPoseTargetIdle.animator != null;

        // With a target, the player pose starts after 2 seconds and the target's think pose 2.1
        // seconds later, 4.1 seconds after entry; without a target, the pose starts with no delay.
        // The call is forced so that even the exhausted pose plays.
        ManagerSingleton<TimeManager>.Get.StartCoroutine(Utils.DelayedFunction(() =>
        {
            SetAnimation(ManagerSingleton<DataManager>.Get.energy.IsExhaust() ? videoData.poseExhausted : videoData.poseStreaming, true);

            if (hasTarget)
            {
                ManagerSingleton<TimeManager>.Get.StartCoroutine(Utils.DelayedFunction(() =>
                {
                    SetTargetAniation(videoData.pPoseTargetThink);
                }
                , 2.1f));
            }
        }, hasTarget ? 2f : 0f));

        // Start Streaming Cam --------------------------------------------------
        createVideoItem.OnCreateVideoItem(videoData.selectedItems);
        CameraManager.Get.DisableCameraControl();
        CameraManager.Get.EnableCameraVideoFilter();
        // The capture camera both follows and looks at the player's transform.
        CameraManager.Get.EnableCamera(CameraType.CaptureCam, ManagerSingleton<PlayerManager>.Get.Player.transform, ManagerSingleton<PlayerManager>.Get.Player.transform);
        CameraManager.Get.EnableCameraAxisCustom();
        //-----------------------------------------------------------------------

        // start streaming base video
        if (videoData.selectedItems != null)
            ManagerSingleton<DataManager>.Get.streaming.videoCreator.SetVideoItems(videoData.selectedItems);

        // force end of streaming on new day
        ManagerSingleton<DataManager>.Get.streaming.dayEndsEvent.AddListener(this);

        // check if we should update streamers
        ManagerSingleton<DataManager>.Get.streaming.CheckStreamersUpdate();

        // get screenplay from SelectedTrend
        var screenplay = GetScreenplay();

        // get trend
        videoData.AddTrend(screenplay.trend);

        // get the list of non used scene trend;
        videoData.AddTrends(ManagerSingleton<DataManager>.Get.trends.GetSceneTrends(ManagerSingleton<PlayerManager>.Get.Player.transform.position, screenplay));

        // resolve scenario combos
        videoData.CheckCombos();

        // set screenplay used on video data
        videoData.screenplaySelected = screenplay;

        // store screenplay name on video
        videoData.video.screenplay_name = screenplay.name;
        // The level supplies the energy cost that UpdateEnergy scales its drain by.
        videoData.screenplaySelectedLevel = videoData.screenplaySelected.GetScreenplayLevel();
        screenPlayEnergyCost = videoData.screenplaySelectedLevel.GetEnergyCost(); 

        // resolve list of trends
        streamTrends = videoData.trends;
        // GetInitialViewers reads streamTrends through GetTrendsTier, so streamTrends must be
        // assigned first.
        initialViewers = GetInitialViewers();        
        currentViewers = initialViewers;
            
        // stop music
        ManagerSingleton<SoundManager>.Get.StopMusic(3f);

        // freeze game on entering state
        ManagerSingleton<TimeManager>.Get.TimeScale = ETimeScale.X0;
        // Paired with the X0 freeze above, which overrides the scale that InitializeVariables set;
        // DoFirstInput unfreezes on the first answer.
        firstInputDone = false;

        // set discovery value
        var disc = ManagerSingleton<DataManager>.Get.db.ScreenplayDiscovery.GetByID(videoData.screenplaySelected.name);
        // A screenplay with no discovery record starts from 0.
        if (disc != null)
            videoData.currentDiscoveryValue = disc.accum_score;
        else
            videoData.currentDiscoveryValue = 0;
            
        AnalyticsTracker.TrackEvent(AnalyticsCategoty.Features, "Youtuber", "Streaming", 1);

        // Cleared here so that EndStreaming and ForceStreamingEndToSleep each run once per stream.
        streamEnded = false;
    }

    /// <summary>
    /// Links Cancel to the quit popup; EndStreaming, ForceStreamingEndToSleep and OnExitImpl remove
    /// it again.
    /// </summary>
    public void AddCancelInput()
    {
        ManagerSingleton<InputManager>.Get.RegisterInputAction(InputManager.inputs.UI.Cancel, ShowAlertPopup, true);  
    }

    /// <summary>
    /// Ignored while the countdown runs. Accepting plays the angry pose and ends the stream as a
    /// failure through the HUD; cancelling calls ResumeStreaming. Time stays frozen while the popup
    /// is open.
    /// </summary>
    private void ShowAlertPopup(InputAction.CallbackContext context) 
    {
        if (!CountdownActive)
        {
            var alertPopup = ManagerSingleton<UIManager>.Get.popups.ShowPopup(PopupType.UIConfirm) as UIAlertPopup;
            alertPopup.Init(PopupType.UIConfirm, LocaleManager.getLiteral("_ui_streaming_are_u_sure"),
                          LocaleManager.getLiteral("_ui_shortcuts_accept"), LocaleManager.getLiteral("_ui_shortcuts_cancel"),
                          () =>
                          {
                              PlayAngryAnimation();
                              uiStreaming.EndStreaming(false);
                              uiStreaming.gameStarted = false;
                          },
                          ResumeStreaming);

            if (ManagerSingleton<TimeManager>.Get != null)
                ManagerSingleton<TimeManager>.Get.TimeScale = ETimeScale.X0;
        }

    }

    /// <summary>
    /// Returns how many seconds the caller should allow for the goodbye: 4.5 with a target and 3
    /// without. The exhausted goodbye takes priority over happy or angry whenever its poses exist.
    /// </summary>
    public float PlayEndAnimations(bool happy) 
    {
        if (hasTarget)
        {
            // This branch forces the exhausted goodbye; the branch without a target doesn't, so
            // there SetAnimation skips it once isExhausted is set.
            if (ManagerSingleton<DataManager>.Get.energy.IsExhaust() && videoData.pPoseByeExhaust != null && videoData.pPoseTargetByeExhaust != null)
            {
                SetAnimation(videoData.pPoseByeExhaust, true);
                SetTargetAniation(videoData.pPoseTargetByeExhaust);
            }
            else if (happy)
            {
                SetAnimation(videoData.poseHappy);
                SetTargetAniation(videoData.pPoseTargetBye);
            }
            else
            {
                // Hooks are despawned only on the bad ending with a target.
                ManagerSingleton<PlayerManager>.Get.HooksManager.DespawnHooks();
                SetAnimation(videoData.poseAngry);
                SetTargetAniation(videoData.pPoseTargetByeBad);
            }

            return 4.5f;
        }
        else
        {
            if (ManagerSingleton<DataManager>.Get.energy.IsExhaust() && videoData.pPoseByeExhaust != null)
            {
                SetAnimation(videoData.pPoseByeExhaust);
            }
            else if (happy)
            {
                SetAnimation(videoData.poseHappy);
            }
            else
            {
                SetAnimation(videoData.poseAngry);
            }

            return 3f;
        }
    }

    /// <summary>
    /// Only combos 2 and 3 with a target have paired poses; any other value plays nothing.
    /// </summary>
    public void PlayComboAnimation(int combo) 
    {
        if (hasTarget)
        {
            if (combo == 2)
            {
                SetAnimation(videoData.pPoseExtra1);
                SetTargetAniation(videoData.pPoseTargetExtra1);
            }
            else if (combo == 3)
            {
                SetAnimation(videoData.pPoseExtra2);
                SetTargetAniation(videoData.pPoseTargetExtra2);
            }
        }
    }

    // STREAMING METHODS
    bool streamEnded;

    /// <summary>
    /// Guarded by streamEnded, so the summary is written once. The score ratio is well-responded
    /// comments over total comments: 8 of 10 gives 0.8, and no comments gives 0.
    /// </summary>
    public void EndStreaming(bool allcomplete, int numCompletedEmoji)
    {
        if (streamEnded)
            return;
        
        ManagerSingleton<InputManager>.Get.RemoveInputAction(InputManager.inputs.UI.Cancel, ShowAlertPopup, true);

        streamEnded = true;

        // update streaming info
        ManagerSingleton<DataManager>.Get.streaming.streamingInfo.fameStreaming = ManagerSingleton<DataManager>.Get.db.FameStreaming.GetFameStreaming(streamingScore);
        ManagerSingleton<DataManager>.Get.streaming.streamingInfo.streamingScore = TotalComments > 0 ? (float)wellRespondedComments / TotalComments : 0f;
        ManagerSingleton<DataManager>.Get.streaming.streamingInfo.donations = totalMoneyRecievedByDonations;
        ManagerSingleton<DataManager>.Get.streaming.streamingInfo.trends = new List<TrendName>(videoData.trends);

        ManagerSingleton<DataManager>.Get.streaming.streamingInfo.gainedSubs = GetGainedSubs();
        ManagerSingleton<DataManager>.Get.streaming.streamingInfo.numCompletedEmoji = numCompletedEmoji;
        ManagerSingleton<DataManager>.Get.streaming.streamingInfo.maxViewers = maxViewers;
        // Asks the HUD's streamer list for the player's position at the moment the stream ends.
        ManagerSingleton<DataManager>.Get.streaming.streamingInfo.finalRanking = uiStreaming.activeStreamers.GetPosition(YoutuberID.you);

        // update screenplay name
        ManagerSingleton<DataManager>.Get.streaming.streamingInfo.screenplay = videoData.screenplaySelected.name;

        // sample debug streaming info
        if (ManagerSingleton<DataManager>.Get == null || ManagerSingleton<DataManager>.Get.DEBUG)
        {
            Debug.Log("BALANCE STREAMING END--------------------");
            Debug.Log("BALANCE streamingScore = " + ManagerSingleton<DataManager>.Get.streaming.streamingInfo.streamingScore);
            Debug.Log("BALANCE donations = " + ManagerSingleton<DataManager>.Get.streaming.streamingInfo.donations);
            Debug.Log("BALANCE trends = " + ManagerSingleton<DataManager>.Get.streaming.streamingInfo.trends);
            Debug.Log("BALANCE gainedSubs = " + ManagerSingleton<DataManager>.Get.streaming.streamingInfo.gainedSubs);
            Debug.Log("BALANCE numCompletedEmoji = " + ManagerSingleton<DataManager>.Get.streaming.streamingInfo.numCompletedEmoji);
        }

        // STREAMING SCORE = Use Emojis completed and amount.
        ScreenplayLevel screenplayLvl            = videoData.screenplaySelected.GetScreenplayLevel();
        int             StreamingScorePreMultiply = 0;
        if (screenplayLvl != null && screenplayLvl.emojisAmount != null && screenplayLvl.emojisAmount.Length > 0)
        {   
            StreamingScorePreMultiply = numCompletedEmoji * screenplayLvl.emojisAmount[0].amount;
        }

        Debug.Log("BALANCE score = " + StreamingScorePreMultiply);

        // Adds one video and this score to the screenplay's discovery record.
        ManagerSingleton<DataManager>.Get.db.ScreenplayDiscovery.IncrementNumVideos(videoData.screenplaySelected,
             StreamingScorePreMultiply);

        ManagerSingleton<DataManager>.Get.streaming.ResetStreamingRequest(allcomplete);

        // nedeed for objective USB receive
        if (ManagerSingleton<PlayerManager>.Get.CharacterBase != null
            && ManagerSingleton<PlayerManager>.Get.CharacterBase.isAnchored && ManagerSingleton<PlayerManager>.Get.CharacterBase.IsOnAnchor("WorkbenchPC"))
        {            
            // Only when the player is anchored at the workbench PC: one unit of each USB item
            // there is consumed, except items unlocked by a mission.
            var usbItems = ManagerSingleton<DataManager>.Get.inventory.GetInventoryByType(InventorySpace.WorkbenchComputer, InventoryItemType.USB);
            if (usbItems.Count > 0)
            {
                foreach (var item in usbItems)
                {
                    var itemData = ManagerSingleton<DataManager>.Get.db.ItemData.GetByID(item.id_item);
                    if (itemData != null && itemData.unlock != UnlockType.Mission)
                    {
                        ManagerSingleton<DataManager>.Get.inventory.RemoveItem(item, 1);
                    }
                }
            }
        }

        // OnExit saves stats and moves on to the result screen.
        OnExit();
    }

    /// <summary>
    /// Restores the chosen time scale and tells listeners that the stream continues after the popup
    /// is closed.
    /// </summary>
    private void ResumeStreaming() 
    {
        if (ManagerSingleton<TimeManager>.Get != null)
        {
            ManagerSingleton<TimeManager>.Get.TimeScale = _timeScale;
        }

        ManagerSingleton<DataManager>.Get.streaming.ResumeStreamingEvent?.Broadcast();
    }

    /// <summary>
    /// Must run before anything reads streamingBalance. It also replaces the shared streamingInfo
    /// with a fresh Streaming object, so results from earlier streams are dropped.
    /// </summary>
    private void ResetVariables()
    {
        maxViewers = 0;
        currentViewers = 0;
        streamingScore = 0;
        countDownSec = 0;
        streamingPercent = 0;
        totalMoneyRecievedByDonations = 0;
        CommentBonusScore = 0;
        HighDonationsMade = 0;
        midDonationsMade = 0;
        noBadComments = 0;
        noDonations = 0;
        TotalComments = 0;
        wellRespondedComments = 0;
        capturedClips = 0;

        lastViewerUpdate = 0;
        lastCommentTime = 0;

        currentCommentTime = 0;

        CountdownActive = false;
        isExhausted = false;
        // Passing false resets the combo without playing the angry animation.
        ResetCombo(false); 

        ManagerSingleton<DataManager>.Get.streaming.streamingInfo = new Streaming();
        streamingBalance = ManagerSingleton<DataManager>.Get.streaming;

        // The ExtraLife badge grants one forgiven wrong or missed answer per stream.
        if (ManagerSingleton<DataManager>.Get.db.Badges.HasBadge(BadgeType.ExtraLife))
        {
            canFailOneCombo = true;
        }
    }

    /// <summary>
    /// Starts the countdown that OnUpdateImpl advances; the HUD is expected to call this.
    /// </summary>
    public void StartCountdown()
    {
        CountdownActive = true;
        countdownStart = 4;
        CountdownRemain = countdownStart;
    }

    private bool canFailOneCombo = false;
    private void InitializeVariables()
    {   
        if (ManagerSingleton<TimeManager>.Get != null)
        {
            ManagerSingleton<TimeManager>.Get.TimeScale = _timeScale;
        }

        // totalViewers is computed from follower, luck, random and engagement factors.
        totalViewers = GetTotalViewers();
        commentDuration = CalculateCommentDuration();

        SetMusicPitch();
        // The thresholds are truncated to whole comments, so 3.9 becomes 3.
        noDonationThreshold = (int)streamingBalance.NoDonationThreshold;
        noBadCommentTreshold = (int)streamingBalance.noBadCommentThreshold;
    }

    // Channel Viwers
    private int GetTotalViewers() // viewers curve at 100 %
    {
        // Example: 1000 followers, MaxViewers 5000 and TotalMaxStreamingFollowers 10000 give a
        // base of 500 after clamping. A total bonus of 0.2 gives 600, and engagement 50 gives a
        // factor of 0.75, so the result is 450.
        int typeViewers      = GetStreamingTypeViewers();        
        float luckBonus = ManagerSingleton<DataManager>.Get.saveGame.luck / streamingBalance.LuckDivider * streamingBalance.LuckPercentajeOnTotalViewers;
        // Random.Range with float bounds includes both ends, so the roll runs from 1 up to
        // TotalViewersRandomValue.
        float ramdomBonus = UnityEngine.Random.Range(1f, streamingBalance.TotalViewersRandomValue) * streamingBalance.ViewersExtraRandom;
        float totalBonus = luckBonus + ramdomBonus;
        var baseViewers = (int)Mathf.Clamp((typeViewers * streamingBalance.MaxViewers / ManagerSingleton<DataManager>.Get.db.GameBalance.TotalMaxStreamingFollowers.value), 
                                                                                                streamingBalance.MinViewers, streamingBalance.MaxViewers);
        // Engagement 0 halves the result and engagement 100 keeps all of it.
        return Mathf.FloorToInt((baseViewers + (int)(baseViewers * totalBonus)) * (0.5f + 0.5f * ManagerSingleton<DataManager>.Get.subs.SubsEngagement * 0.01f));
    }
    
    // Channel Viwers
    private int GetInitialViewers()
    {
        int channelFollowers = GetStreamingTypeViewers();
        // followers^0.99 × (1 + trend tier + engagement/100) / 100, clamped to 1–60000. For 10000
        // followers, tier 0.6 and engagement 40: about 9120 × 0.02 ≈ 182. No followers still gives
        // 1 viewer.
        int Result = (int)Mathf.Clamp(((Mathf.Pow(channelFollowers, 0.990f)) *
                            ((1 + this.GetTrendsTier() + ManagerSingleton<DataManager>.Get.subs.SubsEngagement / 100f) / 100f)), 1, 60000);

        if (ManagerSingleton<DataManager>.Get == null || ManagerSingleton<DataManager>.Get.DEBUG)
        {
            Debug.Log("BALANCE STREAMING initialviewers--------------------");
            Debug.Log("BALANCE channelFollowers = " + channelFollowers);
            Debug.Log("BALANCE GetTrendsTier = " + GetTrendsTier());
            Debug.Log("BALANCE SubsEngagement = " + ManagerSingleton<DataManager>.Get.subs.SubsEngagement);
            Debug.Log("BALANCE initialviewers = " + Result);
        }

        return Result;
    }

    // Followers limit base
    public int GetStreamingTypeViewers()
    {      
        return ManagerSingleton<DataManager>.Get.utubeChannel.followers;
    }

    /// <summary>
    /// Adds a bonus for each trend based on its popularity clamped to 0–5, giving 0, 0.1, 0.2, 0.4,
    /// 0.6 or 0.8. Trends with popularity 5 and 2 give 1.0; an empty list or missing trend data
    /// adds nothing.
    /// </summary>
    private float GetTrendsTier()
    {
        float result = 0f;
        for (int i = 0; i < streamTrends.Count; i++)
        {
            var trendData = ManagerSingleton<DataManager>.Get.db.TrendData.GetByTrend(streamTrends[i]);
            if (trendData != null)
            {
                var popValue = Mathf.Clamp(trendData.GetPopularity(true), 0, 5);

                switch (popValue)
                {
                    case 0:
                        result += 0f;
                        break;
                    case 1:
                        result += 0.1f;
                        break;
                    case 2:
                        result += 0.2f;
                        break;
                    case 3:
                        result += 0.4f;
                        break;
                    case 4:
                        result += 0.6f;
                        break;
                    case 5:
                        result += 0.8f;
                        break;
                    default:
                        result += 0f;
                        break;
                }
            }
        }

        return result;
    }

    // New Reaccion
    private float CalculateCommentDuration()
    {
        // Resets the running comment interval to CommentTimeBase and returns that value; it is
        // called at initialisation and on the first countdown frame.
        var formule = GetCurrentStreamingCommentFormule(currentViewers);

        currentCommentTime = streamingBalance.CommentTimeBase; 
        return streamingBalance.CommentTimeBase;
    }

    // New Reaccion
    private float GetcurrentCommentDuration()
    {
        return currentCommentTime;
    }

    // New Reaccion
    private void UpdateCommentTime()
    {
        // Called once per comment. The interval moves by CommentTimeMultiply and is kept between
        // MinCommentDuration and 10 seconds: base 3, step -0.2 and minimum 1.5 give 2.8, 2.6, and
        // so on down to 1.5.
        currentCommentTime = Mathf.Clamp(currentCommentTime + streamingBalance.CommentTimeMultiply, 
                                    streamingBalance.MinCommentDuration, 10f);
    }

    // Hot Fix for notes of streaming starting with no music
    public void InitializeViewers()
    {
        // Public entry so that the HUD can trigger one viewer update on demand.
        UpdateViewers();
    }

    private void UpdateViewers()
    {
        // Resets the viewer timer, draws the next delay of 0 to 2 seconds, and broadcasts so
        // listeners can refresh their viewer display.
        var newViewers = ManagerSingleton<DataManager>.Get.streaming.viewersCurve.Evaluate(streamingPercent);

        lastViewerUpdate = 0;
        timeToUpdateViewers = UnityEngine.Random.Range(0f, 2f);

        ManagerSingleton<DataManager>.Get.streaming.OnUpdateViewersEvent?.Broadcast();
    }
     
    /// <summary>
    /// Unregisters from the day-end event and hides the streaming screen only if it is still
    /// current. It then destroys the capture camera, cancels the pending clip alert, restores scene
    /// music and saves stats. Switching to the result screen state comes last.
    /// </summary>
    public void OnExit(bool forceExit = false)
    {        
        ManagerSingleton<DataManager>.Get.streaming.dayEndsEvent.RemoveListener(this);
         
        if (ManagerSingleton<UIManager>.Get.currentScreen is UIStreaming)
            ManagerSingleton<UIManager>.Get.HideScreen();

        // clear variables.. sates get a bit messy when opening continue !
        ManagerSingleton<DataManager>.Get.streaming.videoCreator.DestroyCaptureCamera();
        CameraManager.Get.DisableCameraControl();
        if (timer != null)
            ManagerSingleton<TimeManager>.Get.CancelTimer(timer);

        ManagerSingleton<SoundManager>.Get.ChangeMusicScene(true);

        // save stats
        SaveStats();
        
        // show ending screen
        ManagerSingleton<GameStateManager>.Get.ChangeGameState("GameStateStreamingResultScreen");
    }

    /// <summary>
    /// Marks this stream's trends as used for the day and adds one video to the usage count of each
    /// selected item.
    /// </summary>
    private void SaveStats()
    {
        // update trends
        ManagerSingleton<DataManager>.Get.trends.UsedDailyTrends(streamTrends);

        // update item use data
        foreach (var item in ManagerSingleton<DataManager>.Get.streaming.videoCreator.data.selectedItems)
        {
            var data = ManagerSingleton<DataManager>.Get.db.ItemUseData.Get(item.id_item);

            data.num_videos = data.num_videos + 1;
        }          
    }

    /// <summary>
    /// Undoes what OnEnterImpl set up: the camera mask, video item, filter, custom axis and cancel
    /// input. It also gives the target character back its stored controller.
    /// </summary>
    public override void OnExitImpl()
    {

        // restore camera culling mask

        var cam = CameraManager.Get.GetMainCamera();
        if (cam != null && previousCullingMask != 0)
        {
            cam.cullingMask = previousCullingMask;
        }

        createVideoItem.OnDestroyVideoItem();
        CameraManager.Get.DisableCameraVideoFilter();
        CameraManager.Get.DisableCameraAxisCustom();

        ManagerSingleton<InputManager>.Get.RemoveInputAction(InputManager.inputs.UI.Cancel, ShowAlertPopup, true);

        if (hasTarget)
        {
            targetCharacterBase.animator.runtimeAnimatorController = targetControllerOverride;
            targetCharacterBase = null;
            targetControllerOverride = null;
        }
    }

    public override void OnUpdateImpl()
    {
        if (CountdownActive)
        {
            // The first countdown frame resets the comment interval to its base before play
            // begins.
            if(!firstTimeCountdown)
            {
                commentDuration = CalculateCommentDuration();
                firstTimeCountdown = true;
            }

            bool stillCountdown = UpdateCountDown();

            if (!stillCountdown)
            {
                // Starts the chain of clip alerts as soon as the countdown ends.
                SetClipsAlarm();

                startTime = ManagerSingleton<TimeManager>.Get.Time.Value;

                CountdownActive = false;
                // start music
                ManagerSingleton<SoundManager>.Get.PlayNamedSong("streaming", false, true);
                SetMusicPitch();

                // Without a target, the playing pose is set and then crossfaded into the streaming
                // pose over 0.5 seconds, unless the player is exhausted.
                if(!hasTarget)
                {
                    SetAnimation(videoData.pPosePlaying);

                    if (videoData.poseStreaming != null && !isExhausted)
                        playerAnim.CrossFadeInFixedTime(videoData.poseStreaming.animation, 0.5f, -1, videoData.poseStreaming.startTime);
                }
            }
        }


        // The timers advance while time runs, and also while it is paused whenever no countdown is
        // running and no answer has been given yet.
        if (!ManagerSingleton<TimeManager>.Get.TimeIsPaused() || (CountdownActive == false && firstInputDone == false))
        {
            lastViewerUpdate += Time.deltaTime;

        }
        // Checked every frame; lastViewerUpdate only grows in the cases allowed above.
        if (lastViewerUpdate >= timeToUpdateViewers)
        {
            UpdateViewers();
        }

        UpdateEnergy();

        if (!ManagerSingleton<TimeManager>.Get.TimeIsPaused() || (CountdownActive == false && firstInputDone == false))
        {
            lastCommentTime += Time.deltaTime;
        }

        // In pattern mode the interval is scaled, so a duration of 3 with a speed of 0.5 shows a
        // comment every 1.5 seconds.
        if (_usingpatern)
        {
            if (lastCommentTime >= commentDuration*currentPatternSpeed)
                UpdateComments();
        }
        else if (lastCommentTime >= commentDuration)
            UpdateComments();
    }

    private void SetMusicPitch()
    {
    }

    /// <summary>
    /// Drains EnergyConsumedPerSecond × cost/100 per second while time runs: a rate of 2 at cost
    /// 150 drains 3 per second.
    /// </summary>
    private void UpdateEnergy()
    {
        if (!ManagerSingleton<TimeManager>.Get.TimeIsPaused())
        {
            var energyCostFactor = (float)((double)screenPlayEnergyCost / 100f);
            ManagerSingleton<DataManager>.Get.energy.ModifyEnergy(-streamingBalance.EnergyConsumedPerSecond * Time.deltaTime * energyCostFactor, true);
        }

        // Latches exhaustion once. The exhausted pose plays here only when no exhausted goodbye
        // pose exists to replace it.
        if (!isExhausted && ManagerSingleton<DataManager>.Get.energy.IsExhaust())
        {
			isExhausted = true;
			if (videoData.poseExhausted != null && videoData.pPoseByeExhaust == null)
			{
				playerAnim.CrossFadeInFixedTime(videoData.poseExhausted.animation, 0.5f, -1, videoData.poseExhausted.startTime);
			}
        }

        // Ends the stream as a failure once a started game has less energy than one second of
        // drain, for example below 3 in the case above.
        if(uiStreaming.gameStarted && ManagerSingleton<DataManager>.Get.energy.CurrentEnergy < (streamingBalance.EnergyConsumedPerSecond * (screenPlayEnergyCost / 100f)))
        {
            uiStreaming.EndStreaming(false);
            uiStreaming.gameStarted = false;
        }
    }

    // New Commentary
    private void UpdateComments()
    {
        // Adjusts the next interval, asks listeners to show a new comment, and restarts the
        // comment timer.
        UpdateCommentTime();
        ManagerSingleton<DataManager>.Get.streaming.OnDisplayNewStreamingCommentEvent?.Broadcast();
        lastCommentTime = 0;

        // TotalComments counts answers, so the camera is switched on each comment shown while the
        // answered count is a nonzero multiple of 5.
        if (TotalComments % 5 == 0 && TotalComments > 0 && !isExhausted)
        {
            Debug.Log("CHANGE CAMERA STREAMING!");

            // The integer overload excludes the upper bound, so this picks 0, 1 or 2, one of the
            // three capture cameras.
            int newCam = UnityEngine.Random.Range(0, 3);
            if(newCam == 0)
            {
                CameraManager.Get.EnableCamera(CameraType.CaptureCam, ManagerSingleton<PlayerManager>.Get.Player.transform, ManagerSingleton<PlayerManager>.Get.Player.transform);
            }
            else if(newCam == 1)
            {
                CameraManager.Get.EnableCamera(CameraType.CapturePortraitCam, ManagerSingleton<PlayerManager>.Get.Player.transform, ManagerSingleton<PlayerManager>.Get.Player.transform);
            }
            else if(newCam == 2)
            {
                CameraManager.Get.EnableCamera(CameraType.CaptureBackCam, ManagerSingleton<PlayerManager>.Get.Player.transform, ManagerSingleton<PlayerManager>.Get.Player.transform);
            }
        }
    }

    bool firstTimeCountdown = false;

    /// <summary>
    /// The counter resets to 0 rather than subtracting 1, so any overshoot past the second is
    /// dropped. The countdown returns false once CountdownRemain reaches -1.
    /// </summary>
    private bool UpdateCountDown()
    {
        countDownSec += Time.deltaTime;

        if (countDownSec >= 1f)
        {
            CountdownRemain--;
            countDownSec = 0;
        }

        return CountdownRemain > -1;
    }

    private void SetClipsAlarm()
    {
        if (capturedClips < 6)
        {
            // Expresses timeBetweenClipsInMinutes as a fraction of a HoursPerDay-hour day: with 24
            // hours and 30 minutes, (1/24)/(60/30) gives 1/48.
            GameDateTime dt = new GameDateTime((1f / ManagerSingleton<TimeManager>.Get.HoursPerDay) / (60f / streamingBalance.timeBetweenClipsInMinutes));
            // Each alert captures a clip and schedules the next one unless the stream has ended;
            // the chain stops once six clips exist.
            timer = ManagerSingleton<TimeManager>.Get.CreateNewTimeAlert(dt.Value, () => 
            {
                if(!streamEnded)
                {
                    CaptureStreamingClip();
                    SetClipsAlarm();
                }
            });
        }
    }

    // Clip control
    private void CaptureStreamingClip()
    {
        if (capturedClips < 6)
        {
            // Only the first clip is captured with the second argument set to true.
            if (capturedClips == 0)
            {
                ManagerSingleton<DataManager>.Get.streaming.videoCreator.CaptureClip(GetClipScore(), true);
            }
            else
            {
                ManagerSingleton<DataManager>.Get.streaming.videoCreator.CaptureClip(GetClipScore());
            }

            capturedClips++;
        }
        else  // Force State Completed on last clip
        {
            ManagerSingleton<DataManager>.Get.streaming.videoCreator.CaptureClip(GetClipScore(), false, true);
            capturedClips++;
        }
    }

    /// <summary>
    /// Day-end version of EndStreaming, with the same single-run guard and a subset of the summary
    /// fields. It marks the result screen's data as DayEnded before OnExit switches to that screen.
    /// </summary>
    private void ForceStreamingEndToSleep()
    {
        if (streamEnded)
            return;

        ManagerSingleton<InputManager>.Get.RemoveInputAction(InputManager.inputs.UI.Cancel, ShowAlertPopup, true); 

        streamEnded = true;

        // update streaming info
        ManagerSingleton<DataManager>.Get.streaming.streamingInfo.fameStreaming = ManagerSingleton<DataManager>.Get.db.FameStreaming.GetFameStreaming(streamingScore);
        ManagerSingleton<DataManager>.Get.streaming.streamingInfo.streamingScore = TotalComments > 0 ? (float)wellRespondedComments / TotalComments : 0f;
        ManagerSingleton<DataManager>.Get.streaming.streamingInfo.donations = totalMoneyRecievedByDonations;
        ManagerSingleton<DataManager>.Get.streaming.streamingInfo.trends = new List<TrendName>(videoData.trends);

        ManagerSingleton<DataManager>.Get.streaming.streamingInfo.gainedSubs = GetGainedSubs();

        // update screenplay name
        ManagerSingleton<DataManager>.Get.streaming.streamingInfo.screenplay = videoData.screenplaySelected.name;

		GameStateUIGeneric data = (GameStateUIGeneric)ManagerSingleton<GameStateManager>.Get.GetGameState("GameStateStreamingResultScreen");
		if (data != null)
        {
			UIStreamingResultData gsResult = data.Data as UIStreamingResultData;
			if (gsResult != null)
            {
				gsResult.DayEnded = true;
			}
		}

		OnExit();
    }
    // New chat
    private ChatLogType GetNextCommentType()
    {
        // luck based chance of good comment to break consecutive dry phases
        if (UnityEngine.Random.Range(1, 101) <= 10f + ManagerSingleton<DataManager>.Get.saveGame.luck / 4f)
        {
            // Rolls 1–100 against 10 + luck/4, so luck 20 gives a 15% chance of a Good comment,
            // which also clears the no-Good counter.
            noDonations = 0;
            noBadComments++;

            return ChatLogType.Good;
        }
        // 20% chance of bad comment to break consecutive good phases
        else if (UnityEngine.Random.Range(1, 101) <= 20)
        {
            // A second, independent roll gives a 20% chance of a Bad comment, which clears the
            // no-Bad counter.
            noBadComments = 0;
            noDonations++;

            return ChatLogType.Bad;
        }

        ChatLogType result = ChatLogType.Neutral;

        // if not variation, check if we have reached diet threshold
        if (noDonations >= noDonationThreshold)
        {
            result = ChatLogType.Good;
            noDonations = 0;
        }
        else if (noBadComments >= noBadCommentTreshold)
        {
            result = ChatLogType.Bad;
            noBadComments = 0;
        }

        // Each counter grows on every comment that isn't of its own type.
        if (result == ChatLogType.Neutral)
        {
            noDonations++;
            noBadComments++;
        }
        else if (result == ChatLogType.Bad)
        {
            noDonations++;
        }
        else
        {
            noBadComments++;
        }

        return result;
    }

    public Screenplay GetScreenplay()
    {
        return ManagerSingleton<DataManager>.Get.streaming.videoCreator.data.screenplaySelected;
    }

    /// <summary>
    /// Keeps chat logs for the screenplay's channel mode or for no mode, keeps those of the chosen
    /// type, shuffles them and takes the first. The loop retries with the same type, so the table
    /// needs at least one entry of each type that can be drawn.
    /// </summary>
    private DB.StreamingChatLog GetChatLog()
    {
        ChatLogType type = GetNextCommentType();

        DB.StreamingChatLog result = null;
        while (result == null)
        {
            var tmpList = ManagerSingleton<DataManager>.Get.db.StreamingChatLog.FillData(cc => cc.screenplay == ManagerSingleton<DataManager>.Get.streaming.videoCreator.data.screenplaySelected.channelMode || cc.screenplay == ChannelMode.None);
            tmpList = tmpList.FindAll(cc => cc.type == type);
            if (tmpList.Count > 0)
            {
                tmpList.Shuffle();
                result = tmpList[0];
            }
        }

        return result;
    }

    // Streamer comment request
    public DB.StreamingChatLog GetNextChatLog()
    {
        return GetChatLog();
    }

    public float GetCommentDuration()
    {
        // Copies the running interval into commentDuration, which OnUpdateImpl uses for pacing, so
        // interval changes take effect when the HUD asks for them.
        commentDuration = GetcurrentCommentDuration();
        SetMusicPitch();
        return commentDuration;
    }

    public string GetObjectName()
    {
        // Name used to identify this state as an event listener.
        return name;
    }

    public void OnBroadcast(GameEventData data)
    {
        // The day-end event registered in OnEnterImpl forces the stream to close.
        if (!streamEnded && data.GetEvent() == ManagerSingleton<DataManager>.Get.streaming.dayEndsEvent)
        {
            ForceStreamingEndToSleep();
        }
    }

    // New donation --------------------------------------------------------
    public int GetDonationAmount()
    {
        // Low
        if (streamingPercent < 33.3f)
        {
            // Every donation is base × random(0.6–1) × the viewer multiplier, truncated: LowBase
            // 100, a roll of 0.8 and a multiplier of 1.5 give 120.
            return (int)(streamingBalance.DonationsLowBase * UnityEngine.Random.Range(0.6f, 1f) * GetDonationMultiply());
        }
        // Mid
        else if (streamingPercent < 66.6f)
        {
            // A mid donation comes on a roll above 50, a 50% chance, while the mid cap has not
            // been reached; otherwise the donation is low.
            if (UnityEngine.Random.Range(1, 101) > 50 && midDonationsMade < streamingBalance.MaxMidDonations)
            {
                midDonationsMade++;
                return (int)(streamingBalance.DonationsMidBase * UnityEngine.Random.Range(0.6f, 1f) * GetDonationMultiply());
            }
            // low big chance
            else
            {
                return (int)(streamingBalance.DonationsLowBase * UnityEngine.Random.Range(0.6f, 1f) * GetDonationMultiply());
            }
        }
        // High
        else
        {
            int randomValue = UnityEngine.Random.Range(1, 101);
            // Above 66 gives high (34%); 34 to 66 gives mid (33%), or every roll above 33 once the
            // high cap is reached; anything lower gives low.
            if (randomValue > 66 && HighDonationsMade < streamingBalance.MaxHighDonations)
            {
                HighDonationsMade++;
                return (int)(streamingBalance.DonationsHightBase * UnityEngine.Random.Range(0.6f, 1f) * GetDonationMultiply());
            }
            else if (randomValue > 33 && midDonationsMade < streamingBalance.MaxMidDonations)
            {
                midDonationsMade++;
                return (int)(streamingBalance.DonationsMidBase * UnityEngine.Random.Range(0.6f, 1f) * GetDonationMultiply());
            }
            else
            {
                return (int)(streamingBalance.DonationsLowBase * UnityEngine.Random.Range(0.6f, 1f) * GetDonationMultiply());
            }
        }
    }

    // New donation
    public int GetNewDonationAmount()
    {
        if (ManagerSingleton<DataManager>.Get == null || ManagerSingleton<DataManager>.Get.DEBUG)
        {
            Debug.Log("BALANCE STREAMING DONATIOS--------------------");
        }

        // The combo buffer picks the tier: a buffer of 1–5 pays low, 6–8 pays mid, and 9–10 pays
        // high.
        int comboBufferMultiplier = GetComboBufferMultiplier();

        if (comboBufferMultiplier == 1)
        {
            return (int)(streamingBalance.DonationsLowBase * UnityEngine.Random.Range(0.6f, 1f) * GetDonationMultiply());
        }
        else if (comboBufferMultiplier == 2)
        {
            return (int)(streamingBalance.DonationsMidBase * UnityEngine.Random.Range(0.6f, 1f) * GetDonationMultiply());
        }
        else
        {
            return (int)(streamingBalance.DonationsHightBase * UnityEngine.Random.Range(0.6f, 1f) * GetDonationMultiply());
        }
    }

    private float GetDonationMultiply()
    {
        // Uses the formula for the current viewer count, and 1 when no formula row applies.
        var formule = GetCurrentStreamingCommentFormule(currentViewers);
        if (formule == null)
            return 1;

        if (ManagerSingleton<DataManager>.Get == null || ManagerSingleton<DataManager>.Get.DEBUG)
        {
            Debug.Log("BALANCE GetDonationMultiply" + formule.donationsMultiply);
        }

        return formule.donationsMultiply;
    }

    private int GetClipScore()
    {
        var formule = GetCurrentStreamingCommentFormule(currentViewers);
        // The integer overload excludes the upper bound, so adding 1 makes MaxClipValue a possible
        // score.
        return UnityEngine.Random.Range((int)formule.MinClipValue, (int)formule.MaxClipValue + 1);
    }

    // New
    private DB.StreamingCommentFormules GetCurrentStreamingCommentFormule(int viewers)
    {
        // The predicate keeps rows whose actualViewers is at or below the given count, and the
        // comparator orders them by actualViewers from highest to lowest, so the highest threshold
        // reached comes first.
        return ManagerSingleton<DataManager>.Get.db.StreamingCommentFormules.GetData(sc => sc.actualViewers <= viewers, (a, b) => b.actualViewers.CompareTo(a.actualViewers));
    }

    // AbstractNew
    public void CorrectAnswer()
    {
        // The first answer of any kind unfreezes time.
        if (!firstInputDone)
        {
            DoFirstInput();
        }

        TotalComments++;
        wellRespondedComments++;
        comboBuffer++;
        comboStreak++;
        // The buffer stops at 10; the streak has no upper limit.
        if (comboBuffer > 10)
            comboBuffer = 10;

        // Without a target, every sixth answer in a row plays the happy pose.
        if (comboStreak % 6 == 0 && comboStreak > 0 && !hasTarget)
        {
            SetAnimation(videoData.poseHappy);
        }

        // A streak of 7 gives 2^(7/12) ≈ 1.50, raising the pitch each time the streak grows.
        float pitchShift = Mathf.Pow(scale, comboStreak);
        ManagerSingleton<SoundManager>.Get.PlaySound("streamingbip", 0f, pitchShift);


        IncreaseViewers();
    }

    private void DoFirstInput() 
    {
        ManagerSingleton<TimeManager>.Get.TimeScale = _timeScale;
        firstInputDone = true;
    }

    /// <summary>
    /// Clears only the streak, which drives pitch and the happy pose; the combo buffer and donation
    /// tier are left as they are.
    /// </summary>
    public void ResetStreak()
    {
        comboStreak = 0;
    }

    // Change on streaming start, different value, based on drone, base value,
    private void IncreaseViewers()
    {
        // Increase viewers equal to correct answer viewers
        int newViewers = Mathf.CeilToInt((Mathf.Pow(currentViewers, 0.850f))
                                             * (streamingBalance.CorrectAnswerViewers + comboBuffer) / 100f);
        // Adds ceil(viewers^0.85 × (CorrectAnswerViewers + buffer) / 100): 1000 viewers with 10
        // and a buffer of 5 gives ceil(354.8 × 0.15) = 54. With 0 viewers nothing is added.
        currentViewers += newViewers;

        if (ManagerSingleton<DataManager>.Get == null || ManagerSingleton<DataManager>.Get.DEBUG)
        {
            Debug.Log("BALANCE IncreaseViewer--------------------");
            Debug.Log("BALANCE newViewers = " + (newViewers));
            Debug.Log("BALANCE currentViewers = " + (currentViewers));
        }

        // The cap is applied after the addition, so a large gain never goes above MaxViewers.
        if (currentViewers > streamingBalance.MaxViewers)
        {
            currentViewers = (int)streamingBalance.MaxViewers;
        }

        if (currentViewers > maxViewers)
        {
            maxViewers = currentViewers;
        }

        if (ManagerSingleton<DataManager>.Get == null || ManagerSingleton<DataManager>.Get.DEBUG)
        {
            Debug.Log("BALANCE --------------------");
        }
    }

    public int GetComboBufferMultiplier()
    {
        // The buffer divided by 3, clamped to 1–3 and rounded down: 5 gives 1, 6 gives 2, and 9
        // gives 3.
        return Mathf.FloorToInt(Mathf.Clamp((float)comboBuffer / 3, 1, 3));
    }

    public float GetComboBufferProgress()
    {
        float value = Mathf.Clamp((float)comboBuffer / 3, 1, 3);
        // Fractional part of the same value: a buffer of 4 or 7 gives 0.333, while buffers of 1–3
        // and 9–10 give 0.
        return value - Mathf.Floor(value);
    }

    /// <summary>
    /// The only place that resets both the combo buffer and the streak; passing true also plays the
    /// angry pose.
    /// </summary>
    private void ResetCombo(bool playAnim)
    {
        if (playAnim)
        {
            PlayAngryAnimation();
        }

        comboBuffer = 1;
        comboStreak = 0;

    }

    private void PlayAngryAnimation() 
    {
        if (hasTarget)
        {
            SetAnimation(videoData.pPoseExtra3);
            SetTargetAniation(videoData.pPoseTargetExtra3);
        }
        else
        {
            SetAnimation(videoData.poseAngry);
        }
    }

    // AbstractNew
    public void WrongAnswer()
    {
        if (!firstInputDone)
        {
            DoFirstInput();
        }

        // A wrong answer always counts toward the total but never as well responded, so it lowers
        // the score ratio even when forgiven.
        TotalComments++;

        // A forgiven failure is consumed and costs nothing else.
        if (canFailOneCombo == false)
        {
            ResetCombo(true);

            // Changes viewers by WrongAnswerViewers percent: 500 viewers at -10 lose 50.
            currentViewers += (int)(currentViewers * streamingBalance.WrongAnswerViewers / 100f);
            ManagerSingleton<DataManager>.Get.energy.ModifyEnergy(-streamingBalance.CommentFailEnergyWaste, true);
            ManagerSingleton<SoundManager>.Get.PlaySound("streamingfail");

        }
        else
        {
            canFailOneCombo = false;
        }
    }

    // AbstractNew
    public void CommmentNotAnswered()
    {
        if (!firstInputDone)
        {
            DoFirstInput();
        }

        // Unlike a wrong answer, a forgiven missed comment isn't counted in TotalComments.
        if (canFailOneCombo == false)
        {
            TotalComments++;
            ResetCombo(true);
            // Changes viewers by UnansweredCommentViewers percent, with no energy cost.
            currentViewers += (int)(currentViewers * streamingBalance.UnansweredCommentViewers / 100f);
            ManagerSingleton<SoundManager>.Get.PlaySound("streamingfail");
        }
        else
        {
            canFailOneCombo = false;
        }
    }

    // GameStates methods
    public float GetStreamTimeLeft()
    {
        // During the countdown the full duration is reported, because startTime is only set once
        // the countdown ends.
        float time = totalTimeStreaming - (ManagerSingleton<TimeManager>.Get.Time.Value - startTime);

        if (CountdownActive)
            time = totalTimeStreaming;

        return time;
    }

    public int GetCurrentViewers()
    {
        return currentViewers;
    }

    public string GetCoundownPhrase()
    {
        // With a start of 4, counts of 4 down to 2 show the ready phrase, and 1 down to -1 show
        // the live phrase.
        if (CountdownRemain >= countdownStart / 2f)
        {
            return LocaleManager.getLiteral("_ui_streaming_are_you_ready");
        }
        else
        {
            return LocaleManager.getLiteral("_ui_streaming_on_live");
        }
    }

    public int GetTotalDonationsRecieved()
    {
        return totalMoneyRecievedByDonations;
    }

    public int GetStreamingScore()
    {
        return streamingScore;
    }

    public int GetCommentBonusScore()
    {
        return CommentBonusScore;
    }

    public float GetTimePercent()
    {
        return streamingPercent;
    }

    // ----------------------------------------
    public int GetGainedSubs()
    {
        // Clamps current viewers to the range 1 to MaxViewers, passes them to SetRange with an
        // output range of 1 to rewardSubsMax, and rounds the result.
        return Mathf.RoundToInt(MathHelpers.SetRange(Mathf.Clamp(currentViewers, 1, streamingBalance.MaxViewers), 1, streamingBalance.MaxViewers, 1, ManagerSingleton<DataManager>.Get.streaming.rewardSubsMax));
    }

    // Streamer donation request
    public void RecieveDonation(int donation)
    {    
        // Adds the donation to the running total and triggers the HUD money effect.
        totalMoneyRecievedByDonations += donation;
        uiStreaming.ShowMoneyEffect();
    }

    public List<InputsPattern> TranscribePatterns()
    {
        // Each pattern row becomes a list of eight input actions, in order from the first column
        // to the eighth.
        List<InputsPattern> inputs = new List<InputsPattern>();
        List<DB.StreammingInputPatterns> patterns = ManagerSingleton<DataManager>.Get.db.StreammingInputPatterns.Fill(); 

        for(int i = 0; i < patterns.Count; i++)
        {
            InputsPattern newPattern = new InputsPattern();
            newPattern.inputs = new List<InputAction>();

            newPattern.inputs.Add(TranscribeInput(patterns[i].FirstInput));
            newPattern.inputs.Add(TranscribeInput(patterns[i].SecondInput));
            newPattern.inputs.Add(TranscribeInput(patterns[i].ThirdInput));
            newPattern.inputs.Add(TranscribeInput(patterns[i].ForthInput));
            newPattern.inputs.Add(TranscribeInput(patterns[i].FifthInput));
            newPattern.inputs.Add(TranscribeInput(patterns[i].SixthInput));
            newPattern.inputs.Add(TranscribeInput(patterns[i].SeventhInput));
            newPattern.inputs.Add(TranscribeInput(patterns[i].EighthInput));

            inputs.Add(newPattern);
        }

        return inputs;
    }

    private InputAction TranscribeInput(string input)
    {
        // Matching ignores case; any value that isn't left, right, up or down maps to left.
        input = input.ToLower();
        switch(input)
        {
            case "left":
            return InputManager.inputs.UI.DPadLeft;
            case "right":
            return InputManager.inputs.UI.DpadRight;
            case "up":
            return InputManager.inputs.UI.DPAdUp;
            case "down":
            return InputManager.inputs.UI.DPadDown;
        }  

        return InputManager.inputs.UI.DPadLeft;
    }

    public bool _usingpatern = false;
    private float currentPatternSpeed;
    /// <summary>
    /// The speed factor is drawn once when pattern mode starts, and again only after
    /// StopUsingPattern has turned it off.
    /// </summary>
    public void StartUsingPattern() 
    {
        if (!_usingpatern)
        {
            _usingpatern = true;
            currentPatternSpeed = UnityEngine.Random.Range(streamingBalance.minPatternCommentTime, streamingBalance.maxPatternCommentTime);
        }
    }

    public void StopUsingPattern() 
    {
        _usingpatern = false;
    }

    /// <summary>
    /// Spawned in OnEnterImpl for the selected items and destroyed in OnExitImpl.
    /// </summary>
    private CreateVideoItem createVideoItem = new CreateVideoItem();
}
