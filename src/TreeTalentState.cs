/*
 * Talent node states have explicit values, from Locked = 0 through Unlocked = 3.
 */
using System.Runtime.CompilerServices;

public enum TreeTalentState
{
	Locked = 0,
	Reachable = 1,
	Buyable = 2,
	Unlocked = 3
}
