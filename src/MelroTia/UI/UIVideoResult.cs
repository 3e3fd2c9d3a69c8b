/*
 * Fills the video result screen from a UIVideoResultData with the title, thumbnail, clickbait
 * text, category scores, trends and one advice comment. That comment is picked at random from
 * reasons gathered by testing the video's stats. Initialize must run first: it sets VideoData and
 * zeroes the sliders, and the public Slider...Anim methods later lerp each slider up from zero.
 * SetupTalentPointsSlider then shows the talent points gained. After that, the continue shortcut
 * is bound to OnPublish, which returns to the idle game state. Disabling the screen hides the
 * shortcuts and stops pending coroutines.
 */
using UnityEngine.UI;
using TMPro;
using DB;
using System.Linq;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;


namespace MelroTia.UI
{ 
	public class UIVideoResult : UIScreen
	{
        
        /// <summary>
        /// Assigned by Initialize; every slider animation and the name-panel and discard handlers
        /// read the video from it.
        /// </summary>
        [HideInInspector] public UIVideoResultData VideoData;

	    [Header("Video Result Information")]
	    [SerializeField] Image m_videoImage;
        [SerializeField] Image m_videoImage_overlay;
		[SerializeField] TextMeshProUGUI m_videoName;
        [SerializeField] TextMeshProUGUI m_videoClickbait;

        [SerializeField] TextMeshProUGUI m_recordingScoreText;
	    [SerializeField] TextMeshProUGUI m_editingScoreText;
	    [SerializeField] TextMeshProUGUI m_trendsScoreText;

        [SerializeField] GameObject m_Skills;
        [SerializeField] GameObject m_SkillsAnim;

        [SerializeField] TextMeshProUGUI newSkillPointsText;
        [SerializeField] UIVideoResultSPText incrementValueShowPrefab;

        [SerializeField] GameObject m_commentObject;
        [SerializeField] Image m_commentIcon;
        [SerializeField] TextMeshProUGUI m_commentText;
        private bool _isListeningShortcuts;

		[Header("Shorcuts Panel")]
		[SerializeField]
		UICommonShortcuts m_shorcutsPanel;

		[SerializeField] Slider m_sliderRecording;
	    [SerializeField] Slider m_sliderEditing;
        [SerializeField] Slider m_sliderTrends;
	    [SerializeField] Slider m_sliderItems;
	    [SerializeField] Slider m_sliderSetup;
		[SerializeField] Slider m_sliderFinalScore;
	    [SerializeField] GameObject m_sliderItemsBox;
	    [SerializeField] GameObject m_sliderSetupBox;
	  
	    [SerializeField] UICommonTrendingPanel m_trendPanel;
	    /// <summary>
	    /// While true, OnPublish and OnDiscard return without acting; SetClosedNamePanel resets it
	    /// to false.
	    /// </summary>
	    bool _isOpenedNamePanel = false;
		/// <summary>
		/// Set only when the preview callback delivers a sprite, so OnDestroy never destroys a
		/// sprite this screen did not receive that way.
		/// </summary>
		bool _spriteUpdated = false;

		public void Initialize(UIGenericData uiData)
	    {
            // A failed cast or null data logs the error and sends the game back to the idle state
            // before touching any field.
            VideoData = uiData as UIVideoResultData;
	        if (VideoData == null)
            {
                Debug.LogError(new ArgumentNullException(nameof(UIVideoResultData)));
                GameStateManager.get.ChangeGameState("GameStateIdle");
                return;
            }

	        m_videoName.text = VideoData.Video.title;

	        
            // The sprite arrives through a callback, so the thumbnail may be filled after
            // Initialize returns.
            VideoData.Video.GetClipPrevisualization(sprite =>
            {
                m_videoImage.sprite = sprite;
				_spriteUpdated = true;
            });

            m_videoImage_overlay.sprite = IconsManager.get.GetOverlay(VideoData.Video.miniature_overlay_id);
			// An overlay id with no sprite hides the overlay image instead of drawing an empty
			// one.
			if (m_videoImage_overlay.sprite == null) {
				m_videoImage_overlay.gameObject.SetActive(false);
			} 

			ClickbaitEffects clickBaitEffect = DataManager.get.db.ClickbaitEffects.GetByID(VideoData.Video.clickbait_id);

            if (clickBaitEffect != null){
                m_videoClickbait.text = LocaleManager.getLiteral(clickBaitEffect.key);
            }
				else{
                  // Videos without a known clickbait effect show empty text rather than keeping a
                  // previous value.
                  m_videoClickbait.text = "";
            }

	        m_recordingScoreText.text = LocaleManager.formatNumber(VideoData.Video.score_recording);
	        m_editingScoreText.text = LocaleManager.formatNumber(VideoData.Video.score_editor);
	        m_trendsScoreText.text = LocaleManager.formatNumber(VideoData.Video.score_trending);

            var trends = VideoData.Video.LoadTrends(DataManager.get.db);

			// Each trend's stored score is replaced with the current popularity of its trend data;
			// trends with no data keep their loaded score.
			for (int i = 0; i < trends.Count; i++) {
				var trendData = DataManager.get.db.TrendData.GetByTrend(trends[i].trend);
				if (trendData != null) {
					trends[i].score = trendData.GetPopularity(true);
				}
			}
			// The setup box is shown only when the video carries the Home trend.
			bool isHomeUnlocked = trends.Find(x => x.trend == TrendName.Home) != null;

	        m_sliderSetupBox.SetActive(isHomeUnlocked);

            
            // The screenplay asset is looked up by name under Screenplays; when it is missing, the
            // items box keeps its current visibility and the screenplay-based reasons below are
            // skipped.
            var screenPlayRes = Resources.Load<Screenplay>("Screenplays/" + VideoData.Video.screenplay_name);
            if (screenPlayRes != null )
            {
                // Items box needs a non-negative item score and a Gaming-mode screenplay.
                m_sliderItemsBox.SetActive(VideoData.Video.score_item >= 0 && screenPlayRes.channelMode == ChannelMode.Gaming);
            }
            


            // All sliders start at zero because AnimateSliderOverTime lerps each from zero to its
            // target.
            m_sliderRecording.value = 0.0f;
	        m_sliderEditing.value = 0.0f;
	        m_sliderTrends.value = 0.0f;
	        m_sliderItems.value = 0.0f;
	        m_sliderSetup.value = 0.0f;
	        m_sliderFinalScore.value = 0.0f;

	        // A value of 0 hides the whole setup slider group; SliderSetupAnim animates only when
	        // the value is 1.
	        if (DataManager.get.db.Variable.GetVariable("setup_home_active_in_videos", 0) == 0)
	        {
	            m_sliderSetup.transform.parent.gameObject.SetActive(false);
	        }

	        // True when no trend has popularity above zero; the trend panel receives its negation
	        // for every trend.
	        bool onlyGreyTrends = true;
	        for (int i = 0; i < trends.Count; i++)
	        {
	            var trendData = DataManager.get.db.TrendData.GetByTrend(trends[i].trend);
	            if (trendData != null && trendData.GetPopularity(true) > 0)
	            {
	                onlyGreyTrends = false;
	                break;
	            }
	        }

      

		trends.ForEach(td => {
				m_trendPanel.AddTrend(td.trend, false, 8, !onlyGreyTrends);
			});

			m_SkillsAnim.SetActive(false);
			// Shows points before this video's gains: 5 points with 2 upgraded levels displays 3,
			// and cStartProcessTalentPoints later shows 5 with a "+2" label.
			newSkillPointsText.text = (DataManager.get.talentPoints.GetTalentPoints() - DataManager.get.talentPoints.LevelsUpgraded.Count).ToString();


			// At youtuber level 0 the negative advice reasons are not added; positive ones are
			// added at any level.
			bool areThereConditions = (int)(DataManager.get.utubeChannel.youtuber_level) >= 1;
			List<string> reasons = new List<string>();

			if (areThereConditions)
			{
				// Each check below adds a locale key describing one weakness of the video; later
				// code picks one at random.
				if(DataManager.get.saveGame.luck <= 25 && VideoData.Video.score <= 4){
					reasons.Add("_comment_videoquality_bad_luck_");
				}
				if(!VideoData.Video.all_clips_connected || VideoData.Video.clip_connection_rate < 1.0f){
					reasons.Add("_comment_videoquality_bad_matching_");
				}
				if(VideoData.Video.average_time_left_recording_percent < 0.3f){
					reasons.Add("_comment_videoquality_bad_time_");
				}
				if(VideoData.Video.situations_not_responded){
					reasons.Add("_comment_videoquality_few_cards_");
				}
				if(VideoData.Video.num_effects_used < 3 && VideoData.Video.ending_render_points > 3){
					reasons.Add("_comment_videoquality_few_effects_");
				}
				// With 8 final clips, fewer than 40 starting render points adds the reason.
				if(VideoData.Video.starting_render_points < VideoData.Video.num_clips_final*5){
					reasons.Add("_comment_videoquality_few_renderpoints_");
				}
			}

			TrendName worstTrend = TrendName.None;
			int trendMinScore = -1;

			// Among Item trends, the one with the highest popularity is kept, with ties keeping
			// the first. trendMinScore stays -1 when the panel has no Item trend.
			foreach (var trend in m_trendPanel.GetTrends())
			{
				if (m_trendPanel.GetTrendData(trend).type == TrendType.Item)
				{
					int popularityValue = m_trendPanel.GetTrendData(trend).GetPopularity(true);
					if (popularityValue > trendMinScore)
					{
						trendMinScore = popularityValue;
						worstTrend = trend;
					}
				}
				else if (m_trendPanel.GetTrendData(trend).type == TrendType.Screenplay)
				{
					int popularityValue = m_trendPanel.GetTrendData(trend).GetPopularity(true);
					// Screenplay trends below 2 add the negative reason only when conditions
					// apply, 3 or more add the positive one, and exactly 2 adds nothing.
					if (popularityValue < 2)
					{
						if (areThereConditions)
							reasons.Add("_comment_videoquality_screenplay_trending_bad_");
					}
					else if (popularityValue >= 3)
					{
						reasons.Add("_comment_videoquality_screenplay_trending_good_");
					}
				}
			}
			var publishedTrends = new List<TrendName>();
			for (int i = 0; i < trends.Count; i++)
			{
				publishedTrends.Add(trends[i].trend);
			}
			// Every trend on the video is published, whatever its type or score.
			DataManager.get.trends.PublishTrends(publishedTrends);


			// A value of -1 means no Item trend was found, so no item reason is added.
			if (trendMinScore >= 0)
			{
				// Same bands as the screenplay trends: below 2 negative and gated, 3 or more
				// positive, and 2 neutral.
				if (trendMinScore < 2)
				{
					if (areThereConditions)
						reasons.Add("_comment_videoquality_item_trending_bad_");
				}
				else if (trendMinScore >= 3)
				{
					reasons.Add("_comment_videoquality_item_trending_good_");
				}
			}
			

			// The dislikes check avoids dividing by zero; 60 likes against 10 dislikes gives 6,
			// above 5, so the reason is added.
			if(VideoData.Video.dislikes > 0 && (VideoData.Video.likes+0.0f)/(VideoData.Video.dislikes+0.0f) > 5){
				reasons.Add("_comment_videoquality_likes_");
			}
			// Suggests more clips when under 7 made the final cut and some recorded clips were
			// dropped.
			if(VideoData.Video.num_clips_final < 7 && VideoData.Video.num_clips > VideoData.Video.num_clips_final){
				reasons.Add("_comment_videoquality_more_clips_");
			}

			if(screenPlayRes != null)
            {
				ScreenplayLevel screenLevel = screenPlayRes.GetScreenplayLevelByCards();
				// Level comes from the cards by default, but ulive screenplays use their own
				// screenplay level instead.
				if (screenPlayRes.channelType == ChannelType.ulive)
				{
					screenLevel = screenPlayRes.GetScreenplayLevel();
				}

				if ( screenLevel != null && screenLevel.level >= 3)
                {
					reasons.Add("_comment_videoquality_screenplay_upgrade_");
				}
			}

			if (areThereConditions) {
				if (VideoData.Video.score_recording < 3) {
					reasons.Add("_comment_videoquality_screenplay_completion_");
				}

				if (VideoData.Video.ending_render_points >= 8) {
					reasons.Add("_comment_videoquality_use_more_renderpoints_");
				}
			}

			if (VideoData.Video.score >= 8) {
				reasons.Add("_comment_videoquality_screenplay_best_");
			}

			if (!VideoData.Video.good_start_clip)
			{
				reasons.Add("_comment_videoquality_start_end_clips_1");
			}
			if (!VideoData.Video.good_end_clip)
			{
				reasons.Add("_comment_videoquality_start_end_clips_2");
			}

			// Advice appears only from one time unit before the first-advice date onward, and only
			// when at least one reason exists.
			if (TimeManager.get.Time.Value >= DataManager.get.db.GameBalance.FirstVideoAdviceDate.value - 1 && reasons.Count > 0)
            {
				m_commentObject.SetActive(true);
				string comment = reasons[UnityEngine.Random.Range(0, reasons.Count)];

				// Keys ending in an underscore get a variant suffix of 1 or 2, since the integer
				// Random.Range excludes its maximum; keys already ending in a digit are used as
				// they are.
				if (comment.EndsWith("_"))
					comment += UnityEngine.Random.Range(1, 3);

				string screenPlayLiteral ="";
				if( screenPlayRes != null )
					screenPlayLiteral = screenPlayRes.screenplayName.locale;

				// The literal receives the screenplay's localized name and a trend tag built from
				// worstTrend, which is None when there was no Item trend.
				m_commentText.text = LocaleManager.getLiteral(comment, screenPlayLiteral, "", "{trend:" + worstTrend.ToString() +"}");
				IconsManager.get.GetYoutuberIcon(YoutuberID.Random,m_commentIcon, UnityEngine.Random.Range(0,100));
			}
			else
            {
				m_commentObject.SetActive(false);
			}
            
        }

	    public void SliderRecordingAnim()
	    {
            StartCoroutine(AnimateSliderOverTime(m_sliderRecording, VideoData.Video.score_recording, 1.0f));
	    }

	    public void SliderEditingAnim()
	    {
            // Editing and trends animate to a range value derived from their scores, not to the
            // raw score.
            StartCoroutine(AnimateSliderOverTime(m_sliderEditing, VideoData.Video.GetScoreRangeEditor(VideoData.Video.score_editor), 1.0f));
	    }

	    public void SliderTrendsAnim()
	    {
            StartCoroutine(AnimateSliderOverTime(m_sliderTrends, DB.Video.GetScoreRangeTrends(VideoData.Video.score_trending), 1.0f));
	    }

	    public void SliderItemsAnim()
	    {
            StartCoroutine(AnimateSliderOverTime(m_sliderItems, VideoData.Video.score_item, 1.0f));
	    }

	    public void SliderSetupAnim()
	    {
	        if (DataManager.get.db.Variable.GetVariable("setup_home_active_in_videos", 0) == 1)
        {
            int setupPoints = DataManager.get.homeSetupManager.GetSetupPoints();
            float currRank = DataManager.get.homeSetupManager.GetCurrentRank(setupPoints);
            int nextRankPoints = DataManager.get.homeSetupManager.GetNextRankPoints(setupPoints);
            int currRankPoints = DataManager.get.homeSetupManager.GetCurrentRankGoalPoints(setupPoints);
            // Integer midpoint between the current rank's goal and the next rank's: goals 100 and
            // 200 give 150, so 160 points adds half a rank.
            int middleRank = currRankPoints + (nextRankPoints-currRankPoints)/2;
                if (setupPoints >= middleRank)
                {
                    currRank += 0.5f;
                }
            // Clamped so the slider never goes below 0 or above 5.
            StartCoroutine(AnimateSliderOverTime(m_sliderSetup, Mathf.Clamp(currRank, 0, 5), 1.0f));
        }
    }

		public void SliderTotalScoreAnim ()
		{
            StartCoroutine(AnimateSliderOverTime(m_sliderFinalScore, VideoData.Video.score, 1.0f));
        }

        private IEnumerator AnimateSliderOverTime(Slider slider, float toValue, float seconds )
        {
	        var animationTime = 0.0f;
	        // Mathf.Lerp clamps its factor to 1, so the last frame lands exactly on toValue; a
	        // duration of zero or less skips the loop and leaves the slider unchanged.
	        while (animationTime < seconds)
	        {
                animationTime += Time.deltaTime;
                float lerpValue = animationTime / seconds;
                slider.value = Mathf.Lerp(0,  toValue, lerpValue);
                yield return null;
	        }

        }

        public void SetClosedNamePanel()
        {
            m_videoName.text = VideoData.Video.title;
            // Closing the name panel restores the title text, re-enables cancel and binds continue
            // again.
            IsActiveCancelCallback = true;
            _isOpenedNamePanel = false;
            ShowShortcuts();
        }

	    public void SetupTalentPointsSlider()
	    {
            // The time value is truncated to an int, so only values of 1 or more run the
            // talent-point sequence; otherwise the skills block is hidden and continue is offered
            // at once.
            if ((int)TimeManager.get.Time.Value > 0)
            {
                StartCoroutine(cStartProcessTalentPoints());
            }
            else
            {
                m_Skills.SetActive(false);
        		    ShowShortcuts();
            }
        }

	    protected override void OnEnable()
	    {
	        base.OnEnable();
	    }
	    protected override void OnDisable()
	    {
	        base.OnDisable();

	        // Stopping all coroutines also ends a talent-point sequence in progress, so its
	        // closing ShowShortcuts never runs after the screen is disabled.
	        HideShortcuts();

            StopAllCoroutines();
	    }

	    private void OnDestroy()
	    {
			// Only a sprite received from the preview callback is destroyed, and never the shared
			// hacked miniature; if IconsManager is gone, no comparison is possible and the sprite
			// is destroyed.
			if (_spriteUpdated && m_videoImage != null && m_videoImage.sprite != null) {
				if (IconsManager.get == null || m_videoImage.sprite != IconsManager.get.hackedMiniature) {
					Destroy(m_videoImage.sprite);
				}
			}
	    }

		private void ShowShortcuts()
	    {
	        // The flag prevents binding the continue action twice.
	        if (_isListeningShortcuts)
	            return;

	        _isListeningShortcuts = true;
	        // Clearing the first selection leaves tap or click to drive the continue shortcut.
	        SetFirstSelected(null);
            m_shorcutsPanel.ShowShortcut(InputManager.inputs.UI.TapClick, "_ui_shortcuts_continue", OnPublish);

        }

	    private void HideShortcuts()
	    {
	        if (!_isListeningShortcuts)
	            return;

	        _isListeningShortcuts = false;
            m_shorcutsPanel.HideShortcut(InputManager.inputs.UI.TapClick);
            // Cancel is hidden as well, although ShowShortcuts binds only TapClick.
            m_shorcutsPanel.HideShortcut(InputManager.inputs.UI.Cancel);
	    }
        IEnumerator cStartProcessTalentPoints(){
			// Starts from the pre-gain count so the jump to the full total is visible after the
			// wait.
			newSkillPointsText.text = (DataManager.get.talentPoints.GetTalentPoints() - DataManager.get.talentPoints.LevelsUpgraded.Count).ToString();
			yield return Yielder.RealSeconds(1.0f,"UIVideoResult");

            List<int> levelsUpgraded = DataManager.get.talentPoints.LevelsUpgraded;

			if (levelsUpgraded.Count > 0) {
				newSkillPointsText.text = DataManager.get.talentPoints.GetTalentPoints().ToString();

				// The animation object is deactivated for a frame and reactivated after the "+N"
				// label is spawned under it; the label destroys itself after 1.5 seconds.
				m_SkillsAnim.SetActive(false);
                yield return Yielder.EndOfFrame;

                UIVideoResultSPText uiVideoResultSPText = Instantiate(incrementValueShowPrefab, m_SkillsAnim.transform);
                if (uiVideoResultSPText != null)
                {
                    uiVideoResultSPText.incrementLabel.text = "+" + levelsUpgraded.Count.ToString();
                    Destroy(uiVideoResultSPText.gameObject,1.5f);
                }

                m_SkillsAnim.SetActive(true);
            }
            // The continue shortcut appears only after this second wait, whether or not any level
            // was gained.
            yield return Yielder.RealSeconds(1.0f,"UIVideoResult");

			ShowShortcuts();
		}


		private void OnPublish()
	    {
	        if (_isOpenedNamePanel)
	            return;

            GameStateManager.get.ChangeGameState("GameStateIdle");
	    }

	    private void OnDiscard()
	    {
	        if (_isOpenedNamePanel)
	            return;
	        // Deletes the stored video through the database, passing false as the second argument.
	        VideoData.Video.DeleteVideo(DataManager.get.db, false);
	    }
	}
}
