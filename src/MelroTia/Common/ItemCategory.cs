/*
 * Names the item categories, with None as the default.
 */
namespace MelroTia.Common
{
	public enum ItemCategory
	{
		None,
		VegetarianExample
	}
}
