/*
 * Interaction kinds are numbered in declaration order from None = 0, so GiveFood is 17 and
 * inserting a member shifts every later value.
 */
using System.Runtime.CompilerServices;

public enum SocialInteraction
{
	None,
	Ignore,
	Talk,
	GiftAction,
	GiftDetest,
	GiftDislike,
	GifIndiferent,
	GiftLike,
	GiftAwesome,
	CompleteMission,
	GoodChoiceOnEvent,
	BadChoiceOnEvent,
	MoviesInvite,
	MoviesInviteGood,
	KickoutDiscarded,
	KickoutConfirmed,
	TagOnSnapLife,
	GiveFood
}
