/*
 * Runs the short scene after a stream ends, before the result screen opens. On entry it points the
 * follow camera at the player, pauses input, plays an optional sound, marks the stream's trends as
 * used for the day and caches the drone. It then asks the player manager to move the player from
 * an anchor back to walking, passing PlayResult as the callback. PlayResult starts cPlayResult on
 * the NorsatixController instance, which brings the drone in and turns the player. It can also
 * play score-based animations on the player and drone before it opens
 * GameStateStreamingResultScreen.
 */
using System.Collections;
using UnityEngine;
using MelroTia;

[CreateAssetMenu(menuName = "Game States/StreamingResult")]
public class GameStateStreamingResult : GameStateBase
{
    [Header("animDefHappy")]
    [SerializeField]
    private AnimationDefinition animGoodScore;

    [Header("animDefSad")]
    [SerializeField]
    private AnimationDefinition animBadScore;

    [SerializeField] private string audioOnEnter;

    [SerializeField] private float delayResult;
    [SerializeField] private float delayEnd;

    /// <summary>
    /// The player's animator, captured in cPlayAnimations; ReplaceAnimatorController and
    /// RestoreAnimatorController both read it, so it must be set before either is called.
    /// </summary>
    Animator animator;

    public override void OnEnterImpl()
    {
        // Camera setup is skipped when there is no CameraManager, but inputs are still paused
        // below.
        if (CameraManager.get != null)
        {
            ManagerSingleton<PlayerManager>.get.SetLookAtCam(false);

            CameraManager.get.DisableCameraControl();
            CameraManager.get.DisableCameraVideoFilter();

            CameraManager.get.EnableCamera(CameraType.FollowCam, ManagerSingleton<SpawnerManager>.get.Player.transform, ManagerSingleton<SpawnerManager>.get.Player.transform);
        }
        ManagerSingleton<InputManager>.get.PauseInputs();

        if (!string.IsNullOrEmpty(audioOnEnter))
        {
            ManagerSingleton<SoundManager>.get.PlaySound(audioOnEnter);
        }

        // Cached here because cPlayResult and cPlayAnimations use the drone without fetching it
        // again, so it must be set before the callback below fires.
        dron = ManagerSingleton<DataManager>.get.drone.GetDrone();

        // Nothing else in this state starts the result sequence; it begins only when the player
        // manager invokes PlayResult.
        ManagerSingleton<PlayerManager>.get.RestoreFromPosAnchorToWalking(PlayResult);

        ManagerSingleton<DataManager>.get.trends.UsedDailyTrends(ManagerSingleton<DataManager>.get.streaming.streamTrends);
    }

    void PlayResult()
    {
        // The coroutine runs on the NorsatixController MonoBehaviour because a ScriptableObject
        // state cannot start coroutines itself.
        playResult = cPlayResult();
        NorsatixController.Instance.StartCoroutine(playResult);
    }

    Dron dron;

    IEnumerator playResult;
    IEnumerator playAnims;
    IEnumerator cPlayResult()
    {
        // MoveInScreen returns how long the drone takes to arrive, which is used later so the
        // animations do not start before it is in place.
        float dronEndDuration = dron.MoveInScreen();

        float rotTime = Time.time;

        // Rotate to default
        yield return NorsatixController.Instance.StartCoroutine(ManagerSingleton<PlayerManager>.get.ThirdPersonCharacter.RotateTo(Quaternion.Euler(0, 180, 0)));

        // Only the good-score definition's animation name gates the whole animation phase; when it
        // is empty the coroutine goes straight to the result screen.
        if (!string.IsNullOrEmpty(animGoodScore.animation))
        {

            yield return Yielder.Seconds(delayResult, "GameStateStreamingResult");

            // rotTime becomes the time spent on the rotation plus delayResult. For example, a 0.4
            // s turn plus a 1 s delay gives 1.4; with a 2 s drone arrival the next wait adds 0.6
            // s.
            rotTime = Time.time - rotTime;

            if (rotTime < dronEndDuration)
            {
                yield return Yielder.Seconds(dronEndDuration - rotTime, "GameStateStreamingResult");
            }

            playAnims = cPlayAnimations();
            yield return NorsatixController.Instance.StartCoroutine(playAnims);
        }

        // The result screen's data is updated before ChangeGameState, so DayEnded is already false
        // when that state is entered.
        GameStateUIGeneric gsi = (GameStateUIGeneric)ManagerSingleton<GameStateManager>.get.GetGameState("GameStateStreamingResultScreen");
        if (gsi != null)
        {
            UIStreamingResultData data = gsi.Data as UIStreamingResultData;
            if (data != null)
            {
                data.DayEnded = false;
            }
        }

        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateStreamingResultScreen");
    }

    IEnumerator cPlayAnimations()
    {
        Streaming stream = ManagerSingleton<DataManager>.get.streaming.GetLastStreamingInfo();

        {
            AnimationDefinition animDef;
            // Score bands: at or below LowStreamingScore uses the sad pair, and anything higher
            // uses the happy pair. With Low 30 and Mid 70, a score of 30 is sad and 50 or 90 is
            // happy.
            if (stream.streamingScore <= ManagerSingleton<DataManager>.get.streaming.LowStreamingScore)
            {
                animDef = animBadScore;
                // The second argument is a fixed transition time in seconds.
                dron.Animator.CrossFadeInFixedTime("Drone_base_sad_worried_idle", 1.0f);
            }
            else if (stream.streamingScore <= ManagerSingleton<DataManager>.get.streaming.MidStreamingScore)
            {
                animDef = animGoodScore;
                dron.Animator.CrossFadeInFixedTime("Drone_base_superhappy_idle", 1.0f);
            }
            else
            {
                animDef = animGoodScore;
                dron.Animator.CrossFadeInFixedTime("Drone_base_superhappy_idle", 1.0f);
            }

            CharacterBase charBase = ManagerSingleton<PlayerManager>.get.CharacterBase;

            if (animDef != null)
            {
                animator = charBase.animator;
                ReplaceAnimatorController(animDef);
                charBase.DisableWalking(true);

                // Fades over 0.5 s on the default layer (-1), starting the clip at the
                // definition's normalized startTime.
                animator.CrossFadeInFixedTime(animDef.animation, 0.5f, -1, animDef.startTime);
                // One frame is waited so the crossfade has begun and
                // IsInTransition/GetNextAnimatorStateInfo describe the target clip, not the old
                // one.
                yield return null;
                // Wait equals the target clip length plus delayEnd, e.g. a 3 s clip with delayEnd
                // 0.5 waits 3.5 s.
                var delay = (animator.IsInTransition(0) ? animator.GetNextAnimatorStateInfo(0) : animator.GetCurrentAnimatorStateInfo(0)).length + delayEnd;
                yield return Yielder.Seconds(delay, "GameStateStreamingResult");

            }
            // The drone goes back to its walk idle whether or not a player animation was played.
            dron.Animator.CrossFadeInFixedTime("Drone_base_walk_idle", 1.0f);

            if (animDef != null)
            {
                RestoreAnimatorController(animDef);
            }
        }
    }

    void ReplaceAnimatorController(AnimationDefinition animDef)
    {
        // The controller is swapped only when the definition carries its own animator that differs
        // from the player's, using the youtuber's sex from save data.
        if (animDef.animator != null && animDef.animator != animator)
            animDef.ReplaceAnimatorAndPlay(animator, ManagerSingleton<DataManager>.get.youtuber.sex);
    }

    void RestoreAnimatorController(AnimationDefinition animDef)
    {
        animDef.RestorePrevAnimatorController(animator);
    }

    public override void OnUpdateImpl()
    {

    }

    public override void OnExitImpl()
    {

    }
}
