/*
 * Tracks a subscriber engagement value from 0 to 100, kept in the save game, and counts the
 * engagement actions done each day. RegisterAction looks up the action's value in the
 * SubsEngagement table, halves losses when the Prime badge is owned, changes engagement and counts
 * the action. The daily limits from the same table decide whether an action still counts.
 * ProcessEndDay should run once per game day: it applies NoDailyAction when nothing was
 * registered, posts at most one private message drawn from the day's actions, and then clears the
 * counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DB;


[Serializable]
public class SubsManager : IGameEventListener
{
    /// <summary>
    /// Reads return 50 when no DataManager exists. Writes are skipped without a DataManager or when
    /// the value is unchanged, are clamped to 0–100, and then broadcast channelStatsChanged.
    /// </summary>
    public int SubsEngagement
    {
        get 
        {
            if (ManagerSingleton<DataManager>.get)
            {
                return ManagerSingleton<DataManager>.get.saveGame.subs_engagement;
            }
            else
            {
                return 50;
            }
        }
        private set 
        {
            if (ManagerSingleton<DataManager>.get && (ManagerSingleton<DataManager>.get.saveGame.subs_engagement != value))
            {
                ManagerSingleton<DataManager>.get.saveGame.subs_engagement = Mathf.Clamp(value, 0, 100);

                if (ManagerSingleton<DataManager>.get.channelStatsChanged)
                {
                    ManagerSingleton<DataManager>.get.channelStatsChanged.Broadcast();
                }
            }
        } 
    }

    /// <summary>
    /// Stream and clickbait variants are counted under both their merged key and their own key, so
    /// one such action adds 2 to this sum.
    /// </summary>
    public int DailyActionsAmount
    {
        get
        {
            int count = 0;
            foreach(KeyValuePair<EngagementAction, int> keyValuePair in _dailyActions)
            {
                count += keyValuePair.Value;
            }
            return count;
        }
    }

    /// <summary>
    /// Counts per action for the current day, keyed by merged actions from Format and by the
    /// specific variants; ResetDailyActions empties it at day end.
    /// </summary>
    readonly Dictionary<EngagementAction, int> _dailyActions = new Dictionary<EngagementAction, int>();

    /// <summary>
    /// Returns false when the daily limit is used up or the table row is missing. The table value
    /// times multiplier is truncated toward zero: value 7 with multiplier 0.5 gives 3.
    /// </summary>
    public bool RegisterAction(EngagementAction action, float multiplier = 1f)
    {
        if (IsAvailableAction(action))
        {
            SubsEngagement subsEngagementAction = ManagerSingleton<DataManager>.get.db.SubsEngagement.GetByID(action);
            if (subsEngagementAction == null)
            {
                Debug.LogError("Incompleted SubsEngagement in DB");
            }
            else
            {
                int value = (int)(subsEngagementAction.value * multiplier);
                if (ManagerSingleton<DataManager>.get.db.Badges.HasBadge(BadgeType.Prime) && value < 0)
                {
                    // Integer division truncates toward zero, so -5 becomes -2 and -1 becomes 0.
                    value = value / 2;
                }

                // Goes through the setter, which clamps the total to 0–100.
                SubsEngagement += value;
                RegisterDailyAction(action);
                return true;   
            }
        }
        return false;
    }

    /// <summary>
    /// The limit comes from the row of the exact action, but usage is counted under the merged key,
    /// so StreamHigh, StreamMid and StreamPoor share one counter. A negative limit means unlimited
    /// and returns -1. With limit 3 and count 1 the result is 2; with count 5 it clamps to 0.
    /// </summary>
    public int LeftDailyActions(EngagementAction engagementAction)
    {
        EngagementAction formattedDailyAction = Format(engagementAction);

        SubsEngagement subsEngagementAction = ManagerSingleton<DataManager>.get.db.SubsEngagement.GetByID(engagementAction);
        if (subsEngagementAction == null)
        {
            Debug.LogError("Incompleted SubsEngagement in DB");
            return 0;
        }

        if (!_dailyActions.ContainsKey(formattedDailyAction))
        {
            _dailyActions.Add(formattedDailyAction, 0);
        }

        if (subsEngagementAction.DailyLimit < 0)
        {
            return -1;
        }
        else
        {
            return Mathf.Clamp(subsEngagementAction.DailyLimit - _dailyActions[formattedDailyAction], 0, subsEngagementAction.DailyLimit);
        }
    }

    public bool IsAvailableAction(EngagementAction engagementAction)
    {
        int left = LeftDailyActions(engagementAction);
        // Only a result of exactly 0 blocks the action; -1 (unlimited) passes.
        if (left >= 0 && left < 1)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// NoDailyAction is registered before GenerateFeedback, so it can be the source of the day's
    /// message, and the reset comes last because feedback reads the day's counts.
    /// </summary>
    public void ProcessEndDay()
    {
        if (DailyActionsAmount <= 0)
        {
            RegisterAction(EngagementAction.NoDailyAction, 1f);
        }

        GenerateFeedback();

        ResetDailyActions();
    }

    #region IGameEventListener

    public void OnEnable()
    {
    }

    public void OnDisable()
    {
    }

    public void OnBroadcast(GameEventData data)
    {
    }

    public string GetObjectName()
    {
        return "SubsManager";
    }

    #endregion

    private void ResetDailyActions()
    {
        _dailyActions.Clear();
    }

    /// <summary>
    /// Maps the stream and clickbait variants onto one shared key, so daily limits apply to them as
    /// a group.
    /// </summary>
    private EngagementAction Format(EngagementAction engagementAction)
    {
        // Fusionar Streaming
        EngagementAction result;
        switch (engagementAction)
        {
            case EngagementAction.StreamHigh:
            case EngagementAction.StreamMid:
            case EngagementAction.StreamPoor:
            {
                result = EngagementAction.Streaming;
            } break;

            case EngagementAction.VideoClickbaitHard:
            case EngagementAction.VideoClickbaitMid:
            case EngagementAction.VideoClickbaitSoft:
            {
                result = EngagementAction.VideoClickbait;
            } break;

            default:
            {
                result = engagementAction;
            } break;
        }

        return result;
    }

    private void RegisterDailyAction(EngagementAction engagementAction)
    {
        EngagementAction formattedDailyAction = Format(engagementAction);
        if (!_dailyActions.ContainsKey(formattedDailyAction))
        {
            _dailyActions.Add(formattedDailyAction, 0);
        }
        _dailyActions[formattedDailyAction] += 1;

        if (formattedDailyAction != engagementAction)
        {
            if (!_dailyActions.ContainsKey(engagementAction))
            {
                _dailyActions.Add(engagementAction, 0);
            }
            _dailyActions[engagementAction] += 1;
        }
    }

    #region Feed

    /// <summary>
    /// Copies the day's action keys into a list and shuffles it. The first action whose row has
    /// comments_amount above 0 sends a private message. The message gets three parameters: the
    /// screenplay name of the last non-deleted video, the youtuber's name and one of that video's
    /// trends, with empty strings when there is no video.
    /// </summary>
    private void GenerateFeedback()
    {
        List<EngagementAction> keys = new List<EngagementAction>();
        foreach (KeyValuePair<EngagementAction, int> keyValuePair in _dailyActions)
        {
            EngagementAction key = keyValuePair.Key;
            keys.Add(key);
        }
        keys.Shuffle();

        int maxFeedback = 1; // Si subimos maxFeedback > 1 hay que sincronizar la fecha para que no puedan darse varios 
        foreach (EngagementAction engagementAction in keys)
        {
            if (maxFeedback > 0)
            {
                SubsEngagement subsEngagementAction = ManagerSingleton<DataManager>.get.db.SubsEngagement.GetByID(engagementAction);
                if (subsEngagementAction != null)
                {
                    if (subsEngagementAction.comments_amount > 0)
                    {
                        List<string> parameters = new List<string>();
                        List<Video> videos = ManagerSingleton<DataManager>.get.db.Video.FillData(v => v.is_deleted == false, null, -1, false);
                        // Takes the last entry of the query result as the latest published video.
                        Video lastPublish = videos.Count > 0 ? videos[videos.Count-1] : null;
                        if (lastPublish != null)
                        {
                            parameters.Add(Resources.Load<Screenplay>("Screenplays/" + lastPublish.screenplay).screenplayName.locale);
                        }
                        else
                        {
                            parameters.Add("");
                        }
                        parameters.Add(ManagerSingleton<DataManager>.get.youtuber.name);
                        if(lastPublish != null)
                        {
                            List<VideoTrend> videoTrends = lastPublish.LoadTrends(ManagerSingleton<DataManager>.get.db);
                            parameters.Add(videoTrends.Count > 0 ? videoTrends[UnityEngine.Random.Range(0, videoTrends.Count)].trend.ToString() : "");
                        }
                        else
                        {
                            parameters.Add("");
                        }
                        // Random.Range with int bounds excludes the upper bound, so with
                        // comments_amount 3 the key suffix is 1, 2 or 3.
                        ManagerSingleton<DataManager>.get.db.USocialPostDB.PostPrivateMessage(subsEngagementAction.comments_key + UnityEngine.Random.Range(1, subsEngagementAction.comments_amount + 1), parameters, YoutuberID.Random);
                        maxFeedback--;
                    }
                }
            }
        }
    }

    #endregion
}
