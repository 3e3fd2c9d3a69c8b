/*
 * Investigation levels run from None = 0 through Master = 6.
 */
using System.Runtime.CompilerServices;

public enum TrendInvestigationLevel
{
	None,
	Unkown,
	Newbie,
	Intermediate,
	Advanced,
	Expert,
	Master
}
