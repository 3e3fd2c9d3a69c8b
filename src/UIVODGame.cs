/*
 * Game screen for the reaction game. It connects the child panels (card hand, event countdown,
 * emoji score, clip generation) to the controllers and callbacks the game supplies, and keeps the
 * round counter text up to date. Setup must run before any event starts. StartReactEvent gives the
 * current event to the score and hand panels and starts the countdown. EndReactEvent plays the
 * frame animation and, after a short real-time wait, advances the round label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using MelroTia;
using MelroTia.UI;

public class UIVODGame : MonoBehaviour
{
    [SerializeField]
    private UIReactionOptions UIReactionOptions;

    [SerializeField]
    private UIReactionEvent UIReactionEvent;

    [SerializeField]
    private UIEmojisScore UIEmojisScore;

    [SerializeField]
    private UIVideoClipGeneration UIVideoClipGeneration;

    [SerializeField]
    private UICommonTrendingPanel UICommonTrendsPanel;

    [SerializeField]
    private UICommonShortcuts UIshortcuts;

    public UICommonTrendingPanel UICommonTrendingPanel
    {
        get { return UICommonTrendsPanel; }
    }

    [SerializeField]
    private TextMeshProUGUI screenplayTitle;

    [SerializeField]
    private TextMeshProUGUI clipsCount;

    [SerializeField]
    private Animator frameAnim;

    [SerializeField]
    private GameObject effectSelectedRoot;
    [SerializeField]
    private TextMeshProUGUI effectDescription;

    /// <summary>
    /// Number of reaction events in the screenplay level, used as the round total.
    /// </summary>
    private int numReactEvents;

    public float GetTimeLeft() { return UIReactionEvent.GetTimeLeft(); }

    public void Setup(ReactionOptionsController reactionOptions,
        EmojisScoreController emojisScore,
        Action<ReactionState> onReactionSelected,
        Action onCountdownReactEnds,
        Action<GameObject> onSelectFirstCard,
        Screenplay screenplay)
    {
        effectSelectedRoot.SetActive(false);
        // Wraps the selection callback so the effect panel is hidden before the game handles the
        // choice.
        UIReactionOptions.Setup(reactionOptions, (x) =>
        {
            effectSelectedRoot.SetActive(false);
            onReactionSelected(x);
        }, OnReactionFocus, onSelectFirstCard);
        // When the countdown runs out, the effect panel is hidden and the optional callback is
        // invoked.
        UIReactionEvent.Setup(() => { this.effectSelectedRoot.SetActive(false); onCountdownReactEnds?.Invoke(); });
        UIEmojisScore.Setup(emojisScore);
        UIVideoClipGeneration.Setup();
        screenplayTitle.text = screenplay.screenplayName.locale + " / " + LocaleManager.getLiteral("_common_level", new string[] { screenplay.GetScreenplayLevelByCards().level.ToString()});

        numReactEvents = screenplay.GetScreenplayLevelByCards().nReactEvts;
        // The round text starts at 1 of the total, for example "1/6" for six events.
        clipsCount.text = LocaleManager.getLiteral("_ui_vod_capture_round", new string[] {"1/"+numReactEvents.ToString()});
    }

    public void HideReactionOptions()
    {
        UIReactionOptions.HideReactions();
    }


    private void OnReactionFocus(ReactionState reactionState)
    {
        UIEmojisScore.OnReactionFocus(reactionState);
        UIReactionEvent.OnReactionFocus(reactionState);
        // The effect panel appears only for reactions that carry an effect, with that effect's
        // description.
        if (reactionState.Reaction.effect != null)
        {
            effectSelectedRoot.SetActive(true);
            effectDescription.text = reactionState.Reaction.effect.GetDescription();
        }
        else
            effectSelectedRoot.SetActive(false);
    }

    public void StartReactEvent(ReactionEvent reactionEvent, int reactionTime, int reactionDelay)
    {
        UIEmojisScore.ReactionEvent = reactionEvent;
        UIReactionOptions.ReactionEvent = reactionEvent;
        
        UIReactionEvent.StartEvent(reactionEvent, reactionTime, reactionDelay);
    }

    public void EndReactEvent(int numClips, bool staySameRound)
    {
        StartCoroutine(DelayEndReact(numClips, staySameRound));
    }

    IEnumerator DelayEndReact(int numClips, bool staySameRound)
    {
        this.frameAnim.SetTrigger("show");
        
        UIReactionEvent.EndEvent(false);
        // Waits 0.2 seconds of real time, which the time scale does not affect, before updating
        // the label.
        yield return Yielder.RealSeconds(0.2f);

        // Effects that keep the same round leave the counter unchanged.
        if (!staySameRound)
        {
            // numClips is the clip count so far. With 6 events, 2 clips show "3/6" and 6 clips
            // show the completion text; the clamp keeps the round shown at 1 or more.
            if (numClips + 1 > numReactEvents)
            {
                clipsCount.text = LocaleManager.getLiteral("_ui_vod_capture_round_complete", new string[] { });
            }
            else
            {
                clipsCount.text = LocaleManager.getLiteral("_ui_vod_capture_round", new string[] { Mathf.Clamp(numClips+1, 1, numReactEvents).ToString() + "/" + numReactEvents.ToString()});
            }
        }
    }

    public void ShowClip(DB.VideoClip clip, List<Emoji> matchedEmojis)
    {
        UIVideoClipGeneration.AddClip(clip, matchedEmojis);
    }

    public void Unsetup()
    {
    }
}
