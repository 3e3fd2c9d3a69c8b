/*
 * Names the kinds of bonus that a photo pose can grant.
 */
namespace UberStrike.Realtime.Client
{
	public enum PoseBonusType
	{
		QualityBonus,
		AvoidErrors,
		ReduceErrors,
		DobleQuality,
		ExtraTag
	}
}
