/*
 * Describes when something is active in game time, set up in the Unity inspector. In Simple style
 * it is a date span bounded by optional 1-based start and end day, season and year. In Advanced
 * style it is a set of independent filters (hour range, weekdays, weeks of the season, seasons,
 * years), each enabled by its own flag. All enabled filters must pass, and the result can be
 * inverted by _reverseTime. IsActiveIn picks the check by style, and both checks read calendar
 * values through GameDateTime properties and TimeManager sizes.
 */
using System;
using UnityEngine;

[Serializable]
public class TimeFrame
{
    /// <summary>
    /// Chooses which check IsActiveIn runs.
    /// </summary>
    public enum ETimeFrameStyle
    {
        Simple,
        Advanced
    }

    public ETimeFrameStyle _timeFrameStyle = ETimeFrameStyle.Advanced;

    /// <summary>
    /// Start and end days are 1-based days within a season, and years are 1-based. Values below 1
    /// mean that side is unbounded. For seasons, None means unbounded.
    /// </summary>
    public int _startDay;

    public ESeasonOfYear _startSeason;

    public int _startYear;

    public int _endDay;

    public ESeasonOfYear _endSeason;

    public int _endYear;

    /// <summary>
    /// Only the Advanced check reads this flag. It inverts that check's final result.
    /// </summary>
    public bool _reverseTime;

    // Advanced Time Frame
    public bool _specifiedHour;

    /// <summary>
    /// With _specifiedHour set, the hour must lie in the half-open range from _startHour up to, but
    /// not including, _finalHour. The default of 0 to 24 covers the whole day.
    /// </summary>
    [Range(0, 24)]
    public int _startHour;

    [Range(0, 24)]
    public int _finalHour = 24;

    /// <summary>
    /// Read only by IsStartHourAndMinute, not by the hour range check.
    /// </summary>
    [Range(0, 60)]
    public int _startMinute;

    public bool _specifiedDay;

    /// <summary>
    /// Weekdays are compared by numeric value with the 0-based DayOfWeek index.
    /// </summary>
    public EDayOfWeek[] _days = new EDayOfWeek[0];

    public bool _specifiedWeek;

    /// <summary>
    /// 0-based weeks within a season, compared directly with WeekOfSeason.
    /// </summary>
    public int[] _weeks = new int[0];

    public bool _specifiedSeason;

    /// <summary>
    /// A flag set of allowed seasons, defaulting to all four.
    /// </summary>
    public ESeasonOfYear _seasons = ESeasonOfYear.Spring | ESeasonOfYear.Summer | ESeasonOfYear.Autumn | ESeasonOfYear.Winter;

    public bool _specifiedYear;

    /// <summary>
    /// 1-based years; 1 matches the game's year 0.
    /// </summary>
    public int[] _years = new int[0];

    public override string ToString()
    {
        if (_timeFrameStyle == ETimeFrameStyle.Simple)
        {
            // Simple style prints the raw bound fields, such as "5/Summer/2 => 10/Autumn/3", with
            // 0 and None shown as stored.
            return _startDay.ToString() + "/" + _startSeason.ToString() + "/" + _startYear.ToString() + " => " + _endDay + "/" + _endSeason.ToString() + "/" + _endYear;
        }
        // Advanced style lists only the enabled filters, each item followed by ", ". With nothing
        // enabled, the text is empty.
        string text = (_specifiedHour ? (_startHour.ToString() + "h => " + _finalHour.ToString() + "h / ") : string.Empty);
        if (_specifiedDay)
        {
            for (int i = 0; i < _days.Length; i++)
            {
                text = text + _days[i].ToString() + ", ";
            }
            text += " / ";
        }
        if (_specifiedWeek)
        {
            text += " Weeks = ";
            for (int j = 0; j < _weeks.Length; j++)
            {
                text = text + _weeks[j].ToString() + ", ";
            }
            text += " / ";
        }
        if (_specifiedSeason)
        {
            text = text + _seasons.ToString() + " / ";
        }
        if (_specifiedYear)
        {
            text += " Years = ";
            for (int k = 0; k < _years.Length; k++)
            {
                text = text + _years[k].ToString() + ", ";
            }
            text += " / ";
        }
        return text;
    }

    /// <summary>
    /// A null time is inactive in both styles, and _reverseTime does not apply to it.
    /// </summary>
    public bool IsActiveIn(GameDateTime time)
    {
        if (time == null)
        {
            return false;
        }
        if (_timeFrameStyle == ETimeFrameStyle.Advanced)
        {
            return IsActiveInAdvanced(time);
        }
        return IsActiveInSimple(time);
    }

    private bool IsActiveInSimple(GameDateTime time)
    {
        bool isActive = true;
        if (time == null)
        {
            return false;
        }
        bool hasYearBounds = false;
        int year = time.Year;
        // The 1-based bounds are shifted down to compare with the 0-based Year. A year outside the
        // bounds fails before any season or day is checked.
        if (_startYear >= 1)
        {
            isActive &= year >= _startYear - 1;
            hasYearBounds = true;
        }
        if (_endYear >= 1)
        {
            isActive &= year <= _endYear - 1;
            hasYearBounds = true;
        }
        if (!isActive)
        {
            return false;
        }
        // With only a start year, every year after it is active with no further checks. The season
        // and day bounds below then limit only the start year itself.
        if (_endYear == 0 && _startYear > 0 && _startYear - 1 < year)
        {
            return true;
        }
        ESeasonOfYear season = time.Season;
        bool hasSeasonBounds = false;
        // Compares the numeric season values in order. Both this per-year season check and the day
        // range below must pass.
        if (_startSeason != ESeasonOfYear.None && _endSeason != ESeasonOfYear.None)
        {
            hasSeasonBounds = true;
            isActive &= season >= _startSeason;
            isActive &= season <= _endSeason;
        }
        else if (_startSeason != ESeasonOfYear.None)
        {
            hasSeasonBounds = true;
            isActive &= season >= _startSeason;
        }
        else if (_endSeason != ESeasonOfYear.None)
        {
            hasSeasonBounds = true;
            isActive &= season <= _endSeason;
        }
        if (!isActive)
        {
            return false;
        }
        // With year bounds, the check becomes an absolute day range. For example, with 7 days per
        // week, 4 weeks per season and 4 seasons, day 5 of Summer in year 2 starts at 4 + 28 + 112
        // = 144. Day 10 of Autumn in year 3 ends at 9 + 56 + 224 = 289.
        if (hasYearBounds)
        {
            int startYearIndex = 0;
            // Without an end year, this large index leaves the range effectively open-ended.
            int endYearIndex = 999999;
            if (_startYear >= 1)
            {
                startYearIndex = _startYear - 1;
            }
            if (_endYear >= 1)
            {
                endYearIndex = _endYear - 1;
            }
            int startSeasonIndex = 0;
            int endSeasonIndex = 3;
            if (_startSeason != ESeasonOfYear.None)
            {
                startSeasonIndex = GameDateTime.SeasonToInt(_startSeason);
            }
            if (_endSeason != ESeasonOfYear.None)
            {
                endSeasonIndex = GameDateTime.SeasonToInt(_endSeason);
            }
            int daysPerYear = ManagerSingleton<TimeManager>.get.DaysPerWeek * ManagerSingleton<TimeManager>.get.WeeksPerSeason * ManagerSingleton<TimeManager>.get.SeasonsPerYear;
            // Truncating the day count keeps the comparison to whole days, so any time during the
            // last active day still counts.
            int currentDay = (int)time.Value;
            int firstActiveDay = ManagerSingleton<TimeManager>.get.DaysPerWeek * ManagerSingleton<TimeManager>.get.WeeksPerSeason * startSeasonIndex + daysPerYear * startYearIndex;
            int lastActiveDay = ManagerSingleton<TimeManager>.get.DaysPerWeek * ManagerSingleton<TimeManager>.get.WeeksPerSeason * (endSeasonIndex + 1) - 1 + daysPerYear * endYearIndex;
            if (_startDay >= 1)
            {
                firstActiveDay = _startDay - 1 + ManagerSingleton<TimeManager>.get.DaysPerWeek * ManagerSingleton<TimeManager>.get.WeeksPerSeason * startSeasonIndex + daysPerYear * startYearIndex;
            }
            if (_endDay >= 1)
            {
                lastActiveDay = _endDay - 1 + ManagerSingleton<TimeManager>.get.DaysPerWeek * ManagerSingleton<TimeManager>.get.WeeksPerSeason * endSeasonIndex + daysPerYear * endYearIndex;
            }
            isActive &= currentDay >= firstActiveDay && currentDay <= lastActiveDay;
        }
        else if (hasSeasonBounds)
        {
            // Without year bounds, the same range is built inside each year using DayOfYear, so it
            // repeats every year. Missing seasons widen it to the first or last season.
            int startSeasonIndex = 0;
            int endSeasonIndex = 3;
            if (_startSeason != ESeasonOfYear.None)
            {
                startSeasonIndex = GameDateTime.SeasonToInt(_startSeason);
            }
            if (_endSeason != ESeasonOfYear.None)
            {
                endSeasonIndex = GameDateTime.SeasonToInt(_endSeason);
            }
            int dayOfYear = time.DayOfYear;
            int firstActiveDayOfYear = ManagerSingleton<TimeManager>.get.DaysPerWeek * ManagerSingleton<TimeManager>.get.WeeksPerSeason * startSeasonIndex;
            int lastActiveDayOfYear = ManagerSingleton<TimeManager>.get.DaysPerWeek * ManagerSingleton<TimeManager>.get.WeeksPerSeason * (endSeasonIndex + 1) - 1;
            if (_startDay >= 1)
            {
                firstActiveDayOfYear = _startDay - 1 + ManagerSingleton<TimeManager>.get.DaysPerWeek * ManagerSingleton<TimeManager>.get.WeeksPerSeason * startSeasonIndex;
            }
            if (_endDay >= 1)
            {
                lastActiveDayOfYear = _endDay - 1 + ManagerSingleton<TimeManager>.get.DaysPerWeek * ManagerSingleton<TimeManager>.get.WeeksPerSeason * endSeasonIndex;
            }
            isActive &= dayOfYear >= firstActiveDayOfYear && dayOfYear <= lastActiveDayOfYear;
        }
        else
        {
            // Without year or season bounds, the day limits apply within every season.
            int dayOfSeason = time.DayOfSeason;
            if (_startDay >= 1)
            {
                isActive &= dayOfSeason >= _startDay - 1;
            }
            if (_endDay >= 1)
            {
                isActive &= dayOfSeason <= _endDay - 1;
            }
        }
        return isActive;
    }

    /// <summary>
    /// Each filter runs only while the result is still true. An enabled filter with an empty list
    /// never matches, making the frame inactive unless reversed.
    /// </summary>
    private bool IsActiveInAdvanced(GameDateTime time)
    {
        bool isActive = true;
        if (time == null)
        {
            return false;
        }
        if (isActive && _specifiedHour)
        {
            if (IsInsideOfHour(time))
            {
                isActive = true;
            }
            else
            {
                isActive = false;
            }
        }
        if (isActive && _specifiedDay)
        {
            bool isDayMatched = false;
            for (int i = 0; i < _days.Length; i++)
            {
                isDayMatched = isDayMatched || (int)_days[i] == time.DayOfWeek;
            }
            isActive &= isDayMatched;
        }
        if (isActive && _specifiedWeek)
        {
            bool isWeekMatched = false;
            for (int j = 0; j < _weeks.Length; j++)
            {
                isWeekMatched = isWeekMatched || _weeks[j] == time.WeekOfSeason;
            }
            isActive &= isWeekMatched;
        }
        if (isActive && _specifiedSeason)
        {
            // The current season's flag must be included in _seasons.
            isActive &= (_seasons & time.Season) == time.Season;
        }
        if (isActive && _specifiedYear)
        {
            bool isYearMatched = false;
            for (int k = 0; k < _years.Length; k++)
            {
                // Shifts the 1-based configured year down to compare with the 0-based Year.
                isYearMatched = isYearMatched || _years[k] - 1 == time.Year;
            }
            isActive &= isYearMatched;
        }
        if (!_reverseTime)
        {
            return isActive;
        }
        return !isActive;
    }

    /// <summary>
    /// Uses the plain Hour, not the UI-offset hour. A range whose start is later than its end, such
    /// as 22 to 2, matches no hour.
    /// </summary>
    private bool IsInsideOfHour(GameDateTime time)
    {
        if (time == null)
        {
            return false;
        }
        if (_startHour <= time.Hour)
        {
            return time.Hour < _finalHour;
        }
        return false;
    }

    private int GetStartHour()
    {
        return _startHour;
    }

    private int GetStartMinute()
    {
        return _startMinute;
    }

    /// <summary>
    /// True only during the single game minute where the manager's current time equals the start
    /// hour and minute.
    /// </summary>
    private bool IsStartHourAndMinute()
    {
        if (ManagerSingleton<TimeManager>.get.Time.Hour == GetStartHour() && ManagerSingleton<TimeManager>.get.Time.Minute == GetStartMinute())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the stored array itself, not a copy, when the weekday filter is enabled. Otherwise
    /// it returns a new empty array.
    /// </summary>
    public EDayOfWeek[] GetDays()
    {
        if (!_specifiedDay)
        {
            return new EDayOfWeek[0];
        }
        return _days;
    }
}
