/*
 * Engagement increments run from Low to High and subscriber tiers from None to Gold; both are
 * zero-based.
 */
using System.Runtime.CompilerServices;

public enum SubsEngageIncrement
{
	Low,
	Mid,
	High
}

public enum SubsTier
{
	None,
	Bronze,
	Silver,
	Gold
}
