/*
 * Names the item style collections, with None as the default.
 */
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
