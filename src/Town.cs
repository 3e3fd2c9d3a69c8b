/*
 * None sits at 3, between CityHall and ThemePark, so the default value 0 is Center.
 */
using System.Runtime.CompilerServices;

public enum Town
{
	Center,
	Port,
	CityHall,
	None,
	ThemePark
}
