/*
 * Animates a fill bar toward a score's share of its goal whenever the bound VODParameterScore
 * reports a new score. Each new report stops the running animation and starts again from the bar's
 * current fill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MelroTia;

public class UIParameterScore : MonoBehaviour
{
    [SerializeField] Image scoreBar;
    VODParameterScore parameterScore;
    float goalScore = 0;
    IEnumerator updateScore;
    public void Setup(VODParameterScore parameterScore) {
        this.parameterScore = parameterScore;
        this.goalScore = parameterScore.GoalScore;

        scoreBar.fillAmount = 0;
        parameterScore.OnScoreChange += OnScoreChange;
    }

    public void Unsetup() {
        if (parameterScore != null) {
            parameterScore.OnScoreChange -= OnScoreChange;
        }
    }

    void OnScoreChange(int amount) {
        if (updateScore != null) {
            StopCoroutine(updateScore);
        }

        // An amount of 30 against a goal of 60 targets a fill of 0.5.
        updateScore = UpdateScore(amount / goalScore);
        StartCoroutine(updateScore);
    }

    IEnumerator UpdateScore(float newScore) {
        float prevScore = scoreBar.fillAmount;

        yield return Yielder.Seconds(0.25f, "UIParameterScore");

        float elapsedTime = 0f;
        float waitTime = 1f;
        // elapsedTime is used directly as the lerp factor, so the 1 s wait runs it from 0 to 1:
        // going from 0.2 toward 0.6, the bar shows 0.4 at 0.5 s.
        while (elapsedTime < waitTime) {
            scoreBar.fillAmount = Mathf.Lerp(prevScore, newScore, elapsedTime);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        scoreBar.fillAmount = newScore;
        updateScore = null;
    }
}
