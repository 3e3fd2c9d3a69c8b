/*
 * Names the kinds of heart scene, with None as the default.
 */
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
