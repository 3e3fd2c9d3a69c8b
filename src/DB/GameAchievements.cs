/*
 * Referenced only by the `using static` line of MelroTia/Common/GameAchievement.cs; it holds nothing
 * that file uses.
 */
namespace DB
{
    public static class GameAchievements { }
}
