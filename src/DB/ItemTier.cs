/*
 * [Flags] tiers from Poor = 1 to Legendary = 16, so they can be combined.
 */
using System;

namespace DB
{
	[Flags]
	public enum ItemTier
	{
		Poor = 1,
		Common = 2,
		Special = 4,
		Epic = 8,
		Legendary = 16
	}
}
