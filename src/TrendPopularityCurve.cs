/*
 * Weekly popularity curves for trends. SetNewVariation finds the WeekSetup whose time frame
 * contains the given time, or a time relative to the item's release. It then picks a weighted
 * random curve in that setup and stores the setup id, curve index and day offset on the variation.
 * EvaluateTime reads that curve's value for a given day, and EvaluateDailyPosts publishes the
 * posts scheduled for that weekday.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class SocialPostData
{
	public USocialPost post;

	public EDayOfWeek day;
}

[System.Serializable]
public class TrendingCurve
{
	/// <summary>
	/// One value per day, where index 0 is the trend's first day.
	/// </summary>
	public int[] Values = new int[7];
}

[System.Serializable]
public class CurveSetup
{
	// the curve to define the trending during this week of the time frame
	public TrendingCurve trendingCurve;

    public CurveSetupType type = CurveSetupType.WithWeekDay;
	
	// the post to publish depending on which day of the week
	public List<SocialPostData> posts;

    /// <summary>
    /// The relative weight SetNewVariation uses when it randomly picks among the week's curves.
    /// </summary>
    [Range(1,100)]
    public int weight;
}

[System.Serializable]
public class WeekSetup
{
	// to know which week configuration was used.
	public string WeekSetupId;
    
	// the period between first day of the week and the last day of the week
	public TimeFrame timeFrame;

	// The set of possible curves for this week.
    public List<CurveSetup> curves;
}

[CreateAssetMenu(menuName = "Settings/Trend popularity curve")]
public class TrendPopularityCurve : ScriptableObject
{
    public List<WeekSetup> curves;

    public float EvaluateTime(GameDateTime time, DB.TrendVariation variation, int days_offset)
	{
		if(variation == null || string.IsNullOrEmpty(variation.current_curve_setup))
		{
			return 0f;
		}
		
		WeekSetup setup = curves.Find((ws) => {
			return ws.WeekSetupId == variation.current_curve_setup;
		});

        // If the stored index is past the end of the setup's curves, the result is 0.
        if(setup == null || setup.curves.Count <= variation.current_curve_index)
        {
			return 0f;
        }

        var selectedCurveSetup = setup.curves[variation.current_curve_index];

        // we have to know which day this trend is related to
        // for example: USocial is always: day 0 : monday , day 1 : tuesday, ...
        // In other trend can be: friday is the day 0 and 4 is sunday.
		if (selectedCurveSetup.trendingCurve != null)
		{
            if(selectedCurveSetup.type == CurveSetupType.WithWeekDay)
            {
                // For example, DayOfWeek 1 with offset 3 gives -2, which wraps to 5. A day index
                // beyond the end of Values is clamped to the last entry.
                int day_of_week = time.DayOfWeek - days_offset;
                if (day_of_week < 0) day_of_week += 7;
                if (day_of_week >= selectedCurveSetup.trendingCurve.Values.Length)
                {
                    day_of_week = selectedCurveSetup.trendingCurve.Values.Length - 1;
                }
                if (day_of_week >= 0 && day_of_week < selectedCurveSetup.trendingCurve.Values.Length)
                {
                    return selectedCurveSetup.trendingCurve.Values[day_of_week];
                }
                return 0f;
            }
            else
            {
                // Other curve types ignore the date and return one of the first seven values at
                // random, because the int Range excludes its upper bound.
                if(selectedCurveSetup.trendingCurve.Values.Length >= 7)
                {
                    return selectedCurveSetup.trendingCurve.Values[UnityEngine.Random.Range(0, 7)];
                }
                return 0f;
            }
		}
		else
		{
			Debug.LogError("No AnimationCurve has been selected");
			return 0f;
		}
	}

    public void SetNewVariation(DB.TrendVariation variation, GameDateTime time, DB.ItemData data)
    {
        WeekSetup setup = null;
        int dayOffset = 0;

        if (data != null)
        {
            GameDateTime relativeTime = null;
            if (data.unlock == UnlockType.Calendar)
            {
                // For calendar-unlocked items, the time becomes days since release plus the
                // release weekday, so week frames count from the release week. For example, time
                // 20 with a release on day 10, weekday 3, gives 13.
                relativeTime = new GameDateTime(time);
                relativeTime.Value -= data.ReleaseDate.Value;
                dayOffset = data.ReleaseDate.DayOfWeek;
                relativeTime.Value += dayOffset;
            }
            else if (data.unlock == UnlockType.None)
            {
                // Items with no unlock are shifted forward by one season, which is days per week
                // times weeks per season.
                relativeTime = new GameDateTime(time);
                relativeTime.Value += ManagerSingleton<TimeManager>.get.DaysPerWeek * ManagerSingleton<TimeManager>.get.WeeksPerSeason;
            }

            // A time before the release is negative and selects no setup. Other unlock types leave
            // relativeTime null, which also selects no setup.
            if (relativeTime != null && relativeTime.Value >= 0f)
            {
                setup = curves.Find((c) => { return c.timeFrame.IsActiveIn(relativeTime); });
            }
        }
        else if (!string.IsNullOrEmpty(variation.forced_popularity_curve) && curves != null && curves.Count > 0)
        {
            setup = curves[0];
        }
        else
        {
            setup = curves.Find((c) => { return c.timeFrame.IsActiveIn(time); });
        }

        // With no setup, the variation is cleared so that EvaluateTime and EvaluateDailyPosts
        // return early for it.
        if (setup == null)
        {
            variation.current_curve_setup = "";
            variation.current_curve_index = 0;
        }
        else
        {
            variation.days_offset = dayOffset;
			variation.current_curve_setup = setup.WeekSetupId;
            variation.current_curve_index = -1;
            // The weights are copied in the same order as the curves, so the returned index
            // addresses setup.curves.
            int[] weights = new int[setup.curves.Count];

            for(int i = 0; i < setup.curves.Count; ++i)
            {
                weights[i] = setup.curves[i].weight;
            }

            // choose the curve based on atributted weights
            variation.current_curve_index = MathHelpers.WeightedRandom(weights);
        }
    }

    public void EvaluateDailyPosts(GameDateTime day, DB.TrendVariation variation, int days_offset)
    {
        if (variation == null) return;

        if (string.IsNullOrEmpty(variation.current_curve_setup))
            return;

        // The same weekday shift as in EvaluateTime; for example, DayOfWeek 0 with offset 2 gives
        // 5.
        int dayweek = day.DayOfWeek - days_offset;
        if (dayweek < 0) dayweek += 7;
        // An offset larger than 7 can still leave the day negative; no posts are published for
        // such a day.
        if (dayweek < 0) return;

        EDayOfWeek wdayName = (EDayOfWeek)dayweek;

        WeekSetup setup = curves.Find((ws) => {
            return ws.WeekSetupId == variation.current_curve_setup;
        });

        if (setup == null)
            return;

        if (setup.curves.Count <= variation.current_curve_index)
            return;

        // Every post of the selected curve that is scheduled for this weekday is published with 0
        // likes, so Publish estimates the likes, and with grey trends shown.
        setup.curves[variation.current_curve_index].posts.FindAll(p => p.day == wdayName).ForEach(p => {
            p.post.Publish(day, 0, true);
        });
    }
}
