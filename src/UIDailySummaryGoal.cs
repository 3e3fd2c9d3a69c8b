/*
 * Animates a daily summary progress bar toward successive goal milestones of one type and unlocks
 * each milestone the new value reaches. Init takes the previous value, finds the first locked
 * milestone and draws the bar. Play sets the new value and starts a chain: SetupValues computes
 * the segment, PlayAnim tweens value and percent, OnAnimationsEnd unlocks a reached milestone and
 * may show its reward, and ShowNext moves on until the list ends or a milestone is not reached.
 * onCompleted receives whether a reward was shown. For RankTrend a lower value counts as progress,
 * so the comparisons are reversed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using System.Globalization;
using UnityEngine.UI;
using DG.Tweening;
using MelroTia.UI;

public class UIDailySummaryGoal : MonoBehaviour
{
    /// <summary>
    /// x is the shortest and y the longest tween in seconds; the actual duration scales with how
    /// much of the segment is crossed.
    /// </summary>
    [SerializeField]
    private Vector2 minMaxAnimDuration;
    float animDuration;
    [SerializeField]
    private TextMeshProUGUI UnlockGoalTitle;
    [SerializeField]
    private TextMeshProUGUI UnlockGoalDesc;
    [SerializeField]
    private Image UnlockGoalIcon;
    [SerializeField]
    private GameObject UnlockGoalPanel;

    [SerializeField]
    private UICommonTrendingPanelTrend panelTrend;
    [SerializeField]
    private Slider amountSlider;
    [SerializeField]
    private TextMeshProUGUI amountTxt;

    private DB.GoalsMilestonesUnlockedDAO goalsUnlock;

    private List<DB.GoalsMilestones> goals;
    private GoalMilestone goalType;
    private DB.GoalsMilestones goal;
    private static NumberFormatInfo numberFormat = new NumberFormatInfo() { NumberDecimalSeparator = ",", NumberGroupSeparator = "." };

    private int goalPos;
    private int nextGoal;
    private float prevVal;
    private float nextVal;
    private float nextAnimVal;

    private System.Func<int, int, string> formatFunction;

    private bool isTrend;
    private bool hasReward;

    private float prevPercent;
    private float nextPercent;
    public void Init(float prevVal, GoalMilestone goalType, System.Func<int,int,string> formatFunction)
    {
        this.goalType = goalType;
        this.prevVal = prevVal;
        this.nextVal = prevVal;
        this.formatFunction = formatFunction;

        goalsUnlock = ManagerSingleton<DataManager>.get.db.GoalsMilestonesUnlocked;
        goals = goalsUnlock.GetGoals(goalType);

        goalPos = GetNextMilestonePos(goals);
        // For SetupWorth, the trend quality of the last unlocked milestone is applied again on
        // init.
        if (goalType == GoalMilestone.SetupWorth)
        {
            RefreshTrendMilestone(goals);
        }

        SetupValues();
        UpdatValues();
    }

    public void Play(float nextVal, System.Action<bool> onCompleted, System.Action<DB.GoalsMilestones> onGoalUnlocked = null)
    {
        hasReward = false;
        this.onCompleted = onCompleted;
        this.onGoalUnlocked = onGoalUnlocked;
        this.nextVal = nextVal;
        ShowNext();
    }

    void SetupValues()
    {
        // The segment runs from the previous milestone's goal (or the balance minimum for the
        // first milestone) up to this milestone's goal.
        goal = goals[goalPos];
        nextGoal = goal.goal;
        int minVal;
        var prevPos = goalPos - 1;
        if (prevPos> -1)
        {
            minVal = goals[prevPos].goal;
        }
        else
        {
            minVal = ManagerSingleton<DataManager>.get.db.GoalsBalance.GetMinVal(goalType);
        }

        // The tween stops at the milestone if the new value passes it; for RankTrend passing means
        // going below, so the larger of the two is kept.
        if (goalType != GoalMilestone.RankTrend)
        {
            nextAnimVal = (nextGoal < nextVal ? nextGoal : nextVal);
        }
        else
        {
            nextAnimVal = (nextGoal > nextVal ? nextGoal : nextVal);
        }

        // Example: minVal 100, goal 200, prevVal 150, nextVal 300 gives nextAnimVal 200 and
        // percents 0.5 and 1; with minMaxAnimDuration (0.5, 2) the duration is clamp(2*0.5, 0.5,
        // 2) = 1 second.
        prevPercent = Mathf.InverseLerp(minVal, nextGoal, prevVal);
        nextPercent = Mathf.InverseLerp(minVal, nextGoal, nextAnimVal);

        animDuration = Mathf.Clamp(minMaxAnimDuration.y * Mathf.Abs(nextPercent - prevPercent), minMaxAnimDuration.x, minMaxAnimDuration.y);
    }

    void PlayAnim()
    {
        // Both tweens run together with OutSine, and the percent tween redraws slider and text
        // each step. With no change, values are drawn once and the end handler runs at once.
        if (prevVal != nextVal)
        {
            var seq = DOTween.Sequence();
            seq.Join(DOTween.To(() => prevVal, x => prevVal = x, nextAnimVal, animDuration)).SetEase(Ease.OutSine);
            seq.Join(DOTween.To(()=> prevPercent, x => prevPercent=x, nextPercent, animDuration).OnUpdate(UpdatValues)).SetEase(Ease.OutSine);
            seq.OnComplete(OnAnimationsEnd);
        }
        else
        {
            UpdatValues();
            OnAnimationsEnd();
        }
    }

    void OnAnimationsEnd()
    {
        // goalPos advances before the check, so ShowNext continues with the following milestone.
        ++goalPos;
        if (goalType != GoalMilestone.RankTrend && nextVal >= nextGoal || goalType == GoalMilestone.RankTrend && nextVal <= nextGoal)
        {
            if (goalPos <= goals.Count)
            {
                if (!goalsUnlock.IsUnlocked(goal))
                {
                    // With a reward, ShowNext runs only when the reward coroutine finishes;
                    // without one, it runs straight away.
                    if (goal.HasReward())
                    {
                        goal.GetRewardInfo((name, description, icon) =>
                        {
                            if (goal.trend_name != TrendName.None)
                            {
                                isTrend = true;
                                panelTrend.transform.parent.gameObject.SetActive(true);
                                var trendD = ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(goal.trend_name);
                                panelTrend.SetCustomTrend(trendD, (TrendPopularity)trendD.GetPopularity(true));
                            }
                            StartCoroutine(ShowReward(name, description, icon, ShowNext));
                        });

                        // onGoalUnlocked is invoked and the milestone saved right after reward
                        // info is requested, without waiting for the reward panel.
                        onGoalUnlocked?.Invoke(goal);
                        goalsUnlock.UnlockMilestone(goal);
                    }
                    else
                    {
                        goalsUnlock.UnlockMilestone(goal);
                        onGoalUnlocked?.Invoke(goal);
                        ShowNext();
                    }
                }
                else
                {
                    ShowNext();
                }
                return;
            }
        }
        // Milestone not reached: the chain ends here and reports whether a reward was shown.
        onCompleted?.Invoke(hasReward);
    }

    /// <summary>
    /// Timeline: wait 1s, show panel, hold 8s (or 2s, trend refresh, 6s for a trend reward), hide,
    /// wait 1s, then call onFinish. A null icon hides the image for the whole time and restores it
    /// afterwards.
    /// </summary>
    IEnumerator ShowReward(string name, string description, Sprite icon, System.Action onFinish)
    {
        hasReward = true;
        if (icon == null)
        {
            UnlockGoalIcon.gameObject.SetActive(false);
        }
        yield return MelroTia.Yielder.Seconds(1, "UIDailySummaryGoal");
        UnlockGoalPanel.GetComponent<Animator>().SetTrigger("show");
        UnlockGoalTitle.text = name;
        UnlockGoalDesc.text = description;
        UnlockGoalIcon.sprite = icon;
        if (isTrend)
        {
            yield return MelroTia.Yielder.Seconds(2, "UIDailySummaryGoal");
            var trendD = ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(goal.trend_name);
            // The trend panel is filled again after the first 2 seconds.
            panelTrend.SetCustomTrend(trendD, (TrendPopularity)trendD.GetPopularity(true));
            yield return MelroTia.Yielder.Seconds(6, "UIDailySummaryGoal");
        }
        else
        {
            yield return MelroTia.Yielder.Seconds(8, "UIDailySummaryGoal");
        }
        UnlockGoalPanel.GetComponent<Animator>().SetTrigger("hide");
        yield return MelroTia.Yielder.Seconds(1, "UIDailySummaryGoal");
        if (icon == null)
        {
            UnlockGoalIcon.gameObject.SetActive(true);
        }
        onFinish();
    }

    void ShowNext()
    {
        // Any trend panel from the previous reward is hidden before the next segment.
        if (isTrend)
        {
            isTrend = false;
            panelTrend.transform.parent.gameObject.SetActive(false);
        }
        if (goalPos >= goals.Count)
        {
            onCompleted?.Invoke(hasReward);
            return;
        }
        SetupValues();
        PlayAnim();
    }

    void UpdatValues()
    {
        amountSlider.value = prevPercent;
        // formatFunction receives the current value truncated to int and the milestone goal.
        amountTxt.text = formatFunction((int)prevVal, nextGoal);
    }

    private int GetNextMilestonePos(List<DB.GoalsMilestones> goals)
    {
        for (int i = 0; i < goals.Count; ++i)
        {
            if (!goalsUnlock.IsUnlocked(goals[i]))
            {
                return i;
            }
        }
        // When all milestones are unlocked the last one is used, so the bar still has a segment to
        // show.
        return goals.Count - 1;
    }

    private void RefreshTrendMilestone(List<DB.GoalsMilestones> goals)
    {
        DB.GoalsMilestones lastUnlockedGoal = null;

        for (int i = 0; i < goals.Count; ++i)
        {
            if (goalsUnlock.IsUnlocked(goals[i]))
            {
                lastUnlockedGoal = goals[i];
            }
        }
        if (lastUnlockedGoal != null)
        {
            lastUnlockedGoal.ApplyTrendQuality();
        }
    }

    /// <summary>
    /// Both are assigned in Play, each call replacing the previous handlers.
    /// </summary>
    event System.Action<bool> onCompleted;
    event System.Action<DB.GoalsMilestones> onGoalUnlocked;
}
