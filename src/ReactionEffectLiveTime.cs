/*
 * None is -1, so the default value 0 is Immediate, not None.
 */
using System.Runtime.CompilerServices;

public enum ReactionEffectLiveTime
{
	None = -1,
	Immediate,
	NextDeckCard,
	Hand,
	NoNegativeEvent,
	NextRoundBuff,
	ActiveBuff
}
