/*
 * Lists the engagement outcomes a day can produce, covering streaming, posts, video quality,
 * clickbait levels and skipped actions.
 */
using DB;
using UnityEngine;

    /// <summary>
    /// Every member has an explicit number, so inserting one does not shift the others; a new
    /// member needs an unused number.
    /// </summary>
    public enum EngagementAction
    {
        None = 0,
        Streaming = 1,
        StreamHigh = 2,
        StreamMid = 3,
        StreamPoor = 4,
        InstaLifePost = 5,
        VideoPublish = 6,
        VideoHighQuality = 7,
        VideoMidQuality = 8,
        VideoLowQuality = 9,
        VideoBadRecording = 10,
        VideoLowTrending = 11,
        VideoBadEditing = 12,
        NoDailyAction = 13,
        VideoClickbait = 14,
        VideoClickbaitHard = 15,
        VideoClickbaitMid = 16,
        VideoClickbaitSoft = 17,
        StreamingNotDone = 18
    }
