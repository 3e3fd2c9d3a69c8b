/*
 * Names the kinds of heart scene, with None as the default.
 */
namespace UberStrike.Realtime.Client
{
	public enum HeartSceneType
	{
		None,
		FriendshipQuest,
		HeartScene,
		ItemReward,
		ScreenplayReward,
		ReactionReward,
		DanceReward
	}
}
