/*
 * Runs a kiss scene between the player and the story NPC picked by YoutuberId. Entering disables
 * all input, locks the NPC and waits for it to turn toward the player. The look-at callback then
 * decides from relation level and luck whether the positive or negative animation pair plays, and
 * starts the timer. Each update drives both characters' kiss IK from a curve over the player's
 * clip progress. The state returns to idle when the clip ends or 20 real seconds pass, and exiting
 * clears both IK targets, unlocks the NPC and enables input again.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game States/Kiss")]
public class GameStateKiss : GameStateBase
{
    /// <summary>
    /// Hidden in the inspector, so whatever enters this state must assign the id first.
    /// </summary>
    [HideInInspector]
    public YoutuberID YoutuberId;

    [SerializeField]
    private AnimationCurve _lookAtWeightCurve;

    [SerializeField]
    private string _animPlayerPositiveKiss;

    [SerializeField]
    private string _animPlayerNegativeKiss;

    [SerializeField]
    private string _animYoutuberPositiveKiss;

    [SerializeField]
    private string _animYoutuberNegativeKiss;

    /// <summary>
    /// Seconds of real time, counted from the start of the kiss animations, after which the state
    /// gives up and goes idle.
    /// </summary>
    private const float TIME_IN_STATE = 20.0f;

    /// <summary>
    /// Zero means the kiss animations have not started yet, and OnUpdateImpl does nothing until the
    /// look-at callback sets this.
    /// </summary>
    private float _startStateTime;

    /// <summary>
    /// Set once in DoKissAction; both name properties below read it, and IK is only driven while it
    /// is true.
    /// </summary>
    private bool _isReadyForKiss = false;

    private string PlayerAnimStateName
    {
        get
        {
            if (!_isReadyForKiss)
            {
                return _animPlayerNegativeKiss;
            }
            return _animPlayerPositiveKiss;
        }
    }

    private string YoutuberAnimStateName
    {
        get
        {
            if (!_isReadyForKiss)
            {
                return _animYoutuberNegativeKiss;
            }
            return _animYoutuberPositiveKiss;
        }
    }

    private StoryNPCController _npc;

    private Transform _previousTarget;

    public override void OnEnterImpl()
    {
        // Input stays disabled for the whole scene; OnExitImpl enables it again.
        InputManager.inputs.Disable();

        if (PlayerManager.get == null || PlayerManager.get.animator == null)
        {
            GameStateManager.get.ChangeGameState("GameStateIdle");
            return;
        }

        _npc = NPCManager.get.GetStoryNPCByID(YoutuberId);
        if (_npc == null)
        {
            GameStateManager.get.ChangeGameState("GameStateIdle");
            return;
        }

        // The lock is keyed by this state's hash code, and OnExitImpl unlocks with the same key.
        _npc.LockStoryNPC(this.GetHashCode());

        _npc.LookAtPlayer(true, () =>
        {
            DoKissAction(PlayerManager.get.animator, _npc.CharBase.animator);
            // The timer starts only after the NPC has finished turning, so the look-at time does
            // not count toward TIME_IN_STATE.
            _startStateTime = Time.realtimeSinceStartup;
        });
    }

    public override void OnExitImpl()
    {
        _startStateTime = 0;
        _isReadyForKiss = false;

        if (_npc != null)
        {
            // Clearing both targets with weight 0 releases the heads that OnUpdateImpl bent toward
            // each other.
            _npc.CharBase.hooksManager.GetComponent<IkControl>().SetKissTarget(null, 0);
            PlayerManager.get.CharacterBase.hooksManager.GetComponent<IkControl>().SetKissTarget(null, 0);

            _npc.UnlockStoryNPC(this.GetHashCode());
        }

        InputManager.inputs.Enable();
    }

    public override void OnUpdateImpl()
    {
        if (_startStateTime <= 0)
            return;

        // Uses real time, so the limit holds whatever the game time scale is.
        if ((Time.realtimeSinceStartup - _startStateTime) > TIME_IN_STATE)
        {
            Debug.LogError("GameStateKiss: ChangeGameState by Time");
            GameStateManager.get.ChangeGameState("GameStateIdle");
            return;
        }

        var animatorState = PlayerManager.get.animator.GetCurrentAnimatorStateInfo(0);

        if (IsKissCompleted())
        {
            Debug.Log("GameStateKiss: completed");

            GameStateManager.get.ChangeGameState("GameStateIdle");
        }
        else if (_isReadyForKiss && animatorState.IsName(PlayerAnimStateName))
        {
            var weight = _lookAtWeightCurve.Evaluate(animatorState.normalizedTime);

            // The NPC's IkControl aims at the player's mouth and the player's IkControl aims at
            // the NPC's mouth, so both heads lean toward each other with the same weight.
            var playerIk = _npc.CharBase.hooksManager.GetComponent<IkControl>();
            var playerMouth = PlayerManager.get.CharacterBase.hooksManager.mouth;
            playerIk.SetKissTarget(playerMouth, weight);

            var npcIk = PlayerManager.get.CharacterBase.hooksManager.GetComponent<IkControl>();
            var npcMouth = _npc.CharBase.hooksManager.mouth;
            npcIk.SetKissTarget(npcMouth, weight);
        }
    }

    private bool IsReadyForKiss()
    {
        // Married always qualifies, and Mate qualifies only with save luck above 0.5 (0.6 yes, 0.5
        // no). Anything else plays the negative pair. HasFlag means a value that combines flags
        // also counts.
        var relationLevel = DataManager.get.db.Youtuber.GetByID(YoutuberId).relation_level;
        if (relationLevel.HasFlag(SocialRelationLevel.Married))
        {
            return true;
        }

        if (relationLevel.HasFlag(SocialRelationLevel.Mate) && DataManager.get.saveGame.luck > 0.5f)
        {
            return true;
        }

        return false;
    }

    private bool IsKissCompleted()
    {
        var playerAnimator = PlayerManager.get.animator;
        var animatorState = playerAnimator.GetCurrentAnimatorStateInfo(0);
        // Done when layer 0 is not blending, the kiss clip is current and its normalized time
        // reaches 1 minus the frame delta. At 60 fps that is about 1 − 0.0167 = 0.983.
        return !playerAnimator.IsInTransition(0) && animatorState.IsName(PlayerAnimStateName) && (animatorState.normalizedTime >= 1.0f - Time.deltaTime);
    }

    private void DoKissAction(Animator playerAnim, Animator npcAnim)
    {
        // Must run before the crossfades, because both animation name properties read this flag.
        _isReadyForKiss = IsReadyForKiss();
        Debug.Log($"{YoutuberId.ToString()} is ready for kiss: {_isReadyForKiss}");

        playerAnim.CrossFadeInFixedTime(PlayerAnimStateName, 0.2f);
        npcAnim.CrossFadeInFixedTime(YoutuberAnimStateName, 0.2f);
    }
}
