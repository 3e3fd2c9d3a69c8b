/*
 * Shows a reaction event's prompt with a blank to fill and a countdown bar. StartEvent shows the
 * panel and starts ShowCountdown, which waits out the delay and then counts down. At zero it ends
 * the event and calls the callback passed to Setup. EndEvent stops that coroutine, clears the text
 * and triggers the panel's out animation.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MelroTia;
using static GameState;

public class UIReactionEvent : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI message;
    [SerializeField] private Slider countdownSlider;
    [SerializeField] private GameObject panel;
    private string currentKey = "";

    private event Action onCountdownEnds;
    private IEnumerator showCountdown;

    public float timeLeft;

    public void Setup(Action onCountdownEnds) {
        this.onCountdownEnds = onCountdownEnds;
        // The panel starts hidden, because with firstTime it is also deactivated.
        this.EndEvent(true);
    }

    public float GetTimeLeft() {
        return this.timeLeft;
    }

    public void StartEvent(ReactionEvent reactionEvent, int reactionTime, int reactionDelay) {
        currentKey = reactionEvent.reactionName.key;
        this.message.text = LocaleManager.getLiteral(reactionEvent.reactionName.key, new string[] { "_________" });
        showCountdown = ShowCountdown(reactionTime, reactionDelay);
        panel.SetActive(true);
        panel.GetComponent<Animator>().SetTrigger("in");
        StartCoroutine(showCountdown);
    }

    public void OnReactionFocus(ReactionState reactionState) {
        if (reactionState == null) {
            this.message.text = LocaleManager.getLiteral(currentKey, new string[] { "_________" });
            return;
        }
        // Fills the prompt's blank with the focused reaction's name; a null reaction restores the
        // blank.
        this.message.text = LocaleManager.getLiteral(currentKey, new string[] { reactionState.ReactInf.reaction.reactionName.locale });
    }

    IEnumerator ShowCountdown(int countdownTime, int delayTime) {
        float maxTime = countdownTime;
        countdownSlider.value = 100f;

        yield return Yielder.Seconds(delayTime, "UIReactionEvent");

        float startTime = Time.time;
        this.timeLeft = maxTime;

        while (this.timeLeft > 0) {
            // Measured from Time.time at the end of the delay: a 10 s countdown that is 4 s in
            // leaves 6 s, and the slider shows 60.
            this.timeLeft = maxTime - (Time.time - startTime);
            if (this.timeLeft < 0) {
                this.timeLeft = 0;
            }
            countdownSlider.value = (this.timeLeft / maxTime) * 100f;
            yield return null;
        }
        this.timeLeft = 0;
        this.EndEvent(false);
        onCountdownEnds?.Invoke();
    }

    public void EndEvent(bool firstTime) {
        // Stopping by the stored enumerator stops the exact countdown that StartEvent launched.
        if (showCountdown != null) {
            StopCoroutine(this.showCountdown);
        }
        this.message.text = "";
        if (firstTime) {
            panel.SetActive(false);
        }
        panel.GetComponent<Animator>().SetTrigger("out");
    }
}
