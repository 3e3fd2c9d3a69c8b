/*
 * Runs a repeat-the-sequence dance minigame in which the player must copy a growing list of arrow
 * directions, with timings and results taken from the GameStateUIBeachDanceGame passed to
 * StartGame. Control moves through chained coroutines: ShowNextRound shows the round title,
 * ShowActions plays the stored sequence plus one new random arrow, and ShowPlayerTurn enables
 * D-pad input and starts a countdown. Each press goes to RegistrerPlayerAction, which checks it
 * against the same index of the sequence. A wrong press or timeout ends the game as lost, and a
 * full correct copy leads either to the next round or to a win. After a win or loss, OnFinishGame
 * returns the player to walking and launches a dialogue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using MelroTia.Dialogues;

namespace MelroTia.UI
{
    public class UIBeachDanceGame : UIScreen
    {
        /// <summary>
        /// Ties a direction to its on-screen image and its hit and miss effects. Images are looked
        /// up by type, but effects are read by list index, so the inspector list has to follow the
        /// ArrowType order.
        /// </summary>
        [Serializable]
        public struct Arrow
        {
            public ArrowType type;
            public Image image;
            public GameObject goodEffect;
            public GameObject badEffect;
        }

        /// <summary>
        /// MAX is not a direction. It is the exclusive upper bound passed to Random.Range, so only
        /// UP to RIGHT are ever generated.
        /// </summary>
        public enum ArrowType
        {
            UP,
            DOWN,
            LEFT,
            RIGHT,
            MAX
        }

        [SerializeField] private Slider timeSlider   = null;
        [SerializeField] private Image  dpadImage    = null;
        [SerializeField] private List<Arrow>  arrows = new List<Arrow>();

        [SerializeField] TMPro.TextMeshProUGUI roundText     = null;
        [SerializeField] TMPro.TextMeshProUGUI yourTurnText = null;

        [SerializeField] private UICommonShortcuts m_shortcutsPanel;
        [SerializeField] private UnityEngine.GameObject tutorialPanel;

        private GameStateUIBeachDanceGame gameState;

        /// <summary>
        /// The sequence to copy. It is cleared only in StartGame, so it keeps its earlier entries
        /// and grows by one each round.
        /// </summary>
        private List<ArrowType> actions = new List<ArrowType>();
        /// <summary>
        /// What the player has pressed this turn. ShowActions clears it before each replay.
        /// </summary>
        private List<ArrowType> playerActions = new List<ArrowType>();
        
        private int currentRound = 0;

        /// <summary>
        /// The arrow currently lit and the coroutine that will hide it. Both are null while nothing
        /// is shown, and ShowActions polls currentArrow to know when the last arrow is gone.
        /// </summary>
        private Image       currentArrow = null;
        private Coroutine   currentArrowCoroutine = null;
        private Coroutine   timerCoroutine = null;

        /// <summary>
        /// Set to 1 in CloseTutorialPanel once the player dismisses the tutorial.
        /// </summary>
        private const string DancingTutorialSeenVariable = "Dancing_Challenge_tutorial_seen";

        #region Mobile

        [Header("Mobile")]
        public GameObject mobileDragGO;
        public ArrowDragController mobileArrowController;

        #endregion
        
        /// <summary>
        /// Resets the sequence and round counter, so a restarted game begins at round 1 with a
        /// fresh sequence.
        /// </summary>
        public void StartGame(GameStateUIBeachDanceGame gameState)
        {
            this.gameState = gameState;
            actions.Clear();
            currentRound = 0;
            mobileDragGO.SetActive(false);
           
            StartCoroutine(ShowNextRound());
        }

        /// <summary>
        /// Waits 1.5 seconds, then shows the tutorial panel with a continue shortcut whose callback
        /// closes it.
        /// </summary>
        private void ShowTutorial()
        {
            StartCoroutine(Utils.DelayedFunction((() =>
            {
                tutorialPanel.SetActive(true);
                m_shortcutsPanel.ShowShortcut(InputManager.inputs.UI.TapClick,LocaleManager.getLiteral("_ui_shortcuts_continue"), () =>
                {
                    CloseTutorialPanel();
                }, true);
            }), 1.5f));
        }
        private bool inputActivated = false;

        /// <summary>
        /// Besides hiding the panel, this marks the tutorial as seen and starts the first round, so
        /// the round flow continues from here when the tutorial is shown.
        /// </summary>
        private void CloseTutorialPanel()
        {
            tutorialPanel.SetActive(false);
            m_shortcutsPanel.ClearAll();
            ManagerSingleton<DataManager>.instance.db.Variable.SetVariable(DancingTutorialSeenVariable, 1);
            StartCoroutine(ShowNextRound());
        }

        /// <summary>
        /// Increments the round before displaying it, so the first call shows round 1. The slider
        /// is hidden until the player's turn.
        /// </summary>
        private IEnumerator ShowNextRound()
        {
            yield return Yielder.RealSeconds(1.0f, "UIBeachDanceGame");
            currentRound++;
            roundText.text = LocaleManager.getLiteral("_ui_common_round") + " " + currentRound;
            roundText.gameObject.SetActive(true);
            dpadImage.gameObject.SetActive(true);

            timeSlider.gameObject.SetActive(false);
            
            yield return Yielder.RealSeconds(gameState.roundTitleTime, "UIBeachDanceGame");
            roundText.gameObject.SetActive(false);
            yield return Yielder.RealSeconds(0.5f, "UIBeachDanceGame");
            StartCoroutine(ShowActions());
        }

        private IEnumerator ShowAction(ArrowType type)
        {
            // The image is found by matching type, while the effects below use the enum value as
            // an index. Both effects are reset so feedback from a previous press doesn't stay on
            // this arrow.
            currentArrow = arrows.Find(arrow => arrow.type == type).image;
            currentArrow.gameObject.SetActive(true);
            
            arrows[(int)type].badEffect.SetActive(false);
            arrows[(int)type].goodEffect.SetActive(false);
            yield return Yielder.Seconds(gameState.timeDpadFocusedButton, "UIBeachDanceGame");
            currentArrow.gameObject.SetActive(false);
            
            currentArrow = null;
            currentArrowCoroutine = null;
        }

        /// <summary>
        /// Ziggy dances while the sequence plays and stops only after the last arrow has been
        /// hidden.
        /// </summary>
        private IEnumerator ShowActions()
        {
            gameState.StartDanceZiggy();
            // With initialSequenceButtonActions = 3, round 1 shows 3 arrows, round 2 shows 4, and
            // round 3 shows 5.
            int totalNumbers = gameState.initialSequenceButtonActions + currentRound - 1;
            playerActions.Clear();
            
            for(int i = 0; i < totalNumbers; ++i)
            {
                ArrowType type = ArrowType.DOWN;
               
                // Indexes past the stored sequence get a new random direction. Earlier indexes
                // replay the same arrows as before, so each round adds exactly one new arrow.
                if(i > actions.Count - 1)
                {
                    type = (ArrowType)UnityEngine.Random.Range(0, (int)ArrowType.MAX);
                    actions.Add(type);
                }
                else
                {
                    type = actions[i];
                }
                

                // Each direction has its own sound: UP plays hit_2, DOWN hit_4, LEFT hit_6 and
                // RIGHT hit_8. RegistrerPlayerAction uses the same mapping for correct presses.
                ManagerSingleton<SoundManager>.instance.PlaySound("streaming_hit_" + (((int)type + 1) * 2));
                
                CallShowAction(type);

                // Each step waits half a second longer than an arrow stays lit, leaving a gap
                // between arrows.
                yield return Yielder.RealSeconds(gameState.timeDpadFocusedButton + 0.5f, "UIBeachDanceGame");
            }

            // Waits for the final arrow's hide coroutine to clear currentArrow before the player's
            // turn starts.
            while (currentArrow != null)
            {
                yield return null;
            }
            
            gameState.StopDanceZiggy();
            StartCoroutine(ShowPlayerTurn());

        }

        /// <summary>
        /// Only one arrow can be lit at a time. Any arrow still showing is hidden at once, and its
        /// coroutine is stopped, before the new one starts.
        /// </summary>
        private void CallShowAction(ArrowType type)
        {
            if (currentArrowCoroutine != null)
            {
                ForceDisableCurrentArrow();           
            }
            currentArrowCoroutine = StartCoroutine(ShowAction(type));
        }

        
        /// <summary>
        /// Input stays off while the "your turn" title is shown and is enabled only afterwards,
        /// together with the countdown.
        /// </summary>
        private IEnumerator ShowPlayerTurn()
        {
            yourTurnText.gameObject.SetActive(true);
            timeSlider.value = 0;
            timeSlider.gameObject.SetActive(true);
            yield return Yielder.RealSeconds(gameState.playerTurnTitleTime, "UIBeachDanceGame");
            yourTurnText.gameObject.SetActive(false);
            ActivateInputs();
            timerCoroutine = StartCoroutine(StartTimer());
            gameState.StartDancePlayer();

        }

        /// <summary>
        /// Measures elapsed real time, so time scaling does not affect it. The limit covers the
        /// whole answer, not each press.
        /// </summary>
        private IEnumerator StartTimer()
        {
            float startTime = Time.realtimeSinceStartup;
            while(true)
            {
                float currentTime = Time.realtimeSinceStartup - startTime;
                if(currentTime >= gameState.timeToAnswer)
                {
                    timeSlider.value = 1.0f;
                    OnGameLost();
                    break;
                }
                // Fills the slider in proportion to elapsed time. For example, with timeToAnswer =
                // 10, after 2.5 seconds the value is 0.25.
                timeSlider.value = currentTime / gameState.timeToAnswer;
                yield return null;
            }
        }

        /// <summary>
        /// Echoes the press by lighting that arrow, then compares it with the sequence entry at the
        /// same position.
        /// </summary>
        private void RegistrerPlayerAction(ArrowType type)
        {
            playerActions.Add(type);
            CallShowAction(type);
            // With actions = [UP, LEFT] and the first press being LEFT, index 0 holds UP, so the
            // game is lost at once.
            if (type != actions[playerActions.Count - 1])
            {
                ManagerSingleton<SoundManager>.instance.PlaySound("streaming_error");
                OnGameLost();
                arrows[(int)type].badEffect.SetActive(true);
                return;
            }
            ManagerSingleton<SoundManager>.instance.PlaySound("streaming_hit_" + (((int)type + 1) * 2));
            arrows[(int)type].goodEffect.SetActive(true);
            // The round is won only once as many correct presses as sequence entries have been
            // made. Each press was already checked in order.
            if (playerActions.Count == actions.Count)
            {
                OnRoundWon();
            }
           
        }

        /// <summary>
        /// Waits 2 seconds so the result animations can play. The player is then anchored and
        /// restored to walking, and the dialogue launches only in that restore callback.
        /// </summary>
        private IEnumerator OnFinishGame(DialogueGraph dialogue)
        {
            yield return Yielder.RealSeconds(2.0f, "UIBeachDanceGame");
            ManagerSingleton<PlayerManager>.instance.CharacterBase.isAnchored = true;
            ManagerSingleton<PlayerManager>.instance.RestoreFromPosAnchorToWalking(() =>
            { 
            GameStateDialogue.LaunchDialogue(dialogue, YoutuberID.Ziggy, true);
            }, false);
            
        }
        
        /// <summary>
        /// Turns input and the timer off before anything else, so no further presses are registered
        /// after a loss. Analytics records 0 for a loss and 1 for a win.
        /// </summary>
        private void OnGameLost()
        {
            DesactivateInput();
            gameState.PlayLostAnimations();
            StartCoroutine(OnFinishGame(gameState.dialogueOnGameLost));
            AnalyticsTracker.TrackEvent(AnalyticsCategoty.Features, "Minigame", "Dance", 0);
        }

        private void OnRoundWon()
        {
            DesactivateInput();
            // The win threshold adds TimeManager's Time.Year to initialRounds. With initialRounds
            // = 3 and Year = 1, the game is won when round 4 is completed.
            if (currentRound >= gameState.initialRounds + ManagerSingleton<TimeManager>.instance.Time.Year)
            {
                OnGameWon();
            }
            else
            {
                gameState.StopDancePlayer();
                StartCoroutine(ShowNextRound());
            }
        }

        private void OnGameWon()
        {
            gameState.PlayWonAnimations();
            StartCoroutine(OnFinishGame(gameState.dialogueOnGameWon));
            gameState.UnlockTrend();
            AnalyticsTracker.TrackEvent(AnalyticsCategoty.Features, "Minigame", "Dance", 1);
        }

        /// <summary>
        /// Registers the four D-pad handlers. DesactivateInput removes the same four with matching
        /// arguments, so the two calls must stay paired.
        /// </summary>
        private void ActivateInputs()
        {
            inputActivated = true;
                ManagerSingleton<InputManager>.instance.RegisterInputAction(InputManager.inputs.UI.DPadDown, OnDPadDown, true);
                ManagerSingleton<InputManager>.instance.RegisterInputAction(InputManager.inputs.UI.DpadRight, OnDPadRight, true);
                ManagerSingleton<InputManager>.instance.RegisterInputAction(InputManager.inputs.UI.DPadLeft, OnDPadLeft, true);
                ManagerSingleton<InputManager>.instance.RegisterInputAction(InputManager.inputs.UI.DPAdUp, OnDPadUp, true);
        }

        /// <summary>
        /// Also stops the answer countdown, so a timeout can't fire after the turn has ended.
        /// </summary>
        private void DesactivateInput()
        {
            inputActivated = false;
            StopCoroutine(timerCoroutine);
                ManagerSingleton<InputManager>.instance.RemoveInputAction(InputManager.inputs.UI.DPadDown, OnDPadDown, true);
                ManagerSingleton<InputManager>.instance.RemoveInputAction(InputManager.inputs.UI.DpadRight, OnDPadRight, true);
                ManagerSingleton<InputManager>.instance.RemoveInputAction(InputManager.inputs.UI.DPadLeft, OnDPadLeft, true);
                ManagerSingleton<InputManager>.instance.RemoveInputAction(InputManager.inputs.UI.DPAdUp, OnDPadUp, true);
        }

        /// <summary>
        /// Maps a direction action to an arrow, but only while the inputActivated flag set by
        /// ActivateInputs is true.
        /// </summary>
        private void OnArrowDragged(InputAction action)
        {
            if (inputActivated)
            {
                if (action == InputManager.inputs.UI.DPAdUp)
                    RegistrerPlayerAction(ArrowType.UP);
                else if (action == InputManager.inputs.UI.DPadDown)
                    RegistrerPlayerAction(ArrowType.DOWN);
                else if (action == InputManager.inputs.UI.DPadLeft)
                    RegistrerPlayerAction(ArrowType.LEFT);
                else if (action == InputManager.inputs.UI.DpadRight)
                    RegistrerPlayerAction(ArrowType.RIGHT);
                
            }
        }

        /// <summary>
        /// ReadValueAsButton is true only while pressed, so release callbacks don't register a
        /// second action. The other three handlers work the same way.
        /// </summary>
        private void OnDPadDown(UnityEngine.InputSystem.InputAction.CallbackContext obj)
        {
            if (obj.ReadValueAsButton())
            {
                RegistrerPlayerAction(ArrowType.DOWN);
            }
        }

        private void OnDPadUp(UnityEngine.InputSystem.InputAction.CallbackContext obj)
        {
            if (obj.ReadValueAsButton())
            {
                RegistrerPlayerAction(ArrowType.UP);
            }
        }

        private void OnDPadLeft(UnityEngine.InputSystem.InputAction.CallbackContext obj)
        {
            if (obj.ReadValueAsButton())
            {
                RegistrerPlayerAction(ArrowType.LEFT);
            }
        }

        private void OnDPadRight(UnityEngine.InputSystem.InputAction.CallbackContext obj)
        {
            if (obj.ReadValueAsButton())
            {
                RegistrerPlayerAction(ArrowType.RIGHT);
            }
        }

        /// <summary>
        /// Needs a lit arrow. The hide coroutine is stopped first so it can't later clear a newer
        /// arrow's fields.
        /// </summary>
        private void ForceDisableCurrentArrow()
        {
            StopCoroutine(currentArrowCoroutine);
            currentArrow.gameObject.SetActive(false);
            currentArrowCoroutine = null;
            currentArrow = null;
            
        }

        /// <summary>
        /// Hides the slider, D-pad, texts and arrow images. The good and bad effect objects are
        /// left as they are.
        /// </summary>
        public void DesactiveAll()
        {
            timeSlider.gameObject.SetActive(false);
            dpadImage.gameObject.SetActive(false);
            roundText.gameObject.SetActive(false);
            yourTurnText.gameObject.SetActive(false);
            for (int i = 0; i < arrows.Count; i++)
            {
                
                arrows[i].image.gameObject.SetActive(false);
            }

        }

    }
}
