/*
 * Popularity levels run from None = 0 up to TrendingTopic = 6.
 */
using System.Runtime.CompilerServices;

public enum TrendPopularity
{
	None,
	Anonymous,
	Common,
	Known,
	Wellknown,
	Notorious,
	TrendingTopic
}
