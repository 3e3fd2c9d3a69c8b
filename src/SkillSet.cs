/*
 * Skill branches and skill identifiers both default to None = 0; LiveBroadcast through
 * LiveBroadcast4 hold the consecutive values 14 to 18.
 */
using System.Runtime.CompilerServices;

public enum SkillBranch
{
	None,
	ContentCreation,
	Streamer,
	RRPP
}

public enum SkillId
{
	None,
	Disguise,
	BulletTime,
	Endless,
	Multishot,
	NightOwl,
	PokerFace,
	Handyman,
	Beast,
	Leadership,
	CoolTags,
	Moderation,
	Hype,
	Spammer,
	LiveBroadcast,
	LiveBroadcast1,
	LiveBroadcast2,
	LiveBroadcast3,
	LiveBroadcast4,
	Crumbs,
	Friends,
	Popu,
	LookAtHere,
	Untouchable,
	PersonalStyle,
	ExpensiveClothes,
	Seller,
	Crush
}
