/*
 * Trend subtypes, trend types and variation sources, each a plain enum numbered from zero in
 * declaration order.
 */
using System;
using System.Runtime.CompilerServices;

public enum TrendSubType
{
	None,
	Downtown,
	Port,
	Hall,
	TimedEvent,
	Festival,
	Weather,
	Action,
	House,
	Citizen,
	Youtuber,
	VideoGame,
	Console,
	Gaming,
	Ingredient,
	Recipe,
	Cooking,
	FashionCategory,
	FashionColor,
	Fashion,
	Consumable,
	GameGenre,
	GamingDescriptor,
	GameStudio,
	ConsoleBrand,
	StoryNPC,
	USB,
	RetroVideoGame,
	GeekItem,
	RetroConsole,
	Sport,
	Animal,
	FoodDay,
	Customization,
	Leisure,
	GreenPeace,
	GamingEvent,
	SpecialDay,
	Party,
	Challenge,
	StreetEvent,
	Comic,
	TableTop,
	Hardware,
	GraphicCard,
	Talent,
	StreetVlog,
	StreetInterview
}

/// <summary>
/// Some member names are shared with TrendSubType but carry different values: Weather is 8 here and
/// 6 there.
/// </summary>
public enum TrendType
{
	None,
	Screenplay,
	Location,
	MoodState,
	Item,
	People,
	Event,
	Action,
	Weather,
	ItemDescriptor,
	Meme
}

public enum TrendVariationType
{
	Calendar,
	Random,
	Progress
}
