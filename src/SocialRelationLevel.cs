/*
 * Relation levels are single bits that combine with |; no member has the value 0.
 */
using System;
using System.Runtime.CompilerServices;

[Flags]
public enum SocialRelationLevel
{
	Hater = 0x1,
	Unknown = 0x2,
	Acquaintance = 0x4,
	Buddy = 0x8,
	Friend = 0x10,
	GoodFriend = 0x40,
	BestFriend = 0x80,
	Lover = 0x100,
	Mate = 0x200,
	Married = 0x400
}
