using System;
using UnityEngine;

using System.Collections.Generic;
using DB;
using Object = UnityEngine.Object;


[Serializable]
public class StreamingManager : IGameEventListener
{
    [Header("Streaming Balance")]
    public float MinViewers = 10; //Minimum number of viewers during the stream
    public float MaxViewers = 500000; //Maximum possible numvber of viewers in a stream
    public float CorrectAnswerViewers = 25; //Modifier applied to the increase of viewers per Correct comment answered
    public float WrongAnswerViewers = -2; //Modifier applied to the decrease of viewers per Wrong comment not answered
    public float CorrectBannedComment = 30; //Modifier applied to the increase of viewers per Banned Correctly comment
    public float UnansweredCommentViewers = -2; //Modifier applied to the decrease of viewers per any comment not answered
    public float DonationMultiplier = 0.25f; //Modifier applied to the increase of viewers per donation attended
    public float LuckDivider = 3; //Modifier applied to the luck that affects to the increase of viewers per Correct comment answered
    public float LuckPercentajeOnTotalViewers = 0.04f; //minimum and maximum percentages of viewers that can get lucky
    public float TotalViewersRandomValue = 4; //Random value applied to the total value of viewers when an answer is decided  
    public float ViewersExtraRandom = 0.02f; //Random value applied after calculate the viewers for a Correct Comment answered
    public float CommentTimeBase = 2; //Base time that a comment lasts on the screen before disappearing if not attended
    public float CommentTimeMultiply = -0.1f; //Modifier applied to calculate the time that a comment is on the screen if not attended, based on the viewers on the stream
    public float MinCommentDuration = 0.7f; //Minimum time that a comment is on the screen if not attended
    public float CommentFailEnergyWaste = 1; //Energy wasted on YOU when a comment is not attendend finally (if something goes wrong)
    public float NoDonationThreshold = 6; //Probability of getting no donation in a stream
    public float noBadCommentThreshold = 5; //Probability of getting no Badcomment in a stream
    public float DonationsLowBase = 5;
    public float DonationsMidBase = 50;
    public float DonationsHightBase = 500;
    public float MaxMidDonations = 8; //maximum number of Mid Donations that can appear during the stream
    public float MaxHighDonations = 2; //maximum number of High Donations that can appear during the stream
    public float LowStreamingScore = 0.25f; //Score that defines the low about of viewers during the stream
    public float MidStreamingScore = 0.74f; //Score that defines the mid about of viewers during the stream
    public float EnergyConsumedPerSecond = 0.5f; //Energy consumed on YOU every second during the stream
    public float timeBetweenClipsInMinutes = 30; //The time needed to start a new clip
    public float CommentFailEmojisBase = 20; //Base amount of emojis that comes from the chat on a failed comment
    public int rewardSubsMax = 1000000; //The maximum an action give to you subs engagement
    public float RewardEmojisMoney = 0.5f; //The percent of money you earn when you get the comment right
    public float RewardEmojisSubs = 0.2f; //The percent of subs engagement you earn when you get the comment right
    public int RewardEmojisClips = 2; //The amount of clips increace when you get the comment right
    public int timeToFillRequestA = 7; //Hours to resolve your request minimum
    public int timeToFillRequestB = 2; //Hours to resolve your request maximum
    public int subsRequestA; //The minimum about of subs to inflict the maximum penalty when you failed your request
    public int subsRequestB = 5000000; //The minimum about of subs to get the maximum value penalty  when you failed your request

    public int MinRandomInputBeforeNextPattern = 4; //minimum random inputs before emoji pattern
    public int MaxRandomInputBeforeNextPattern = 6; //maximum random inputs before emoji pattern
    public int numberOfInputsInAPattern = 8; //Number of inputs in a single pattern minigame
    public float minPatternCommentTime = 0.9f; //minimum sec of the comment seen before answering
    public float maxPatternCommentTime = 1f; //maximum sec of the comment seen before answering

    public GameEvent OnStartStreamingEvent;
    public GameEvent OnDisplayNewStreamingCommentEvent;
    public GameEvent OnUpdateViewersEvent;
    public GameEvent ResumeStreamingEvent;

    public TrendEvent OnStreamingTrendFoundEvent;
    public TimeEvent dayEndsEvent;
    public StreamingVideoCreator videoCreator;

    public AnimationCurve viewersCurve;
    public List<TrendName> streamTrends;
    public Streaming streamingInfo;

    public GameEvent streamingRequestUpdated;
    public GameEvent streamingRequestFailed;

    public int percentSubsRequestingStream = 10; //Percentage of subs asking you to stream
    private List<GlitchStreamers> streamers;

    public AnimationCurve AudienceIndexCurve; //Curve that defines the Audience Index

    private float LastStreamersTimeUpdate;

    public TimeEvent hourlyEvent;

    public void AddTrends(List<TrendName> trends)
    {
        if (streamTrends == null)
        {
            streamTrends = new List<TrendName>();
        }

        for (int i = 0; i < trends.Count; i++)
        {
            streamTrends.Add(trends[i]);
        }
    }

    public void AddTrend(TrendName trend)
    {
        if (streamTrends == null)
        {
            streamTrends = new List<TrendName>();
        }

        streamTrends.Add(trend);
    }

    public Streaming GetLastStreamingInfo()
    {
        return streamingInfo;
    }

    public void Init()
    {
        hourlyEvent?.AddListener(this);
    }

    public void End()
    {
        hourlyEvent?.RemoveListener(this);
    }

    private void IncreaseStreamingRequest()
    {
        if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable("intro_phone_app_ulive_installed", 0) == 0)
        {
            return;
        }
        
        int totalHours = (ManagerSingleton<TimeManager>.get.HourDayEnds - ManagerSingleton<TimeManager>.get.HourDayStarts);
        int timeNeededInHours = (int)(MathHelpers.SetRange(Mathf.Clamp(ManagerSingleton<DataManager>.get.utubeChannel.followers, subsRequestA, subsRequestB), subsRequestA, subsRequestB, timeToFillRequestA, timeToFillRequestB) * totalHours);
        float valueToAdd = 100f / timeNeededInHours;
        int oldRequestValue = (int)ManagerSingleton<DataManager>.get.saveGame.streaming_request;
        ManagerSingleton<DataManager>.get.saveGame.streaming_request += valueToAdd;

        if (ManagerSingleton<DataManager>.get.saveGame.streaming_request >= 100)
        {
            ManagerSingleton<DataManager>.get.saveGame.streaming_request = 0;
            ManagerSingleton<DataManager>.get.subs.RegisterAction(EngagementAction.StreamingNotDone);
            if (streamingRequestFailed != null)
            {
                streamingRequestFailed.Broadcast();
            }

            USocialPostDBDAO.PublishNotificationHUD(LocaleManager.getLiteral("_subsengagement_comment_streamrequest_failed_" + UnityEngine.Random.Range(0, 3).ToString()), YoutuberID.Random);
        }
        else if (oldRequestValue < 75 && (int)ManagerSingleton<DataManager>.get.saveGame.streaming_request >= 75)
        {
            USocialPostDBDAO.PublishNotificationHUD(LocaleManager.getLiteral("_subsengagement_comment_streamrequest_hot_" + UnityEngine.Random.Range(0, 3).ToString()), YoutuberID.Random);
        }
        else if (oldRequestValue < 90 && (int)ManagerSingleton<DataManager>.get.saveGame.streaming_request >= 90)
        {
            USocialPostDBDAO.PublishNotificationHUD(LocaleManager.getLiteral("_subsengagement_comment_streamrequest_superhot_" + UnityEngine.Random.Range(0, 3).ToString()), YoutuberID.Random);
        }

        if (streamingRequestUpdated != null)
        {
            streamingRequestUpdated.Broadcast();
        }
    }

    public void ResetStreamingRequest(bool success)
    {
        ManagerSingleton<DataManager>.get.saveGame.streaming_request = 0;
        if (!success)
        {
            ManagerSingleton<DataManager>.get.subs.RegisterAction(EngagementAction.StreamingNotDone);
            if (streamingRequestFailed != null)
            {
                streamingRequestFailed.Broadcast();
            }

            USocialPostDBDAO.PublishNotificationHUD(LocaleManager.getLiteral("_subsengagement_comment_streamrequest_badstreaming_" + UnityEngine.Random.Range(0, 3).ToString()), YoutuberID.Random);
        }
        else
        {
            USocialPostDBDAO.PublishNotificationHUD(LocaleManager.getLiteral("_subsengagement_comment_streamrequest_goodstreaming_" + UnityEngine.Random.Range(0, 3).ToString()), YoutuberID.Random);
        }

        if (streamingRequestUpdated != null)
        {
            streamingRequestUpdated.Broadcast();
        }
    }

    public int GetSubsRequestingStreaming()
    {
        return (int)(ManagerSingleton<DataManager>.get.utubeChannel.followers * (percentSubsRequestingStream / 100f) * (ManagerSingleton<DataManager>.get.saveGame.streaming_request / 100f));
    }

    public List<GlitchStreamers> GetStreamers()
    {
        return streamers;
    }

    public void CheckStreamersUpdate()
    {
        if (HasToUpdateStreamers())
        {
            GenerateNewStreams(false);
        }
    }

    private bool HasToUpdateStreamers()
    {
        if (ManagerSingleton<TimeManager>.get.Time.Value > LastStreamersTimeUpdate + (1f / ManagerSingleton<TimeManager>.get.HoursPerDay) || LastStreamersTimeUpdate == 0 || streamers == null || streamers.Count == 0)
        {
            LastStreamersTimeUpdate = ManagerSingleton<TimeManager>.get.Time.Value;
            return true;
        }
        else
        {
            return false;
        }
    }

    private float GetAudienceIndex()
    {
        float time = ManagerSingleton<TimeManager>.get.Time.Value - (int)ManagerSingleton<TimeManager>.get.Time.Value;
        return (AudienceIndexCurve.Evaluate(time));
    }

    private void ResetStreamers()
    {
        ManagerSingleton<DataManager>.get.db.GlitchStreamers.Clean();
        if (streamers == null)
        {
            streamers = new List<GlitchStreamers>();
        }
        else
        {
            streamers.Clear();
        }
    }

    private void GenerateNewStreams(bool isPlayerStreaming)
    {
        if (!isPlayerStreaming)
        {
            ResetStreamers();
        }

        if (streamers == null)
        {
            streamers = new List<GlitchStreamers>();
        }

        List<Channel> streamerChannels = ManagerSingleton<DataManager>.get.db.Channel.FillData(x => x.owner != YoutuberID.you && !streamers.Exists(s => s.channel_id == x.id), null, 10);
        for (int i = 0; i < streamerChannels.Count; i++)
        {
            if (streamers.Count < 10)
            {
                AddNewStreamer(streamerChannels[i]);
            }
        }
    }

    private void AddNewStreamer(Channel chan)
    {
        GlitchStreamers streamer = new GlitchStreamers();
        streamer.channel_id = chan.id;

        List<TrendName> streamerTrends = GetTrends(chan.AI_level);
        streamer.trend_0 = streamerTrends.Count > 0 ? streamerTrends[0] : TrendName.None;
        streamer.trend_1 = streamerTrends.Count > 1 ? streamerTrends[1] : TrendName.None;
        streamer.trend_2 = TrendName.None;
        streamer.performance = CalculatePerformance(chan.ranking);
        int score = GetTrendsScore(streamerTrends);
        score += ManagerSingleton<DataManager>.get.db.YoutuberLevelBalance.GetByLevel(chan.youtuber_level).youtuber_value;
        streamer.score = score;

        ManagerSingleton<DataManager>.get.db.GlitchStreamers.Save(streamer, true);
        streamers.Add(streamer);
    }

    private List<TrendName> GetTrends(string AILevel)
    {
        List<TrendVariation> trendOptions;
        
        if (AILevel == "A")
        {
            trendOptions = ManagerSingleton<DataManager>.get.db.TrendVariation.FillData(tv => (tv.current_quality + tv.increased_quality) >= 2, (a, b) => b.current_quality.CompareTo(a.current_quality), 2);
        }
        else if (AILevel == "B")
        {
            trendOptions = ManagerSingleton<DataManager>.get.db.TrendVariation.FillData(tv => (tv.current_quality + tv.increased_quality) >= 2 && (tv.current_quality + tv.increased_quality) <= 4, (a, b) => b.current_quality.CompareTo(a.current_quality), 2);
        }
        else
        {
            trendOptions = ManagerSingleton<DataManager>.get.db.TrendVariation.FillData(tv => (tv.current_quality + tv.increased_quality) <= 3, (a, b) => b.current_quality.CompareTo(a.current_quality), 2);

        }

        if (trendOptions.Count < 2)
        {
            List<TrendVariation> trendFill = ManagerSingleton<DataManager>.get.db.TrendVariation.FillData(null, null, 2 - trendOptions.Count);
            trendOptions.AddRange(trendFill);
        }

        List<TrendName> result = new List<TrendName>();
        for (int i = 0; i < trendOptions.Count; i++)
        {
            if (trendOptions[i] != null)
            {
                result.Add(trendOptions[i].trend);
            }
        }
        return result;
    }

    private int GetTrendsScore(List<TrendName> trends)
    {
        int score = 0;
        for (int i = 0; i < trends.Count; i++)
        {
            if (trends[i] != TrendName.None)
            {
                TrendPopularity popularity = (TrendPopularity)Mathf.Clamp(ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(trends[i]).GetPopularity(true), 1, 6);
                score += ManagerSingleton<DataManager>.get.db.TrendRating.GetByID(popularity).value + 1;
            }
        }

        return score;
    }

    private float CalculatePerformance(int ranking)
    {
        return Mathf.Pow((Mathf.Clamp(100 - ranking, 1, 100) / 100f), 4) + UnityEngine.Random.Range(0, 0.1f);
    }

    private int GetAudience(float streamerPercentage)
    {
        float index = GetAudienceIndex();

        return (int)(MaxViewers * index * streamerPercentage);
    }

    public int GetStreamerAudience(GlitchStreamers streamer)
    {
        float totalScore = 0;

        for (int i = 0; i < streamers.Count; i++)
        {
            totalScore += streamers[i].score * streamers[i].performance;
        }

        float streamerScore = streamer.score * streamer.performance;

        return GetAudience(streamerScore / totalScore);
    }

    public List<GlitchStreamers> GetCurrentStreamers()
    {
        return streamers;
    }
    public int GetTotalAudience()
    {
        return (int)(GetAudienceIndex() * MaxViewers);
    }

    public void UpdateStreamersWhileStreaming()
    {
        List<GlitchStreamers> toRemove = new List<GlitchStreamers>();

        for (int i = 0; i < streamers.Count; i++)
        {
            if (HasToCloseStreaming())
            {
                toRemove.Add(streamers[i]);
            }
        }

        for (int i = 0; i < toRemove.Count; i++)
        {
            streamers.Remove(toRemove[i]);
        }

        GenerateNewStreams(true);

        for (int i = 0; i < streamers.Count; i++)
        {
            Channel currentChannel = ManagerSingleton<DataManager>.get.db.Channel.GetByID(streamers[i].channel_id);
            streamers[i].performance = CalculatePerformance(currentChannel.ranking);
        }

        LastStreamersTimeUpdate = ManagerSingleton<TimeManager>.get.Time.Value;
    }

    public bool HasToCloseStreaming()
    {
        if (UnityEngine.Random.Range(1, 101) <= 5)
        {
            return true;
        }
        return false;
    }

    #region IGameEventListener

    public void OnBroadcast(GameEventData data)
    {
        IncreaseStreamingRequest();
    }

    public string GetObjectName()
    {
        return "DataManager.StreamingManager";
    }

    #endregion
}
