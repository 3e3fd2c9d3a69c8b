/*
 * Reaction tiers are ordered from Poor = 0 up to Legendary = 4.
 */
using System.Runtime.CompilerServices;

public enum ReactionTier
{
	Poor,
	Common,
	Special,
	Epic,
	Legendary
}
