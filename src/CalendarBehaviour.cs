/*
 * Fires one of two inspector-assigned UnityEvents when a calendar event becomes active or inactive
 * in game time. Awake checks the configured event and, if the time manager exposes a minute event,
 * adds a GameEventListener that calls OnTimeUpdated on each broadcast. Start then forces a first
 * evaluation against the current time. Both paths go through ActiveCalendarEvent, which invokes a
 * callback only when the cached state changes, unless forced.
 */
using UnityEngine;
using UnityEngine.Events;
using MelroTia.Manager;

public class CalendarBehaviour : MonoBehaviour
{
    [Space]
    [SerializeField] private CalendarEvent _calendarEvent;
    [SerializeField] private UnityEvent _actionActive;
    [SerializeField] private UnityEvent _actionDeactive; 

    /// <summary>
    /// Last state reported to the callbacks; it starts false, so without a forced call an inactive
    /// event would never fire _actionDeactive.
    /// </summary>
    private bool _isActiveEvent = false;

    public UnityEvent ActionActive { get => _actionActive; set => _actionActive = value; }
    public UnityEvent ActionDeactive { get => _actionDeactive; set => _actionDeactive = value; }

    private void OnTimeUpdated(GameEventData gameEventData)
    {
        TimeEventData timeData = gameEventData as TimeEventData;
        // Any other event data type, or a missing time, is ignored and the previous state stays in
        // place.
        if (timeData != null && timeData.Time != null)
        {
            ActiveCalendarEvent(IsCalendarEventAvailable(timeData.Time));
        }
    }

    private void Awake()
    {
        // Must have a valid game event
        if (_calendarEvent == null)
        {
            enabled = false;
            return;
        }

        // Need time manager
        if(ManagerSingleton<TimeManager>.get == null)
        {
            // Unlike the other checks, this one leaves the component enabled; Start checks the
            // manager again and returns before evaluating anything.
            return;
        }
        
        // Must be a calendar event type
        if (_calendarEvent.data is not CalendarEventData)
        {
            enabled = false;
            return;
        }

        // Hook event listener into time minute
        TimeEvent timeMinute = ManagerSingleton<TimeManager>.get.GetTimeEvent(TimeManager.ETimeEvent.Minute);
        if(timeMinute == null) {
            enabled = false;
            return;
        }
        gameObject.AddComponent<GameEventListener>().SetEvent(timeMinute, OnTimeUpdated);
    }
    void Start()
    {
        // Check event availability on startup
        if(ManagerSingleton<TimeManager>.get == null)
        {
            return;
        }
        ActiveCalendarEvent(IsCalendarEventAvailable(ManagerSingleton<TimeManager>.get.Time), true);
    }

    private void ActiveCalendarEvent(bool isActive, bool forceUpdate = false)
    {
        // forceUpdate lets Start report the initial state even when it matches the default false,
        // so an event that is inactive at startup still runs _actionDeactive once.
        if (_isActiveEvent != isActive || forceUpdate == true)
        {
            _isActiveEvent = isActive;

            UnityEvent actionEvent;
            if (_isActiveEvent)
            {
                actionEvent = _actionActive;
            }
            else
            {
                actionEvent = _actionDeactive;
            }
            actionEvent?.Invoke();
        }
    }

    private bool IsCalendarEventAvailable(GameDateTime time)
    {
        if (_calendarEvent == null)
        {
            return false;
        }

        CalendarEventData calendarData = _calendarEvent.data as CalendarEventData;
        if (calendarData == null)
        {
            return false;
        }

        // The calendar data decides whether the given time falls inside the event.
        return calendarData.IsActiveIn(time);
    }
}
