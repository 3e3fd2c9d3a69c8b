/*
 * Shows the player's progress on four milestone tracks as segmented sliders. Each time the screen
 * is enabled, Setup reads each track's starting value from the goals-unlocked data. For each
 * track, UpdateProgress finds the first milestone not yet unlocked, labels every segment marker,
 * lights the markers already reached, fills the slider part way into the current segment, and
 * prepares a message saying how much remains and what it rewards. The message appears when the
 * track's button raises onEnter, and that listener is removed when the screen is disabled.
 * UIGoalSlide holds one track's widgets, and UIGoal is one marker with a reached look and an
 * unreached look.
 */
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MelroTia.UI;

public class UIGoals : UIScreen
{
    [SerializeField]
    UIGoalSlide sliderSubs;

    [SerializeField]
    UIGoalSlide sliderRank;

    [SerializeField]
    UIGoalSlide sliderNetwork;

    [SerializeField]
    UIGoalSlide sliderSetup;

    DB.GoalsMilestonesUnlockedDAO goalsUnlock;

    /// <summary>
    /// Rebuilds all four tracks on every enable, so they show the data as it is at that moment.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        Setup();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Unsetup();
    }

    private void Setup()
    {
        goalsUnlock = ManagerSingleton<DataManager>.get.db.GoalsMilestonesUnlocked;

        sliderSubs.Setup();
        UpdateProgress(goalsUnlock.InitDayFollowers, sliderSubs, GoalMilestone.Subs);

        sliderRank.Setup();
        UpdateProgress(goalsUnlock.InitDayRanking, sliderRank, GoalMilestone.RankTrend);

        sliderNetwork.Setup();
        UpdateProgress(goalsUnlock.InitDayNetworkW, sliderNetwork, GoalMilestone.Network);

        sliderSetup.Setup();
        UpdateProgress(goalsUnlock.InitDaySetupW, sliderSetup, GoalMilestone.SetupWorth);

        SetFirstSelected(sliderSubs.button.gameObject);
    }

    private void Unsetup()
    {
        sliderSubs.Unsetup();
        sliderRank.Unsetup();
        sliderNetwork.Unsetup();
        sliderSetup.Unsetup();
    }

    /// <summary>
    /// value is the track's current amount. It is shown as text, truncated to an int, and it also
    /// drives the slider fill.
    /// </summary>
    private void UpdateProgress(float value, UIGoalSlide slider, GoalMilestone goalType)
    {
        slider.SetTextValue((int)value);

        List<DB.GoalsMilestones> goals = goalsUnlock.GetGoals(goalType);
        // Returns goals.Count when every milestone is unlocked, which sends control to the
        // completed branch below.
        int nextMilestonePos = GetNextMilestonePos(goals);

        // InitGoals indexes this list by the slide's marker count, so the list needs at least as
        // many entries as there are markers.
        slider.InitGoals(goals);

        if (nextMilestonePos < goals.Count)
        {
            int prevPosVal;

            int nextPosVal = goals[nextMilestonePos].goal;
            int prevPos = nextMilestonePos - 1;
            DB.GoalsMilestones rewards = goals[nextMilestonePos];

            // The first milestone has no earlier goal, so its segment starts from the balance
            // table's minimum for this goal type.
            if (prevPos > -1)
            {
                prevPosVal = goals[prevPos].goal;
            }
            else
            {
                prevPosVal = ManagerSingleton<DataManager>.get.db.GoalsBalance.GetMinVal(goalType);
            }

            slider.SetValue(prevPos, prevPosVal, nextPosVal, value, rewards);
        }
        else
        {
            slider.SetToComplete();
        }
    }

    /// <summary>
    /// Takes the first locked entry in list order as the next target, so the list order defines the
    /// milestone sequence.
    /// </summary>
    private int GetNextMilestonePos(List<DB.GoalsMilestones> goals)
    {
        for (int i = 0; i < goals.Count; i++)
        {
            if (!goalsUnlock.IsUnlocked(goals[i]))
            {
                return i;
            }
        }

        return goals.Count;
    }
}

[System.Serializable]
class UIGoalSlide
{
    public LocaleKey localeKey;

    public TextMeshProUGUI title;
    public TextMeshProUGUI value;
    public string valueFormat;

    public TextMeshProUGUI remainMessage;
    public Color messageColor;

    public UIButtonBase button;

    public Slider slide;
    public UIGoal[] goals;

    /// <summary>
    /// Fixed separators produce dots between digit groups whatever the player's culture. For
    /// example, 1234567 formats as 1.234.567.
    /// </summary>
    static NumberFormatInfo numberFormat = new NumberFormatInfo { NumberDecimalSeparator = ",", NumberGroupSeparator = "." };

    /// <summary>
    /// Holds the message that ShowMessage displays. It is filled by SetRemainAmount or
    /// SetToComplete and stays null until one of them runs.
    /// </summary>
    string remaintext;

    public void Setup()
    {
        title.text = localeKey.locale;
        // Adds a listener on every Setup. Unsetup removes every listener added at runtime, so the
        // pair must stay balanced.
        button.onEnter.AddListener(ShowMessage);
    }

    public void Unsetup()
    {
        button.onEnter.RemoveAllListeners();
    }

    private void ShowMessage()
    {
        remainMessage.text = remaintext;
        remainMessage.color = messageColor;
    }

    /// <summary>
    /// Builds the remaining-amount message from the next milestone's rewards. The parameters are,
    /// in order: the reward item's locale name, the formatted remaining amount, the reward
    /// reaction's name and the reward screenplay's name. Any reward that is missing gives an empty
    /// string. Reaction and screenplay assets are loaded from Resources by their id.
    /// </summary>
    private void SetRemainAmount(LocaleKey messageKey, int amount, DB.GoalsMilestones rewards)
    {
        Reaction reaction = null;
        if (!string.IsNullOrEmpty(rewards.id_reaction_reward))
        {
            reaction = Resources.Load<Reaction>("Reactions/" + rewards.id_reaction_reward);
        }

        Screenplay screenplay = null;
        if (!string.IsNullOrEmpty(rewards.id_screenplay_reward))
        {
            screenplay = Resources.Load<Screenplay>("Screenplays/" + rewards.id_screenplay_reward);
        }

        messageKey.parameters = new List<string> { string.IsNullOrEmpty(rewards.id_item_reward) ? "" : new ItemID(rewards.id_item_reward).Locale, GetValueTextFormat(amount), reaction == null ? "" : reaction.reactionName.locale, screenplay == null ? "" : screenplay.screenplayName.locale };
        remaintext = messageKey.locale;
    }

    public void SetTextValue(int val)
    {
        string text = GetValueTextFormat(val);
        value.text = text;
    }

    private string GetValueTextFormat(int val)
    {
        string text = val.ToString("N0", numberFormat);
        // An empty valueFormat leaves the number bare; otherwise the number is inserted into
        // valueFormat through string.Format.
        text = valueFormat != "" ? string.Format(valueFormat, text) : text;
        return text;
    }

    public void SetToComplete()
    {
        // A finished track fills the slider, lights every marker and shows the completion text
        // instead of a remaining amount.
        slide.value = slide.maxValue;

        foreach (UIGoal goal in goals)
        {
            goal.SetActive(true);
        }

        remaintext = LocaleManager.getLiteral("_ui_goal_complete", System.Array.Empty<string>());
    }

    /// <summary>
    /// Splits the slider evenly among the markers. For example, with 4 markers, prevPos 1,
    /// prevPosVal 100, next value 200 and val 150: InverseLerp gives 0.5, times 0.25 is 0.125, plus
    /// (1+1)/4 = 0.5, so the slider sits at 0.625. InverseLerp clamps, so the fill never leaves the
    /// current segment.
    /// </summary>
    public void SetValue(int prevPos, int prevPosVal, float nexPosVal, float val, DB.GoalsMilestones rewards)
    {
        int lastPosSetted = -1;

        for (int i = 0; i < goals.Length; i++)
        {
            // Markers up to and including prevPos show as reached. A prevPos of -1 leaves them all
            // unreached.
            goals[i].SetActive(i <= prevPos);

            if (i <= prevPos)
            {
                lastPosSetted = i;
            }

        } 
        
        float progressClamped = Mathf.InverseLerp(prevPosVal, nexPosVal, val) * (1 / (float)goals.Length);
        float prevPosClamped = (prevPos + 1) / (float)goals.Length;
        slide.value = progressClamped + prevPosClamped;

        // This now points at the marker of the next milestone, and that marker's message key is
        // used for the text.
        lastPosSetted++;
        if(lastPosSetted < goals.Length)
        {
            // Abs keeps the remaining amount positive even when val is past the next goal.
            SetRemainAmount(goals[lastPosSetted].messageLocaleKey, (int)Mathf.Abs(nexPosVal - val), rewards);
        }
    }

    public void InitGoals(List<DB.GoalsMilestones> goalsValues)
    {
        for (int i = 0; i < goals.Length; i++)
        {
            goals[i].SetValue(GetValueTextFormat(goalsValues[i].goal));
        }
    }
}

[System.Serializable]
struct UIGoal
{
    public GameObject enable;
    public GameObject diasable;

    public LocaleKey messageLocaleKey;

    public void SetActive(bool active)
    {
        // Toggles the two looks so that exactly one is visible.
        enable.SetActive(active);
        diasable.SetActive(!active);
    }

    /// <summary>
    /// Writes the same label into both looks, so the marker reads the same whether or not it is
    /// reached. A look with no text child is skipped.
    /// </summary>
    public void SetValue(string value)
    {
        var text = enable.GetComponentInChildren<TextMeshProUGUI>();
        if (text != null)
            text.text = value;

        text = diasable.GetComponentInChildren<TextMeshProUGUI>();
        if (text != null)
            text.text = value;
    }
}
