/*
 * Icons and news types match by value for 0 to 3; only the icons add PlayCon = 4.
 */
using System.Runtime.CompilerServices;

public enum TrendingNewsIcon
{
	None,
	VideoGames,
	Event,
	People,
	PlayCon
}

public enum TrendingNewsType
{
	None,
	VideoGames,
	Event,
	People
}
