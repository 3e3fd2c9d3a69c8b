/*
 * Names the difficulty levels, with None as the default.
 */
	public enum DifficultyLevel
	{
		None,
		Easy,
		Medium,
		Hard,
		Insane
	}
