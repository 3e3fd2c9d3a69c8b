/*
 * Reaction phases in order: Start = 0, Mid = 1 and End = 2.
 */
using System.Runtime.CompilerServices;

public enum ReactionType
{
	Start,
	Mid,
	End
}
