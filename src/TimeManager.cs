/*
 * Keeps the game clock as a day count whose fraction is the time of day, advances it each frame
 * from real seconds, and turns changes of minute, hour, day, week, season and year into broadcasts
 * of the configured TimeEvent assets. Every move of the clock goes through UpdateTimeValue, which
 * stores the value in the save game and, when allowed, runs CheckTimeEvents and then
 * CheckTimerActions. The last seen minute, hour, day, week, season and year are kept between calls
 * so that each event is only sent when its unit changes. One-shot callbacks can be registered as
 * timers and fire on the first check at or after their due time; removals are queued and applied
 * after each pass. Helpers jump the clock to the end of the day or the next morning without
 * sending events, for sleeping.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimeManager : ManagerSingleton<TimeManager>, IGameEventListener
{
    /// <summary>
    /// Active timers, scanned on every event check; created in InitializeImpl, so timer calls made
    /// before it throw.
    /// </summary>
    private List<TimerData> timers = null;
    /// <summary>
    /// Removals queued by CancelTimer and by fired timers, applied together in RemoveTimerActions
    /// so the timer list is never changed while it is being scanned.
    /// </summary>
    private List<TimerData> timersToRemove = null;

    public const int UIHourOffset = 8;

    public ETimeScale TimeScale { get; set; }
    public ETimeScale indoorsTimeScale = ETimeScale.X1;

    public bool StopTimeIndoors = false;

    [Header("Time ticks")]
    [SerializeField]
    private int _realSecondsPerGameHour = 42;
    public int RealSecondsPerHour { get { return _realSecondsPerGameHour; } }
    /// <summary>
    /// With the defaults, 42 * 24 = 1008 real seconds make one game day.
    /// </summary>
    public int RealSecondsPerDay { get { return _realSecondsPerGameHour * _hoursPerDay; } }

    [Header("Time scales")]
    [SerializeField]
    private int _minPerHour = 60;
    public int MinPerHour { get { return _minPerHour; } }

    [SerializeField]
    private int _hoursPerDay = 24;
    public int HoursPerDay { get { return _hoursPerDay; } }

    [SerializeField]
    private int _daysPerWeek = 7;
    public int DaysPerWeek { get { return _daysPerWeek; } }

    [SerializeField]
    private int _weeksPerSeason = 4;
    public int WeeksPerSeason { get { return _weeksPerSeason; } }

    [SerializeField]
    private int _seasonsPerYear = 4;
    public int SeasonsPerYear { get { return _seasonsPerYear; } }

    [Header("Time range")]
    [SerializeField]
    private int _timeDayStarts;
    [SerializeField]
    private int _timeDayEnds = 20;
    [SerializeField]
    private int _timeExhaust = 18;
    public int HourDayStarts { get { return _timeDayStarts; } }
    public int HourDayEnds   { get { return _timeDayEnds; } }
    public int HourExhaust { get { return _timeExhaust; } }

    /// <summary>
    /// The last seen values start at -1 so the first comparison always differs; InitializeImpl
    /// overwrites them with the loaded time.
    /// </summary>
    private int _lastMinute = -1;
    private int _lastHour = -1;
    private int _lastDay = -1;
    private int _lastWeek = -1;
    private int _lastYear = -1;

    [Header("Time Events")]
    [SerializeField]
    private TimeEvent _eventMinute;
    [SerializeField]
    private TimeEvent _eventHour;
    [SerializeField]
    private TimeEvent _eventDay;
    [SerializeField]
    private TimeEvent _eventWeek;
    [SerializeField]
    private TimeEvent _eventSeason;
    [SerializeField]
    private TimeEvent _eventYear;

    [Header("Day Events")]
    [SerializeField]
    private TimeEvent _eventDayStarts;
    [SerializeField]
    private TimeEvent _eventDayEnds;
    [SerializeField]
    private TimeEvent _eventExhaust;
    [SerializeField]
    public CalendarEvent DayNightCalendar;

    [Header("Listen Events")]
    [SerializeField]
    private GameEvent _eventSceneChanged;

    /// <summary>
    /// Fraction of a game day added per real second at scale 1, set in InitializeImpl.
    /// </summary>
    private float _additiveTicksPerDay;
    private float lastDeltaTime;

    public class TimerData
    {
        public float alertTime;
        public Action alertAction;
    }

    public enum ETimeEvent : int
    {
        Minute = 0,
        Hour,
        Day,
        Week,
        Month,
        Season,
        Year,
        DayStarts,
        DayEnds
    }

    private ESeasonOfYear _lastSeason;

    private double lastRT;

    public GameDateTime Time { get; private set; } = new GameDateTime(0f);

    /// <summary>
    /// Days left until the day-start hour of the next day. With Time.Value 3.5, HourDayStarts 6 and
    /// 24 hours per day, startsAt is 4 + 0.25 = 4.25 and the result is 0.75.
    /// </summary>
    public float TimeUntilNextDayStarts
    {
        get
        {
            float startsAt = ((int)Time.Value + 1f) + (HourDayStarts * (1f / HoursPerDay));
            return startsAt - Time.Value;
        }
    }

    public bool IsMoreThanEndDayHour()
    {
        return Time.Hour >= _timeDayEnds;
    }

    public bool IsMoreThanExhaustHour()
    {
        return Time.Hour >= _timeExhaust;
    }

    public bool IsNewDay { get; set; }

    public TimeEvent EventDayStarts => _eventDayStarts;

    /// <summary>
    /// A missing calendar, or data of another type, counts as daylight.
    /// </summary>
    public bool IsDayLight()
    {
        var calendar = this.DayNightCalendar.data as CalendarEventData;
        return calendar == null || calendar.IsActiveIn(Time);
    }

    public bool IsNightLight()
    {
        return !IsDayLight();
    }

    /// <summary>
    /// Values without a case, such as Month, reach the default branch, which logs an error and
    /// returns null.
    /// </summary>
    public TimeEvent GetTimeEvent(TimeManager.ETimeEvent timeEvent)
    {
        switch (timeEvent)
        {
            case ETimeEvent.Minute:
                return _eventMinute;
            case ETimeEvent.Hour:
                return _eventHour;
            case ETimeEvent.Day:
                return _eventDay;
            case ETimeEvent.Week:
                return _eventWeek;
            case ETimeEvent.Season:
                return _eventSeason;
            case ETimeEvent.Year:
                return _eventYear;
            case ETimeEvent.DayStarts:
                return _eventDayStarts;
            case ETimeEvent.DayEnds:
                return _eventDayEnds;
            default:
                Debug.LogError(timeEvent.ToString() + " is not implemented yet");
                return null;
        }
    }

    protected override void InitializeImpl(Action _onFinished)
    {
        // This is 1 / 1008 with the defaults.
        _additiveTicksPerDay = 1f / (RealSecondsPerDay);

        // Initialize equal to the game time
        if (DataManager.get != null)
        {
            // The saved value is cast to int, so a loaded game resumes at the start of its saved
            // day.
            Time = new GameDateTime((float)(int)DataManager.get.saveGame.time);
        }
        else
        {
            Time = new GameDateTime(0f);
        }

        _lastMinute = Time.Minute;
        // IsStartingDay reads the _lastMinute just set; -1 makes the first check treat the hour as
        // new so the hour event is sent at day start.
        _lastHour = IsStartingDay() ? -1 : Time.Hour;
        _lastDay = Time.DayOfWeek;
        _lastWeek = Time.WeekOfSeason;
        _lastSeason = Time.Season;
        _lastYear = Time.Year;

        // One TimeEventData is shared by every event that has no data yet; BroadcastTimeEvent
        // rewrites its Time before each send.
        var eventData = new TimeEventData(Time);

        if (_eventMinute.data == null)
        {
            _eventMinute.data = eventData;
        }
        if (_eventHour.data == null)
        {
            _eventHour.data = eventData;
        }
        if (_eventDay.data == null)
        {
            _eventDay.data = eventData;
        }
        if (_eventWeek.data == null)
        {
            _eventWeek.data = eventData;
        }
        if (_eventSeason.data == null)
        {
            _eventSeason.data = eventData;
        }
        if (_eventYear.data == null)
        {
            _eventYear.data = eventData;
        }

        if (_eventSceneChanged != null) _eventSceneChanged.AddListener(this);

        // A clock at exactly 0 is a new game and gets no DayStarts broadcast on the first minute
        // change; any later loaded time does.
        IsNewDay = Time.Value > 0f;

        timers = new List<TimerData>();
        timersToRemove = new List<TimerData>();

        _onFinished?.Invoke();
    }

	/// <summary>
	/// Swaps in a new clock object but leaves the last seen values and the save game as they were,
	/// so the next check compares the new time against the old values.
	/// </summary>
	public void CheatForceSetTime(float ftime)
	{
		Time = new GameDateTime (ftime);
	}

    /// <summary>
    /// The delay is in days, the same unit as Time.Value; 0.5 fires half a game day from now.
    /// </summary>
    public TimerData CreateNewTimeAlert( float _in_time, Action _alert_action )
    {
        TimerData newdata = new TimerData()
        {
            alertAction = _alert_action,
            alertTime = Time.Value + _in_time
        };
        timers.Add(newdata);

        return newdata;
    }

    /// <summary>
    /// Only queues the removal; the timer leaves the list at the end of the next CheckTimerActions.
    /// </summary>
    public void CancelTimer( TimerData timer )
    {
        if (timers.Contains(timer))
            timersToRemove.Add(timer);
    }

    public override void Reinit(Action _onFinished)
    {
        _onFinished?.Invoke();
    }

    private void SetupDoors()
    {
        var interactiveDoors = FindObjectsOfType<InteractiveSceneDoor>();
        foreach (var door in interactiveDoors)
        {
            door.CheckCalendar(Time);
        }
    }

    public override void FinishInit(Action _onFinished)
    {
        SetupDoors();

        _onFinished?.Invoke();
    }

    /// <summary>
    /// While paused the scaled delta is zeroed; while any Cysania is active the clock stands still
    /// but the previous delta is kept.
    /// </summary>
    public override void OnUpdate(float deltaTime)
    {
        if (TimeIsPaused())
        {
            lastDeltaTime = 0f;
            return;
        }

        if (!IsActiveAnyCysania())
        {
            double time = Time.realTimeValue;
            // Both scales are read as integer multipliers, so a scale of 0 stops the clock.
            time += deltaTime * _additiveTicksPerDay * (int)TimeScale * (int)indoorsTimeScale;
            lastDeltaTime = deltaTime * (int)TimeScale * (int)indoorsTimeScale;

            UpdateTimeValue(time, sendEvents: true);
        }
    }

    public bool TimeIsPaused()
    {
        return TimeScale == ETimeScale.X0;
    }

    private bool IsActiveAnyCysania()
    {
        return CysaniaManager.get != null && CysaniaManager.get.IsActiveAnyCysania(checkingStopTime: true);
    }

    /// <summary>
    /// From 3.4 with the day ending at 20, the clock jumps to 3 + 20 / 24, about 3.833; from the
    /// end hour onward it is left alone.
    /// </summary>
    public void MoveToEndDay()
    {
        if (!IsOutOfTime())
        {
            float endsAt = HourDayEnds * (1f / HoursPerDay);
            float newDayTime = Mathf.Floor(Time.Value) + endsAt;
            // Events are not sent, so the skipped hours produce no hour broadcasts.
            UpdateTimeValue(newDayTime, sendEvents: false);
        }
    }

    /// <summary>
    /// From 3.833 with the day starting at 0, the clock moves to 4.0 and energy rests for the
    /// 0.167-day gap.
    /// </summary>
    public void MoveOnNextDay()
    {
        float startsAt = HourDayStarts * (1f / HoursPerDay);
        float newDayTime = Mathf.Floor(Time.Value) + 1 + startsAt;
        float distance = newDayTime - Time.Value;
        UpdateTimeValue(newDayTime, sendEvents: false);
        DataManager.get.energy.Rest(distance);
        // Makes the next minute change in the idle state send DayStarts once.
        IsNewDay = true;
    }

    /// <summary>
    /// The clock is paused while it moves and while the callback runs, and the earlier scale is
    /// restored afterwards.
    /// </summary>
    public void SleepNextDay(Action onEndDay)
    {
        var scale = TimeScale;
        TimeScale = ETimeScale.X0;
        MoveToEndDay();
        MoveOnNextDay();
        onEndDay.Invoke();
        TimeScale = scale;
    }

    private bool IsStartingDay()
    {
        return _lastMinute == 0 && Time.Hour == HourDayStarts;
    }

    private bool IsOutOfTime()
    {
        return HourDayEnds <= Time.Hour;
    }

    private void CheckTimeEvents()
    {
        // Tracks whether the minute event was already sent, so an hour change whose minute value
        // did not change still sends exactly one minute event.
        bool minuteSent = false;
        if (_lastMinute != Time.Minute)
        {
            // DayStarts waits for a minute change in the idle state, so it may arrive minutes
            // after the jump that set IsNewDay.
            if (GameStateManager.get != null && GameStateManager.get.IsInIdleState && IsNewDay)
            {
                BroadcastTimeEvent(_eventDayStarts);
                IsNewDay = false;
            }

            _lastMinute = Time.Minute;
            BroadcastTimeEvent(_eventMinute);
            minuteSent = true;
        }

        if (_lastHour != Time.Hour)
        {
            if (!minuteSent)
            {
                BroadcastTimeEvent(_eventMinute);
            }

            _lastHour = Time.Hour;
            BroadcastTimeEvent(_eventHour);
            
            // The day-night calendar is broadcast when the hour reaches the final hour of the
            // calendar's first frame.
            if (DayNightCalendar._calendarData.Frames.Length != 0 && DayNightCalendar._calendarData.Frames[0]._finalHour == _lastHour)
            {
                BroadcastCalendarEvent(DayNightCalendar);
            }

            // Exhaust fires only at the exact hour, while DayEnds below fires on every hour change
            // at or after the end hour, for example at 20, 21, 22 and 23.
            if (Time.Hour == HourExhaust)
            {
                BroadcastTimeEvent(_eventExhaust);
            }

            if (IsMoreThanEndDayHour())
            {
                BroadcastTimeEvent(_eventDayEnds);
            }
        }

        // Each unit is compared separately, so a large jump can send day, week, season and year
        // events in one call.
        if (_lastDay != Time.DayOfWeek)
        {
            _lastDay = Time.DayOfWeek;
            BroadcastTimeEvent(_eventDay);
        }

        if (_lastWeek != Time.WeekOfSeason)
        {
            _lastWeek = Time.WeekOfSeason;
            BroadcastTimeEvent(_eventWeek);
        }

        if (_lastSeason != Time.Season)
        {
            _lastSeason = Time.Season;
            BroadcastTimeEvent(_eventSeason);
        }

        if (_lastYear != Time.Year)
        {
            _lastYear = Time.Year;
            BroadcastTimeEvent(_eventYear);
        }
    }

    /// <summary>
    /// From 6:30 to 8:15 at 60 minutes and 42 seconds per hour: 2 * 60 - 15 = 105 minutes, 105 / 60
    /// * 42 = 73.5, truncated to 73. An earlier second time gives a negative result.
    /// </summary>
    public int GetRealSecondsBetweenTwoHours(int hour1, int minutes1, int hour2, int minutes2)
    {
        int minDistance = minutes2 - minutes1;

        int dealtHours = hour2 - hour1;
        int dealtMin = dealtHours * _minPerHour + minDistance;

        return ((int)((float)dealtMin / _minPerHour * _realSecondsPerGameHour));
    }

    private void UpdateTimeValue(double timeValue, bool sendEvents = true)
    {
        Time.realTimeValue = timeValue;

        if (NorsatixController.Instance != null && DataManager.get != null)
        {
            DataManager.get.saveGame.time = Time.Value;
        }

        // Events are held back when sendEvents is false, and also while paused unless the Norsatix
        // controller exists and is initialized.
        if (((NorsatixController.Instance != null && NorsatixController.Instance.IsInitialized) || !TimeIsPaused()) && sendEvents)
        {
            CheckTimeEvents();
            CheckTimerActions();
        }
    }

    /// <summary>
    /// Runs both checks with no pause or sendEvents gate.
    /// </summary>
    public void ReCheckTimeEvents()
    {
        CheckTimeEvents();
        CheckTimerActions();
    }

    private void CheckTimerActions()
    {
        int numTimers = (timers != null) ? timers.Count : 0;
        if (numTimers > 0)
        {
            // The scan goes from the end toward the start; timers added by a callback are appended
            // past the start index and wait for the next pass.
            for (int it = numTimers - 1; it >= 0; --it)
            {
                TimerData timerdata = timers[it];
                if (timerdata.alertTime <= Time.Value)
                {
                    // A throwing callback is logged, and finally queues its timer anyway, so a
                    // failing alert is never retried.
                    try
                    {
                        timerdata.alertAction?.Invoke();
                    }
                    catch (Exception e)
                    {
                        Debug.LogError( "Time alert exception :: " + e );
                    }
                    finally
                    {
                        timersToRemove.Add(timerdata);
                    }
                }
            }
        }

        RemoveTimerActions();
    }

    private void RemoveTimerActions()
    {
        int numToRemove = timersToRemove.Count;
        if (numToRemove > 0)
        {
            for( int it = 0; it < numToRemove; ++it )
            {
                TimerData timerdata = timersToRemove[it];
                if ( timerdata != null )
                    timers.Remove(timerdata);
            }

            timersToRemove.Clear();
        }
    }

    private void BroadcastTimeEvent(TimeEvent tEvent)
    {
        if (tEvent == null) return;

        try
        {
            // If data holds a type other than TimeEventData the cast throws, and the catch logs it
            // without broadcasting.
            if (tEvent.data == null)
            {
                tEvent.data = new TimeEventData(Time);
            }
            else
            {
                ((TimeEventData)tEvent.data).Time = Time;
            }

            tEvent.Broadcast();
        }
        catch (Exception e)
        {
            Debug.LogError((tEvent.name ?? "TimeEvent") + " broadcasting :: " + e.Message + "\n" + e.StackTrace);
        }
    }

    private void BroadcastCalendarEvent(CalendarEvent cEvent)
    {
        if (cEvent == null)
        {return;}

        try
        {
            cEvent.Broadcast();
        }
        catch (Exception e)
        {
            Debug.LogError( ((cEvent != null) ? cEvent.name ?? "CalendarEvent" : "CalendarEvent") + " broadcasting :: " + e.Message + "\n" + e.StackTrace);
        }
    }

    public void OnBroadcast(GameEventData data)
    {
    }

    public string GetObjectName()
    {
        return name;
    }

    /// <summary>
    /// Unlike the sleep helpers, this jump sends events, so skipped hours and days fire at once.
    /// </summary>
    public void TimeLeap(float timeInterval) 
    {
        float newDayTime = Time.Value + timeInterval;
        UpdateTimeValue(newDayTime);
    }

    public bool IsDate(int day, ESeasonOfYear season)
    {
        return Time.DayOfSeason == day && Time.Season == season;
    }

    public bool IsXmas()
    {
        return IsDate(24, ESeasonOfYear.Winter);
    }

    /// <summary>
    /// Real delta of the last update times both scales; 0 while paused.
    /// </summary>
    public float GetDeltaTime()
    {
        return lastDeltaTime;
    }

    public bool IsSantJordi()
    {
        return IsDate(22, ESeasonOfYear.Spring);
    }

    public bool IsSantValentine()
    {
        return IsDate(13, ESeasonOfYear.Spring);
    }
}
