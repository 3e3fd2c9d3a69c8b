/*
 * Action node that leaps game time forward to a set hour and minute of the current day, unless
 * that moment has already passed.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Gameplay/Time Leap")]
[NodeWidth(300)]
public class TimeLeapAction : ActionNode
{
    [Range(8, 28)]
    public int hour;

    [Range(0, 59)]
    public int minutes;

    public override void ExecuteAction()
    {
        // Converts the clock time into a fraction of a day and subtracts how far into today Time
        // already is. For example, with an offset of 0, 60 minutes per hour and 24 hours per day,
        // 12:30 gives 12.5/24 ≈ 0.5208. At Time 3.25 this adds 3 - 3.25, leaving about 0.2708 to
        // leap.
        float news_time = (hour - TimeManager.UIHourOffset + (float)minutes / ManagerSingleton<TimeManager>.get.MinPerHour) / ManagerSingleton<TimeManager>.get.HoursPerDay + (int)ManagerSingleton<TimeManager>.get.Time.Value - ManagerSingleton<TimeManager>.get.Time.Value;
        // Zero or negative means the target is now or past, and no leap happens.
        if (news_time > 0)
        {
            ManagerSingleton<TimeManager>.get.TimeLeap(news_time);
        }

    }
}
