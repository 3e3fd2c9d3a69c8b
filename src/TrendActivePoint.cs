/*
 * Sets the trend list of the linked InterestObject and destroys its own GameObject when a trend
 * event arrives for currentTrend.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrendActivePoint : MonoBehaviour
{
	[SerializeField]
	private InterestObject interestObject;

	private TrendName currentTrend;

	public void ActivateTrend(TrendName trendName)
	{
		interestObject.trends = new List<TrendName> { trendName };
		currentTrend = trendName;
	}

	public void AddExtraActiveTrend(TrendName trendName)
	{
		// Appending keeps currentTrend as the first trend; an empty list is replaced and the new
		// trend becomes currentTrend.
		if (interestObject.trends.Count != 0)
		{
			interestObject.trends.Add(trendName);
			return;
		}
		interestObject.trends = new List<TrendName> { trendName };
		currentTrend = trendName;
	}

	public void CheckAndDestroy(GameEventData data)
	{
		if (data != null)
		{
			// Events that are not TrendEventData are ignored.
			TrendEventData trendEventData = data as TrendEventData;
			if (trendEventData != null && trendEventData.trend == currentTrend)
			{
				Object.Destroy(base.gameObject);
			}
		}
	}
}
