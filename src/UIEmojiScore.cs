/*
 * Shows progress toward one emoji goal as a slider, a fraction text and layered icons, and
 * previews through UIEmojiScoreAlert how a focused reaction would change it. Setup binds the
 * widget to an EmojiScoreState, draws that state at once without animation and subscribes to its
 * OnAmountChange. Later changes arrive through the one-argument handler and animate the slider in
 * cChangeAmountSlider. Setup and Unsetup both detach the handler from the previously bound state,
 * so rebinding a widget does not leave it listening twice.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MelroTia;

public class UIEmojiScore : MonoBehaviour
{
    [SerializeField] private Image icon;
    [SerializeField] private Image iconFill;
    [SerializeField] private Image iconCompleted;
    [SerializeField] private GameObject iconFilled;
    [SerializeField] private GameObject iconFillUp;
    [SerializeField] private GameObject iconFillDown;
    [SerializeField] private UIEmojiScoreAlert iconAlert;
    [SerializeField] private Slider slider;
    [SerializeField] private TextMeshProUGUI amountTxt;

    public EmojiScoreState scoreState;

    private float goalAmount = 0;
    private float currentAmount = 0;

    /// <summary>
    /// Supplied by Setup and run from cChangeAmountSlider only when an animated change reaches a
    /// slider value of 100 or more; the forced draws in Setup never invoke it.
    /// </summary>
    private Action onCompleteCallback;
    public void Setup(EmojiScoreState scoreState, bool autofill = false, float autofill_delay = 0, Action _onCompleteCallback = null) {
        if (this.scoreState != null)
        {
            this.scoreState.OnAmountChange -= OnAmountChange;
        }
        onCompleteCallback = _onCompleteCallback;
        this.gameObject.SetActive(true);
        this.scoreState = scoreState;
        this.goalAmount = scoreState.GoalAmount;
        currentAmount = 0;

        iconFilled.SetActive(false);
        iconFillUp.SetActive(false);
        iconFillDown.SetActive(false);

        // With autofill the widget first shows zero and, after autofill_delay, animates up to the
        // real amount through the non-forced path.
        if (autofill)
        {
            OnAmountChange(0, true);
        }
        else
        {
            OnAmountChange(scoreState.CurrentAmount, true);
        }

        scoreState.OnAmountChange += OnAmountChange;

        icon.sprite = scoreState.Emoji.iconBackground;
        iconFill.sprite = scoreState.Emoji.iconMask;
        iconCompleted.sprite = scoreState.Emoji.icon;

        if (autofill)
        {
            StartCoroutine(Utils.DelayedFunction(() => OnAmountChange(scoreState.CurrentAmount), autofill_delay));
        }

        iconAlert.Setup();
    }

    public void Unsetup() {
        if (scoreState != null)
        {
            scoreState.OnAmountChange -= OnAmountChange;
        }
        this.gameObject.SetActive(false);
    }

    private void OnAmountChange(int amount) {
        OnAmountChange(amount, false);
    }

    private void OnAmountChange(int amount, bool forced) {
        // Once the slider is full, later non-forced change events only clear the preview alert, so
        // the bar does not animate back down from completion.
        if (!forced && slider.value >= 100) {
            iconAlert.SetScore(0);
            return;
        }
        currentAmount = amount;
        // Percent of goal, truncated: an amount of 3 against a goal of 8 gives 37.5, stored as 37.
        int sliderValue = (int)((amount / goalAmount) * 100f);
        if (forced) {
            this.slider.value = sliderValue;
            if (amount >= goalAmount) {
                iconFilled.SetActive(true);
            }
            iconAlert.SetScore(0);
        }
        else {
            StartCoroutine(cChangeAmountSlider(sliderValue));
        }
        this.amountTxt.text = amount.ToString() + "/" + goalAmount.ToString();
    }
    /// <summary>
    /// The slider moves 100 units per second, so going from 20 to 70 takes 0.5 s; the same duration
    /// is handed to the alert so it shrinks in step.
    /// </summary>
    private IEnumerator cChangeAmountSlider(float destValue) {
        float speed = 100f;
        float time = Mathf.Abs(destValue - slider.value) / speed;
        if (destValue > slider.value) {
            // ChangeToScore with score 0 tweens the preview alert to its minimum size and disables
            // it when done; the bool only picks its color.
            iconAlert.ChangeToScore(0, time, true, goalAmount, currentAmount);
            iconFillUp.SetActive(true);
            while (destValue > slider.value) {
                slider.value += speed * Time.deltaTime;
                yield return null;
            }
            slider.value = destValue;
        }
        else {
            iconAlert.ChangeToScore(0, time, false, goalAmount, currentAmount);
            iconFillDown.SetActive(true);
            while (slider.value > destValue) {
                slider.value -= speed * Time.deltaTime;
                yield return null;
            }
            slider.value = destValue;
        }

        if (destValue >= 100) {
            iconFilled.SetActive(true);
            if (onCompleteCallback != null)
            {
                onCompleteCallback();
            }
        }
        // The up or down fill marker stays visible for a further 0.8 s after the slider settles.
        yield return Yielder.RealSeconds(0.8f, "UIEmojiScore");
        iconFillUp.SetActive(false);
        iconFillDown.SetActive(false);
    }

    /// <summary>
    /// Previews the change a focused reaction would make to this emoji. Only the reaction emoji
    /// that matches this widget's emoji and also appears in the event's list sets the amount; if
    /// several match, the last one wins.
    /// </summary>
    public void OnReactionFocus(ReactionState reactionState, ReactionEvent reactionEvent) {
        if (reactionState == null) {
            iconAlert.SetScore(0);
            return;
        }
        if (this.gameObject.activeSelf) {
            bool found = false;
            int amount = 0;
            foreach (EmojiAmount emojiAmount in reactionState.Emojies) {
                EmojiAmountOp emojiAmountOp = reactionEvent.emojies.Find(re => re.emoji.name == emojiAmount.emoji.name);
                if (emojiAmountOp != null && emojiAmount.emoji.name == scoreState.Emoji.name) {
                    found = true;
                    amount = emojiAmountOp.GetScore(emojiAmount);
                    if (reactionState.extraAmount > 0) {
                        // The extra amount pushes the score away from zero: 3 with an extra of 2
                        // becomes 5 and -3 becomes -5, while 0 becomes -2 because it is not above
                        // zero.
                        amount += amount > 0 ? reactionState.extraAmount : -reactionState.extraAmount;
                    }
                    if (amount < 0) {
                        // Negative scores are scaled and then truncated toward zero: -5 with a
                        // modifier of 1.5 gives -7.5, cast to -7.
                        amount = (int)(amount * reactionState.negativeModifier);
                    }
                }
            }
            if (found) {
                iconAlert.SetScore(amount, false, goalAmount, currentAmount);
            }
            else {
                iconAlert.SetScore(0);
            }
        }
        else {
            iconAlert.SetScore(0);
        }
    }
}
