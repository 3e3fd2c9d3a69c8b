/*
 * Carries a GameDateTime in an event payload. The data setter only stores TimeEventData and
 * ignores anything else.
 */
using UnityEngine;

public class TimeEventData : GameEventData
{
    public GameDateTime Time;

    public TimeEventData(GameDateTime time)
    {
        Time = time;
    }

    /// <summary>
    /// Builds a new GameDateTime from the source's Time; when geData is not a TimeEventData, null
    /// is passed on to that constructor.
    /// </summary>
    public TimeEventData(GameEventData geData)
    {
        TimeEventData ted = geData as TimeEventData;
        Time = new GameDateTime(ted?.Time);
    }
}


[CreateAssetMenu(menuName = "Game Events/Time")]
public class TimeEvent: GameEvent
{
    [Space]
    [SerializeField] TimeEventData _timedata;

    public override GameEventData data
    {
        get => _timedata;
        set
        {
            if (value is TimeEventData timedataValue)
                _timedata = timedataValue;
        }
    }

    public override System.Type GetDataType() => typeof(TimeEventData);
}
