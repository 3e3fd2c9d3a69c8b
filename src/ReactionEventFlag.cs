/*
 * Flag bits for event restrictions; None is 0, and the two flags combined give 0x3.
 */
using System.Runtime.CompilerServices;

public enum ReactionEventFlag
{
	None = 0,
	Copyright = 0x1,
	NoMonetizable = 0x2
}
