/*
 * Names the kinds of bonus that a photo pose can grant.
 */
	public enum PoseBonusType
	{
		QualityBonus,
		AvoidErrors,
		ReduceErrors,
		DobleQuality,
		ExtraTag
	}
