/*
 * Flag enums for random NPC age bands and outfits; each member is a single bit, so values combine
 * with | and are tested with &. Bits start at 2, so neither enum has a member with value 0.
 */
using System;
using System.Runtime.CompilerServices;

[Flags]
public enum RandomNPCAge
{
	Kid = 2,
	in20s = 4,
	in40s = 8,
	in60s = 16,
	in80s = 32
}

[Flags]
public enum RandomNPCDressing
{
	Casual = 2,
	Formal = 4,
	Swimsuit = 8,
	Fitness = 0x10,
	Police = 0x20,
	Fireman = 0x40,
	Waiter = 0x80,
	Security = 0x100,
	BodyGuard = 0x200,
	Developer = 0x400,
	ZebraZombie = 0x800,
	YayaMayYoung = 0x1000,
	MrsMcTwain = 0x2000,
	Manager = 0x4000,
	Scammer = 0x8000,
	Trooper = 0x10000,
	TopModel = 0x20000,
	ComicArtist = 0x40000
}
