/*
 * Plays one player animation from an AnimationDefinition, then after its Duration moves to
 * NextGameState or idle. Entering removes any mounted vehicle, restores the animator, crossfades
 * into the clip and stops walking, optionally also disabling the Walking input map. It then
 * schedules FinishGameState on a coroutine. A one-shot afterAnimation callback set by code runs
 * just before the state change.
 */
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(menuName = "Game States/Play animation")]
public class GameStatePlayAnimation : GameStateBase
{
    [SerializeField]
    public string NextGameState;

    [SerializeField]
    private AnimationDefinition Definition;

    [SerializeField]
    private bool enableInputsAndWalkingAfterEnding = true;

    [SerializeField]
    private bool disableInputs;

    /// <summary>
    /// Runs once and is then cleared, so callers must set it again before each entry.
    /// </summary>
    [HideInInspector] public UnityEngine.Events.UnityAction afterAnimation;

    public override void OnEnterImpl()
    {
        // An unusable definition goes straight to FinishGameState, so afterAnimation and the next
        // state still happen.
        if (Definition == null || Definition.animator == null || string.IsNullOrEmpty(Definition.animation) || string.IsNullOrWhiteSpace(Definition.animation))
        {
            FinishGameState();
            return;
        }

        if (GameStateVehicleBase.lastVehicle != null)
        {
            ManagerSingleton<PlayerManager>.get.HooksManager.DespawnHooks();
            ManagerSingleton<PlayerManager>.get.CharacterBase.ResetVehicle();
        }

        float animationDuration = Definition.Duration;

        CharacterBase playerCharacter = ManagerSingleton<PlayerManager>.get.CharacterBase;

        ManagerSingleton<PlayerManager>.get.ThirdPersonCharacter.RestoreAnimator();        

        playerCharacter.animator.CrossFadeInFixedTime(Definition.animation, 0.1f);

        if (disableInputs)
        {
            InputManager.inputs.Walking.Disable();
        }

        playerCharacter.DisableWalking();
        // The delay runs on NorsatixController.Instance's coroutine runner; Walking input is
        // enabled again only if this state disabled it.
        NorsatixController.Instance.StartCoroutine(Utils.DelayedFunction(delegate {
            if (enableInputsAndWalkingAfterEnding)
            {
                if (disableInputs)
                {
                    InputManager.inputs.Walking.Enable();
                }
                playerCharacter.EnableWalking();
            }
            FinishGameState();
            }, animationDuration));
    }

    public override void OnExitImpl()
    {
        
    }

    public override void OnUpdateImpl()
    {
    }

    private void FinishGameState()
    {
        if (afterAnimation != null)
        {
            afterAnimation();
            afterAnimation = null;
        }

        // A blank or whitespace NextGameState falls back to idle.
        if (string.IsNullOrEmpty(NextGameState) || string.IsNullOrWhiteSpace(NextGameState))
        {
            GameStateManager.get.ChangeGameState("GameStateIdle");
        }
        else
        {
            GameStateManager.get.ChangeGameState(NextGameState);
        }
    }
}
