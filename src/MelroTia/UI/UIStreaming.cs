/*
 * Runs the streaming minigame screen. Start reads the current GameStateChannelStream, registers
 * the four direction actions and the tap action so each press is timestamped into currentCombo,
 * and sets up the emoji score panels. It then shows a splash and, 1.2 seconds later, the start
 * countdown, which Update polls until it ends and sets gameStarted. Each new chat log event goes
 * through ShowComment into AddChatLogToQueue, which spawns either a chat line or a pulsation box
 * holding the inputs to press and pushes it into chatTexts, a window of at most seven entries
 * whose entry 0 is the one being answered. While gameStarted is set, Update checks pending presses
 * against that entry's combo every frame and drops presses older than 0.1 seconds; AnswerComment
 * and NotAnsweredComment then move the emoji scores, and once every emoji is complete the stream
 * ends.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;
using Random = UnityEngine.Random;

namespace MelroTia.UI
{
    public class UIStreaming : UIScreen
    {
        /// <summary>
        /// These three lists share one emoji index: emojiScores[i] holds the score for emoji i,
        /// pulsationZones[i] plays its correct or incorrect feedback, and pulsationTracks[i] is
        /// tinted with its color and hidden once it completes. Emoji i is also answered with
        /// streamingDirectionActions[i].
        /// </summary>
        [SerializeField] List<UIEmojiScore> emojiScores;
        [SerializeField] List<UIStreamingPulsationZone> pulsationZones;
        [SerializeField] List<UnityEngine.UI.Image> pulsationTracks;
        
        [Header("Interesting")]
        [SerializeField] TextMeshProUGUI m_numViewersText;
        [SerializeField] UICommonUpdateTextEffect m_updateViewers;
        [SerializeField] UICommonTrendingPanel m_trendPanelTop;
        [SerializeField] TextMeshProUGUI m_startCountdownText;
        [SerializeField] TextMeshProUGUI m_streamTimeLeft;
        [SerializeField] TextMeshProUGUI m_donationsRecievedText;
        [SerializeField] TextMeshProUGUI m_comboBufferText;
        [SerializeField] UnityEngine.GameObject m_comboBufferBox;
        [SerializeField] UnityEngine.UI.Slider m_comboBufferSlider;

        [Header("Chat Panel")]
        [SerializeField] Transform m_chatAnchorPanel;
        [SerializeField] UIStreamingPulsationBox m_pulsationBox;
        /// <summary>
        /// Ids of every chat log handed to ShowComment by the event handler; entries are added and
        /// never removed here.
        /// </summary>
        List<int> commentIdsShown;

        [Header("Chat Answer Panel")]
        [SerializeField] UICommonShortcuts m_shortcutsPanel;

        [Header("Comment preview")]
        [SerializeField] UIStreamingChatText m_chatText_Preview;
        [SerializeField] GameObject tutorialPanel;

        StreamingManager streamingManager;
        GameStateChannelStream gameStateStream;

        bool showCountdown = false;
        [HideInInspector]
        public bool gameStarted = false;

        /// <summary>
        /// Counter that interleaves chat lines among pulsation boxes; -100 means a new interval is
        /// rolled on the next comment (see AddChatLogToQueue).
        /// </summary>
        int showNextComment = -100;

        /// <summary>
        /// One press: the action that fired and the Time.time at which it was recorded, so
        /// CheckCurrentCombo can drop presses older than 0.1 seconds.
        /// </summary>
        struct Combo
        {
            public InputAction action;
            public float time;
        }

        /// <summary>
        /// currentCombo holds presses that have not yet expired; correctCombo is the input list of
        /// chatTexts[0], or null when that slot holds a chat line.
        /// </summary>
        List<Combo> currentCombo;
        List<InputAction> correctCombo;

        /// <summary>
        /// Passed to SetName for chat lines; it starts at a random value from 0 to 999 and rises by
        /// one per comment.
        /// </summary>
        int chatIndex;

        /// <summary>
        /// Last values shown, used to compute the "+n" and "-n" popups; they start at 0, so the
        /// first update pops the full amount.
        /// </summary>
        private int oldViewers;
        private int oldDonations;
        private int oldCombo;

        /// <summary>
        /// Key stored as 1 in the variable database once the tutorial panel is closed.
        /// </summary>
        private const string TutorialSeenVariable = "streaming_tutorial_seen";

        [Header("StreamersSlider")] 
        [SerializeField] public ActiveStreamersSlider activeStreamers;
        
        private TimeManager.TimerData timer;

        [Header("Mobile")] 
        [SerializeField] private GameObject dragCanvasGO;
        [SerializeField] private ArrowDragController mobileSwipeController;
        [SerializeField] private CircleDrawer mobileCircleDrawerController;
        
        /// <summary>
        /// Index of the last queued pattern, so AddNewPattern does not pick the same one twice in a
        /// row.
        /// </summary>
        private int lastPatternIndex = -1;
	    private List<InputsPattern> patterns;
        /// <summary>
        /// Queue of pattern inputs handed out one per pattern box; Start fills it with two
        /// patterns.
        /// </summary>
        private List<InputAction> NextActions;
        /// <summary>
        /// Sliding window aligned with the children of m_chatAnchorPanel: a pulsation box for each
        /// combo entry, or null for a chat line. It is capped at seven, and entry 0 is judged only
        /// when the window is full.
        /// </summary>
        private List<UIStreamingPulsationBox> chatTexts;
        
        /// <summary>
        /// Unregisters UpdateCombo from the same five actions that CreateStreamingActions
        /// registered, skipping this when InputManager.get is already null, then clears any
        /// shortcut prompt.
        /// </summary>
        protected override void OnDisable()
        {
            for (int i = 0; i < StreamingActions.Count; i++)
            {
                if (InputManager.get != null)
                    InputManager.get.RemoveInputAction(StreamingActions[i], UpdateCombo);
            }
            m_shortcutsPanel.ClearAll();
            base.OnDisable();
        }

        void Start()
        {
	        currentCombo = new List<Combo>();
            chatTexts = new List<UIStreamingPulsationBox>();
            gameStateStream = GameStateManager.get.currentState as GameStateChannelStream;
            streamingManager = DataManager.get.streaming;
            commentIdsShown = new List<int>();
            // Patterns must be loaded and NextActions created before AddNewPattern runs; calling
            // it twice keeps two patterns queued ahead.
            patterns = gameStateStream.TranscribePatterns();
            NextActions = new List<InputAction>();

            AddNewPattern();
            AddNewPattern();

            showCountdown = false;
            gameStarted = false;
            m_trendPanelTop.AddTrends(gameStateStream.streamTrends);

            // update viewers text
            m_numViewersText.text = LocaleManager.formatNumber(gameStateStream.GetCurrentViewers());

            // donations recieved
            m_donationsRecievedText.text = "0";

            // Must run before any comment arrives, because GetRandomCombo, GetInputIndex and
            // GetNextInputIndex read the lists it builds.
            CreateStreamingActions();

            chatIndex = Random.Range(0, 1000);

            // streamers until next level bar
            activeStreamers.GenerateStreamerBoxes();
            activeStreamers.UpdateStreamers();
            UpdateStreamersAlarm();

            // hide combobox
            m_comboBufferBox.SetActive(false);
            // Only as many emojis as there are score slots get set up; an emoji amount without a
            // slot is skipped, and a slot without a track stays untinted.
            var screenplayLevel = gameStateStream.GetScreenplay().GetScreenplayLevel();
            for (int i = 0; i < screenplayLevel.emojisAmount.Length; i++)
            {
	            if (i < emojiScores.Count)
	            {
		            emojiScores[i].Setup(new EmojiScoreState(screenplayLevel.emojisAmount[i]));
		            if (i < pulsationTracks.Count)
		            {
			            pulsationTracks[i].color = screenplayLevel.emojisAmount[i].emoji.color;
		            }
	            }
            }
	        
            ShowSplash();
        }
        
        /// <summary>
        /// Shows the tutorial after a 1.5 second delay; the tap shortcut calls CloseTutorialPanel,
        /// which marks the tutorial as seen and continues to the splash.
        /// </summary>
        void ShowTutorial()
        {
	        StartCoroutine(Utils.DelayedFunction(() =>
	        {
		        tutorialPanel.SetActive(true);
	        
		        m_shortcutsPanel.ShowShortcut(InputManager.inputs.UI.TapClick,
			        LocaleManager.getLiteral("_ui_shortcuts_continue"), CloseTutorialPanel);
	        }, 1.5f));
        }

        void CloseTutorialPanel()
        {
	        tutorialPanel.SetActive(false);
	        m_shortcutsPanel.ClearAll();
	        
	        DataManager.get.db.Variable.SetVariable(TutorialSeenVariable, 1);

	        ShowSplash();
        }

        void ShowSplash()
        {
	        // Hides the mobile drag canvas and the countdown text, then calls ShowCountDown after
	        // 1.2 seconds.
	        dragCanvasGO.SetActive(false);
	        
	        m_startCountdownText.gameObject.SetActive(false);
	        StartCoroutine(Utils.DelayedFunction(() =>
	        {
		        ShowCountDown();
            }, 1.2f));
        }

        /// <summary>
        /// Starts the countdown in the game state and sets showCountdown, so Update polls
        /// UpdateStartCountdown each frame.
        /// </summary>
        void ShowCountDown()
        {
	        m_startCountdownText.gameObject.SetActive(true);

	        gameStateStream.StartCountdown();
	        gameStateStream.AddCancelInput();
	        gameStateStream.InitializeViewers();
	        
	        showCountdown = true;
        }

        /// <summary>
        /// Counts completed emojis before stopping, and clears gameStarted so Update stops
        /// evaluating input. It then calls the game state's EndStreaming after a delay equal to the
        /// value PlayEndAnimations returns; that call starts the animations at once, when the
        /// argument is evaluated.
        /// </summary>
        public void EndStreaming(bool allcomplete)
        {
	        int numCompletedEmoji = 0;
	        for (int i = 0; i < emojiScores.Count; i++)
	        {
		        if (emojiScores[i].scoreState.IsComplete())
			        numCompletedEmoji++;
	        }
            
	        gameStarted = false;
	        StartCoroutine(Utils.DelayedFunction(() =>
		        {
			        gameStateStream.EndStreaming(allcomplete, numCompletedEmoji);
		        }, 
		        gameStateStream.PlayEndAnimations(allcomplete)));
		}

        /// <summary>
        /// Shows the multiplier and progress and compares the multiplier with oldCombo. A rise
        /// triggers "up" and the combo animation, a drop triggers "down", and an equal value
        /// changes nothing. E.g. going from x2 to x3 plays "up" and PlayComboAnimation(3).
        /// </summary>
        void UpdateComboBuffer(bool isCorrect)
        {
	        var value = gameStateStream.GetComboBufferMultiplier();
	        m_comboBufferText.text = "x" + value;
	        m_comboBufferSlider.value = gameStateStream.GetComboBufferProgress();

	        if (value > oldCombo)
	        {
		        m_comboBufferBox.GetComponent<Animator>().SetTrigger("up");
		        oldCombo = value;
		        gameStateStream.PlayComboAnimation(value);
	        }
	        else if (value < oldCombo)
	        {
		        m_comboBufferBox.GetComponent<Animator>().SetTrigger("down");
		        oldCombo = value;
	        }
        }

        public void ShowMoneyEffect()
        {
		
        }

        /// <summary>
        /// Polled each frame while showCountdown is set. When the game state reports the countdown
        /// over, it hides the text, stops polling, sets gameStarted, and shows the combo box with
        /// its current value.
        /// </summary>
        void UpdateStartCountdown()
        {
	        m_startCountdownText.text = gameStateStream.GetCoundownPhrase();
            if (gameStateStream.CountdownActive == false)
            {
	            m_startCountdownText.gameObject.SetActive(false);
                showCountdown = false;
                gameStarted = true;
                UpdateComboBuffer(false);
                m_comboBufferBox.SetActive(true);
            }
        }

        public void ShowComment(DB.StreamingChatLog comment, ChatComment commentResponse)
        {
			// Drops pending presses so inputs aimed at the previous entry don't count toward the
			// next one.
			if(correctCombo != null)
            {
				correctCombo.Clear();
				currentCombo.Clear();
			}		
			
			// The oldest entry is judged before the new one is pushed; correctCombo is then read
			// from the new entry 0.
			CheckLastCommentState();
			
            AddChatLogToQueue(comment, commentResponse);		

            timeToRespond = commentResponse.commentDuration;
			if(chatTexts.Count >= 7)
				GetCorrectCombo();
		}

		/// <summary>
		/// With the window full, entry 0 is about to leave, so a pulsation box there that is still
		/// unanswered is marked wrong and penalised.
		/// </summary>
		private void CheckLastCommentState()
		{
			if(chatTexts.Count >= 7 && chatTexts[0] != null && chatTexts[0].IsResponded() == false)
            {
				chatTexts[0].WrongCombo();
				NotAnsweredComment(chatTexts[0]);
			}
		}

		/// <summary>
		/// Takes the combo from entry 0 only once the window holds seven entries. A chat-line slot
		/// (null) sets correctCombo to null, which EvaluateCurrentCombo never reads because it
		/// checks entry 0 for null first.
		/// </summary>
		void GetCorrectCombo()
        {
			if (chatTexts.Count >= 7)
			{
				if (chatTexts[0] != null)
				{
					correctCombo = chatTexts[0].GetCombo();
                }
                else
                {
	                correctCombo = null;
                }
			}
		}

        public void EvaluateCurrentCombo()
        {
            string debugText = "";
            string debugCurrentComboText = "";
            if (chatTexts.Count >= 7)
            {
                if (chatTexts[0] != null)
                {
	                // Tells the game state whether the entry being answered came from a pattern.
	                if (chatTexts[0].patternInput)
	                {
		                gameStateStream.StartUsingPattern();
	                }
	                else
	                {
		                gameStateStream.StopUsingPattern();
	                }
                    // Judging waits until at least one press is pending and the entry has not been
                    // answered yet.
                    if (!chatTexts[0].IsResponded() && correctCombo.Count > 0 && currentCombo.Count > 0)
                    {
                        for (int i = 0; i < correctCombo.Count; i++)
                        {
                            debugText += correctCombo[i].name + " - ";
                        }
                        for (int i = 0; i < currentCombo.Count; i++)
                        {
                            debugCurrentComboText += currentCombo[i].action.name + " - ";
                        }

                        // Any press whose action name is absent from the correct combo fails the
                        // entry at once, even if the right inputs were also pressed.
                        if (currentCombo.Exists(x => correctCombo.Exists(y => y.name.CompareTo(x.action.name) == 0) == false))
                        {
                            chatTexts[0].WrongCombo();
                            AnswerComment(false, chatTexts[0]);
                            return;
                        }

                        // Counts correct actions matched by name to a pending press; a press
                        // already counted is not added again. E.g. correct [Left, Tap] with
                        // pending [Left, Tap] gives 2 matches, which is enough, while only [Left]
                        // pending gives 1 and the entry stays open. Because CheckCurrentCombo
                        // drops presses after 0.1 seconds, both presses of a two-input combo must
                        // come within about that time.
                        int combos = correctCombo.Count;
                        List<InputAction> matchingActions = new List<InputAction>();
                        for (int i = 0; i < combos; i++)
                        {
                            for (int j = 0; j < currentCombo.Count; j++)
                            {
                                Predicate<InputAction> isCurrentAction = x => x == currentCombo[j].action;
                                if (correctCombo[i].name.CompareTo(currentCombo[j].action.name) == 0)
                                {
                                    if (matchingActions.Exists(isCurrentAction))
                                        break;
                                    matchingActions.Add(currentCombo[j].action);
                                    break;
                                }
                            }
                        }

                        if (matchingActions.Count >= combos && chatTexts[0] != null) 
                        {
                            AnswerComment(true, chatTexts[0]);
                            chatTexts[0].CorrectCombo();
                        }
                    }
                }
            }
        }
        
        void AddChatLogToQueue(DB.StreamingChatLog chatlog, ChatComment chatComment)
        {
            // On the first call, or after a chat-line run, this rolls an interval of 6 to 15
            // (Range's int maximum is exclusive). With 6, the decremented values 5 to 1 give five
            // pulsation boxes. The values 0, -1 and -2 then give three chat-line slots, where 0
            // and -2 are hidden spacers and only -1 shows the comment. At -2 the counter resets to
            // -100, so the next call rolls again.
            if (showNextComment < -10)
            {
                showNextComment = Random.Range(6, 16);
            }
            showNextComment--;
            if (showNextComment <= 0)
            {
	            var chatText = Instantiate(m_chatText_Preview, m_chatAnchorPanel);
	            
                if (showNextComment == 0 || showNextComment == -2)
                {
                    chatText.gameObject.SetActive(true);
                    chatText.Hide();
                }
                else
                {
                    chatText.gameObject.SetActive(true);
                    chatText.SetName(chatIndex);
                    chatText.SetComment(chatlog);
                    chatText.Show();
                }

                if (showNextComment == -2)
                {
                    showNextComment = -100;
                }
                
	            // Chat lines take a null slot in chatTexts so the window stays aligned with the
	            // panel's children.
	            chatTexts.Add(null);
            }
            else
            {
	            // Once every emoji is complete nothing is added, and IsEveryEmojiCompleted also
	            // clears gameStarted.
	            if (!IsEveryEmojiCompleted())
	            {
		            var pulsationBox = Instantiate(m_pulsationBox, m_chatAnchorPanel);
	            
		            // A countdown of 0 starts a new run of random inputs, whose length is rolled
		            // from the streaming settings. E.g. Min 3 and Max 6 give 3 to 5 random boxes
		            // before the next pattern.
		            if (nextPatternCountdown == 0)
		            {
			            nextPatternCountdown = UnityEngine.Random.Range(streamingManager.MinRandomInputBeforeNextPattern, streamingManager.MaxRandomInputBeforeNextPattern);
			            lastPatternCountdown = nextPatternCountdown;
		            }

		            int index = 0;
		            if (!usingPattern)
		            {
			            Debug.Log("RANDOM INPUT");
			            index = GetNextInputIndex();
			            // Bad comments, which carry a donation, need the direction plus a tap;
			            // other comments need the direction alone.
			            if (chatComment.type == ChatLogType.Bad)
			            {
				            pulsationBox.SetCombo(GetRandomCombo(index, true), index, chatComment.donation,
					            emojiScores[index].scoreState.Emoji.color);
			            }
			            else
			            {
				            pulsationBox.SetCombo(GetRandomCombo(index), index, chatComment.donation,
					            emojiScores[index].scoreState.Emoji.color);
			            }
			            nextPatternCountdown--;
		            }
		            else
		            {
			            Debug.Log("PATERN INPUT");
			            // Pattern entries take the next queued action. The emoji index is the
			            // action's position among the directions, or 0 when it is not a direction.
			            var action = GetNextAction();
			            index = GetInputIndex(action[0]);
			            pulsationBox.SetCombo(action, index, chatComment.donation,
				            emojiScores[index].scoreState.Emoji.color, true);
			            // When the pattern allowance runs out the mode returns to random;
			            // nextPatternCountdown is then 0, so the next box rolls a fresh countdown.
			            patternInputsLeft--;
			            if (patternInputsLeft <= 0)
			            {
				            usingPattern = false;
				            gameStateStream.StopUsingPattern();
			            }
		            }

		            // Switches to pattern mode after the random run; the next
		            // numberOfInputsInAPattern boxes take queued pattern inputs.
		            if (nextPatternCountdown <= 0 && !usingPattern)
		            {
			            usingPattern = true;
			            patternInputsLeft = streamingManager.numberOfInputsInAPattern;
			            gameStateStream.StartUsingPattern();
		            }
		            chatTexts.Add(pulsationBox);
	            }
            }
            // Keeps at most seven entries; the dropped entry was already judged by
            // CheckLastCommentState.
            if(chatTexts.Count > 7)
				chatTexts.RemoveAt(0);
		
            chatIndex++;

            // Children are in creation order, newest last. With eight children, the child at
            // childCount - 7 is the oldest still visible; if it is a chat line it is hidden and
            // the streak resets. The child at childCount - 8 is destroyed, which Unity does at the
            // end of the frame, so the panel is back to seven by the next comment.
            if (m_chatAnchorPanel.childCount > 7)
            {
	            var expiringChild = m_chatAnchorPanel.GetChild(m_chatAnchorPanel.childCount - 7);
	            if (expiringChild != null && expiringChild.GetComponent<UIStreamingChatText>() != null)
	            {
		            expiringChild.gameObject.SetActive(false);
		            gameStateStream.ResetStreak();
	            }

	            var oldestChild = m_chatAnchorPanel.GetChild(m_chatAnchorPanel.childCount - 8);
	            if (oldestChild != null)
	            {
		            Destroy(oldestChild.gameObject);
	            }
            }
        }
        
        /// <summary>
        /// Penalty for an unanswered box: unless the emoji is already complete, it loses
        /// CommentFailEmojisBase percent of its current amount, rounded. E.g. 20 current with a
        /// base of 25 gives RoundToInt(-5.0) = -5.
        /// </summary>
        void NotAnsweredComment(UIStreamingPulsationBox pulsation)
        {
	        gameStateStream.CommmentNotAnswered();
	        var emojiScore = emojiScores[pulsation.emojiIndex].scoreState;
	        if(!emojiScore.IsComplete())
		        emojiScore.AddEmoji(emojiScore.Emoji, Mathf.RoundToInt((-emojiScore.CurrentAmount) * DataManager.get.streaming.CommentFailEmojisBase / 100.0f));
	        
	        UpdateComboBuffer(false);
        }
        
        void AnswerComment(bool correct, UIStreamingPulsationBox pulsation)
        {
	        // Adds the combo multiplier to the box's emoji, and also to its second emoji when
	        // emojiIndex2 is 0 or more; tracks whose emoji completes are hidden.
	        if (correct)
	        {
		        if (pulsation.donationAmount != 0)
		        {
			        gameStateStream.RecieveDonation(pulsation.donationAmount);
		        }

		        gameStateStream.CorrectAnswer();

		        int multiplier = gameStateStream.GetComboBufferMultiplier();
		        emojiScores[pulsation.emojiIndex].scoreState.AddEmoji(emojiScores[pulsation.emojiIndex].scoreState.Emoji, multiplier);
		        pulsationZones[pulsation.emojiIndex].ShowCorrect();

		        if (emojiScores[pulsation.emojiIndex].scoreState.IsComplete())
		        {
			        pulsationTracks[pulsation.emojiIndex].gameObject.SetActive(false);
		        }

		        if (pulsation.emojiIndex2 >= 0)
		        {
			        emojiScores[pulsation.emojiIndex2].scoreState.AddEmoji(emojiScores[pulsation.emojiIndex2].scoreState.Emoji, multiplier);
			        pulsationZones[pulsation.emojiIndex2].ShowCorrect();
			        
			        if (emojiScores[pulsation.emojiIndex2].scoreState.IsComplete())
			        {
				        pulsationTracks[pulsation.emojiIndex2].gameObject.SetActive(false);
			        }
		        }

		        // Ends the stream once every emoji is complete; EndStreaming only schedules a
		        // delayed call, so the combo buffer below still updates.
		        bool allDone = true;
		        for (int i = 0; i < emojiScores.Count; i++)
		        {
			        if (!emojiScores[i].scoreState.IsComplete())
			        {
				        allDone = false;
			        }
		        }

		        if (allDone)
		        {
			        EndStreaming(true);
		        }
		        
		        UpdateComboBuffer(true);
	        }
	        else
	        {
		        // Wrong answers apply the same percentage penalty as NotAnsweredComment, but only
		        // to the first emoji, and show incorrect feedback on both zones.
		        var emojiScore = emojiScores[pulsation.emojiIndex].scoreState;
		        if(!emojiScore.IsComplete())
			        emojiScore.AddEmoji(emojiScore.Emoji, Mathf.RoundToInt((-emojiScore.CurrentAmount) * DataManager.get.streaming.CommentFailEmojisBase / 100.0f));
		        
		        pulsationZones[pulsation.emojiIndex].ShowIncorrect();

		        if (pulsation.emojiIndex2 >= 0)
		        {
			        pulsationZones[pulsation.emojiIndex2].ShowIncorrect();
		        }
		        
		        gameStateStream.WrongAnswer();
		        UpdateComboBuffer(false);
	        }
        }

        void Update()
        {
	        // Countdown polling runs before the game block, so the frame that ends the countdown
	        // already evaluates input. EvaluateCurrentCombo runs before CheckCurrentCombo, so each
	        // press is judged at least once before it can expire.
	        if (showCountdown)
	        {
		        UpdateStartCountdown();
	        }
	        
	        if (gameStarted)
	        {
		        OnUpdateDonations();

				EvaluateCurrentCombo();
				CheckCurrentCombo();
			}
        }
        
        /// <summary>
        /// Polled each frame; a popup spawns only when the total changed since the last call. E.g.
        /// going from 150 to 200 shows "+50", formatted by LocaleManager.
        /// </summary>
        public void OnUpdateDonations()
        {
	        int recievedDonations = gameStateStream.GetTotalDonationsRecieved();
	        m_donationsRecievedText.text = LocaleManager.formatNumber(recievedDonations);
	        if (recievedDonations > oldDonations)
	        {
		        Instantiate(m_updateViewers, m_donationsRecievedText.transform).ShowText("+" + LocaleManager.formatNumber(recievedDonations - oldDonations), true);
		        oldDonations = recievedDonations;
	        }
	        else if (recievedDonations < oldDonations)
	        {
		        Instantiate(m_updateViewers, m_donationsRecievedText.transform).ShowText("-" + LocaleManager.formatNumber(oldDonations - recievedDonations), false);
		        oldDonations = recievedDonations;
	        }
        }

        /// <summary>
        /// Event handler that gives the same delta popup for viewers, then passes the viewer count
        /// to the streamers slider and refreshes it.
        /// </summary>
        public void OnUpdateViewers(GameEventData eventData)
        {
	        var currentViewers = gameStateStream.GetCurrentViewers();
	        m_numViewersText.text = LocaleManager.formatNumber(currentViewers);
	        
	        if (currentViewers > oldViewers)
	        {
		        Instantiate(m_updateViewers, m_numViewersText.transform).ShowText("+" + LocaleManager.formatNumber(currentViewers - oldViewers), true);
		        oldViewers = currentViewers;
	        }
	        else if (currentViewers < oldViewers)
	        {
		        Instantiate(m_updateViewers, m_numViewersText.transform).ShowText("-" + LocaleManager.formatNumber(oldViewers - currentViewers), false);
		        oldViewers = currentViewers;
	        }
	        
	        activeStreamers.UpdatePlayerViewers(gameStateStream.GetCurrentViewers());
	        activeStreamers.UpdateStreamers();
        }

        void UpdateStreamTimeLeft()
        {
	        // t is in seconds; e.g. 125 gives "02" and "05", shown as 02:05.
	        var t = gameStateStream.GetStreamTimeLeft();
	        var mm = Mathf.Floor(t / 60.0f).ToString("00");
	        var ss = (t % 60).ToString("00");
	        m_streamTimeLeft.text = mm + ":" + ss;
        }

        /// <summary>
        /// Ignores comments that arrive before the countdown ends or after the stream stops. It
        /// builds the ChatComment from the log type and the game state's comment duration, and sets
        /// a donation only for Bad logs.
        /// </summary>
        public void OnDisplayNewStreamingComment(GameEventData eventData)
        {
	        if (!gameStarted)
	        {
		        return;
	        }
            var log = gameStateStream.GetNextChatLog();
            if (log != null)
            {
                ChatComment comment = new ChatComment(); 
                comment.type = log.type;
                comment.commentDuration = gameStateStream.GetCommentDuration();
                if (log.type == ChatLogType.Bad)
                    comment.donation = gameStateStream.GetNewDonationAmount();

                commentIdsShown.Add(log.id);
                ShowComment(log, comment);
            }
        }
        
        /// <summary>
        /// StreamingActions holds all five actions registered for input. The direction list's order
        /// (Left, Up, Down, Right) sets which direction maps to each emoji index.
        /// </summary>
        List<InputAction> StreamingActions;
        
        List<InputAction> streamingDirectionActions;
        List<InputAction> streamingTapActions;

        /// <summary>
        /// Returns the action's position in the direction list; any other action, such as the tap,
        /// falls back to 0.
        /// </summary>
        int GetInputIndex(InputAction action)
        {
	        for (int i = 0; i < streamingDirectionActions.Count; i++)
	        {
		        if (streamingDirectionActions[i] == action)
			        return i;
	        }

	        return 0;
        }

        void CreateStreamingActions()
        {
            StreamingActions = new List<InputAction>();
            streamingDirectionActions = new List<InputAction>();
            streamingTapActions = new List<InputAction>();

            StreamingActions.Add(InputManager.inputs.UI.DPadLeft);
            StreamingActions.Add(InputManager.inputs.UI.DPAdUp);
            StreamingActions.Add(InputManager.inputs.UI.DPadDown);
            StreamingActions.Add(InputManager.inputs.UI.DpadRight);

            streamingDirectionActions.Add(InputManager.inputs.UI.DPadLeft);
            streamingDirectionActions.Add(InputManager.inputs.UI.DPAdUp);
            streamingDirectionActions.Add(InputManager.inputs.UI.DPadDown);
            streamingDirectionActions.Add(InputManager.inputs.UI.DpadRight);

            StreamingActions.Add(InputManager.inputs.UI.TapClick);
            streamingTapActions.Add(InputManager.inputs.UI.TapClick);
            
            // Each action reports presses through UpdateCombo; OnDisable removes these same
            // registrations.
            for (int i = 0; i < StreamingActions.Count; i++)
            {
	            InputManager.get.RegisterInputAction(StreamingActions[i], UpdateCombo);
            }
        }
        
        /// <summary>
        /// The modulo keeps the index in range: with four directions, index 5 picks DPAdUp. The tap
        /// list has one entry, so the special combo always adds TapClick.
        /// </summary>
        List<InputAction> GetRandomCombo(int index, bool specialCombo = false)
        {
            List<InputAction> actions = new List<InputAction>();
            if (!specialCombo)
            {
                actions.Add(streamingDirectionActions[index % streamingDirectionActions.Count]);
            }
            else
            {
                actions.Add(streamingDirectionActions[index % streamingDirectionActions.Count]);
                actions.Add(streamingTapActions[index % streamingTapActions.Count]);
            }

            return actions;
        }

        /// <summary>
        /// oldIndex is the last direction index handed out. indexRepeated counts how often the
        /// first pick matched it and is reset only after a forced reshuffle.
        /// </summary>
        private int oldIndex;
        private int indexRepeated = 0;

        /// <summary>
        /// Chooses among incomplete emojis that have a direction action, and returns the previous
        /// index unchanged if none qualify. Once the repeat count reaches three and more than one
        /// candidate exists, the list is reshuffled until its first entry differs from the previous
        /// pick.
        /// </summary>
        int GetNextInputIndex()
        {
	        List<int> indexes = new List<int>();

	        for (int i = 0; i < emojiScores.Count; i++)
	        {
		        if (!emojiScores[i].scoreState.IsComplete()
		            && streamingDirectionActions.Count > i
		            && streamingDirectionActions[i] != null
		            )
			        indexes.Add(i);
	        }
	        
	        indexes.Shuffle();

	        if (indexes.Count == 0)
		        return oldIndex;

	        if (oldIndex == indexes[0])
		        indexRepeated++;
	        if (indexRepeated >= 3 && indexes.Count > 1)
	        {
		        while (oldIndex == indexes[0])
		        {
		            indexes.Shuffle();
		        }
			
		        indexRepeated = 0;
	        }

	        oldIndex = indexes[0];
	        return indexes[0];
        }
        
        /// <summary>
        /// Input callback; MobileAddCombo below records presses the same way for the mobile
        /// controllers, taking the action directly.
        /// </summary>
        void UpdateCombo(InputAction.CallbackContext context)
        {
            Combo newCombo = new Combo();
            newCombo.action = context.action;
            newCombo.time = Time.time;
            currentCombo.Add(newCombo);
        }

        public void MobileAddCombo(InputAction action)
        {
            Debug.LogError("Added combo with action = " + action.name);
            Combo newCombo = new Combo();
            newCombo.action = action;
            newCombo.time = Time.time;

            currentCombo.Add(newCombo);
        }
        
        /// <summary>
        /// Drops presses older than 0.1 seconds. They are collected first and removed afterwards,
        /// so the loop's indices stay valid.
        /// </summary>
        void CheckCurrentCombo()
        {
			if(currentCombo != null)
            {
				List<Combo> completeCombos = new List<Combo>();

				for (int i = 0; i < currentCombo.Count; i++)
				{
					if(Time.time - currentCombo[i].time > 0.1f)
                    {
						completeCombos.Add(currentCombo[i]);
					}
				}

				for (int i = 0; i < completeCombos.Count; i++)
				{
					currentCombo.Remove(completeCombos[i]);
				}
			}
        }

        /// <summary>
        /// Event handler that drops pending presses, so presses recorded before this event don't
        /// count afterwards.
        /// </summary>
        public void ResumeStreaming(GameEventData eventData)
        {
            if(currentCombo != null)
                currentCombo.Clear();
        }

        /// <summary>
        /// Creates a time alert whose callback refreshes the streamers and then calls this method
        /// again, so the alert repeats. The period is 1 / HoursPerDay / 2, e.g. 1/48 with 24 hours
        /// per day. The this != null check uses Unity's destroyed-object comparison, so the chain
        /// stops once this screen is destroyed.
        /// </summary>
        private void UpdateStreamersAlarm()
        {
	        var period = new GameDateTime(1.0f/TimeManager.get.HoursPerDay/2.0f);
	        
            timer = TimeManager.get.CreateNewTimeAlert(period.Value, () =>
            {
	            if (this != null)
	            {
		            DataManager.get.streaming.UpdateStreamersWhileStreaming();
		            activeStreamers.UpdatePlayerViewers(gameStateStream.GetCurrentViewers());
		            activeStreamers.UpdateStreamers();
		            UpdateStreamersAlarm();
	            }
            });
        }

        /// <summary>
        /// Also sets gameStarted to false when every emoji is complete, which stops Update from
        /// evaluating input.
        /// </summary>
        private bool IsEveryEmojiCompleted()
        {
	        for (int i = 0; i < emojiScores.Count; i++)
	        {
		        if (!emojiScores[i].scoreState.IsComplete())
			        return false;
	        }

	        gameStarted = false;
	        return true;
        }
        
        private float timeToRespond = 0.0f;
        
        private int introducedInputs = 0;

        /// <summary>
        /// Pattern state: nextPatternCountdown counts the random boxes left before a pattern,
        /// usingPattern selects the mode, and patternInputsLeft counts the pattern boxes left.
        /// </summary>
        private int nextPatternCountdown = 0;
        private bool usingPattern = false;
        private int patternInputsLeft = 0;
        private int lastPatternCountdown = 0;
        
        /// <summary>
        /// Picks a random pattern other than the previous one, unless at most one pattern exists,
        /// and appends all its inputs to NextActions.
        /// </summary>
        private void AddNewPattern()
        {
	        bool definedPattern = false;
	        int randomPattern = 0;
	        while (!definedPattern)
	        {
		        randomPattern = UnityEngine.Random.Range(0, patterns.Count);
		        if (randomPattern != lastPatternIndex || patterns.Count <= 1)
		        {
			        definedPattern = true;
		        }
	        }

	        for (int i = 0; i < patterns[randomPattern].inputs.Count; i++)
	        {
		        NextActions.Add(patterns[randomPattern].inputs[i]);
	        }

	        lastPatternIndex = randomPattern;
        }

        /// <summary>
        /// Pops the front of the queue as a one-element list; when the queue is empty it queues
        /// another pattern and retries.
        /// </summary>
        private List<InputAction> GetNextAction()
        {
	        List<InputAction> actions = new List<InputAction>();
	        if (NextActions != null && NextActions.Count > 0)
	        {
		        actions.Add(NextActions[0]);
		        NextActions.RemoveAt(0);
		        return actions;
	        }
	        else
	        {
		        AddNewPattern();
		        return GetNextAction();
	        }
        }

        object streamTrends;
    }
}
