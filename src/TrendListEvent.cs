/*
 * Carries a list of trends in a serializable payload, and the event asset only accepts
 * TrendListEventData through data.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class TrendListEventData : GameEventData
{
    public List<TrendName> trends;

    /// <summary>
    /// Stores the given list as is, so the caller and the payload share the same list.
    /// </summary>
    public TrendListEventData(List<TrendName> t)
    {
        trends = t;
    }

    /// <summary>
    /// Always produces a new list of its own: it copies the source's trends when there are some,
    /// and is empty when geData is not a TrendListEventData or its list is null or empty.
    /// </summary>
    public TrendListEventData(GameEventData geData)
    {
        TrendListEventData tled = geData as TrendListEventData;
        if (tled != null && tled.trends != null && tled.trends.Count > 0)
        {
            trends = new List<TrendName>(tled.trends);
        }
        else
        {
            trends = new List<TrendName>();
        }
    }
}


[CreateAssetMenu(menuName = "Game Events/Trends list", fileName = "EventTrend")]
public class TrendListEvent : GameEvent
{
    [Space]
    [SerializeField] TrendListEventData _trenddata;

    public override GameEventData data
    {
        get => _trenddata;
        set
        {
            if (value is TrendListEventData dataValue)
                _trenddata = dataValue;
        }
    }

    public override System.Type GetDataType() => typeof(TrendListEventData);
}
