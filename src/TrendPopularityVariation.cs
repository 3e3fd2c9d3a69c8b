/*
 * Popularity variations; Nothing is 0 and the default.
 */
using System.Runtime.CompilerServices;

public enum TrendPopularityVariation
{
	Nothing,
	Hype,
	Undervalued,
	Scandal,
	Influencer
}
