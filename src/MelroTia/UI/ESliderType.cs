/*
 * Enumerates two slider kinds backed by int: Numerable as 0, Procedural as 1.
 */
namespace MelroTia.UI
{
	public enum ESliderType : int
	{
		Numerable,
		Procedural
	}
}
