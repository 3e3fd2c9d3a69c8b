/*
 * Pairs a trend name with a score for LooksItem's adequacy sum.
 */
using System;

[Serializable]
public class TrendScore
{
	public TrendName trendName;

	public int score;
}
