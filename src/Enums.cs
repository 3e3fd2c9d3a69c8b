/*
 * Gathers shared enums for time of day, seasons, store supply and stock, missions, relationships,
 * week days, popups, item state, hacker effects, orders, drones, time scale and map spots. The
 * [Flags] enums use one distinct bit per member, so a single value can hold a combination tested
 * with bitwise AND or HasFlag.
 */
using System;
using DB;
using UnityEngine;

    public enum eDayTime
    {
        Morning,
        Evening,
        Nights
    }

    /// <summary>
    /// Bits 1, 2, 4 and 8: Spring | Autumn is 5, and all four seasons together are 15.
    /// </summary>
    [Flags]
    public enum ESeasonOfYear
    {
        None=0,
        Spring=1, 
        Summer=2, 
        Autumn=4 , 
        Winter=8,
        ALL=15
    }

    /// <summary>
    /// Both supply flags together give 3.
    /// </summary>
    [Flags]
    public enum EStoreItemSupply
    {
        Random=1, 
        RelationShip=2
    }

    public enum MissionType
    {
        None,
        Main,
        Secondary,
        Order,
        Friendship,
        Achievement,
        Challenge
    }

    public enum MaritalStatus
    {
        None,
        Single,
        Married,
    }

    /// <summary>
    /// Monday is 0 here, while System.DayOfWeek puts Sunday at 0, so a plain cast between them
    /// shifts the day: 6 (Sunday here) casts to Saturday.
    /// </summary>
    public enum EDayOfWeek
    {
        Monday = 0,
        Tuesday = 1,
        Wednesday = 2,
        Thursday = 3,
        Friday = 4,
        Saturday = 5,
        Sunday = 6,
    }

    public enum EMissionConditionType
    {
        Completed,
        Started,
        CompletedRequired,
        NotStarted,
    }

    public enum CurveSetupType
    {
        WithWeekDay = 0,
        RandomizeDay = 1,
    }

    /// <summary>
    /// Male | Female is 3.
    /// </summary>
    [Flags]
    public enum ESex
    {
        Male=1, 
        Female=2
    }

    public enum ESexInterest
    {
        Cis,
        Homo,
        Bi
    }

    public enum PopupType
    {
        UIShortcutButtons,
        UIItemInfo,
        UIAlert,
        UIConfirm,
        UIAlertInputText,
        UIRadialMenu,
        UITalkingPopup,
        UIConfirmDisconection   
    }

    public enum EItemPlace
    {
        Floor, Table
    }

    public enum ItemState
    {
        Fine,
        Broken
    }

    public enum HackerEffect
    {
        None,
        AllClipsCorrupt,
        HackedTrends,
        BrokenRanking,
        HackedMiniatures,
        NonsenseVideoStats,
        BrokenNewtubeApp
    }

    public enum OrderType
    {
        None,
        Promotion,
        Interview,
        VideoRequest,
        Collabs,
        Delivery
    }

    [Flags]
    public enum EDroneStoreSection
    {
        Memory = 1,
        Housing = 2,
        Feature = 4
    }

    /// <summary>
    /// Bit 0 is unused. Waterproof starts at 1 &lt;&lt; 1 = 2 and Memory2 is 1 &lt;&lt; 10 = 1024,
    /// so all ten features together are 2046.
    /// </summary>
    [Flags]
    public enum DroneFeature
    {
        None = 0,
        Waterproof = 1 << 1,
        NightVision = 1 << 2,
        AntiFreeze = 1 << 3,
        StealthMode = 1 << 4,
        IA = 1 << 5,
        Streaming = 1 << 6,
        Idealist = 1 << 7,
        Hedonist = 1 << 8,
        Memory1 = 1 << 9,
        Memory2 = 1 << 10,
    }

    public enum EStoreItemStock
    {
        Limitless,
        Limited,
        Unique
    }

    /// <summary>
    /// Each value equals its speed multiplier, so (int)ETimeScale.X20 is 20, and X0 gives 0.
    /// </summary>
    public enum ETimeScale
    {
        X0 = 0,
        X1 = 1,
        X2 = 2,
        X5 = 5,
        X10 = 10,
        X20 = 20,
        X50 = 50
    }

    /// <summary>
    /// Values are implicit, with None at 0 and home_center at 1, so adding a spot mid-list
    /// renumbers every later spot.
    /// </summary>
    public enum EMapSpot
    {
        None,
        home_center,
        home_port,
        home_hall,
        metro_center,
        metro_port,
        metro_hall,

        center_Spicy_Ren,
        center_afk_esports_bar,
        center_leetpoint_computer,
        center_Player_One,
        center_Box_Gym,
        center_Geektopia,
        center_Kiwi,
        center_scooter_n,
        center_scooter_s,
        port_Lafayette_Style,
        port_Supermarket,
        port_Flea_Market,
        port_Calypso_Bar,
        port_Slater_Surf,
        port_Tag_Agency,
        port_Kraken_Resto,
        port_Fitness_Club,
        port_Swimming_Pool,
        port_Fisherman,
        port_Yacht,
        port_scooter_n,
        port_scooter_s,
        hall_scooter_n,
        hall_scooter_s,
        hall_Gianni,
        hall_Innovation_Center,
        hall_Train,
        hall_Disco,
        hall_Street_Mkt_Cloth,
        hall_Street_Mkt_Food,
        hall_Street_Mkt_Games,
        hall_Street_Mkt_Rikko,
        hall_City_Hall,
        hall_Theater,
        hall_Cinema,
        hall_Althea,
        center_play_con,

        town_center,
        town_port,
        town_hall,
    }
