/*
 * Declares small enums and one serializable struct used across the game: paging buttons, photo
 * capture modes, network upgrade slots, karma, channel challenges, goal milestones, gift reactions
 * and seasonal preferences.
 */
using System;
using UnityEngine;

    public enum ButtonTypes
    {
        NotDefined,
        Previous,
        Next
    }

    public enum PhotoMode
    {
        QuickCapture,
        ControlledCapture
    }

    public enum NetworkUpgradeId
    {
        None = 0,
        VideoTerminal,
        SkillTerminal,
        KarmaTerminal,
        Merchandising,
        SelfieTerminal,
        YoutuberSlot,
        BrandSofa,
        DrinkMachine,
        SnackMachine
    }

    public enum KarmaType
    {
        Selfless,
        Greedy
    }

    /// <summary>
    /// [Serializable] lets Unity store and show this pair of npc and sprite in the inspector.
    /// </summary>
    [Serializable]
    public struct NPCIcon
    {
        public YoutuberID npc;
        public Sprite icon;
    }
    public enum ChannelChallengeType
    {
        None,
        Influencer,
        Gaming
    }

    /// <summary>
    /// Explicit numbers keep each milestone's integer value fixed even if members are reordered.
    /// </summary>
    public enum GoalMilestone
    {
        Subs = 0,
        RankTrend = 1,
        Network = 2,
        SetupWorth = 3
    }

    /// <summary>
    /// Neutral (4) and Event (5) follow Awesome (3), so comparing underlying values does not rank
    /// them between Dislike and Like.
    /// </summary>
    public enum GiftLevel
    {
        Detest,
        Dislike,
        Like,
        Awesome,
        Neutral,
        Event
    }

    public enum SeasonType
    {
        NotSet = 0,
        WinterLover,
        SpringLover,
        SummerLover,
        BeachLover,
        HalloweenLover,
        ChristmasLover
    }
