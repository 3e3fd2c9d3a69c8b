/*
 * Runs the pose minigame of a video recording. On entry it starts the player's pose, spawns a
 * hidden capture camera, merges scene trends into the shared videoData and builds a VODGame that
 * calls back into this state. Each ReactionSelected callback scores a clip, animates the player
 * and the optional target character, and starts cSaveCapture to photograph three frames into that
 * clip. An End reaction sets canEndGame, either at once or after the end pose plays out, and
 * OnEndGame waits on that flag before writing the video's scores and starting CloseGame. CloseGame
 * plays a result pose, spends time and energy, and moves to the results state, while OnExitImpl
 * stops pending coroutines and restores the target's animator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelroTia;

[CreateAssetMenu(menuName = "Game States/Capture Video Poses")]
public class GameStateCaptureVideoPoses : GameStateCaptureVideoBase
{
    [SerializeField]
    private float transitionsTime = 0.2f;
    [SerializeField]
    private Camera captureCamPrefab;
    /// <summary>
    /// Instantiated from captureCamPrefab on each entry and rendered by hand in cSaveCapture; it
    /// stays disabled between shots.
    /// </summary>
    private Camera captureCam;
    [SerializeField]
    private VODGameBalance VODGameBalance;
    private VODGame VODGame;
    [SerializeField]
    private bool showEquipedItems = false;

    /// <summary>
    /// Assigned by other code before this state is entered; together with pPoseTargetIdle.animator
    /// it decides hasTarget, and OnExitImpl clears it.
    /// </summary>
    [HideInInspector]
    public CharacterBase targetCharacterBase;
    /// <summary>
    /// Controller put back on the target's animator in OnExitImpl, so it has to be assigned
    /// together with targetCharacterBase.
    /// </summary>
    [HideInInspector]
    public RuntimeAnimatorController targetControllerOverride;
    private Coroutine targetNextAnimCoroutine = null;
    private Coroutine endGameCoroutine = null;
    /// <summary>
    /// Textures created by cSaveCapture that have not yet been handed to a clip; OnExitImpl
    /// destroys whatever is still listed.
    /// </summary>
    private List<Texture2D> pendingTextures = new List<Texture2D>();
    private CreateVideoItem createVideoItem = new CreateVideoItem();
    private Animator playerAnim;

    private RenderTexture rt;
    private bool hasTarget = false;

    /// <summary>
    /// Gate polled by OnEndGame; it is set only after an End reaction has been handled.
    /// </summary>
    private bool canEndGame = false;

    public override void OnEnterImpl()
    {
        base.OnEnterImpl();

        CharacterBase characterBase = PlayerManager.get.CharacterBase;
        playerAnim = characterBase.animator;
        characterBase.DisableWalking(true);

        // Both the target character and the target idle pose's animator must be set, otherwise the
        // whole session runs as a solo recording.
        hasTarget = targetCharacterBase != null && videoData.pPoseTargetIdle.animator != null;
        if (!hasTarget)
            playerAnim.CrossFadeInFixedTime(videoData.pPosePlaying.animation, 0.5f, -1, videoData.pPosePlaying.startTime);
        else
        {
            playerAnim.CrossFadeInFixedTime(videoData.pPostPlayerStartTarget.animation, 0.5f, -1, videoData.pPostPlayerStartTarget.startTime);
        }

        // The state object outlives a single visit, so a camera left from an earlier entry is
        // removed before a new one is spawned.
        if (captureCam != null)
        {
            GameObject.DestroyImmediate(captureCam.gameObject);
            captureCam = null;
        }
        captureCam = GameObject.Instantiate(captureCamPrefab);
        // Kept disabled so it only renders when cSaveCapture calls Render.
        captureCam.enabled = false;

        // Trends are looked up from the player's position and the selected screenplay, and combos
        // are then checked against the updated list.
        List<TrendName> trends = DataManager.get.trends.GetSceneTrends(PlayerManager.get.Player.transform.position, videoData.screenplaySelected);
        videoData.AddTrends(trends);
        videoData.CheckCombos();
        videoData.video.screenplay_name = videoData.screenplaySelected.name;

        if (showEquipedItems)
            createVideoItem.OnCreateVideoItem(videoData.selectedItems);

        videoData.capturePhase = CapturePhaseMode.PoseMinigame;
        ShowUIDron(null);

        canEndGame = false;
        // VODGame drives the minigame and reports back through these callbacks: OnMayEndGame when
        // it finishes, and ReactionEventStarts and ReactionSelected for each reaction event.
        VODGame = new VODGame(videoData, videoData.screenplaySelected, VODGameBalance, uiDron.m_vodGamePanel, OnMayEndGame, ReactionEventStarts, ReactionSelected, uiDron.SetFirstSelected);
        uiDron.m_vodGamePanel.UICommonTrendingPanel.AddTrends(videoData.trends, false);

        SoundManager.get.PlayNamedSong("vod", false, true);

        // Render target for captures; cSaveCapture copies a 512x256 region out of this 682x341
        // texture.
        rt = new RenderTexture(682, 341, 32);

        AnalyticsTracker.TrackEvent(AnalyticsCategoty.Features, "Youtuber", "Recording");
    }

    public override void OnExitImpl()
    {
        base.OnExitImpl();

        // Both coroutines were started on TimeManager and are stopped there, so neither resumes
        // after the state has exited.
        if (targetNextAnimCoroutine != null)
        {
            TimeManager.get.StopCoroutine(targetNextAnimCoroutine);
            targetNextAnimCoroutine = null;
        }
        if (endGameCoroutine != null)
        {
            TimeManager.get.StopCoroutine(endGameCoroutine);
            endGameCoroutine = null;
        }
        foreach (Texture2D texture in pendingTextures)
            Destroy(texture);
        pendingTextures.Clear();

        // Restores the target's animator controller and clears both target fields, so a later
        // entry has no target unless they are assigned again.
        if (hasTarget)
        {
            targetCharacterBase.animator.runtimeAnimatorController = targetControllerOverride;
            targetCharacterBase = null;
            targetControllerOverride = null;
        }

        SoundManager.get.ChangeMusicScene();

        createVideoItem.OnDestroyVideoItem();

        if (captureCam != null)
        {
            GameObject.Destroy(captureCam.gameObject);
            captureCam = null;
        }

        Destroy(rt);
        VODGame = null;
        rt = null;
    }

    protected override void SetupInput()
    {
        InputManager.get.EnableActionMap(InputManager.inputs.UI);

        // Cancel is only bound when canCancel is set, and UnsetupInput checks the same flag, so
        // registration and removal stay paired.
        if (canCancel)
            InputManager.get.RegisterInputAction(InputManager.inputs.UI.Cancel, OnCancel);
    }

    protected override void UnsetupInput()
    {
        if (canCancel)
            InputManager.get.RemoveInputAction(InputManager.inputs.UI.Cancel, OnCancel);
    }

    private void ReactionEventStarts(ReactionEvent reactionEvent)
    {
        // Plays the event's pose as it begins; ReactionSelected later replaces it with the pose
        // for the chosen reaction.
        playerAnim.CrossFadeInFixedTime(reactionEvent.playerPose.animation, transitionsTime, -1, reactionEvent.playerPose.startTime);

    }

    /// <summary>
    /// After the delay, moves the target from idle to its think pose, then clears its own handle so
    /// ReactionSelected sees that nothing is pending.
    /// </summary>
    IEnumerator LaunchTargetAnimation(float seconds)
    {
        yield return Yielder.Seconds(seconds, nameof(GameStateCaptureVideoPoses));
        targetCharacterBase.animator.CrossFadeInFixedTime(videoData.pPoseTargetThink.animation, transitionsTime, -1, videoData.pPoseTargetThink.startTime);
        targetNextAnimCoroutine = null;
    }

    /// <summary>
    /// Called by VODGame when a reaction is chosen, with reaction null when none applies. Returns
    /// the clip at once; its images are filled in later by cSaveCapture, which also invokes
    /// onCaptureComplete.
    /// </summary>
    private DB.VideoClip ReactionSelected(Reaction reaction, ReactionEvent reactionEvent, int score, int matches, System.Action onCaptureComplete)
    {
        int numPins = 0;
        // Without a reaction the player falls back to the bad score pose.
        AnimationDefinition playerPose = videoData.pPoseBadScore;
        if (reaction != null)
        {
            // Pins scale matches by 6/4 and are then clamped to 2..6: 4 matches give 6, 2 give 3,
            // and no reaction or no matches give the minimum of 2.
            numPins = Mathf.RoundToInt(matches * 6f / 4f);
            if (hasTarget)
                playerPose = reaction.targetPos;
            else
                playerPose = reaction.playerPose;
        }

        numPins = Mathf.Clamp(numPins, 2, 6);

        if (DataManager.get == null || DataManager.get.DEBUG)
        {
            Debug.Log("BALANCE Recording ReactionEventStarts------------------------");
            Debug.Log("BALANCE reaction = " + reaction);
            Debug.Log("BALANCE reactionEvent = " + reactionEvent);
            Debug.Log("BALANCE Score inicial = " + score);
            Debug.Log("BALANCE matches = " + matches);
            Debug.Log("BALANCE numPins = " + numPins);
        }
        // Negative scores are floored at 0. SetRange gets the input range
        // 0..VideoClipScoreMaxInput and an output range that starts at 0 for a zero score and at 1
        // otherwise; the Clamp below then bounds the result by VideoClipScoreMax whatever SetRange
        // returned.
        if (score < 0) { score = 0; }
        score = (int)MathHelpers.SetRange(score,
        0,
        DataManager.get.db.GameBalance.VideoClipScoreMaxInput.value,
         (score == 0) ? 0 : 1,
          DataManager.get.db.GameBalance.VideoClipScoreMax.value);

        Debug.Log("Clip score after SetRange from VideoClipScoreMaxInput to VideoClipScoreMax = " + score);

        if (DataManager.get == null || DataManager.get.DEBUG)
        {
            Debug.Log("BALANCE ---------");
            Debug.Log("BALANCE VideoClipScoreMaxInput = " + DataManager.get.db.GameBalance.VideoClipScoreMaxInput.value);
            Debug.Log("BALANCE VideoClipScoreMax = " + DataManager.get.db.GameBalance.VideoClipScoreMax.value);
            Debug.Log("BALANCE Score formula = " + score);
        }

        score = Mathf.Clamp(score,
         0, DataManager.get.db.GameBalance.VideoClipScoreMax.value);

        if (DataManager.get == null || DataManager.get.DEBUG)
        {
            Debug.Log("BALANCE ----------");
            Debug.Log("BALANCE Score final = " + score);
        }

        TrendName trendName = TrendName.None;
        if (reaction != null)
            trendName = reaction.TrendName;

        DB.VideoClip clip = videoData.CaptureClip(score, reactionEvent.eventFlag, numPins, trendName);
        // Start and End reaction events mark the clip as the video's entry or exit clip.
        if (reactionEvent.reactionType == ReactionType.Start)
            clip.is_enter = true;
        else if (reactionEvent.reactionType == ReactionType.End)
            clip.is_exit = true;
        // Image capture runs as a coroutine on a separate controller, so the clip is returned at
        // once and gets its images over the following frames.
        NorsatixController.Instance.StartCoroutine(cSaveCapture(clip, onCaptureComplete));
        playerAnim.CrossFadeInFixedTime(playerPose.animation, transitionsTime, -1, playerPose.startTime);

        // With a target, the end of the game waits for the rest of the end pose, measured from its
        // start time: a 3 s pose starting at 1 s waits 2 s. Without a target, OnEndGame may
        // proceed at once.
        if (reactionEvent.reactionType == ReactionType.End)
        {
            if (hasTarget)
                TimeManager.get.StartCoroutine(WaitFinishEndAnimation(playerPose.Duration - playerPose.startTime));
            else
                canEndGame = true;
        }

        if (hasTarget)
        {
            // Only one delayed think animation is kept pending, so a new reaction cancels the
            // previous one.
            if (targetNextAnimCoroutine != null)
            {
                TimeManager.get.StopCoroutine(targetNextAnimCoroutine);
                targetNextAnimCoroutine = null;
            }

            if (reactionEvent.reactionType == ReactionType.End)
            {
                targetCharacterBase.animator.CrossFadeInFixedTime(videoData.pPoseTargetBye.animation, transitionsTime, -1, videoData.pPoseTargetBye.startTime);
            }
            else
            {
                targetCharacterBase.animator.CrossFadeInFixedTime(videoData.pPoseTargetIdle.animation, transitionsTime, -1, videoData.pPoseTargetIdle.startTime);

                // The target idles for the length of the player's pose, and then
                // LaunchTargetAnimation switches it to thinking.
                targetNextAnimCoroutine = TimeManager.get.StartCoroutine(LaunchTargetAnimation(playerPose.Duration));
            }
        }

        if (DataManager.get == null || DataManager.get.DEBUG)
            Debug.Log("BALANCE ----------------------------------------");

        return clip;
    }

    /// <summary>
    /// VODGame's end callback; the actual wrap-up waits in OnEndGame until canEndGame is set.
    /// </summary>
    private void OnMayEndGame(int numEmojis, float percentEmojis, EmojiScoreState[] eScoreStates)
    {
        endGameCoroutine = TimeManager.get.StartCoroutine(OnEndGame(numEmojis, percentEmojis, eScoreStates));
    }

    IEnumerator OnEndGame(int numEmojis, float percentEmojis, EmojiScoreState[] eScoreStates)
    {
        while (!canEndGame)
            yield return null;

        int numClips = videoData.clips.Count;

        videoData.EScoreStates = eScoreStates;
        videoData.video.score = numEmojis;
        videoData.video.score_recording = 0;

        // score_recording counts the emoji states whose current amount equals the goal, so 3 of 5
        // met gives 3, before GetMinStarsBonus adjusts it for the screenplay.
        for (int i = 0; i < eScoreStates.Length; i++)
        {
            if (eScoreStates[i].CurrentAmount == eScoreStates[i].GoalAmount)
                videoData.video.score_recording++;
        }
        videoData.video.score_recording = (int)DataManager.get.WorkbenchTrees.GetMinStarsBonus(videoData.video.score_recording, videoData.screenplaySelected);

        videoData.video.num_clips = numClips;
        // Averages VODGame's total time left over the clips; with no clips the division is skipped
        // and the field keeps its previous value.
        if (numClips > 0)
        {
            videoData.video.average_time_left_recording_percent = VODGame.totalTimeLeft / numClips;
        }

        endGameCoroutine = null;
        NorsatixController.Instance.StartCoroutine(CloseGame(videoData.video.score_recording));
    }

    /// <summary>
    /// Waits in real seconds, floored at zero, and then allows the game to end.
    /// </summary>
    IEnumerator WaitFinishEndAnimation(float seconds)
    {
        yield return Yielder.RealSeconds(Mathf.Max(0f, seconds), nameof(GameStateCaptureVideoPoses));
        canEndGame = true;
    }

    /// <summary>
    /// Picks a result pose from the score relative to a cap of youtuber level + 1, capped at 5. At
    /// level 2 the cap is 3: a score of 3 gives 1.0 and the great pose, 2 gives 0.6667 (just under
    /// 0.667) and the good pose, and 1 gives the bad pose. Returns the 2 seconds that CloseGame
    /// then waits.
    /// </summary>
    private float PlayResultScore(float score)
    {
        AnimationDefinition anim;

        int level = (int)DataManager.get.utubeChannel.youtuber_level;
        float maxScore = (1 + level);
        if (maxScore > 5f)
            maxScore = 5f;
        float normalizedScore = score / maxScore;
        if (normalizedScore >= 0.667f)
            anim = videoData.pPoseGreatScore;
        else if (normalizedScore <= 0.333f)
            anim = videoData.pPoseBadScore;
        else
            anim = videoData.pPoseGoodScore;

        playerAnim.CrossFadeInFixedTime(anim.animation, transitionsTime, -1, anim.startTime);

        return 2f;
    }

    IEnumerator CloseGame(int score)
    {
        // Solo recordings get an extra 2 seconds; with a target, the end pose was already waited
        // for in WaitFinishEndAnimation.
        if (!hasTarget)
            yield return Yielder.Seconds(2f, nameof(GameStateCaptureVideoPoses));

        yield return Yielder.Seconds(PlayResultScore(score), nameof(GameStateCaptureVideoPoses));

        ScreenplayLevel modeSelected = videoData.screenplaySelected.GetScreenplayLevelByCards();

        // When this variable is nonzero, game time advances by the screenplay level's hour cost as
        // a fraction of a day: 3 hours at 24 hours per day leaps 0.125.
        if (DataManager.get.db.Variable.GetVariable("intro_interactives_home_exit_enabled", 0) != 0)
        {
            float hours = modeSelected.timeCostHr + 0f;
            TimeManager.get.TimeLeap(hours / (TimeManager.get.HoursPerDay + 0f));
        }

        // Energy is always spent here, and control then passes to the results state.
        DataManager.get.energy.ModifyEnergy(-modeSelected.GetEnergyCost());
        GameStateManager.get.ChangeGameState("GameStateCaptureVideoResults");
    }

    IEnumerator cSaveCapture(DB.VideoClip clip, System.Action onCaptureComplete)
    {
        // Three mipmapped 512x256 textures, one per captured frame; each stays listed in
        // pendingTextures until it is handed to the clip.
        Texture2D[] textures = new Texture2D[3]{
            new Texture2D(512, 256, TextureFormat.RGBA32, true),
        new Texture2D(512, 256, TextureFormat.RGBA32, true),
        new Texture2D(512, 256, TextureFormat.RGBA32, true)
        };
        pendingTextures.AddRange(textures);

        // A random delay of 0.05 to 0.3 seconds comes before the first shot.
        yield return Yielder.Seconds(Random.Range(0.05f, 0.3f), nameof(GameStateCaptureVideoPoses));

        float waitTime = 0.10000001f;

        GameObject mainCamera = ReferencesManager.GetObject("Main Camera");
        // The capture camera copies the main camera's culling mask so it draws the same layers.
        if (mainCamera != null)
        {
            captureCam.cullingMask = mainCamera.GetComponent<Camera>().cullingMask;
        }
        for (int i = 0; i < 3; i++)
        {
            Texture2D myTexture2D = textures[i];
            myTexture2D.filterMode = FilterMode.Bilinear;
            // Each shot renders into rt, reads a 512x256 region starting at (150, 42) into the
            // texture, applies it and gives it to the clip, with frame and timed yields between
            // the steps.
            yield return null;
            yield return null;
            captureCam.targetTexture = rt;
            captureCam.enabled = true;
            captureCam.Render();
            yield return null;
            yield return null;
            // ReadPixels reads from the active render texture, so rt is made active first and
            // reset to null after the shot.
            RenderTexture.active = rt;
            myTexture2D.ReadPixels(new Rect(150f, 42f, 512f, 256f), 0, 0);
            yield return Yielder.Seconds(waitTime, nameof(GameStateCaptureVideoPoses));
            myTexture2D.Apply();
            yield return Yielder.Seconds(waitTime, nameof(GameStateCaptureVideoPoses));
            clip.AddLoadedImage(i, myTexture2D);
            // Once the clip owns the texture, it is dropped from pendingTextures so OnExitImpl no
            // longer destroys it.
            pendingTextures.Remove(myTexture2D);
            // onCaptureComplete fires after the second of the three images, before the third is
            // taken.
            if (i == 1)
                onCaptureComplete?.Invoke();
            captureCam.enabled = false;
            captureCam.targetTexture = null;
            RenderTexture.active = null;
            yield return Yielder.Seconds(waitTime, nameof(GameStateCaptureVideoPoses));
        }
        // Saves only after all three images are attached.
        clip.SaveAllImages();
    }
}
