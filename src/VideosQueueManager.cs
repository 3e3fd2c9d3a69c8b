/*
 * Keeps the list of videos that are still in progress and advances them each tick. Init loads from
 * the database every video that is not deleted and not in a final or cancelled state. UpdateVideos
 * asks each video to update itself against the channel, the game balance and the curves. It
 * credits the earnings of videos that ended, adds the view and follower deltas to the channel,
 * fires a change event and any view-milestone notification per video, and drops finished videos.
 * Init must run before UpdateVideos, since the database, channel and list are set only there.
 */
using DB;
using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

[Serializable]
public class VideosQueueManager
{
    public List<Video> videosInProgress;

	List<Video> videosValAccum;

    Channel channel;
    DAO db;
    SaveGame saveGame;

	[SerializeField]
	private VideoStatusChangedEvent videoChangedEvent = default;

	[SerializeField]
	private VideoStatusChangedEvent videoPublishedEvent = default;
	
	public GenericEvent videoStartRecording;

	[SerializeField] private GenericEvent channelChangedEvent = default;

    [SerializeField] public ScreenplayEvent screenplayUpgradedEvent = default;
    [SerializeField] public ScreenplayEvent screenplayDiscoveredEvent = default;

    public VideoProgressCurves curves;
	
	public float SubsViewsFactor = 0.93f;

	public float VideoPotentialSubs_Mult = 0.1f;

	public float VideoPotencialSubsFactor_inA = 1;
	public float VideoPotencialSubsFactor_inB = 25;
	public float VideoPotencialSubsFactor_outA = 0.6f;
	public float VideoPotencialSubsFactor_outB = 1;

	public float OrganicViewsFactor = 0.9f;

	public float VideoPotentialOrganic_TrendingWeight = 0.01f;

	public float VideoPotentialOrganic_ClickbaitWeight = 0.1f;

	public float VideoPotentialOrganicFactor_inA = 1;
	public float VideoPotentialOrganicFactor_inB = 35;
	public float VideoPotentialOrganicFactor_outA = 0.6f;
	public float VideoPotentialOrganicFactor_outB = 1;

	public int OrganicViews_MinFollowers = 100;

	public float NewSubsFactor_inA = 1;
	public float NewSubsFactor_inB = 100000000;
	public float NewSubsFactor_outA = 1.25f;
	public float NewSubsFactor_outB = 0.7f;

	public float NewSubs_div = 100;

	public float MinSubsFirstVideo = 2;

	public float CPM = 0.025f;
	
    #region managament of videos

    /// <summary>
    /// Must be called before any other method. The FillData query result replaces the empty list
    /// created just before it.
    /// </summary>
    public void Init(DAO _db, Channel _channel, SaveGame _saveGame)
	{
		db = _db;
		channel = _channel;
		saveGame = _saveGame;

		videosInProgress = new List<Video>();
		videosValAccum = new List<Video>();

		// Excludes Ended, Cancelled, EditAudioEnd and EditVideoEnd. These are the same final
		// states that UpdateVideos removes from the list, plus Cancelled.
		videosInProgress = db.Video.FillData(o => !o.is_deleted && o.state != VideoPublishState.Ended && o.state != VideoPublishState.Cancelled && o.state != VideoPublishState.EditAudioEnd && o.state != VideoPublishState.EditVideoEnd);
	}

    /// <summary>
    /// Returns null when no video in progress has this id, since List.Find yields the default for
    /// no match.
    /// </summary>
    public Video GetByID( int id )
    {
        return videosInProgress.Find( v => v.id == id );
    }

    /// <summary>
    /// Matches on id_edit_work rather than id, and returns the first match only.
    /// </summary>
    public Video GetByInvID(int id)
    {
        return videosInProgress.Find(v => v.id_edit_work == id);
    }
    #endregion

    /// <summary>
    /// Holds one batch of changed videos per UpdateVideos call, keyed by that call's timestamp.
    /// Each call adds its batch and removes it before returning.
    /// </summary>
    readonly Dictionary<long, List<(Video modifiedVideo, VideoDataChanges changes)>> _modifiedVideos = new ();
    
    public void UpdateVideos(float currentTime)
    {
        bool atLeastOneFinished = false;
        bool channelChanged = false;

        var _currentId = DateTime.UtcNow.Ticks;
        _modifiedVideos.Add(_currentId, new List<(Video, VideoDataChanges)>());
        for( int i = 0; i < videosInProgress.Count; ++i )
        {
            // The first pass only updates and collects results. Channel totals, events and
            // notifications are applied in a second pass over the collected batch.
            VideoDataChanges changes = videosInProgress[i].UpdateVideoStatus( currentTime, channel,db.GameBalance,curves);
            if(changes.statusChanged )
            {
                if (videosInProgress[i].state == VideoPublishState.Ended )
                {
                    atLeastOneFinished = true;
                    // Only positive earnings are credited. A video that ends with zero or negative
                    // money leaves the channel untouched.
                    if (videosInProgress[i].money > 0)
                    {
                        channel.money += videosInProgress[i].money;
                        channelChanged = true;
                    }
                }
                else if( videosInProgress[i].state == VideoPublishState.EditVideoEnd || videosInProgress[i].state == VideoPublishState.EditAudioEnd )
                {
                    // Edit-finished states count as finished so they are removed below, but they
                    // credit no money.
                    atLeastOneFinished = true;
                }
            }
            // Only videos with a positive view or follower gain are batched. A status change with
            // no gain fires no change event.
            if(changes.viewsDelta > 0 || changes.followersDelta > 0 )
            {
                _modifiedVideos[_currentId].Add(( videosInProgress[i], changes ));
            }
        }

        // The level is captured before any deltas are summed into the channel, so the comparison
        // at the end detects a level-up caused by this tick.
        YoutuberLevel currentYoutuberLevel = channel.youtuber_level;
        
        for (int i = 0; i < _modifiedVideos[_currentId].Count; i++)
        {
            CheckNotificationsUpdate(_modifiedVideos[_currentId][i].modifiedVideo, _modifiedVideos[_currentId][i].changes);
            // SumAccumValues reports whether it changed the channel. The OR keeps an earlier true
            // from money credited in the first pass.
            channelChanged |= channel.SumAccumValues(_modifiedVideos[_currentId][i].changes);
            // The shared event's data is overwritten before every broadcast, so a listener must
            // read it during the broadcast.
            videoChangedEvent.data = new VideoStatusChangedEventData(_modifiedVideos[_currentId][i].modifiedVideo);
            videoChangedEvent.Broadcast();
        }
        
        _modifiedVideos.Remove(_currentId);

		if(atLeastOneFinished)
		{
			// Removal waits until both loops are done, so indexes into the list stay valid while
			// iterating.
			videosInProgress.RemoveAll( o => o.state == VideoPublishState.Ended || o.state == VideoPublishState.EditVideoEnd || o.state == VideoPublishState.EditAudioEnd );
		}
		
		if (channelChanged && channelChangedEvent != null)
		{
			channelChangedEvent.Broadcast();
		}
        
        // Compares against the level captured before this tick's deltas were summed.
        if( currentYoutuberLevel != channel.youtuber_level)
            ManagerSingleton<DataManager>.get.NewYoutuberLevelReached();
    }


	public void VideoPublished(Video video)
	{
		videoPublishedEvent.data = new VideoStatusChangedEventData(video);
		videoPublishedEvent.Broadcast();
	}


    /// <summary>
    /// Only the bracket that holds the views before this update is checked, so at most one milestone
    /// fires per call. For example, 900 views plus a delta of 200000 announces only 1000, and 5000
    /// plus 6000 announces 10000. At 1000000 views or more, nothing is announced.
    /// </summary>
    void CheckNotificationsUpdate(Video video, VideoDataChanges changes)
    {
	    var viewsToStartCounting = video.views - changes.viewsDelta;            
	    
	    if( viewsToStartCounting < 1000)
	    {
		    if (viewsToStartCounting + changes.viewsDelta >= 1000)
		    {
			    // The notification expires one time unit after the current game time, and carries
			    // the video id and its state as parameters.
			    ManagerSingleton<NotificationManager>.get.AddNotification(
				    new Notification
				    {
					    expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1,
					    extra_data = video.id.ToString(),
					    notification_queue = NotificationQueueType.VideoProgress,
					    text = "_ui_common_viewers",
					    param1 = video.state.ToString(),
					    param2 = "1000"
				    });
		    }
	    }
	    else if (viewsToStartCounting < 10000)
	    {
		    if (viewsToStartCounting + changes.viewsDelta >= 10000)
		    {
			    ManagerSingleton<NotificationManager>.get.AddNotification(
				    new Notification
				    {
					    expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1,
					    extra_data = video.id.ToString(),
					    notification_queue = NotificationQueueType.VideoProgress,
					    text = "_ui_common_viewers",
					    param1 = video.state.ToString(),
					    param2 = "10000"
				    });
		    }
	    }
	    else if (viewsToStartCounting < 100000)
	    {
		    if (viewsToStartCounting + changes.viewsDelta >= 100000)
		    {
			    ManagerSingleton<NotificationManager>.get.AddNotification(
				    new Notification
				    {
					    expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1,
					    extra_data = video.id.ToString(),
					    notification_queue = NotificationQueueType.VideoProgress,
					    text = "_ui_common_viewers",
					    param1 = video.state.ToString(),
					    param2 = "100000"
				    });
		    }
	    }
	    else if (viewsToStartCounting < 1000000)
	    {
		    if (viewsToStartCounting + changes.viewsDelta >= 1000000)
		    {
			    ManagerSingleton<NotificationManager>.get.AddNotification(
				    new Notification
				    {
					    expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1,
					    extra_data = video.id.ToString(),
					    notification_queue = NotificationQueueType.VideoProgress,
					    text = "_ui_common_viewers",
					    param1 = video.state.ToString(),
					    param2 = "1000000"
				    });
		    }
	    }
    }
}
