/*
 * Lists every badge type that can be unlocked.
 */
using UnityEngine;

public enum BadgeType
{
    /// <summary>
    /// None is value zero, so it is the default for an unset BadgeType field.
    /// </summary>
    None,
    Glutony,
    Hacker,
    Geek,
	Gamer,
	Tech,
	Fashionist,
	HomeLoving,
	StreetVendor,
	AsNew,
	Cool,
	Editor,
	Ilusionist,
	Unstoppable,
	Emoji,
	Friendly,
	Homely,
	MissionImposible,
	OnRoute,
	Handyman,
	TwentyFourSeven,
	Fitness,
	Bait,
	ReSell,
    PartyGuy,
    Informant,
    Nocturnal,
    ExtraLife,
    Crupier,
    Prime,
    Fan
}
