/*
 * Names every achievement and defines the contract an achievement service must meet. Setting or
 * updating progress returns a bool, while unlocking and clearing return nothing. Initialize
 * signals completion through its callback rather than a return value, so callers learn that the
 * service is ready only when that callback runs.
 */
using System;
using static DB.GameAchievements;

    public enum GameAchievement
    {
        None,
        ACH_RECORD_FIRST_GAME,
        ACH_GET_100_SUBS,
        ACH_TAKE_FIVE_PHOTOS,
        ACH_FINISH_MISSION_NPC,
        ACH_FIND_SECRET_ROOM,
        ACH_EARN_COINS_LOW,
        ACH_STREAMING_LOW,
        ACH_FIVE_HEARTS_NPC,
        ACH_50_VIDEO_GAMES,
        ACH_UNBOXING_LOW,
        ACH_SETUP_WORTH_HIGHT,
        ACH_NEW_HOUSE,
        ACH_TOP_50_YOTUBERS,
        ACH_SILVER_CREATOR_AWARD,
        ACH_FIRST_WEDDING,
        ACH_EARN_COINS_HEIGHT,
        ACH_ALL_REACTION_CARDS,
        ACH_DIAMOND_CREATOR_AWARD,
        ACH_TOP_1_YOUTUBERS,
        ACH_FINAL_SCENE_STORY
    }
    public interface IAchievementManager
    {
        bool SetAchievementProgress(GameAchievement achievement, int progress);
        bool UpdateAchievementProgress(GameAchievement achievement, int progress);
        void UnlockAchievement(GameAchievement achievement);
        void ClearAchievement(GameAchievement acchievement);
        void Initialize(Action onComplete);
    }
