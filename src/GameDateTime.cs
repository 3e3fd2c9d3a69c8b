/*
 * Represents an in-game moment as one double that counts days since the calendar origin, with the
 * fraction giving how much of the current day has passed. Constructors build that number from
 * year, season, day, hour and minute, using calendar sizes from the TimeManager singleton. The
 * read-only properties reverse that conversion with floor and wrap arithmetic against the same
 * sizes. Comparison, equality and hashing use only the raw number. The string methods build
 * localized labels through shared static StringBuilders and the player's 12- or 24-hour setting.
 * Without a TimeManager, the calendar getters fall back to 0 or None.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using UnityEngine;
using MelroTia;

/// <summary>
/// Implements ISerializable, so a serializer that honours it stores only the day count, through
/// GetObjectData and the matching constructor.
/// </summary>
[Serializable]
public class GameDateTime : IComparable, IComparable<GameDateTime>, IEquatable<GameDateTime>, ISerializable
{
    /// <summary>
    /// Float view of realTimeValue. Reading narrows the double to float; writing widens the float
    /// back.
    /// </summary>
    public float Value
    {
        get
        {
            return (float)realTimeValue;
        }
        set
        {
            realTimeValue = value;
        }
    }
    private const string KEY_COMMON_YEAR = "_ui_common_year";

    private const string KEY_COMMON_SEASON = "_common_season_";

    private const string KEY_COMMON_DAY = "_common_day_";

    /// <summary>
    /// Day count since the origin, with whole days before the point and the elapsed part of the day
    /// after it. For example, 3.5625 is 56.25% of the way through day index 3. It is a public
    /// field, so Unity serializes it directly.
    /// </summary>
    public double realTimeValue;

    private TimeManager _instanceTime;
    /// <summary>
    /// Lazily resolves the TimeManager used by constructors and calendar getters. It may return
    /// null, and every caller checks for that.
    /// </summary>
    private TimeManager _time
    {
        get
        {
            // The singleton is fetched again whenever it exists, or when the cache or its game
            // object is gone. The cached reference survives only when the singleton reads as null
            // and the cache is still alive.
            if (_instanceTime == null || _instanceTime.gameObject == null || ManagerSingleton<TimeManager>.get != null)
            {
                _instanceTime = ManagerSingleton<TimeManager>.get;
            }
            return _instanceTime;
        }
    }

    /// <summary>
    /// A null argument returns 1, so null sorts before every instance. An argument of any other
    /// type throws instead of comparing.
    /// </summary>
    public int CompareTo(object obj)
    {
        if (obj == null)
        {
            return 1;
        }
        if (obj is GameDateTime dateTime)
        {
            return realTimeValue.CompareTo(dateTime.realTimeValue);
        }
        throw new ArgumentException("Object " + obj.GetType().Name + " is not a GameDateTime");
    }

    public int CompareTo(GameDateTime other)
    {
        if (other == null)
        {
            return 1;
        }
        return realTimeValue.CompareTo(other.realTimeValue);
    }

    /// <summary>
    /// Exact double equality with no tolerance, unlike the float overload of ==. GetHashCode uses
    /// the same value, so equal instances hash alike.
    /// </summary>
    public bool Equals(GameDateTime other)
    {
        if (other == null)
        {
            return false;
        }
        return realTimeValue == other.realTimeValue;
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        if (obj is GameDateTime dateTime)
        {
            return Equals(dateTime);
        }
        return false;
    }

    public override int GetHashCode()
    {
        return realTimeValue.GetHashCode();
    }

    public override string ToString()
    {
        return realTimeValue.ToString();
    }

    /// <summary>
    /// The value is stored under key "t" as a float, and the constructor below reads it back as
    /// float. A round trip therefore keeps only float precision of the day count.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("t", realTimeValue, typeof(float));
    }

    public GameDateTime(SerializationInfo info, StreamingContext context)
    {
        realTimeValue = (float)info.GetValue("t", typeof(float));
    }

    /// <summary>
    /// Casting to object skips this overload when testing for null, which avoids recursion. Two
    /// nulls are equal; one null and one instance are not.
    /// </summary>
    public static bool operator ==(GameDateTime a, GameDateTime b)
    {
        if ((object)a == null || (object)b == null)
        {
            return object.Equals(a, b);
        }
        return a.Equals(b);
    }

    public static bool operator !=(GameDateTime a, float b)
    {
        return !(a == b);
    }

    /// <summary>
    /// A null instance is treated as day 0. The tolerance is Mathf.Epsilon, the smallest positive
    /// float, so only near-exact values match. For example, null == 0f is true.
    /// </summary>
    public static bool operator ==(GameDateTime a, float b)
    {
        if (a == null)
        {
            return Math.Abs(b) <= Mathf.Epsilon;
        }
        return Math.Abs(a.realTimeValue - b) <= Mathf.Epsilon;
    }

    public static bool operator !=(GameDateTime a, GameDateTime b)
    {
        return !(a == b);
    }

    /// <summary>
    /// Null ranks below every instance. So null &lt; x is true, x &lt; null is false and null &lt;
    /// null is false; the other three operators follow the same order.
    /// </summary>
    public static bool operator <(GameDateTime a, GameDateTime b)
    {
        if (a == null)
        {
            return b != null;
        }
        if (b == null)
        {
            return a == null;
        }
        return a.realTimeValue < b.realTimeValue;
    }

    public static bool operator >(GameDateTime a, GameDateTime b)
    {
        if (a == null)
        {
            return false;
        }
        if (b == null)
        {
            return a != null;
        }
        return a.realTimeValue > b.realTimeValue;
    }

    public static bool operator <=(GameDateTime a, GameDateTime b)
    {
        if (a == null)
        {
            return true;
        }
        if (b == null)
        {
            return a == null;
        }
        return a.realTimeValue <= b.realTimeValue;
    }

    public static bool operator >=(GameDateTime a, GameDateTime b)
    {
        if (a == null)
        {
            return b == null;
        }
        if (b == null)
        {
            return a != null;
        }
        return a.realTimeValue >= b.realTimeValue;
    }

    /// <summary>
    /// With a null left side: &lt; holds for any b away from zero, including negatives; &gt; never
    /// holds; &lt;= holds for b at or above zero; &gt;= holds for b at or below zero.
    /// </summary>
    public static bool operator <(GameDateTime a, float b)
    {
        if (a == null)
        {
            return Math.Abs(b) > Mathf.Epsilon;
        }
        return a.realTimeValue < b;
    }

    public static bool operator >(GameDateTime a, float b)
    {
        if (a == null)
        {
            return false;
        }
        return a.realTimeValue > b;
    }

    public static bool operator <=(GameDateTime a, float b)
    {
        if (a == null)
        {
            return b >= -Mathf.Epsilon;
        }
        return a.realTimeValue <= b;
    }

    public static bool operator >=(GameDateTime a, float b)
    {
        if (a == null)
        {
            return b <= Mathf.Epsilon;
        }
        return a.realTimeValue >= b;
    }

    public GameDateTime(float time = 0f)
    {
        realTimeValue = time;
    }

    /// <summary>
    /// Copies the day count. A null source gives day 0.
    /// </summary>
    public GameDateTime(GameDateTime other)
    {
        realTimeValue = ((other != null) ? other.realTimeValue : 0f);
    }

    /// <summary>
    /// Determines a date in the world depending of a given year and season.
    /// </summary>
    public GameDateTime(int year, int season) : this(0f)
    {
        // Year and season are 0-based indexes, and negatives are clamped to 0. For example, with 7
        // days per week, 4 weeks per season and 4 seasons, year 2 season 1 gives 2*112 + 28 = 252.
        // Without a TimeManager both parts are skipped, leaving 0.
        TimeManager time = _time;
        if (!(time == null))
        {
            year = Mathf.Max(year, 0);
            realTimeValue += year * time.SeasonsPerYear * time.WeeksPerSeason * time.DaysPerWeek;
            season = Mathf.Max(season, 0);
            realTimeValue += season * time.WeeksPerSeason * time.DaysPerWeek;
        }
    }

    /// <summary>
    /// Determines a date in the world depending of a given year, season and day.
    /// </summary>
    public GameDateTime(int year, int season, int day) : this(year, season)
    {
        // The day is added even when no TimeManager exists, and negatives become 0. There is no
        // upper clamp, so a day past the season's length rolls into the next season.
        realTimeValue += Mathf.Max(day, 0);
    }

    /// <summary>
    /// Determines a time in the world depending of a given year, season, day and hour.
    /// </summary>
    public GameDateTime(int year, int season, int day, int hour) : this(year, season, day)
    {
        TimeManager time = _time;
        if (!(time == null))
        {
            // Adds the hour as a fraction of a day; hour 6 with 24 hours per day adds 0.25. Hours
            // beyond HoursPerDay are not capped and roll into the following days.
            hour = Mathf.Max(hour, 0);
            if (hour > 0f)
            {
                realTimeValue += hour * 1f / time.HoursPerDay;
            }
        }
    }

    /// <summary>
    /// Determines a time in the world depending of a given year, season, day, hour and minute.
    /// </summary>
    public GameDateTime(int year, int season, int day, int hour, int minute) : this(year, season, day, hour)
    {
        TimeManager time = _time;
        if (!(time == null))
        {
            minute = Mathf.Max(minute, 0);
            if (minute > 0f)
            {
                // Divides by minutes per day, so minute 30 with 60 minutes per hour and 24 hours
                // per day adds 30/1440. Values above MinPerHour carry into later hours.
                realTimeValue += minute * 1f / (time.MinPerHour * time.HoursPerDay);
            }
        }
    }

    /// <summary>
    /// Determines a date in the world depending of a given year and season.
    /// </summary>
    public GameDateTime(int year, ESeasonOfYear season) : this(year, SeasonToInt(season))
    {
    }

    /// <summary>
    /// Determines a date in the world depending of a given year, season and day.
    /// </summary>
    public GameDateTime(int year, ESeasonOfYear season, int day) : this(year, SeasonToInt(season), day)
    {
    }

    /// <summary>
    /// Determines a time in the world depending of a given year, season, day and hour.
    /// </summary>
    public GameDateTime(int year, ESeasonOfYear season, int day, int hour) : this(year, SeasonToInt(season), day, hour)
    {
    }

    /// <summary>
    /// Determines a time in the world depending of a given year, season, day, hour and minute.
    /// </summary>
    public GameDateTime(int year, ESeasonOfYear season, int day, int hour, int minute) : this(year, SeasonToInt(season), day, hour, minute)
    {
    }

    /// <summary>
    /// Scales the day count to total minutes and wraps by MinPerHour. For example, 3.5625 * 24 * 60
    /// = 5130, and 5130 wrapped by 60 gives minute 30.
    /// </summary>
    public int Minute
    {
        get
        {
            if (!(_time != null))
            {
                return 0;
            }
            return Mathf.FloorToInt(Mathf.Repeat((float)(realTimeValue * _time.HoursPerDay * _time.MinPerHour), _time.MinPerHour));
        }
    }

    public int Hour
    {
        get
        {
            if (!(_time != null))
            {
                return 0;
            }
            // Scales to total hours and wraps by HoursPerDay. 3.5625 * 24 = 85.5 wraps to 13.5,
            // which floors to hour 13.
            return Mathf.FloorToInt(Mathf.Repeat((float)(realTimeValue * _time.HoursPerDay), _time.HoursPerDay));
        }
    }

    public int HourMinutes
    {
        get
        {
            if (!(_time != null))
            {
                return 0;
            }
            // Minutes since the start of the day, such as 13 * 60 + 30 = 810 for the example
            // above. Both parts are recomputed from the day count.
            return Hour * _time.MinPerHour + Minute;
        }
    }

    public int DayOfWeek
    {
        get
        {
            if (!(_time != null))
            {
                return 0;
            }
            // 0-based position in the week: whole days wrapped by DaysPerWeek, so day 3.5625 with
            // 7 days per week is index 3. Mathf.Repeat also wraps negative counts into range.
            return Mathf.FloorToInt(Mathf.Repeat((float)realTimeValue, _time.DaysPerWeek));
        }
    }

    public int DayOfSeason
    {
        get
        {
            if (!(_time != null))
            {
                return 0;
            }
            // 0-based day within the season. With 28 days per season, day 45.5 gives 17, which the
            // date strings show as 18.
            return Mathf.FloorToInt(Mathf.Repeat((float)realTimeValue, _time.DaysPerWeek * _time.WeeksPerSeason));
        }
    }

    public int DayOfYear
    {
        get
        {
            if (!(_time != null))
            {
                return 0;
            }
            return Mathf.FloorToInt(Mathf.Repeat((float)realTimeValue, _time.DaysPerWeek * _time.WeeksPerSeason * _time.SeasonsPerYear));
        }
    }

    public int WeekOfSeason
    {
        get
        {
            if (!(_time != null))
            {
                return 0;
            }
            // Converts days to weeks and wraps by weeks per season. For example, 45.5 / 7 = 6.5,
            // which wraps with 4 weeks to 2.5 and floors to week 2.
            return Mathf.FloorToInt(Mathf.Repeat((float)realTimeValue / _time.DaysPerWeek, _time.WeeksPerSeason));
        }
    }

    public int WeekOfYear
    {
        get
        {
            if (!(_time != null))
            {
                return 0;
            }
            return Mathf.FloorToInt(Mathf.Repeat((float)(realTimeValue / _time.DaysPerWeek), _time.WeeksPerSeason * _time.SeasonsPerYear));
        }
    }

    public ESeasonOfYear Season
    {
        get
        {
            if (!(_time != null))
            {
                return ESeasonOfYear.None;
            }
            // Finds the 0-based season index, then returns 2 to that power as the enum value.
            // Index 0 gives 1 and index 3 gives 8, matching flag-style ESeasonOfYear values. For
            // 45.5 days with 7/4/4 sizes, the index is 1 and the value is 2.
            return (ESeasonOfYear)Mathf.Pow(2f, Mathf.FloorToInt(Mathf.Repeat((float)(realTimeValue / _time.DaysPerWeek / _time.WeeksPerSeason), _time.SeasonsPerYear)));
        }
    }

    public int Year
    {
        get
        {
            if (!(_time != null))
            {
                return 0;
            }
            // 0-based year with no wrap. 45.5 days over 112 days per year gives year 0, which the
            // strings show as 1.
            return Mathf.FloorToInt((float)(realTimeValue / _time.DaysPerWeek / _time.WeeksPerSeason / _time.SeasonsPerYear));
        }
    }

    /// <summary>
    /// These builders are static and shared by every instance. Each method clears its builder first
    /// and returns a copied string. A method may call another only if that one uses a different
    /// builder, as the nested date methods below do. Calls from several threads at once would share
    /// them.
    /// </summary>
    private static readonly StringBuilder _sbHour = new StringBuilder();

    private static readonly StringBuilder _sbDate = new StringBuilder();

    private static readonly StringBuilder _sbFull = new StringBuilder();

    private static readonly StringBuilder _sbDayOfWeek = new StringBuilder();

    private static readonly StringBuilder _sbSeason = new StringBuilder();

    private static readonly StringBuilder _sbHourMinutes = new StringBuilder();

    private static readonly StringBuilder _sbFormatHoursMinutes = new StringBuilder();

    /// <summary>
    /// Adds TimeManager.UIHourOffset, so the result can reach 24 or more. Both formatters wrap it.
    /// </summary>
    public int GetHourUI()
    {
        return Hour + TimeManager.UIHourOffset;
    }

    public string GetHourString(int minuteUpdateInterval = 1)
    {
        // Raises intervals below 1 to 1, keeping the division below from dividing by zero.
        minuteUpdateInterval = Mathf.Clamp(minuteUpdateInterval, 1, minuteUpdateInterval);
        int hourUI = GetHourUI();
        if (SettingsManager.GameSettings.CurrentFormatHour == GameSettings.FormatHour.Format12h)
        {
            _sbHour.Clear();
            // Maps 0 and 12 to 12, so hour 0 prints as 12am and hour 13 as 1pm. Hour 24 also
            // prints as 12am, because the pm test stops below 24.
            _sbHour.Append(hourUI % 12 == 0 ? 12 : hourUI % 12);
            _sbHour.Append(':');
            // Rounds minutes down to the interval; minute 37 with interval 15 shows as 30.
            _sbHour.Append((Minute / minuteUpdateInterval * minuteUpdateInterval).ToString("00"));
            _sbHour.Append((hourUI >= 12 && hourUI < 24) ? "pm" : "am");
            return _sbHour.ToString();
        }
        _sbHour.Clear();
        _sbHour.Append((hourUI % 24).ToString("00"));
        _sbHour.Append(':');
        _sbHour.Append((Minute / minuteUpdateInterval * minuteUpdateInterval).ToString("00"));
        return _sbHour.ToString();
    }

    /// <summary>
    /// Takes a fractional hour, such as 13.75, which becomes hour 13 and minute 45 and prints as
    /// 1:45pm in 12-hour mode. It assumes 60 minutes per hour and, unlike the instance version,
    /// does not clamp the interval.
    /// </summary>
    public static string GetHourString(float hourUI, int minuteUpdateInterval = 1)
    {
        int hour = Mathf.FloorToInt(hourUI);
        int minute = Mathf.FloorToInt((hourUI - hour) * 60f);
        if (SettingsManager.GameSettings.CurrentFormatHour == GameSettings.FormatHour.Format12h)
        {
            _sbHour.Clear();
            _sbHour.Append(hour % 12 == 0 ? 12 : hour % 12);
            _sbHour.Append(':');
            _sbHour.Append((minute / minuteUpdateInterval * minuteUpdateInterval).ToString("00"));
            _sbHour.Append((hour >= 12 && hour < 24) ? "pm" : "am");
            return _sbHour.ToString();
        }
        _sbHour.Clear();
        _sbHour.Append((hour % 24).ToString("00"));
        _sbHour.Append(':');
        _sbHour.Append((minute / minuteUpdateInterval * minuteUpdateInterval).ToString("00"));
        return _sbHour.ToString();
    }

    public string GetDateString()
    {
        _sbDate.Clear();
        _sbDate.Append(GetShortDayOfWeek());
        _sbDate.Append(' ');
        // Shows the day of the season 1-based, after the abbreviated weekday name.
        _sbDate.Append((DayOfSeason + 1).ToString("0."));
        return _sbDate.ToString();
    }

    public string GetDateStringLong()
    {
        _sbDate.Clear();
        _sbDate.Append(GetDayOfWeek());
        _sbDate.Append(' ');
        _sbDate.Append((DayOfSeason + 1).ToString("0."));
        return _sbDate.ToString();
    }

    /// <summary>
    /// Returns the day of the week as a string.
    /// </summary>
    public string GetDayOfWeek()
    {
        // The key is the day prefix followed by the EDayOfWeek name for the 0-based DayOfWeek
        // index. LocaleManager turns that key into localized text.
        _sbDayOfWeek.Clear();
        _sbDayOfWeek.Append(KEY_COMMON_DAY);
        _sbDayOfWeek.Append((EDayOfWeek)DayOfWeek);
        return LocaleManager.getLiteral(_sbDayOfWeek.ToString(), Array.Empty<string>());
    }

    /// <summary>
    /// Returns the day of the week as a string of at most three characters.
    /// </summary>
    public string GetShortDayOfWeek()
    {
        // Cuts the localized text, not the key, to its first three characters.
        string dayOfWeek = GetDayOfWeek();
        if (dayOfWeek.Length <= 3)
        {
            return dayOfWeek;
        }
        return dayOfWeek.Substring(0, 3);
    }

    /// <summary>
    /// Joins the full weekday, the 1-based day and the localized season name. The short variant
    /// below differs only in the abbreviated weekday.
    /// </summary>
    public string GetLongDateString()
    {
        _sbDate.Clear();
        _sbDate.Append(GetDayOfWeek());
        _sbDate.Append(' ');
        _sbDate.Append(DayOfSeason + 1);
        _sbDate.Append(", ");
        _sbDate.Append(GetSeasonString(Season));
        return _sbDate.ToString();
    }

    public string GetShortDateString()
    {
        _sbDate.Clear();
        _sbDate.Append(GetShortDayOfWeek());
        _sbDate.Append(' ');
        _sbDate.Append(DayOfSeason + 1);
        _sbDate.Append(", ");
        _sbDate.Append(GetSeasonString(Season));
        return _sbDate.ToString();
    }

    public string GetShortDateHourString()
    {
        _sbDate.Clear();
        _sbDate.Append(GetShortDayOfWeek());
        _sbDate.Append(' ');
        _sbDate.Append(DayOfSeason + 1);
        _sbDate.Append(", ");
        // GetHourString uses its own builder, so appending its result into _sbDate is safe.
        _sbDate.Append(GetHourString());
        return _sbDate.ToString();
    }

    /// <summary>
    /// Converts a span in days to game minutes. For example, 1.5 days with 24 hours and 60 minutes
    /// gives 2160. It returns 0 without a TimeManager.
    /// </summary>
    public static float TimeToMinutes(float time)
    {
        if (ManagerSingleton<TimeManager>.get != null)
        {
            return time * (ManagerSingleton<TimeManager>.get.HoursPerDay * ManagerSingleton<TimeManager>.get.MinPerHour);
        }
        return 0f;
    }

    /// <summary>
    /// Splits a span into days, hours and minutes rounded up to whole quarter hours. It uses fixed
    /// 15-minute quarters, 4 per hour and 24 hours per day, regardless of the TimeManager's sizes.
    /// Negative spans count as 0.
    /// </summary>
    public static (int days, int hours, int quarters) GetDaysHoursMinutes(float time)
    {
        if (time < 0f)
        {
            time = 0f;
        }
        // Minutes are truncated to an integer before rounding up. For example, 1.3 days gives 1872
        // minutes, which is 124.8 quarters and rounds up to 125. That becomes 31 hours and 15
        // minutes, then 1 day and 7 hours.
        int quarters = Mathf.CeilToInt((int)TimeToMinutes(time) / 15f);
        int hours = quarters / 4;
        quarters %= 4;
        quarters *= 15;
        int days = hours / 24;
        hours %= 24;
        return (days: days, hours: hours, quarters: quarters);
    }

    private static string FormatDaysToHoursAndMinutes(int days)
    {
        _sbFormatHoursMinutes.Clear();
        _sbFormatHoursMinutes.Append(days);
        _sbFormatHoursMinutes.Append("D ");
        return _sbFormatHoursMinutes.ToString();
    }

    private static string FormatQuartersToHoursAndMinutes(int quarters)
    {
        _sbFormatHoursMinutes.Clear();
        _sbFormatHoursMinutes.Append(quarters.ToString("00"));
        _sbFormatHoursMinutes.Append("M");
        return _sbFormatHoursMinutes.ToString();
    }

    /// <summary>
    /// Returns the given time as days, hours and minutes in a string.
    /// </summary>
    /// <returns>X Hours and Y Minutes</returns>
    public static string TimeToHoursAndMinutes(float time)
    {
        // Produces, for example, "1D 7H 15M" for 1.3 days, or "7H 15M" when there are no whole
        // days. Minutes always show two digits.
        var data = GetDaysHoursMinutes(time);

        int days = data.days;
        int hours = data.hours;
        int quarters = data.quarters;

        _sbHourMinutes.Clear();
        _sbHourMinutes.Append((days > 0) ? FormatDaysToHoursAndMinutes(days) : string.Empty);
        _sbHourMinutes.Append(hours);
        _sbHourMinutes.Append("H ");
        _sbHourMinutes.Append(quarters.ToString("00"));
        _sbHourMinutes.Append("M");
        return _sbHourMinutes.ToString();
    }

    /// <summary>
    /// Returns the given time as days, hours and minutes in a string, leaving out the minutes when there are days.
    /// </summary>
    /// <returns>X Hours and Y Minutes</returns>
    public static string TimeToHoursAndMinutesSimplified(float time)
    {
        // Drops the minutes once days are present, so 1.3 days gives "1D 7H " with a trailing
        // space, while 0.3 days gives "7H 15M".
        var data = GetDaysHoursMinutes(time);

        int days = data.days;
        int hours = data.hours;
        int quarters = data.quarters;

        _sbHourMinutes.Clear();
        _sbHourMinutes.Append((days > 0) ? FormatDaysToHoursAndMinutes(days) : string.Empty);
        _sbHourMinutes.Append(hours);
        _sbHourMinutes.Append("H ");
        _sbHourMinutes.Append((days > 0) ? string.Empty : FormatQuartersToHoursAndMinutes(quarters));
        return _sbHourMinutes.ToString();
    }

    public static string GetSeasonString(ESeasonOfYear season)
    {
        _sbSeason.Clear();
        // The literal matches the season key prefix. The enum's name completes the key that
        // LocaleManager looks up.
        _sbSeason.Append("_common_season_");
        _sbSeason.Append(season.ToString());
        return LocaleManager.getLiteral(_sbSeason.ToString(), Array.Empty<string>());
    }

    /// <summary>
    /// GetDateString, GetSeasonString and GetHourString each use their own builder, so nesting them
    /// inside _sbFull works.
    /// </summary>
    public string GetfullDateString()
    {
        _sbFull.Clear();
        _sbFull.Append(GetDateString());
        _sbFull.Append(' ');
        _sbFull.Append(GetSeasonString(Season));
        _sbFull.Append(", ");
        _sbFull.Append(GetHourString());
        return _sbFull.ToString();
    }

    public string GetfullDateSeasonString()
    {
        _sbFull.Clear();
        _sbFull.Append(GetDateStringLong());
        _sbFull.Append(", ");
        _sbFull.Append(GetSeasonString(Season));
        _sbFull.Append(", ");
        _sbFull.Append(LocaleManager.getLiteral("_ui_common_year", Array.Empty<string>()));
        _sbFull.Append(' ');
        // Year is 0-based internally, so one is added before LocaleManager formats it.
        _sbFull.Append(LocaleManager.formatNumber(Year + 1));
        return _sbFull.ToString();
    }

    public string GetDateSeasonYearString()
    {
        _sbFull.Clear();
        _sbFull.Append((DayOfSeason + 1).ToString("0."));
        _sbFull.Append(", ");
        _sbFull.Append(GetSeasonString(Season));
        _sbFull.Append(", ");
        _sbFull.Append(LocaleManager.getLiteral("_ui_common_year", Array.Empty<string>()));
        _sbFull.Append(' ');
        _sbFull.Append(LocaleManager.formatNumber(Year + 1));
        return _sbFull.ToString();
    }

    /// <summary>
    /// Converts a season flag to its 0-based index for the constructors and TimeFrame. None and any
    /// other value give 0, the same as Spring.
    /// </summary>
    public static int SeasonToInt(ESeasonOfYear season)
    {
        if (season == ESeasonOfYear.Spring)
        {
            return 0;
        }
        if (season == ESeasonOfYear.Summer)
        {
            return 1;
        }
        if (season == ESeasonOfYear.Autumn)
        {
            return 2;
        }
        if (season == ESeasonOfYear.Winter)
        {
            return 3;
        }
        return 0;
    }
}
