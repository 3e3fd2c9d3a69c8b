/*
 * Unlock methods run from None = 0 to SkillsUnlock = 7.
 */
using System.Runtime.CompilerServices;

public enum UnlockType
{
	None,
	Calendar,
	Mission,
	NotForSale,
	Deprecated,
	TubiTicketsUnlock,
	GiftUnlock,
	SkillsUnlock
}
