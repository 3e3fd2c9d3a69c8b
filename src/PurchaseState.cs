/*
 * Ownership states run from Preordered = 0 to NotOwned = 4, so the default value is Preordered,
 * not NotOwned.
 */
using System.Runtime.CompilerServices;

public enum PurchaseState
{
	Preordered,
	Delivering,
	Delivered,
	Purchased,
	NotOwned
}
