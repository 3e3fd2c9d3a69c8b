/*
 * Names the difficulty levels, with None as the default.
 */
namespace UberStrike.Realtime.Client
{
	public enum DifficultyLevel
	{
		None,
		Easy,
		Medium,
		Hard,
		Insane
	}
}
