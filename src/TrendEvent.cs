/*
 * Carries a single trend, which defaults to None. The data setter only accepts TrendEventData and
 * ignores any other type.
 */
using UnityEngine;
using System;

[Serializable]
public class TrendEventData : GameEventData
{
    public TrendName trend;

    public TrendEventData(TrendName t = TrendName.None)
    {
        trend = t;
    }
}


[CreateAssetMenu(menuName = "Game Events/Trend", fileName = "EventTrend")]
public class TrendEvent : GameEvent
{
    [Space]
    [SerializeField] TrendEventData _trenddata;

    public override GameEventData data
    {
        get => _trenddata;
        set
        {
            if (value is TrendEventData dataValue)
                _trenddata = dataValue;
        }
    }

    public override System.Type GetDataType() => typeof(TrendEventData);
}
