/*
 * Weather flags with one bit each; for example, Rain | Snow is 0x6.
 */
using System;
using System.Runtime.CompilerServices;

[Flags]
public enum Weather
{
	None = 0x0,
	SunnyInPhiladelphia = 0x1,
	Rain = 0x2,
	Snow = 0x4,
	Fog = 0x8,
	AcidRain = 0x10,
	ElectricStorm = 0x20
}
