/*
 * Names the item categories, with None as the default.
 */
	public enum ItemCategory
	{
		None,
		VegetarianExample
	}
