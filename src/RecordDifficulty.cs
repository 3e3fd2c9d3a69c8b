/*
 * Difficulty levels: Easy = 0 is the default, then Normal = 1 and Hard = 2.
 */
using System.Runtime.CompilerServices;

public enum RecordDifficulty
{
	Easy,
	Normal,
	Hard
}
