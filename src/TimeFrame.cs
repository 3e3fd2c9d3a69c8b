using System;
using UnityEngine;

[Serializable]
public class TimeFrame
{
    public enum ETimeFrameStyle
    {
        Simple,
        Advanced
    }

    public ETimeFrameStyle _timeFrameStyle = ETimeFrameStyle.Advanced;

    public int _startDay;

    public ESeasonOfYear _startSeason;

    public int _startYear;

    public int _endDay;

    public ESeasonOfYear _endSeason;

    public int _endYear;

    public bool _reverseTime;

    // Advanced Time Frame
    public bool _specifiedHour;

    [Range(0, 24)]
    public int _startHour;

    [Range(0, 24)]
    public int _finalHour = 24;

    [Range(0, 60)]
    public int _startMinute;

    public bool _specifiedDay;

    public EDayOfWeek[] _days = new EDayOfWeek[0];

    public bool _specifiedWeek;

    public int[] _weeks = new int[0];

    public bool _specifiedSeason;

    public ESeasonOfYear _seasons = ESeasonOfYear.Spring | ESeasonOfYear.Summer | ESeasonOfYear.Autumn | ESeasonOfYear.Winter;

    public bool _specifiedYear;

    public int[] _years = new int[0];

    public override string ToString()
    {
        if (_timeFrameStyle == ETimeFrameStyle.Simple)
        {
            return _startDay.ToString() + "/" + _startSeason.ToString() + "/" + _startYear.ToString() + " => " + _endDay + "/" + _endSeason.ToString() + "/" + _endYear;
        }
        string text = (_specifiedHour ? ((string)(_startHour.ToString() + "h => " + _finalHour.ToString() + "h / ")) : string.Empty);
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

    public bool IsActiveIn(GameDateTime time)
    {
        if (time == (GameDateTime)null)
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
        bool flag = true;
        if (time == (GameDateTime)null)
        {
            return false;
        }
        bool flag2 = false;
        int year = time.Year;
        if (_startYear >= 1)
        {
            flag &= year >= _startYear - 1;
            flag2 = true;
        }
        if (_endYear >= 1)
        {
            flag &= year <= _endYear - 1;
            flag2 = true;
        }
        if (!flag)
        {
            return false;
        }
        if (_endYear == 0 && _startYear > 0 && _startYear - 1 < year)
        {
            return true;
        }
        ESeasonOfYear season = time.Season;
        bool flag3 = false;
        if (_startSeason != ESeasonOfYear.None && _endSeason != 0)
        {
            flag3 = true;
            flag &= season >= _startSeason;
            flag &= season <= _endSeason;
        }
        else if (_startSeason != 0)
        {
            flag3 = true;
            flag &= season >= _startSeason;
        }
        else if (_endSeason != 0)
        {
            flag3 = true;
            flag &= season <= _endSeason;
        }
        if (!flag)
        {
            return false;
        }
        if (flag2)
        {
            int num = 0;
            int num2 = 999999;
            if (_startYear >= 1)
            {
                num = _startYear - 1;
            }
            if (_endYear >= 1)
            {
                num2 = _endYear - 1;
            }
            int num3 = 0;
            int num4 = 3;
            if (_startSeason != ESeasonOfYear.None)
            {
                num3 = GameDateTime.SeasonToInt(_startSeason);
            }
            if (_endSeason != 0)
            {
                num4 = GameDateTime.SeasonToInt(_endSeason);
            }
            int num5 = ManagerSingleton<TimeManager>.get.DaysPerWeek * ManagerSingleton<TimeManager>.get.WeeksPerSeason * ManagerSingleton<TimeManager>.get.SeasonsPerYear;
            int num6 = (int)time.Value;
            int num7 = ManagerSingleton<TimeManager>.get.DaysPerWeek * ManagerSingleton<TimeManager>.get.WeeksPerSeason * num3 + num5 * num;
            int num8 = ManagerSingleton<TimeManager>.get.DaysPerWeek * ManagerSingleton<TimeManager>.get.WeeksPerSeason * (num4 + 1) - 1 + num5 * num2;
            if (_startDay >= 1)
            {
                num7 = _startDay - 1 + ManagerSingleton<TimeManager>.get.DaysPerWeek * ManagerSingleton<TimeManager>.get.WeeksPerSeason * num3 + num5 * num;
            }
            if (_endDay >= 1)
            {
                num8 = _endDay - 1 + ManagerSingleton<TimeManager>.get.DaysPerWeek * ManagerSingleton<TimeManager>.get.WeeksPerSeason * num4 + num5 * num2;
            }
            flag &= num6 >= num7 && num6 <= num8;
        }
        else if (flag3)
        {
            int num9 = 0;
            int num10 = 3;
            if (_startSeason != ESeasonOfYear.None)
            {
                num9 = GameDateTime.SeasonToInt(_startSeason);
            }
            if (_endSeason != 0)
            {
                num10 = GameDateTime.SeasonToInt(_endSeason);
            }
            int dayOfYear = time.DayOfYear;
            int num11 = ManagerSingleton<TimeManager>.get.DaysPerWeek * ManagerSingleton<TimeManager>.get.WeeksPerSeason * num9;
            int num12 = ManagerSingleton<TimeManager>.get.DaysPerWeek * ManagerSingleton<TimeManager>.get.WeeksPerSeason * (num10 + 1) - 1;
            if (_startDay >= 1)
            {
                num11 = _startDay - 1 + ManagerSingleton<TimeManager>.get.DaysPerWeek * ManagerSingleton<TimeManager>.get.WeeksPerSeason * num9;
            }
            if (_endDay >= 1)
            {
                num12 = _endDay - 1 + ManagerSingleton<TimeManager>.get.DaysPerWeek * ManagerSingleton<TimeManager>.get.WeeksPerSeason * num10;
            }
            flag &= dayOfYear >= num11 && dayOfYear <= num12;
        }
        else
        {
            int dayOfSeason = time.DayOfSeason;
            if (_startDay >= 1)
            {
                flag &= dayOfSeason >= _startDay - 1;
            }
            if (_endDay >= 1)
            {
                flag &= dayOfSeason <= _endDay - 1;
            }
        }
        return flag;
    }

    private bool IsActiveInAdvanced(GameDateTime time)
    {
        bool flag = true;
        if (time == (GameDateTime)null)
        {
            return false;
        }
        if (flag && _specifiedHour)
        {
            if (IsInsideOfHour(time))
            {
                flag = true;
            }
            else
            {
                flag = false;
            }
        }
        if (flag && _specifiedDay)
        {
            bool flag2 = false;
            for (int i = 0; i < _days.Length; i++)
            {
                flag2 = flag2 || (int)_days[i] == time.DayOfWeek;
            }
            flag &= flag2;
        }
        if (flag && _specifiedWeek)
        {
            bool flag3 = false;
            for (int j = 0; j < _weeks.Length; j++)
            {
                flag3 = flag3 || _weeks[j] == time.WeekOfSeason;
            }
            flag &= flag3;
        }
        if (flag && _specifiedSeason)
        {
            bool flag4 = false;
            bool num = (_seasons & time.Season) == time.Season;
            flag4 = flag4 || num;
            flag &= flag4;
        }
        if (flag && _specifiedYear)
        {
            bool flag5 = false;
            for (int k = 0; k < _years.Length; k++)
            {
                flag5 = flag5 || _years[k] - 1 == time.Year;
            }
            flag &= flag5;
        }
        if (!_reverseTime)
        {
            return flag;
        }
        return !flag;
    }

    private bool IsInsideOfHour(GameDateTime time)
    {
        if (time == (GameDateTime)null)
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

    private bool IsStartHourAndMinute()
    {
        if (ManagerSingleton<TimeManager>.get.Time.Hour == GetStartHour() && ManagerSingleton<TimeManager>.get.Time.Minute == GetStartMinute())
        {
            return true;
        }
        return false;
    }

    public EDayOfWeek[] GetDays()
    {
        if (!_specifiedDay)
        {
            return new EDayOfWeek[0];
        }
        return _days;
    }
}
