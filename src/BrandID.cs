/*
 * Identifies in-world product brands. Each member gets an implicit integer in declaration order,
 * counting up from None at zero.
 */
using UnityEngine;

public enum BrandID
{
    /// <summary>
    /// None is zero, so a default BrandID field means no brand.
    /// </summary>
    None,
    Colacao,
    Zumosol,
    Orlando,
	Honey,
	Mantendo,
    NicoSoft,
    Saga_Dream,
    Zega,
    Alari,
    RenmeTra,
    Titanium_Games,
    L33t_Games,
    JT_PLAY_IT,
    Santa_Barbara_Studios,
    Marion_Games,
    RAGNAROK,
    MechaWare,
    Sapphire_Entertainment,
    Kawaii_Co,
    InReturn_Entertainment,
    Brawl_Com,
    Sumimasen_Games,
    MaxPow,
    ETech,
    Asif50,
    Braun,
    Afkfoods,
    Spicyrenfoods,
    Kiwiwear,
    Leetpointwares,
    Geektopiagoods,
    Boxinggymfoods,
    Thekrakenrestofoods,
    Calypsobeachbarfoods,
    Supermarketfoods,
    Thefishermanwares,
    Slatersurfwear,
    Dock54Drinks,
    Treasuretruckgoods,
    Fitnessclubfoods,
    Cinemafoods,
    Galaxydiscodrinks,
    Giannihighfashionwear,
    Ertechwares,
    Altheasfoods,
    Upcycledwear,
    Foodfromthegardenfoods,
    Retrogameswares,
    /// <summary>
    /// Unity serializes enum fields by their integer value. Adding a member anywhere but after this
    /// one shifts later values and remaps stored choices.
    /// </summary>
    Tibiparkfoods
}
