/*
 * Tiers start with None = 0, so Poor is 1 here but 0 in ReactionTier.
 */
using System.Runtime.CompilerServices;

public enum TierCC
{
	None,
	Poor,
	Common,
	Special,
	Epic,
	Legendary
}
