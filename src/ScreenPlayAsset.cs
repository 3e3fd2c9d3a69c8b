/*
 * Defines TripleBool, which defaults to Indiferent, and USocialContent, which defaults to None.
 */
using System.Runtime.CompilerServices;

public enum TripleBool
{
	Indiferent,
	True,
	False
}

public enum USocialContent
{
	None,
	Selfie,
	PrivateMessage,
	Promotion,
	Text
}
