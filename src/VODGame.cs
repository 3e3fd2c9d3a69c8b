/*
 * Runs one reaction game over a screenplay level. It generates a list of reaction events, presents
 * each through UIVODGame, scores the chosen reaction cards and reports the final result. The
 * constructor builds the controllers, sets up the UI and starts the first event. After that,
 * control loops from LoadNextReactionEvent to StartReactionEvent, then to OnReactionSelected or
 * OnCountdownEnds, and back to LoadNextReactionEvent until the events run out. The static get
 * points at the running game until it ends, so reaction effects can reach the score and hand
 * controllers through the methods at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MelroTia;

public class VODGame
{
    /// <summary>
    /// Set in the constructor and cleared when the last event ends; a new game replaces any
    /// previous one.
    /// </summary>
    public static VODGame get { get; private set; }

    private Action<int, float, EmojiScoreState[]> onEndGame;
    private Action<ReactionEvent> onReactionEvent;
    /// <summary>
    /// Called with the reaction (null on timeout), the event, the clip score, the match count and a
    /// callback. It returns the clip it produced, which the callback then displays.
    /// </summary>
    private Func<Reaction, ReactionEvent, int, int, System.Action, DB.VideoClip> onReactionSelected;

    private List<ReactionEvent> gameEvents;
    /// <summary>
    /// Current event; it is kept when an effect keeps the same round.
    /// </summary>
    private ReactionEvent reactionEvent;
    /// <summary>
    /// Index of the next event to take from gameEvents.
    /// </summary>
    private int nextReactionEvent;

    private EmojisScoreController emojisScore;
    private ReactionOptionsController reactionOptions;

    private ParametersScoreController parametersScore;

    private ReactionEventsController reactionEvents;

    private UIVODGame UIVODGame;

    private VideoCreationData videoData;
    /// <summary>
    /// Set as soon as StartReactionEvent begins, before its first wait, and later passed to the
    /// clip callback.
    /// </summary>
    private ReactionEvent curretReactionEvent;

    private int reactionTime;

    private ScreenplayLevel level;

    /// <summary>
    /// One-shot flag: when set, the next emoji scoring leaves out negative events, and then the
    /// flag is reset.
    /// </summary>
    public bool ignoreNextNegativeEvents;

    /// <summary>
    /// Sum, over answered events, of the share of reaction time left; for example, 3 left out of 10
    /// adds 0.3.
    /// </summary>
    public float totalTimeLeft;

    /// <summary>
    /// Distinct emojis matched since the last clip was made; the list carries over across
    /// same-round selections.
    /// </summary>
    List<Emoji> lastMatches = new List<Emoji>();
    int lastScore;

    private Screenplay screenplay;
    private List<Emoji> screenplayEmojies;

    public VODGame(VideoCreationData vdata,
                   Screenplay screenplay,
                   VODGameBalance balance,
                   UIVODGame UIVODGame,
                   Action<int, float, EmojiScoreState[]> onEndGame,
                   Action<ReactionEvent> onReactionEvent,
                   Func<Reaction, ReactionEvent, int, int, System.Action, DB.VideoClip> onReactionSelected,
                   Action<GameObject> onSelectFirstCard)
    {
        get = this;
        this.screenplay = screenplay;
        level = screenplay.GetScreenplayLevelByCards();
        vdata.screenplaySelectedLevel = level;
        vdata.video.situations_not_responded = false;
        totalTimeLeft = 0;
        DB.ScreenplayDiscovery curDiscovery = ManagerSingleton<DataManager>.get.db.ScreenplayDiscovery.GetByID(screenplay.name);
        // The discovery value starts from the stored accumulated score, or 0 if there is none.
        if (curDiscovery != null) vdata.currentDiscoveryValue = curDiscovery.accum_score; else vdata.currentDiscoveryValue = 0; 
        // Only emojis listed for this level count when events are scored.
        screenplayEmojies = new List<EmojiAmount>(level.emojisAmount).ConvertAll(ea => ea.emoji);

        this.videoData = vdata;
        this.UIVODGame = UIVODGame;
        this.onEndGame = onEndGame;
        this.onReactionEvent = onReactionEvent;
        this.onReactionSelected = onReactionSelected;
        
        this.reactionTime = level.reactTime;

        // The badge value is added to the level's base reaction time; for example, 10 plus 2 gives
        // 12 for every event.
        int time = ManagerSingleton<DataManager>.get.db.Badges.GetBadgeValue(BadgeType.Crupier, 0); // +1 segundo de Reaction Time por cada Título en Crupier
        this.reactionTime += time;

        List<Reaction> unlockedReactions = ManagerSingleton<DataManager>.get.db.ReactionUnlocked.GetAllReactions(screenplay);

        reactionOptions = new ReactionOptionsController(unlockedReactions, screenplay, balance, level);
        emojisScore = new EmojisScoreController(level);
        parametersScore = new ParametersScoreController(level);
        reactionEvents = new ReactionEventsController();

        gameEvents = reactionEvents.GenReactionEvents(screenplay, level);

        UIVODGame.Setup(reactionOptions, emojisScore, OnReactionSelected, OnCountdownEnds, onSelectFirstCard, screenplay);

        nextReactionEvent = 0;
        // Null means there is no previous reaction, so no same-round effect applies.
        LoadNextReactionEvent(null);
    }

    private void LoadNextReactionEvent(ReactionState reactionState)
    {
        // Example: with 4 events and nextReactionEvent at 4, the game ends unless the chosen
        // reaction's effect keeps the same round, in which case the current event repeats without
        // advancing.
        bool staySameRound = reactionState != null && reactionState.Reaction.effect != null ? reactionState.Reaction.effect.StaySameRound() : false;

        if (staySameRound || nextReactionEvent < gameEvents.Count)
        {
            // The index advances only when a new event is taken.
            if (reactionEvent == null || staySameRound == false)
            {
                reactionEvent = gameEvents[nextReactionEvent];
                nextReactionEvent++;
            }
            

            if (reactionState != null && reactionState.Reaction.effect != null)
            {
                // NoNegativeEvent effects apply here, at the start of the following event.
                if (reactionState.Reaction.effect.liveTime == ReactionEffectLiveTime.NoNegativeEvent)
                {
                    reactionState.Reaction.effect.ApplyEffect();
                }
            }

            // The coroutine runs on the NorsatixController instance because this plain class
            // cannot start coroutines itself.
            NorsatixController.Instance.StartCoroutine(StartReactionEvent(reactionState, reactionEvent, 1));

        }
        else
        {
            // End reaction game
            get = null;

            // Clears the one-shot flag so it does not outlast the game.
            ignoreNextNegativeEvents = false;
            videoData.score_moods = parametersScore.ScriptScore.EvalScore();

            UIVODGame.Unsetup();

            // Reports the current score, the evaluated score and the state of the needed emojis.
            onEndGame(parametersScore.ScriptScore.CurrentScore, parametersScore.ScriptScore.EvalScore(), emojisScore.EmojisNeededState);
        }
    }

    /// <summary>
    /// Waits the given seconds, starts the UI countdown, notifies the listener, waits again, then
    /// loads the card options using the previous state.
    /// </summary>
    private System.Collections.IEnumerator StartReactionEvent(ReactionState lastState, ReactionEvent reactionEvent, int seconds)
    {
        this.curretReactionEvent = reactionEvent;
        yield return Yielder.Seconds(seconds);

        this.UIVODGame.StartReactEvent(reactionEvent, reactionTime, seconds);

        onReactionEvent(reactionEvent);

        yield return Yielder.Seconds(seconds);

        reactionOptions.LoadReactionOptions(reactionEvent, lastState);
    }

    private void OnReactionSelected(ReactionState reactionState)
    {
        if (reactionState != null)
        {
            bool staySameRound = false;
            bool delayEffect = false;
            if (reactionState.Reaction.effect != null)
            {
                staySameRound = reactionState.Reaction.effect.StaySameRound();

                // Immediate effects apply after a 1-second delay and then load the next event. The
                // normal path below is skipped, so nothing is added to totalTimeLeft.
                if (reactionState.Reaction.effect.liveTime == ReactionEffectLiveTime.Immediate)
                {
                    delayEffect = true;
                    ManagerSingleton<TimeManager>.get.StartCoroutine(Utils.DelayedFunction(delegate
                    {
                        reactionState.Reaction.effect.ApplyEffect();
                        LoadNextReactionEvent(reactionState);
                    }, 1));
                }
                else if (reactionState.Reaction.effect.liveTime == ReactionEffectLiveTime.NextDeckCard)
                {
                    // NextDeckCard effects apply at once, before scoring.
                    reactionState.Reaction.effect.ApplyEffect();
                }
            }

            ApplyReactionEmojis(reactionState, staySameRound);

            if (!delayEffect)
            {
                LoadNextReactionEvent(reactionState);
                // The read happens right after LoadNextReactionEvent, whose coroutine waits before
                // restarting the UI countdown, so the countdown of the event just answered is what
                // gets read.
                totalTimeLeft += UIVODGame.GetTimeLeft() / reactionTime;
            }
        }

    }

    private void ApplyReactionEmojis(ReactionState reactionState, bool staySameRound)
    {
        // The options controller records the choice first, then emoji scores update, then the
        // parameter score returns the clip score and the matched emojis.
        reactionOptions.ReactionSelected(reactionState);

        List<EmojiAmountOp> realReaction = GetReactionsFromScreenplay(reactionEvent.emojies);

        // Negative entries count unless the one-shot flag was set.
        emojisScore.AddReactionScore(reactionState.Emojies, realReaction, !ignoreNextNegativeEvents, reactionState.extraAmount, reactionState.negativeModifier);
        ignoreNextNegativeEvents = false;
        var ret = parametersScore.AddScore(reactionState, realReaction);
        lastScore = ret.Item1;
        var matches = ret.Item2;

        UnityEngine.Debug.Log("Clip score: " + lastScore);

        // Duplicates are skipped so each emoji counts once per clip.
        for (int i = 0; i < matches.Count; i++)
        {
            if (!lastMatches.Contains(matches[i]))
                lastMatches.Add(matches[i]);
        }

        // A clip is requested only when the round ends. Its callback resets the score and match
        // list and shows a copy of the matches.
        if (!staySameRound)
        {
            DB.VideoClip clip = null;
            clip = onReactionSelected(reactionState.Reaction, curretReactionEvent, lastScore, lastMatches.Count, () => {
                lastScore = 0;
                List<Emoji> shownMatches = new List<Emoji>(lastMatches);
                lastMatches.Clear();
                this.UIVODGame.ShowClip(clip, shownMatches);
            });
        }

        // The round label uses the clip count so far; a same-round effect leaves it unchanged.
        this.UIVODGame.EndReactEvent(videoData.clips.Count, staySameRound);        
    }

    private List<EmojiAmountOp> GetReactionsFromScreenplay(List<EmojiAmountOp> reactionEmojies)
    {
        // For example, if an event lists three emojis and two belong to the level, only those two
        // remain.
        return reactionEmojies.FindAll(re => screenplayEmojies.Contains(re.emoji));
    }

    private void OnCountdownEnds()
    {
        this.UIVODGame.HideReactionOptions();

        DB.VideoClip clip = null;
        // On timeout a clip is still requested, with no reaction, a score of 0 and no matches.
        clip = onReactionSelected(null, curretReactionEvent, 0, 0, () => {
            this.UIVODGame.ShowClip(clip, new List<Emoji>());
        });

        this.UIVODGame.EndReactEvent(videoData.clips.Count, false);

        // Marks the video as having at least one unanswered situation.
        videoData.video.situations_not_responded = true;

        // A null state makes the next event always a new one.
        LoadNextReactionEvent(null);
    }

    #region Game conditions

    /// <summary>
    /// These methods pass effect actions straight to the emoji score controller or the options
    /// controller, with no logic of their own.
    /// </summary>
    public void EffectLowEquality()
    {
        emojisScore.EffectLowEquality();
    }

    public void EffectFillIf(float percentage)
    {
        emojisScore.EffectFillIf(percentage);
    }

    public void EffectFillEmpty(int value)
    {
        emojisScore.EffectFillEmpty(value);
    }

    public void EffectFillNoEmpty(int value)
    {
        emojisScore.EffectFillNoEmpty(value);
    }

    public void EffectEquality()
    {
        emojisScore.EffectEquality();
    }

    public void InsertReactionMidDeckBegin(ReactionTier tier)
    {
        reactionOptions.InsertReactionMidDeckBegin(tier);
    }

    public void ChangeUsedCard(ReactionTier tier)
    {
        reactionOptions.ChangeUsedCard(tier);
    }

    public void UpgradeHandTier(ReactionTier current, ReactionTier next)
    {
        reactionOptions.UpgradeHandTier(current, next);
    }

    public void BuffAllCardsOneRound(int amount)
    {
        reactionOptions.BuffAllCardsOneRound(amount);
    }

    public void BuffRandomCard(int amount)
    {
        reactionOptions.BuffRandomCard(amount);
    }

    public void ApplyNegativeModifierOnLastStateAdded(float modifier)
    {
        reactionOptions.ApplyNegativeModifierOnLastStateAdded(modifier);
    }

    #endregion
}
