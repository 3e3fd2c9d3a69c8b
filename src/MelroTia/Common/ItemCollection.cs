/*
 * Names the item style collections, with None as the default.
 */
namespace MelroTia.Common
{
	public enum ItemCollection
	{
		None,
		Tropical,
		Gothic,
		Antique,
		Zen,
		Oriental,
		VintageLove,
		Farm,
		Basic,
		Chic,
		Gamer,
		Luxury,
		Scifi
	}
}
