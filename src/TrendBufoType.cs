/*
 * Trend bonus kinds run from None = 0 to Gaming = 10, numbered in declaration order.
 */
using System.Runtime.CompilerServices;

public enum TrendBufoType
{
	None,
	ActionPCVideos,
	ActionConsoleVideos,
	ActionUnboxingVideos,
	ActionVlogVideos,
	ActionAllVideos,
	ActionPhotos,
	ActionStreaming,
	ActionAllMedia,
	Social,
	Gaming
}
