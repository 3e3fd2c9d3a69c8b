/*
 * An order that asks for a total view count across the videos counted for it. A new order clears
 * its tracked videos, picks trends, an applicant and dates, then saves the applicant together with
 * the required views as one MissionStateParams entry. Loading reads that entry back and reapplies
 * the goal, trends and reward. Progress is the summed current views of the IDs passed to
 * AddValidVideo, recomputed by SetViewsProgress. Required views scale with channel followers
 * within the reward subscriber bounds, and money is the only reward applied.
 */
using DB;
using System;
using System.Collections.Generic;
using UnityEngine;

public class VideoRequestViewsLogic : OrderLogic
{
    [SerializeField] public ChannelType channelType;
    [SerializeField] public int minRequiredViews;
    [SerializeField] public int maxRequiredViews;
    /// <summary>
    /// Video IDs recorded through AddValidVideo; reset when a new order is initialized.
    /// </summary>
    [HideInInspector] public List<int> validVideosIds;
    // Tracking of valid videos added
    private void CleanValidVideos()
    {
        validVideosIds = new List<int>();
    }

    public void AddValidVideo(int videoId)
    {
        // Created lazily in case a video arrives before InitializeOrderImpl; the same ID added
        // twice is summed twice.
        if (validVideosIds == null)
        {
            validVideosIds = new List<int>();
        }

        validVideosIds.Add(videoId);
    }

    public void SetViewsProgress()
    {
        if (validVideosIds == null)
        {
            validVideosIds = new List<int>();
        }
        // Set progress sum as total views of video uploaded (only valid videos uploaded)
        int newVideosViews = 0;
        // Views are read fresh from the database on each call, so progress follows later view
        // changes; IDs no longer found add nothing.
        foreach (var videoId in validVideosIds)
        {
            Video video = ManagerSingleton<DataManager>.Instance.db.Video.GetByID(videoId);
            if (video != null)
            {
                newVideosViews += video.views;
            }
        }
        // Passes the absolute total, not an increment.
        SetProgress(newVideosViews);
    }

    /// <summary>
    /// Saved in the MissionStateParams value so it survives reloading.
    /// </summary>
    private int RequiredViews;
    private int CalculateRequiredViews()
    {
        // When both subscriber bounds are zero there is no scaling, and the goal is simply
        // maxRequiredViews.
        if (minSubsReward == 0 && maxSubsReward == 0)
        {
            RequiredViews = maxRequiredViews;
            SetGoal(RequiredViews);
            return RequiredViews;
        }

        var followers = ManagerSingleton<DataManager>.Instance.utubeChannel.followers;
        // Clamps the follower count into the range minSubsReward to maxSubsReward before mapping.
        if(followers < minSubsReward)
        {
            followers = minSubsReward;
        }
        else if (followers > maxSubsReward)
        {
            followers = maxSubsReward;
        }
        
        // Maps the clamped followers from the subscriber range onto the required-views range, then
        // passes the result to RoundInt with 100.
        RequiredViews = MathHelpers.RoundInt(MathHelpers.SetRange(followers, minSubsReward, maxSubsReward, minRequiredViews, maxRequiredViews), 100);
        SetGoal(RequiredViews);
        return RequiredViews;
    }

    public override void ApplyRewards()
    {
        // A zero or negative MoneyReward adds nothing; the amount paid comes from
        // GetTotalMoneyReward.
        if (MoneyReward > 0)
        {
            ManagerSingleton<DataManager>.Instance.money.AddMoney(GetTotalMoneyReward());
        }
    }
    
    public override bool CanBeGenerated()
    {
        // Streaming-channel orders are blocked until this variable is above zero; it defaults to 0
        // when unset.
        if(channelType == ChannelType.ulive && ManagerSingleton<DataManager>.Instance.db.Variable.GetVariable("intro_interactives_streaming_enabled", 0) <= 0) return false;
        int avItemTags = GetAvailableItemTags().Count;
        // For example, with orderRequirements 2 and 2 item tags this test fails, but one available
        // location tag passes the next test, since 2 < 3.
        if (orderRequirements < avItemTags)
        {
            return true;
        }
        int avLocationTags = GetAvailableTags(TrendType.Location).Count;
        if (orderRequirements < avItemTags + avLocationTags)
        {
            return true;
        }
        return false;
    }

    protected override void InitializeOrderImpl()
    {
        CleanValidVideos();

        var platformType = channelType;
        // Trends come first because both the applicant and the dates read usedTrends.
        List<TrendData> usedTrends = InitializeTrends(platformType);
        InitializeApplicant(usedTrends);
        InitializeDates(usedTrends);
        // Stores the current MoneyReward in the saved state so LoadOrderImpl can restore it.
        missionState.reward_currency = MoneyReward;
    }

    protected override void LoadOrderImpl()
    {
        // Without saved state or params there is nothing to restore.
        if (missionState == null || missionStateParams == null || missionStateParams.Count <= 0) return;
        // Load youtuber
        MissionStateParams mstate_parameter = missionStateParams.Find(x => x.youtuber != YoutuberID.None);
        if (mstate_parameter != null)
        {
            Applicant = mstate_parameter.youtuber;
            RequiredViews = mstate_parameter.value;
        }
        else
        {
            Debug.LogError("No found MissionStateParams with YoutuberID data");
        }
        if (Applicant == YoutuberID.None)
        {
            Applicant = ManagerSingleton<DataManager>.Instance.db.Youtuber.PickRandomYoutuber(YoutuberID.you);
        }



        // Trend requirements are stored as separate entries, each marked by a non-None trend.
        LoadTrends(missionStateParams.FindAll(x => x.trend != TrendName.None));
        SetGoal(RequiredViews);
        List<IntValueNode> required_views_nodes = IntNodes;

        // The first int node shows the required views, so it is written back to match the loaded
        // goal.
        if(required_views_nodes.Count >= 1)
        {
            required_views_nodes[0].value = RequiredViews;
        }

        MoneyReward = missionState.reward_currency;
    }

    protected override List<string> GetParametersTitle()
    {
        List<string> result = new List<string>();
        // Title and description parameters share one order: the applicant's name, the formatted
        // views, then one token per required trend.
        result.Add(LocaleManager.getLiteral(ManagerSingleton<DataManager>.Instance.db.Youtuber.GetByID(Applicant).name));
        result.Add(LocaleManager.formatNumber(RequiredViews));
        if (trendsRequired != null)
        {
            foreach (TrendName trend in trendsRequired)
            {
                // The doubled braces yield a literal {trend:Name} token.
                result.Add($"{{trend:{trend.ToString()}}}");
            }
        }
        return result;
    }

    protected override List<string> GetParametersDescription()
    {
        List<string> result = new List<string>();
        result.Add(LocaleManager.getLiteral(ManagerSingleton<DataManager>.Instance.db.Youtuber.GetByID(Applicant).name));
        result.Add(LocaleManager.formatNumber(RequiredViews));
        if (trendsRequired != null)
        {
            foreach (TrendName trend in trendsRequired)
            {
                result.Add($"{{trend:{trend.ToString()}}}");
            }
        }
        return result;
    }

    // Value based on followers
    private void InitializeApplicant(List<TrendData> usedTrends)
    {
        List<YoutuberID> list = new List<YoutuberID>();
        MissionStateParams mstate;
        if (usedTrends != null)
        {
            for (int i = 0; i < usedTrends.Count; i++)
            {
                if (usedTrends[i] != null)
                {
                    if (usedTrends[i].order_preferred_assigner != YoutuberID.None)
                    {
                        list.Add(usedTrends[i].order_preferred_assigner);
                    }
                }
            }
        }
        // Picks at random among the trends' preferred assigners, so an assigner listed twice is
        // twice as likely; with none, the Random sentinel is replaced below.
        Applicant = list.Count > 0 ? list[UnityEngine.Random.Range(0, list.Count)] : YoutuberID.Random;

        if (Applicant == YoutuberID.Random)
        {
            Applicant = ManagerSingleton<DataManager>.Instance.db.Youtuber.PickRandomYoutuber(YoutuberID.you);
        }

        // CalculateRequiredViews also sets the goal; the entry is saved to the database and kept
        // in the in-memory list.
        mstate = new MissionStateParams() { mission_id = missionState.id, youtuber = Applicant, value = CalculateRequiredViews() };
        ManagerSingleton<DataManager>.Instance.db.MissionStateParams.Save(mstate);
        missionStateParams.Add(mstate);
        RequiredViews = mstate.value;
    }

    private void InitializeRewards(List<TrendData> usedTrends)
    {
        float result = GetScoreValueTotal(usedTrends);
        // The reward is the trends' total score multiplied by the balance table's currency factor.
        MoneyReward = result * ManagerSingleton<DataManager>.Instance.db.MissionBalance.RewardCurrencyFactor.value;
    }
}
