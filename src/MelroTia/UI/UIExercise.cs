/*
 * Runs the gym tapping minigame. Each tap adds exerciseIncreaseSpeed to a bar from 0 to 1, and
 * once the bar has reached valueToStartMinigame it drains every frame. Reaching 1 is a success and
 * draining to 0 a failure. CompleteExercise runs once, pauses input and on success saves the
 * exercise progress. The next Update then starts EndMinigame, which shows the reward, waits one
 * second, restores input and returns to the idle game state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.InputSystem;

namespace MelroTia.UI
{
    public class UIExercise : UIScreen
    {
        /// <summary>
        /// Static, so it is shared by every instance; when not None, a success shows an active
        /// point for this trend.
        /// </summary>
        public static TrendName currentTrend = TrendName.None;

        //Gameobject asigned in the inspector
        [SerializeField]
        private GameObject addPointEffect;

        [SerializeField]
        GenericEvent miniGameExerciseFinishedSuccess;

        public float exerciseDecreaseSpeed = 0.15f;
        public float exerciseIncreaseSpeed = 0.05f;
        public float exerciseBarValue = 0.35f;

        [Tooltip("The time bar will start decreasing after reaching this value")]
        public float valueToStartMinigame = 0.1f;
        /// <summary>
        /// Set to false only by CompleteExercise; after that taps no longer move the bar and Update
        /// starts the end coroutine.
        /// </summary>
        bool minigameInProgress = true;
        /// <summary>
        /// Draining starts only after this is set, so the bar cannot fail before the player has
        /// tapped it past valueToStartMinigame.
        /// </summary>
        bool thresholdReached = false;
        bool exerciseSucceeded = false;

        Coroutine endCoroutine;

        public UIWorldTooltipsEnergyMinigame tooltipPrefab;
        UIWorldTooltipsEnergyMinigame tooltip;

        /// <summary>
        /// Grows by deltaTime in each Update from 0 in Start; OnCancel does nothing until the first
        /// Update has run.
        /// </summary>
        float exerciseTimer;

        /// <summary>
        /// Registers the tap handler that OnDisable removes; with the Fitness badge the game time
        /// scale is set to X10 for the exercise.
        /// </summary>
        private void Start()
        {
            tooltip = Instantiate(tooltipPrefab, transform);
            tooltip.SetTooltipEnergyMinigame(ManagerSingleton<PlayerManager>.instance.Player);
            tooltip.Initialize(DataManager.instance.energy.GetCurrentExercises(), 0.0f, DataManager.instance.energy.exercisesToLevelUp, true);
            minigameInProgress = true;
            InputManager.instance.RegisterInputAction(InputManager.inputs.UI.TapClick, increaseBar);

            if (DataManager.instance.db.Badges.HasBadge(BadgeType.Fitness))
                TimeManager.instance.TimeScale = ETimeScale.X10;

            exerciseTimer = 0.0f;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            tooltip.HideTooltip();
            InputManager.instance.RemoveInputAction(InputManager.inputs.UI.TapClick, increaseBar);
        }

        /// <summary>
        /// Draining uses deltaTime: with the default speed 0.15, a bar at the starting 0.35 empties
        /// in about 2.3 seconds without taps.
        /// </summary>
        private void Update()
        {
            if (minigameInProgress)
            {
                if (thresholdReached)
                    exerciseBarValue -= Mathf.Clamp(exerciseDecreaseSpeed * Time.deltaTime, 0, 1);

                if (thresholdReached && exerciseBarValue <= 0)
                    CompleteExercise(false);
            }
            else
            {
                // The null check lets EndMinigame start only once, though Update keeps running
                // afterwards.
                if (endCoroutine == null)
                    endCoroutine = StartCoroutine(EndMinigame());
            }

            if (tooltip != null)
                tooltip.SetExerciseValue(exerciseBarValue);

            exerciseTimer += Time.deltaTime;
        }

        /// <summary>
        /// With the defaults, the first tap takes the bar from 0.35 to 0.40, past 0.1, so draining
        /// starts. About 13 more taps with no drain reach 1. The clamp turns any overshoot into
        /// exactly 1 so the equality test can succeed.
        /// </summary>
        void increaseBar(InputAction.CallbackContext context)
        {
            if (tooltip != null)
                tooltip.ActivePulse();

            if (minigameInProgress)
            {
                exerciseBarValue += exerciseIncreaseSpeed;
                exerciseBarValue = Mathf.Clamp(exerciseBarValue, 0, 1);

                if (exerciseBarValue >= valueToStartMinigame)
                    thresholdReached = true;

                if (exerciseBarValue == 1)
                    CompleteExercise(true);
            }
        }

        public void OnEndDayDie()
        {
            GameStateManager.instance.ChangeGameState("GameStatePlayAnimFaint");
        }

        /// <summary>
        /// Cancel is ignored while exerciseTimer is still 0, before the first Update has run.
        /// </summary>
        protected override void OnCancel(InputAction.CallbackContext context)
        {
            if (exerciseTimer > 0.0f)
            {
                base.OnCancel(context);
            }
        }

        /// <summary>
        /// The minigameInProgress check makes a second call do nothing. Input stays paused until
        /// EndMinigame restores it, and the result goes to analytics as 1 for success or 0 for
        /// failure.
        /// </summary>
        void CompleteExercise(bool success)
        {
            if (minigameInProgress)
            {
                minigameInProgress = false;
                exerciseSucceeded = success;

                InputManager.instance.PauseInputs();
                if (success)
                {
                    if (miniGameExerciseFinishedSuccess != null)
                        miniGameExerciseFinishedSuccess.Broadcast();

                    if (tooltip != null)
                    {
                        tooltip.AddCompletedExercise();
                        DataManager.instance.energy.SetNewExerciseNumber(tooltip.GetCompletedExercises);
                    }

                    DataManager.instance.energy.CheckIfEnergyHasToLevelUp();

                    if (currentTrend != TrendName.None)
                    {
                        DataManager.instance.trends.ShowTrendActivePoint(currentTrend, false, false);
                    }
                }
                AnalyticsTracker.TrackEvent(AnalyticsCategoty.Features, "Minigames", "Gym", success ? 1 : 0);
            }
        }
        /// <summary>
        /// Uses exerciseSucceeded, which CompleteExercise sets before Update can start this
        /// coroutine.
        /// </summary>
        IEnumerator EndMinigame()
        {
            if (exerciseSucceeded)
            {
                tooltip.ActiveAdd();
                Instantiate(addPointEffect, tooltip.transform);
            }

            yield return Yielder.Seconds(1.0f, "UIExercise");

            tooltip.HideTooltip();

            InputManager.instance.RestoreInputs();

            GameStateManager.instance.ChangeGameState("GameStateIdle");

        }
    }
}
