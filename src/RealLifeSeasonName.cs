/*
 * Season flags with one bit each above NONE = 0; for example, Halloween | Christmas is 0x3.
 */
using System;
using System.Runtime.CompilerServices;

[Flags]
public enum RealLifeSeasonName
{
	NONE = 0x0,
	Halloween = 0x1,
	Christmas = 0x2,
	Easter = 0x4,
	Lunar = 0x8,
	Summer = 0x10,
	Autumn = 0x20,
	Normal = 0x40
}
