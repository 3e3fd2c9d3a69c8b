/*
 * Describes a popularity change for one trend. ApplyQuality sets the trend's popularity progress
 * from a launch day and, if a post is attached, publishes it on that day.
 */
using UnityEngine;

[System.Serializable]
public class TrendQuality
{
    public enum StartQualityChange
    {
        Now,
        Tomorrow
    }

    public TrendName trend;

    [Range(0, 5)]
    public int qualityLevel = 0;

    public StartQualityChange startTime;

    public int duration;

    public USocialPost post;

    public bool autoDecrease;

    public void ApplyQuality()
    {
        // The launch time is the current whole day, or 0 when there is no time manager or time,
        // plus one for Tomorrow. For example, time 12.6 with Tomorrow gives 13.
        float timeLaunch = 0f;

        if (ManagerSingleton<TimeManager>.get != null && ManagerSingleton<TimeManager>.get.Time != null)
        {
            timeLaunch = Mathf.Floor(ManagerSingleton<TimeManager>.get.Time.Value);
        }

        if(startTime == StartQualityChange.Tomorrow)
        {
            timeLaunch += 1;
        }

        var trendData = ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(trend);
        if (trendData != null)
        {
            // A duration of 0 or more gives an end of launch plus duration. A negative duration
            // passes -1 as the end.
            if (duration >= 0)
            {
                trendData.SetPopularityProgress(qualityLevel, timeLaunch, timeLaunch + duration, autoDecrease);
            }
            else
            {
                trendData.SetPopularityProgress(qualityLevel, timeLaunch, -1f, autoDecrease);
            }
        }

        // publish direct post associated with the quality change
        if(post != null && post.Locale != null && !string.IsNullOrEmpty(post.Locale.key) && !string.IsNullOrWhiteSpace(post.Locale.key))
        {
            post.Publish(new GameDateTime(timeLaunch), 0, true);
        }
    }
}
