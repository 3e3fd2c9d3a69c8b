/*
 * Setup bonus identifiers run from None = 0 to DiffCollection = 6.
 */
using System.Runtime.CompilerServices;

public enum SetupBonusID
{
	None,
	Collection,
	DecoratedWalls,
	Disorder,
	Spacing,
	NoLight,
	DiffCollection
}
